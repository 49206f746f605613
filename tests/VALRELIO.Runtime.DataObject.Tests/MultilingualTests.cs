/*
 * Exercises the per-culture text value an entity hands out for a multilingual property. Values are
 * written and read by culture name, by CultureInfo or by the current UI culture. They are kept as
 * Original and Current versions that follow the owning entity's AcceptChanges and RejectChanges,
 * and they survive a DataContractSerializer round trip. The tests rely on the entity returning one
 * MultilingualString instance on every read, so edits through that object are edits to the entity.
 */
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using VALRELIO.Runtime.DataObject.Entity;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Multilingual text.
    /// </summary>
    public class MultilingualTests
    {
        [Fact]
        public void ValuesByCultureNameCultureKeyAndCurrentCulture()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            MultilingualString caption = order.GetMultilingualString("Caption");
            // Repeated reads give the same instance, so the Set calls below change the entity's
            // own value.
            Assert.Same(caption, order.GetMultilingualString("Caption"));

            caption.Set("Order", "en-US");
            caption.SetValue("订单", CultureInfo.GetCultureInfo("zh-CN"));
            Assert.Equal("Order", caption.Get("en-US"));
            Assert.Equal("Order", caption.GetValue("en-US"));
            Assert.Equal("订单", caption.GetValue(CultureInfo.GetCultureInfo("zh-CN")));
            // A culture that was never set reads as null instead of throwing.
            Assert.Null(caption.Get("fr-FR"));
            Assert.Equal(2, caption.Count);
            // Setting null for an unset culture is accepted, and the caption still holding en-US
            // and zh-CN must not equal a fresh entity's empty caption.
            caption.Set(null, "fr-FR");
            Assert.False(caption.Equals(EntityFactory.CreateEntity("Test.Order").GetMultilingualString("Caption")));

            // CurrentUICulture is ambient state, so it is saved and restored in finally to keep it
            // from leaking into other tests.
            CultureInfo saved = CultureInfo.CurrentUICulture;
            try
            {
                // Get() and Set(value) with no culture use CurrentUICulture, so under zh-CN they
                // read and overwrite the zh-CN entry.
                CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CN");
                Assert.Equal("订单", caption.Get());
                caption.Set("订单2");
                Assert.Equal("订单2", caption.GetValue("zh-CN"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void AcceptAndRejectThroughTheEntity()
        {
            VALRELIOEntity order = (VALRELIOEntity)EntityFactory.CreateEntity("Test.Order");
            MultilingualString caption = order.GetMultilingualString("Caption");
            IVersionedMultilingualAccessorImplementor versions = caption;

            caption.Set("v1", "en-US");
            // An edit through the caption marks the owning entity as changed, and until
            // AcceptChanges there is no Original value.
            Assert.True(order.HasCommittableChanges());
            Assert.Null(versions.Get("en-US", EntityValueVersion.Original));
            // Accepting on the entity makes the caption's Original v1 and leaves nothing pending.
            order.AcceptChanges();
            Assert.False(order.HasCommittableChanges());
            Assert.Equal("v1", versions.Get("en-US", EntityValueVersion.Original));

            caption.Set("v2", "en-US");
            Assert.Equal("v2", versions.Get("en-US", EntityValueVersion.Current));
            Assert.Equal("v1", versions.Get("en-US", EntityValueVersion.Original));
            // Rejecting on the entity brings the caption's Current value back to Original, so
            // en-US reads v1 again.
            order.RejectChanges();
            Assert.Equal("v1", caption.Get("en-US"));

            // An Original written for a culture with no Current value is also returned as the
            // current value, while writing Current next leaves Original alone.
            versions.Set("loaded", "de-DE", EntityValueVersion.Original);
            Assert.Equal("loaded", caption.Get("de-DE"));

            versions.Set("v3", "en-US", EntityValueVersion.Current);
            Assert.Equal("v1", versions.Get("en-US", EntityValueVersion.Original));

            // After a round trip with ListDictionary as a known type, the restored caption must
            // still accept a Set and read it back.
            DataContractSerializer serializer = new DataContractSerializer(typeof(MultilingualString), new[] { typeof(ListDictionary) });
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, caption);
            stream.Position = 0;
            MultilingualString restored = (MultilingualString)serializer.ReadObject(stream);
            restored.Set("v4", "en-US");
            Assert.Equal("v4", restored.Get("en-US"));
        }

        [Fact]
        public void SetMultilingualStringStoresTheValue()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            MultilingualString caption = EntityFactory.CreateEntity("Test.Address").GetMultilingualString("City");
            caption.Set("Paris", "fr-FR");

            // The stored value is the given instance itself, even though it came from a
            // Test.Address property.
            order.SetMultilingualString("Caption", caption);
            Assert.Same(caption, order.GetMultilingualString("Caption"));
            // With the single fr-FR entry the string form is exactly fr-FR:Paris||.
            Assert.Equal("fr-FR:Paris||", caption.ToString());
        }

        [Fact]
        public void EmptyCultureKeyAndNullCultureAreRefused()
        {
            MultilingualString caption = EntityFactory.CreateEntity("Test.Order").GetMultilingualString("Caption");

            // Empty or null culture names and a null CultureInfo raise VALRELIODataException with
            // two distinct code prefixes, one for bad names and one for a missing CultureInfo.
            Assert.StartsWith("000014", Assert.Throws<VALRELIODataException>(() => caption.GetValue("")).ErrorCode);
            Assert.StartsWith("000014", Assert.Throws<VALRELIODataException>(() => caption.Set("x", "")).ErrorCode);
            Assert.StartsWith("000014", Assert.Throws<VALRELIODataException>(() => caption.SetValue("x", (string)null)).ErrorCode);
            Assert.StartsWith("000013", Assert.Throws<VALRELIODataException>(() => caption.GetValue((CultureInfo)null)).ErrorCode);
            Assert.StartsWith("000013", Assert.Throws<VALRELIODataException>(() => caption.SetValue("x", (CultureInfo)null)).ErrorCode);
        }
    }
}
