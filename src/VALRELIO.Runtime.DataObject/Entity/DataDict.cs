/*
 * Models dictionary-typed values: DataDict is one key/value pair, and DataDictList is an ordered
 * list of them with comma-joined string forms. Pair equality goes by key when the key is non-empty
 * and by value otherwise. This single rule drives the list's duplicate check, the pair hash, and
 * ordering. QueryValue and IConvertible.ToString choose between joining keys and joining values,
 * depending on whether every pair has a real key. ValueOf parses comma-separated key and value
 * strings back into pairs, which is why Add rejects commas.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System;

namespace VALRELIO.Runtime.DataObject
{
    /// <summary>
    /// 字典数组
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Key: {Key}, Value: {Value}")]
    public class DataDictList : IEnumerable<DataDict>,
                                ISerializable,
                                IConvertible,
                                IDataDictInternal
    {
        /// <summary>
        /// 字典类型存储为字符串类型时的分隔符号
        /// </summary>
        public const string Splitter = ",";
        /// <summary>
        /// Char form used by ValueOf, because Trim and Split take chars.
        /// </summary>
        public const char SplitterChar = ',';

        /// <summary>
        /// Keeps insertion order, which is also the order of the joined Key and Value strings.
        /// </summary>
        private readonly List<DataDict> _innerList;

        /// <summary>
        /// 初始化字典数组的、
        /// </summary>
        public DataDictList()
        {
            _innerList = new List<DataDict>();
        }

        /// <summary>
        /// 获取内容的数量
        /// </summary>
        public int Count
        {
            get { return _innerList.Count; }
        }

        #region IDataDictInternal

        string IDataDictInternal.QueryValue
        {
            get
            {
                // For [("a","1"),("b","2")] the count is 2, equal to the list size, so the result
                // is "a,b". For [("","x"),("","y")] the count is 0, so the result is "x,y". A mix
                // of keyed and keyless pairs throws. An empty list takes the count-0 branch and
                // returns "".
                int count = _innerList.Count(item => ((IDataDictInternal) item).IsRealKey);

                //当里面的所有item都不符合realKey时，取各项的Value
                if (count == 0)
                {
                    return string.Join(Splitter, _innerList.Select(item => item.Value));
                }

                //当里面的所有item都符合realKey时，取各项的Key
                if (count == _innerList.Count)
                {
                    return string.Join(Splitter, _innerList.Select(item => item.Key));
                }

                throw new NotSupportedException("无法确定里面的值的一致性");
            }
        }

        bool IDataDictInternal.IsRealKey
        {
            get
            {
                // An empty list counts 0 of 0 and so reports true.
                int count = _innerList.Count(item => ((IDataDictInternal) item).IsRealKey);

                return count == _innerList.Count;
            }
        }
        #endregion

        public string Value
        {
            // Keyless pairs contribute "", so for [("","x"),("b","2")] the Key form is ",b" and
            // the Value form is "x,2".
            get { return string.Join(Splitter, _innerList.Select(item => item.Value)); }
        }

        public string Key
        {
            get { return string.Join(Splitter, _innerList.Select(item => item.Key)); }
        }

        /// <summary>
        /// 获取指定键的<see cref="DataDict"/>，若没有找到，则返回NULL
        /// </summary>
        /// <param name="key">要获取DictItem的键，不能为空或者null</param>
        /// <returns></returns>
        public DataDict this[string key]
        {
            // DataDict.Key never returns null, so a null key finds nothing, and "" finds the first
            // keyless pair.
            get { return _innerList.FirstOrDefault(item => item.Key == key); }
            set
            {
                // Every pair with the same non-empty key is removed before the new pair is
                // appended. A replaced pair therefore moves to the end. With a null or empty key
                // nothing is removed and the value is just appended.
                if (!string.IsNullOrEmpty(key))
                {
                    _innerList.RemoveAll(d => d.Key == key);
                }
                _innerList.Add(value);
            }
        }

        #region 基本功能

        #region Add

        /// <summary>
        /// 向字典集合中添加字符串
        /// 这里的键值对需要有严谨的限制
        /// </summary>
        /// <param name="key">欲添加的索引</param>
        /// <param name="value">欲添加的值<see cref="DataDict.Value"/></param>
        public DataDictList Add(string key, string value)
        {
            // Commas are rejected in both parts so that the joined forms can be split back by
            // ValueOf. Null is allowed.
            this.CheckStrLimit(key);
            this.CheckStrLimit(value);

            DataDict dict = new DataDict(key, value);
            this.Add(dict);

            return this;
        }

        private void CheckStrLimit(string str)
        {
            if (str != null && str.Contains(Splitter))
            {
                throw new Exception("字典类型的的值不允许含有[,]");
            }
        }

        public DataDictList Add(DataDict dict)
        {
            // Contains uses DataDict.Equals, which matches keyed pairs by key alone. A second "a"
            // pair throws even when its value differs. Keyless pairs skip the check, so repeated
            // keyless values are allowed.
            if (!string.IsNullOrEmpty(dict.Key) //通道 Key ，不管IDictItem内容
                && _innerList.Contains(dict))
            {
                throw new ArgumentException("Key为" + dict.Key + "的字典项已存在");
            }
            _innerList.Add(dict);

            return this;
        }

        #endregion

        #endregion

        #region ValueOf

        /// <summary>
        /// 将两个字符串中的参数分开
        /// </summary>
        /// <param name="key">预计分开的key，如：A.a,B.b,c,d</param>
        /// <param name="value">预计分开的value，如：1,2,3,4</param>
        /// <returns>转化后的结果，在这个结果中key与value将会一一对应</returns>
        public static DataDictList ValueOf(string key, string value)
        {
            // Leading and trailing commas are trimmed before splitting. For key "A.a,B.b," and
            // value "1,2", the keys become [A.a, B.b], the values [1, 2], and the result holds two
            // pairs. An empty string splits to one empty element, and an inner ",," yields an
            // empty key that skips the duplicate check.
            string trimmedKey = key.Trim(SplitterChar);
            string[] keys = trimmedKey.Split(SplitterChar);

            string trimmedValue = value.Trim(SplitterChar);
            string[] values = trimmedValue.Split(SplitterChar);

            if (keys.Length != values.Length)
            {
                throw new Exception("字典的key与value的数量不匹配");
            }

            DataDictList dict = new DataDictList();
            for (int i = 0; i < values.Length; i++)
            {
                // Goes through Add, so a repeated non-empty key throws ArgumentException.
                dict.Add(keys[i], values[i]);
            }

            return dict;
        }

        public static implicit operator DataDictList(DataDict[] dictArray)
        {
            DataDictList list = new DataDictList();

            // Each element goes through Add(DataDict), so repeated non-empty keys in the array
            // throw.
            foreach (var item in dictArray)
            {
                list.Add(item);
            }

            return list;
        }

        #endregion

        #region interface

        #region IEnumerable

        IEnumerator<DataDict> IEnumerable<DataDict>.GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        #endregion

        #region ISerializable

        protected DataDictList(SerializationInfo info, StreamingContext context)
        {
            // Restores the list stored under "InnerList" by GetObjectData below.
            _innerList = (List<DataDict>) info.GetValue("InnerList", typeof (List<DataDict>));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("InnerList", _innerList);
        }


        #endregion

        #region IConvertible

        TypeCode IConvertible.GetTypeCode()
        {
            throw new NotImplementedException();
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            // Same choice as QueryValue: all keyed pairs join keys, no keyed pairs join values,
            // and a mix throws.
            int count = _innerList.Count(item => ((IDataDictInternal) item).IsRealKey);

            //当里面的所有item都不符合realKey时，取各项的Value
            if (count == 0)
            {
                return string.Join(Splitter, _innerList.Select(item => item.Value));
            }

            //当里面的所有item都符合realKey时，取各项的Key
            if (count == _innerList.Count)
            {
                return string.Join(Splitter, _innerList.Select(item => item.Key));
            }

            throw new NotSupportedException();
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// 字典对象
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Key: {Key}, Value: {Value}")]
    public class DataDict : ISerializable,
                            IConvertible,
                            IComparable<DataDict>,
                            IDataDictInternal
    {
        #region field

        /// <summary>
        /// Both fields may hold null. Key and Value turn null into "", while IsRealKey, IsEmpty and
        /// serialization read the raw fields.
        /// </summary>
        private string _key;
        private string _value;

        #endregion

        #region constructor

        public DataDict(string key, string value)
        {
            _key = key;
            _value = value;
        }

        #endregion

        #region properties

        #region IDataDictInternal

        bool IDataDictInternal.IsRealKey
        {
            // A pair counts as keyed only when its raw key is neither null nor empty.
            get { return !string.IsNullOrEmpty(_key); }
        }

        #endregion

        public string Value
        {
            get { return _value ?? ""; }
        }

        public string Key
        {
            get { return _key ?? ""; }
        }

        string IDataDictInternal.QueryValue
        {
            get
            {
                if (((IDataDictInternal) this).IsRealKey)
                {
                    return this.Key;
                }

                return this.Value;
            }
        }

        #endregion

        #region interface

        #region IComparable

        public int CompareTo(DataDict other)
        {
            // If either side has a key, the keys are compared ordinally, so a keyless pair sorts
            // before a keyed one because "" is less than any key. Only two keyless pairs are
            // ordered by value.
            if (Key.Length > 0 || other.Key.Length > 0)
            {
                return string.CompareOrdinal(Key, other.Key);
            }
            return string.CompareOrdinal(Value, other.Value);
        }

        #endregion

        #region IConvertible

        TypeCode System.IConvertible.GetTypeCode()
        {
            throw new NotImplementedException();
        }

        bool System.IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        char System.IConvertible.ToChar(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        sbyte System.IConvertible.ToSByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        byte System.IConvertible.ToByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        short System.IConvertible.ToInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        ushort System.IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        int System.IConvertible.ToInt32(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        uint System.IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        long System.IConvertible.ToInt64(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        ulong System.IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        float System.IConvertible.ToSingle(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        double System.IConvertible.ToDouble(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        decimal System.IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        DateTime System.IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        string System.IConvertible.ToString(IFormatProvider provider)
        {
            // Returns the value even when a key is present, unlike DataDictList's conversion,
            // which returns keys when every pair is keyed.
            return this.Value;
        }

        object System.IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region ISerializable

        protected DataDict(SerializationInfo info, StreamingContext context)
        {
            // Restores the raw fields, so a null key or value saved by GetObjectData comes back as
            // null.
            _key = info.GetString("Key");
            _value = info.GetString("Value");
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Key", _key);
            info.AddValue("Value", _value);
        }

        #endregion

        #endregion

        #region ValueOf

        public static DataDict ValueOf(string key, string value)
        {
            return new DataDict(key, value);
        }

        #endregion

        #region Basic

        [Obsolete("该函数为升级使用，不建议主动调用")]
        public static implicit operator string(DataDict dic)
        {
            if (dic == null)
            {
                return null;
            }

            // A null value yields "" through the Value property.
            return dic.Value;
        }

        public override string ToString()
        {
            // Produces "a|1" for a keyed pair and "|x" for a keyless one.
            return Key + "|" + Value;
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (!(obj is DataDict))
            {
                return false;
            }

            DataDict other = obj as DataDict;

            // Keyed pairs compare keys only, so ("a","1") equals ("a","2"). A keyed pair never
            // equals a keyless one. Two keyless pairs compare by value. A null or non-DataDict
            // argument gives false.
            if (this.Key.Length > 0)
            {
                if (other.Key == this.Key)
                {
                    return true;
                }

                return false;
            }

            if (other.Key.Length > 0)
            {
                return false;
            }

            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            // Keyed pairs hash on the key alone, and keyless pairs hash as ""'s hash times 29 plus
            // the value hash. This matches Equals, which ignores the value exactly when a key is
            // present.
            return Key.GetHashCode() * 29 + (Key.Length > 0 ? 0 : Value.GetHashCode());
        }

        public static bool operator !=(DataDict dict1, DataDict dict2)
        {
            return !(dict1 == dict2);
        }

        public static bool operator ==(DataDict dict1, DataDict dict2)
        {
            // object.Equals is used for the null test so that this operator does not call itself.
            // Two nulls compare equal.
            if (!object.Equals(dict1, null))
            {
                return dict1.Equals(dict2);
            }

            if (!object.Equals(dict2, null))
            {
                return false;
            }

            return true;
        }

        public bool IsEmpty
        {
            get
            {
                // Reads the raw fields, so a pair is empty when both the key and the value are
                // null or "".
                return string.IsNullOrEmpty(_key) && string.IsNullOrEmpty(_value);
            }
        }
        #endregion
    }
}
