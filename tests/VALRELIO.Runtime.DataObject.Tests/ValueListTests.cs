/*
 * Tests the value lists: VALRELIOEnumList of enum values, StringList of strings and DataDictList
 * of key and value pairs. Each has a comma-joined string form, and Convert.ToString and
 * object.ToString return it. A comma inside an item would split into extra items when that form is
 * parsed, so StringList refuses such items, as DataDictList does for keys and values. DataDictList
 * also refuses a repeated key and looks pairs up by key.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Enums;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Enum lists.
    /// </summary>
    public class EnumListTests
    {
        [Fact]
        public void AddContainsRemoveAndStringForm()
        {
            VALRELIOEnumList<VALRELIOEnum> list = new VALRELIOEnumList<VALRELIOEnum>();
            VALRELIOEnum paid = EnumFactory.Parse("Test.OrderStatus", "Paid");
            VALRELIOEnum shipped = EnumFactory.Parse("Test.OrderStatus", "Shipped");

            // Add returns the list so calls chain, and adding paid again adds nothing, so Values
            // holds the two distinct values.
            list.Add(paid).Add(shipped).Add(paid);
            IGTPEnumList untyped = list;

            Assert.Equal(new List<string> { "1", "2" }, list.Values);
            Assert.True(untyped.Contains(paid));
            Assert.Equal("1,2", untyped.ToString());
            Assert.Equal("1,2", Convert.ToString(list));
            Assert.Equal("1,2", ((object)list).ToString());

            // Remove returns true for a present item and false once it is gone.
            Assert.True(untyped.Remove(paid));
            Assert.False(list.Remove(paid));
            Assert.False(list.Contains(paid));
            Assert.Equal(new[] { shipped }, list);
        }
    }

    /// <summary>
    /// String lists.
    /// </summary>
    public class StringListTests
    {
        [Fact]
        public void ParseAddAndFullString()
        {
            // The text is split on commas and the empty item is dropped, so a,,b gives a and b.
            StringList list = new StringList("a,,b");
            list.Add("c");

            Assert.Equal(new[] { "a", "b", "c" }, list);
            Assert.True(list.Contains("b"));
            // Contains matches whole items, not the joined text.
            Assert.False(list.Contains("a,b"));
            Assert.Equal("a,b,c", list.FullString);
            Assert.Equal("a,b,c", Convert.ToString(list));
            Assert.Equal("a,b,c", ((object)list).ToString());
            Assert.Equal(new[] { "x", "y" }, StringList.ValueOf("x,y"));
        }

        [Fact]
        public void ItemWithTheSplitterIsRefused()
        {
            StringList list = StringList.ValueOf("a");

            // An item holding the comma is refused by Add and by the constructor, and the failed
            // Add leaves the list unchanged.
            Assert.StartsWith("000022", Assert.Throws<VALRELIODataException>(() => list.Add("b,c")).ErrorCode);
            Assert.StartsWith("000022", Assert.Throws<VALRELIODataException>(() => new StringList(new List<string> { "d,e" })).ErrorCode);
            Assert.Equal(new[] { "a" }, list);
        }
    }

    /// <summary>
    /// Data dictionaries.
    /// </summary>
    public class DataDictTests
    {
        [Fact]
        public void AddLookUpAndStringForms()
        {
            // Add returns the list so pairs chain, and list[key] returns the pair or null for an
            // unknown key.
            DataDictList list = new DataDictList().Add("A.a", "1").Add("B.b", "2");

            Assert.Equal(2, list.Count);
            Assert.Equal("1", list["A.a"].Value);
            Assert.Null(list["C.c"]);
            // Key and Value join keys and values in list order, and Convert.ToString gives the
            // keys.
            Assert.Equal("A.a,B.b", list.Key);
            Assert.Equal("1,2", list.Value);
            Assert.Equal("A.a,B.b", Convert.ToString(list));

            // Assigning an existing key through the indexer moves that pair to the end, giving
            // B.b,A.a and 2,9.
            list["A.a"] = new DataDict("A.a", "9");
            Assert.Equal("B.b,A.a", list.Key);
            Assert.Equal("2,9", list.Value);

            // ToString gives key|value and Convert.ToString only the value. Equality, hash code
            // and CompareTo go by the key alone, so pairs that share a key are equal whatever
            // their values.
            DataDict dict = DataDict.ValueOf("k", "v");
            Assert.Equal("k|v", dict.ToString());
            Assert.Equal("v", Convert.ToString(dict));
            Assert.Equal(new DataDict("k", "other"), dict);
            Assert.Equal(new DataDict("k", "other").GetHashCode(), dict.GetHashCode());
            Assert.Equal(0, dict.CompareTo(DataDict.ValueOf("k", "v")));
            Assert.True(dict.CompareTo(DataDict.ValueOf("l", "v")) < 0);
            // A null key and an empty key are not equal.
            Assert.False(new DataDict(null, "x").Equals(new DataDict("", "y")));
        }

        [Fact]
        public void StringFormIsValuesWhenNoItemHasAKey()
        {
            // Arrays convert to DataDictList. When no item has a key, null and empty alike, the
            // string form is the values. A mix of keyed and keyless items has no string form and
            // throws NotSupportedException.
            DataDictList values = new[] { new DataDict(null, "x"), new DataDict("", "y") };
            DataDictList mixed = new[] { new DataDict("k", "x"), new DataDict(null, "y") };

            Assert.Equal(2, values.Count);
            Assert.Equal("x,y", Convert.ToString(values));
            Assert.Throws<NotSupportedException>(() => Convert.ToString(mixed));
        }

        [Fact]
        public void ValueOfPairsKeysWithValues()
        {
            // Both strings are split on commas and paired by position, the trailing comma adds no
            // key, and unequal counts throw Exception.
            DataDictList list = DataDictList.ValueOf("A.a,B.b,", "1,2");

            Assert.Equal("A.a,B.b", list.Key);
            Assert.Equal("2", list["B.b"].Value);
            Assert.Throws<Exception>(() => DataDictList.ValueOf("a,b", "1"));
        }

        [Fact]
        public void SplitterAndRepeatedKeyAreRefused()
        {
            DataDictList list = new DataDictList().Add("a", "1");

            // A comma in a value or key throws Exception and a repeated key throws
            // ArgumentException, and none of these adds an item.
            Assert.Throws<Exception>(() => list.Add("b", "1,2"));
            Assert.Throws<Exception>(() => list.Add("c,d", "3"));
            Assert.Throws<ArgumentException>(() => list.Add("a", "4"));
            Assert.Equal(1, list.Count);
        }
    }
}
