/*
 * Reads and writes entity properties by name through the indexer, the typed extension methods and
 * the versioned accessor, and pins the shape each value comes back in. A property that was never
 * set reads as null, or 0 through a typed getter, and is absent from the property list, the
 * dictionary and the string form.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Extensions;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Reading and writing properties.
    /// </summary>
    public class PropertyAccessTests
    {
        [Fact]
        public void IndexerDictionaryAndStringForm()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            order["ID"] = 7L;
            order["Title"] = "Pens";

            Assert.Equal("Pens", order["Title"]);
            // Amount was never assigned, so it reads as null and IsNull is true.
            Assert.Null(order["Amount"]);
            Assert.True(order.IsNull("Amount"));
            Assert.False(order.IsNull("Title"));
            // Only the properties holding a value are listed, here ID then Title.
            Assert.Equal(new[] { "ID", "Title" }, ((IEntity)order).GetProperties());
            Assert.Equal(new Dictionary<string, object> { { "ID", 7L }, { "Title", "Pens" } }, order.ToDictionary());
            // The string form is a row of bracketed names and a row of values, each cell followed
            // by a comma, joined by CRLF.
            Assert.Equal("[ID],[Title],\r\n7,Pens,", order.ToString());

            order.SetNull("Title");
            Assert.True(order.IsNull("Title"));
        }

        [Fact]
        public void TypedExtensionAccessors()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            AbstractEntity customer = EntityFactory.CreateEntity("Test.Customer");
            DateTime created = new DateTime(2026, 12, 10);

            // An unset integer property reads as 0 through GetInteger instead of throwing.
            Assert.Equal(0, order.GetInteger("Count"));
            order.SetLong("ID", 3);
            order.SetInteger("Count", 4);
            order.SetDouble("Amount", 2.5);
            order.SetBoolean("Paid", true);
            order.SetDateTime("Created", created);
            order.SetString("Title", "Ink");
            order.SetEntity("Customer", customer);
            order.Set("Caption", "x");

            Assert.Equal(3L, order.GetLong("ID"));
            Assert.Equal(4, order.GetInteger("Count"));
            // A value stored with SetInteger also reads through GetLong, so 4 comes back as 4L.
            Assert.Equal(4L, order.GetLong("Count"));
            Assert.Equal(2.5, order.GetDouble("Amount"));
            Assert.True(order.GetBoolean("Paid"));
            Assert.Equal(created, order.GetDateTime("Created"));
            Assert.Equal("Ink", order.GetString("Title"));
            // GetEntity returns the very customer instance that was set, typed as VALRELIOEntity.
            Assert.Same(customer, order.GetEntity<VALRELIOEntity>("Customer"));
            Assert.Equal("x", order.Get("Caption"));
        }

        [Fact]
        public void VersionedAccessorAndLazyState()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            IVersionedPropertyAccessorImplementor accessor = (IVersionedPropertyAccessorImplementor)order;

            // Writing only the Original version makes it visible as Current and leaves the entity
            // Unchanged, so a value can be placed without recording a change.
            accessor.Set("Title", EntityValueVersion.Original, "loaded");
            Assert.Equal("loaded", accessor.Get("Title", EntityValueVersion.Current));
            Assert.Equal(EntityState.Unchanged, ((VALRELIOEntity)order).GetEntityState());

            // A normal write then changes Current only, and Original keeps loaded.
            order["Title"] = "edited";
            Assert.Equal("loaded", accessor.Get("Title", EntityValueVersion.Original));
            Assert.Equal("edited", accessor.Get("Title", EntityValueVersion.Current));

            // The lazy flag is off by default, can be switched on, and is cleared by assigning a
            // value to that property.
            Assert.False(accessor.IsLazyState("Amount"));
            accessor.SetLazyState("Amount", true);
            Assert.True(accessor.IsLazyState("Amount"));
            order["Amount"] = 1.0;
            Assert.False(accessor.IsLazyState("Amount"));
        }
    }
}
