/*
 * Represents an entity key made of several named property values, kept in a case-insensitive
 * HybridDictionary and filled one property at a time through the string indexer. GetValue hands
 * out that dictionary itself, while SetValue always logs and throws, so the parts can be changed
 * only through the indexer. Equals, GetHashCode and ToString all work from the entity name plus
 * the dictionary entries. Custom serialization writes the dictionary under the "Properties" name
 * that the protected constructor reads back.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using System.Text;
using VALRELIO.Runtime.Common.Logging;

namespace VALRELIO.Runtime.DataObject.Entity
{
    [Serializable]
    internal class CompositeKey : AbstractKey, ICompositeKey
    {
        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger<CompositeKey>();

        /// <summary>
        /// Created with caseInsensitive set to true, so "Id" and "ID" address the same part;
        /// GetHashCode hashes keys with OrdinalIgnoreCase to match this.
        /// </summary>
        IDictionary _properties = new HybridDictionary(true);

        public CompositeKey(string entityName)
            : base(entityName)
		{ 
		}

        protected override object GetValue()
        {
            return this._properties;
        }

        protected override void SetValue(object value)
        {
            logger.WriteTraceLog(LogLevel.Error, " 不允许设置组合键值：" + GetType().FullName);
            throw new VALRELIODataException(DataErrorCode.CAN_NOT_SET_COMPOSITE_KEY_VALUE, GetType().FullName);
        }

        new public IDictionary Value
        {
            // The cast matches GetValue, which returns the _properties dictionary itself rather
            // than a copy.
            get { return (IDictionary)base.Value; }
            set { base.Value = value; }
        }

        public object this[string propertyName]
        {
            get
            {
                // Reading a property that was never set yields null rather than throwing, because
                // HybridDictionary returns null for absent keys.
                return this._properties[propertyName];
            }
            set
            {
                _properties[propertyName] = value;
            }
        }

        /// <summary>
        /// 获得哈希码
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 39 * EntityName.GetHashCode();
            // Entries are combined with XOR, so the result does not depend on the order in which
            // the dictionary enumerates them; an entry with a null value adds only its key hash
            // times 29.
            foreach(DictionaryEntry dictionaryEntry in this._properties)
            {
                hash ^= (StringComparer.OrdinalIgnoreCase.GetHashCode(dictionaryEntry.Key) * 29 + (dictionaryEntry.Value == null ? 0 : dictionaryEntry.Value.GetHashCode()));
            }
            return hash;
        }

        /// <summary>
        /// 判断相等
        /// </summary>
        /// <param name="obj">要比较的对象</param>
        /// <returns>相等为真，否则为假</returns>
        public override bool Equals(object obj)
        {
            if (this == obj) { return true; }

            if (obj == null || obj.GetType() != GetType()) { return false; }

            CompositeKey other = (CompositeKey)obj;
            // The entity name is compared case-sensitively, while property names below are matched
            // through the case-insensitive indexer of the other key.
            if (!EntityName.Equals(other.EntityName))
            {
                return false;
            }
            if (this._properties.Count != other._properties.Count)
            {
                return false;
            }

            foreach (DictionaryEntry dictionaryEntry in this._properties)
            {
                if (!Object.Equals(dictionaryEntry.Value, other[(string)dictionaryEntry.Key]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 返回实体键值的字符串表示
        /// </summary>
        /// <returns>键值字符串</returns>
        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append(EntityName);
            buffer.Append("{");
            foreach (DictionaryEntry dictionaryEntry in this._properties)
            {
                // Example: entity Order with Id=5 and Line=2 gives "Order{Id=5;Line=2;}" in
                // dictionary order; a key with no parts gives "Order{}".
                buffer.Append(dictionaryEntry.Key).Append('=').Append(dictionaryEntry.Value).Append(';');
            }
            buffer.Append('}');
            return buffer.ToString();
        }

        #region ISerializable 成员

        protected CompositeKey(SerializationInfo info, StreamingContext context)
            :base(info, context)
        {
            // Must use the same "Properties" name that GetObjectData writes.
            _properties = (HybridDictionary)info.GetValue("Properties", typeof(HybridDictionary));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Properties", _properties);
        }

        #endregion
    }
}
