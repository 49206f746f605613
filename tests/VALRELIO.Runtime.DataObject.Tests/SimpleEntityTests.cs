/*
 * Checks SimpleEntity, the entity used for query and model types such as Test.OrderView. It covers
 * the indexer, nulls, the property list and string form, list properties typed by their element
 * type, multilingual text without a separate Original version, and Clone. Here a property assigned
 * null stays listed, and the key is a StringKey holding the Title value.
 */
using System.Collections;
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Entity;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Simple (query and model) entities.
    /// </summary>
    public class SimpleEntityTests
    {
        [Fact]
        public void IndexerNullsAndStringForm()
        {
            AbstractEntity view = EntityFactory.CreateEntity("Test.OrderView");
            view["Title"] = "Pens";
            // Caption, assigned null, is listed with an empty cell, while Tags, never set, is not
            // listed.
            view["Caption"] = null;

            Assert.Equal("Pens", view["Title"]);
            Assert.True(view.IsNull("Caption"));
            Assert.True(view.IsNull("Tags"));
            Assert.Null(view["Tags"]);
            Assert.Equal(new[] { "Caption", "Title" }, ((IEntity)view).GetProperties());
            Assert.Equal("[Caption],[Title],\r\n,Pens,", view.ToString());
            // The key holds the Title value Pens.
            Assert.Equal(new StringKey("Test.OrderView", "Pens"), view.GetEntityKey());

            // SetNull removes Title and is accepted for the absent Tags, leaving only Caption,
            // which was nulled through the indexer.
            view.SetNull("Title");
            view.SetNull("Tags");
            Assert.Equal(new[] { "Caption" }, ((IEntity)view).GetProperties());
        }

        [Fact]
        public void ListsAreListsOfTheElementType()
        {
            AbstractEntity view = EntityFactory.CreateEntity("Test.OrderView");
            view["Tags"] = null;

            // A null list property yields a List<string>, and later calls return that same
            // instance.
            IList tags = view.GetList("Tags");
            Assert.IsType<List<string>>(tags);
            Assert.Same(tags, view.GetList("Tags"));
            // Entity lists use the runtime class from EntityFactory as their element type, and
            // enum lists use VALRELIOEnum.
            Assert.IsType(typeof(List<>).MakeGenericType(EntityFactory.GetRuntimeClass("Test.OrderLine")), view.GetList("Lines"));
            Assert.IsType(typeof(List<>).MakeGenericType(EntityFactory.GetRuntimeClass("Test.Address")), view.GetList("Addresses"));
            Assert.IsType<List<VALRELIO.Runtime.DataObject.Enums.VALRELIOEnum>>(view.GetList("Statuses"));
            // Lists fetched with GetList become listed properties and show as [List] in the string
            // form.
            Assert.Equal("[Addresses],[Lines],[Statuses],[Tags],\r\n[List],[List],[List],[List],", view.ToString());
        }

        [Fact]
        public void MultilingualTextHasNoSecondVersion()
        {
            AbstractEntity address = EntityFactory.CreateEntity("Test.Address");

            MultilingualString city = address.GetMultilingualString("City");
            city.Set("Lyon", "fr-FR");

            Assert.Same(city, address["City"]);
            // The Original version already returns Lyon without any AcceptChanges, so one value
            // serves both versions.
            Assert.Equal("Lyon", ((IVersionedMultilingualAccessorImplementor)city).Get("fr-FR", EntityValueVersion.Original));
        }

        [Fact]
        public void CloneCopiesValues()
        {
            SimpleEntity view = (SimpleEntity)EntityFactory.CreateEntity("Test.OrderView");
            view["Title"] = "Pens";

            // The clone has the source's runtime type and its own values, so changing its Title
            // leaves the source's Pens.
            SimpleEntity clone = view.Clone();
            clone["Title"] = "Ink";

            Assert.IsType(view.GetType(), clone);
            Assert.Equal("Pens", view["Title"]);
            Assert.Equal("Ink", clone["Title"]);
        }
    }
}
