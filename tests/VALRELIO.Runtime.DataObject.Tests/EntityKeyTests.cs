/*
 * Checks entity keys. An entity's key comes from the key property named in its metadata, and keys
 * compare by entity name, key class and value. Entity equality and hash codes follow the key. The
 * concrete key classes convert assigned values, format as Name{value} and survive a
 * DataContractSerializer round trip. AbstractKey's static helpers build keys from key metadata and
 * check which value types may serve as keys.
 */
using System.IO;
using System.Runtime.Serialization;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.Metadata.Model.Entity;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Entity keys.
    /// </summary>
    public class EntityKeyTests
    {
        /// <summary>
        /// Serializes to memory and reads back with the same serializer; the stream is rewound
        /// first because reading starts at the current position.
        /// </summary>
        private static object RoundTrip(object value)
        {
            DataContractSerializer serializer = new DataContractSerializer(value.GetType());
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, value);
            stream.Position = 0;
            return serializer.ReadObject(stream);
        }

        [Fact]
        public void KeyComesFromTheMetadataKeyProperty()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            // A key property that was never set gives a null key rather than a key with a default
            // value.
            Assert.Null(order.GetEntityKey());

            order["ID"] = 42L;
            AbstractEntity same = EntityFactory.CreateEntity("Test.Order");
            // The int 42 here and the long 42L above give equal keys, so the value ends up in the
            // key property's Int64 type.
            same["ID"] = 42;
            AbstractEntity customer = EntityFactory.CreateEntity("Test.Customer");
            customer["Code"] = "C1";

            LongKey key = Assert.IsType<LongKey>(order.GetEntityKey());
            Assert.Equal(42L, key.Value);
            Assert.Equal("Test.Order", key.EntityName);
            Assert.Equal(key, same.GetEntityKey());
            AbstractEntity other = EntityFactory.CreateEntity("Test.Order");
            // (1L << 32) + 43 has 1 in its high half and 43 in its low half. Int64 hashing XORs
            // these halves, giving 42, the same hash as 42; == still tells the two entities apart.
            other["ID"] = (1L << 32) + 43;
            Assert.Equal(order.GetHashCode(), other.GetHashCode());
            Assert.True(order == same);
            Assert.False(order == other);
            Assert.Equal(key.GetHashCode(), same.GetEntityKey().GetHashCode());
            Assert.Equal("Test.Order{42}", key.ToString());
            Assert.Equal(new StringKey("Test.Customer", "C1"), customer.GetEntityKey());
            // Equal values under different entity names are not equal keys.
            Assert.NotEqual<AbstractKey>(new LongKey("Test.OrderLine", 42), key);
            // The model entity Test.Address gives a null key.
            Assert.Null(EntityFactory.CreateEntity("Test.Address").GetEntityKey());
        }

        [Fact]
        public void CreateEntityKeyFromKeyInfo()
        {
            IEntityKeyInfo keyInfo = MetadataHelper.Instance.GetEntityInfo("Test.Order").EntityKey;

            // With true the string "5" becomes a LongKey of 5 for this Int64 key; with false it
            // stays a StringKey.
            Assert.Equal(new LongKey("Test.Order", 5), AbstractKey.CreateEntityKey(keyInfo, "5", true));
            Assert.Equal(new StringKey("Test.Order", "5"), AbstractKey.CreateEntityKey(keyInfo, "5", false));
            Assert.StartsWith("000018", Assert.Throws<VALRELIODataException>(() => AbstractKey.CreateEntityKey(keyInfo, null, true)).ErrorCode);
            // A null value and a double are refused with two different codes, the same ones
            // CheckKeyType raises.
            Assert.StartsWith("000019", Assert.Throws<VALRELIODataException>(() => AbstractKey.CreateEntityKey(keyInfo, 1.5, false)).ErrorCode);
        }

        [Fact]
        public void CheckKeyTypeAcceptsLongAndString()
        {
            AbstractKey.CheckKeyType(1L);
            AbstractKey.CheckKeyType("a");
            // With false, CheckKeyType returns false for an unsupported type instead of throwing.
            Assert.False(AbstractKey.CheckKeyType(1.5, false));
            Assert.StartsWith("000018", Assert.Throws<VALRELIODataException>(() => AbstractKey.CheckKeyType(null)).ErrorCode);
            Assert.StartsWith("000019", Assert.Throws<VALRELIODataException>(() => AbstractKey.CheckKeyType(1.5)).ErrorCode);
        }

        [Fact]
        public void SingleKeysConvertAndCompare()
        {
            IntegerKey key = new IntegerKey("Test.OrderLine");
            key.Value = 9;
            ((IEntityKey)key).Value = "12";

            // Setting through the untyped IEntityKey.Value converted the string "12" to the int
            // 12, replacing the earlier 9.
            Assert.Equal(12, key.Value);
            Assert.Equal(new IntegerKey("Test.OrderLine", 12), key);
            // An IntegerKey and a LongKey with the same name and value differ, so the key class
            // takes part in equality.
            Assert.NotEqual<AbstractKey>(new LongKey("Test.OrderLine", 12), key);
            Assert.Equal(key, RoundTrip(key));
            Assert.Equal(new LongKey("Test.Order", 3), RoundTrip(new LongKey("Test.Order", 3)));
            // An empty entity name is refused as soon as the key is constructed.
            Assert.StartsWith("000005", Assert.Throws<VALRELIODataException>(() => new StringKey("", "a")).ErrorCode);
        }
    }
}
