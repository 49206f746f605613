/*
 * Checks the runtime enums EnumFactory builds from enum metadata. It covers lookup by name or by
 * value and the single instance per item. It also covers composite enums made of several items and
 * the list forms of both. Finally it checks the error codes for unknown types, names and values.
 * Test.OrderStatus is a plain enum with New, Paid and Shipped valued 0, 1 and 2. Test.Colors is
 * composite, with Red, Green and Blue valued 1, 2 and 4.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Enums;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Enums.
    /// </summary>
    public class EnumTests
    {
        private const string Status = "Test.OrderStatus";
        private const string Colors = "Test.Colors";

        /// <summary>
        /// Runs the action, expects a VALRELIODataException and returns its error code for a prefix
        /// check.
        /// </summary>
        private static string ErrorOf(Action action)
        {
            return Assert.Throws<VALRELIODataException>(action).ErrorCode;
        }

        [Fact]
        public void ItemsByNameAndValue()
        {
            IDictionary<string, VALRELIOEnum> items = EnumFactory.GetEnumItems(Status);
            VALRELIOEnum paid = EnumFactory.Parse(Status, "Paid");

            // The dictionary's keys come in metadata order.
            Assert.Equal(new[] { "New", "Paid", "Shipped" }, items.Keys);
            Assert.Same(items["Paid"], paid);
            // Parse by name and ValueOf by value give the very same instance, so items can be
            // compared by reference.
            Assert.Same(paid, EnumFactory.ValueOf(Status, "1"));
            Assert.Equal(Status, paid.TypeName);
            Assert.Equal("Paid", paid.Name);
            Assert.Equal("1", paid.Value);
            // The runtime class for an enum name is VALRELIOEnum itself, not a generated subclass.
            Assert.Equal(typeof(VALRELIOEnum), EnumFactory.GetRuntimeClass(Status));
            Assert.Equal(3, VALRELIOEnum.GetEnumItems(Status).Length);
        }

        [Fact]
        public void BaseItemMetadataEqualityAndValueConversion()
        {
            VALRELIOEnum paid = EnumFactory.Parse(Status, "Paid");

            Assert.Equal("Paid", paid.GetMetadata().Name);
            Assert.Equal("1", paid.GetMetadata().Value);
            Assert.True(paid == EnumFactory.Parse(Status, "Paid"));
            Assert.True(paid != EnumFactory.Parse(Status, "New"));
            // Equality needs the same enum type: a Test.Colors item is not equal to a
            // Test.OrderStatus item.
            Assert.False(paid.Equals(EnumFactory.Parse(Colors, "Red")));
            // The implicit conversion to string, ToString and Convert.ToString all give the item
            // value, not its name.
            string value = paid;
            Assert.Equal("1", value);
            Assert.Equal("1", paid.ToString());
            Assert.Equal("1", Convert.ToString(paid));
        }

        [Fact]
        public void BasicEnumsSkipUnknownEntries()
        {
            // The basic-enum forms drop entries they cannot resolve (Nope, value 9) instead of
            // failing, and they keep the input order, so "4,9,2" gives Blue then Green.
            VALRELIOEnum[] parsed = EnumFactory.ParseBasicEnums(Colors, "Red,Nope,Blue");
            VALRELIOEnum[] valued = EnumFactory.ValueOfBasicEnums(Colors, "4,9,2");

            Assert.Equal(new[] { "Red", "Blue" }, Array.ConvertAll(parsed, e => e.Name));
            Assert.Equal(new[] { "Blue", "Green" }, Array.ConvertAll(valued, e => e.Name));
        }

        [Fact]
        public void CompositeEnumFromNamesAndValues()
        {
            VALRELIOEnum red = EnumFactory.Parse(Colors, "Red");
            VALRELIOEnum blue = EnumFactory.Parse(Colors, "Blue");
            VALRELIOEnum green = EnumFactory.Parse(Colors, "Green");

            VALRELIOEnum composite = EnumFactory.Parse(Colors, "Red,Blue");
            // Red (1) and Blue (4) come out from higher value to lower, whatever the input order:
            // name "Blue,Red" and value "4,1".
            Assert.Equal("Blue,Red", composite.Name);
            Assert.Equal("4,1", composite.Value);
            Assert.Equal(composite, EnumFactory.ValueOf(Colors, "1,4"));
            // The | operator builds a composite equal to the one parsed from "Red,Blue".
            Assert.Equal(composite, red | blue);
            Assert.True(composite.Contains(red));
            Assert.False(composite.Contains(green));
            // Contains(blue | green) is true even though Green is absent, so one shared item is
            // enough here.
            Assert.True(composite.Contains(blue | green));
            Assert.Equal(new[] { blue, red }, composite.ToArray());
            // A composite has no single item metadata, so GetMetadata gives null.
            Assert.Null(composite.GetMetadata());

            // The & operator keeps the shared items; a result holding only Blue is the same
            // instance as the basic Blue item.
            Assert.Same(blue, composite & (blue | green));
            Assert.Same(red, EnumFactory.Parse(Colors, "Red"));
            // For the composite type, an empty name gives an empty value and a null value gives no
            // items; the plain enum refuses both cases.
            Assert.Equal("", EnumFactory.Parse(Colors, "").Value);
            Assert.Empty(EnumFactory.ValueOf(Colors, null).ToArray());
        }

        [Fact]
        public void EnumListsFromNamesAndValues()
        {
            IGTPEnumList byName = EnumFactory.ParseList(Status, "New,Shipped");
            IGTPEnumList byValue = EnumFactory.ValueOfList(Status, "0,2");

            Assert.IsType<VALRELIOEnumList<VALRELIOEnum>>(EnumFactory.GetList(Status));
            // ParseList by names and ValueOfList by values give lists with the same item values,
            // "0" and "2".
            Assert.Equal(new List<string> { "0", "2" }, byName.Values);
            Assert.Equal(byName.Values, byValue.Values);
            // Unlike ParseBasicEnums, ParseList fails on an unknown name.
            Assert.StartsWith("000020", ErrorOf(() => EnumFactory.ParseList(Status, "New,Lost")));
        }

        [Fact]
        public void UnknownAndEmptyInputsAreRefused()
        {
            Assert.StartsWith("000017", ErrorOf(() => EnumFactory.GetEnumItems("Test.Nothing")));
            Assert.StartsWith("000017", ErrorOf(() => VALRELIOEnum.GetEnumItems("Test.Nothing")));
            Assert.StartsWith("000017", ErrorOf(() => EnumFactory.ParseBasicEnums("Test.Nothing", "A")));
            Assert.StartsWith("000020", ErrorOf(() => EnumFactory.Parse(Status, "Lost")));
            // For a composite type one unknown part, such as Black here or 8 below, fails the
            // whole call.
            Assert.StartsWith("000020", ErrorOf(() => EnumFactory.Parse(Colors, "Red,Black")));
            Assert.StartsWith("000021", ErrorOf(() => EnumFactory.ValueOf(Status, "9")));
            Assert.StartsWith("000021", ErrorOf(() => EnumFactory.ValueOf(Colors, "1,8")));
            Assert.StartsWith("000011", ErrorOf(() => EnumFactory.Parse(Status, "")));
            Assert.StartsWith("000012", ErrorOf(() => EnumFactory.ValueOf(Status, null)));
            Assert.StartsWith("000005", ErrorOf(() => EnumFactory.Parse("", "New")));
            Assert.StartsWith("000005", ErrorOf(() => EnumFactory.GetRuntimeClass(null)));
        }
    }
}
