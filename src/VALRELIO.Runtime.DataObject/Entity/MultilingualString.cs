/*
 * Stores one string per culture key and can keep two snapshots of them: an original set and, once
 * edited, a current copy. With delta enabled, the first SetValue copies the original entries into
 * a new current dictionary and marks the object dirty; reads go through Values, which picks the
 * current copy while dirty and the original otherwise. AcceptChanges promotes the current copy,
 * RejectChanges drops it, and HasCommittableChanges reports the dirty flag. Culture-based
 * overloads turn a CultureInfo or culture name into a key through the system info, and the
 * versioned interface lets callers read or write the original snapshot directly.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using VALRELIO.Runtime.Common.Logging;
using VALRELIO.Runtime.Core;


namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    ///      多语言值类型类定义
    /// </summary>
    [Serializable]
    public class MultilingualString : ICommittable, ISerializable, IEnumerable, IVersionedMultilingualAccessorImplementor
    {
        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger(typeof(MultilingualString));

        /// <summary>
        /// Optional per-instance system info; when null, culture lookups fall back to the shared
        /// SystemInfo.Instance.
        /// </summary>
        private SystemInfo _systemInfo;

        private SystemInfo GetSystemInfo()
        {
            if (_systemInfo != null)
            {
                return _systemInfo;
            }

            return SystemInfo.Instance;
        }

        #region Snapshot Data

        /// <summary>
        /// Both dictionaries map culture key to string; ListDictionary returns null for a missing
        /// key, so asking for an absent culture yields null rather than throwing.
        /// </summary>
        private ListDictionary _originalValues; // 索引是多语言的Key
        private ListDictionary _currentValues; // 只有设置对象值的时候，才会创建一个实例存储新值

        /// <summary>
        /// Set only by the first delta write and cleared by AcceptChanges or RejectChanges; it
        /// decides which snapshot Values returns and is the object's whole answer to
        /// HasCommittableChanges.
        /// </summary>
        private bool _isDirty; // 标志该多语言对象是否被修改（用于缓存）

        /// <summary>
        /// Fixed at construction; when false every write lands directly in the original snapshot,
        /// so the object never becomes dirty.
        /// </summary>
        private bool _useDelta;

        #endregion

        /// <summary>
        ///     多语言对象的构造时候
        /// </summary>
        /// <param name="useDelta">是否开启ORIGINAL/CURRENT双快照功能</param>
        internal MultilingualString(bool useDelta)
        {
            _originalValues = new ListDictionary();
            _isDirty = false; // 标志该对象的初始状态
            _currentValues = null;

            _useDelta = useDelta;
        }

        /// <summary>
        /// Lets a caller supply its own system info instead of the shared instance.
        /// </summary>
        internal MultilingualString(bool useDelta, SystemInfo systemInfo)
            : this(useDelta)
        {
            this._systemInfo = systemInfo;
        }

        /// <summary>
        ///     根据多语言Key得到特定多语言字符串的字符数据值
        /// </summary>
        /// <param name="cultureKey">多语言的Key</param>
        /// <returns>特定多语言字符串的字符数据值</returns>
        public string GetValue(string cultureKey)
        {
            // Null or empty keys are rejected before any lookup; a key that is simply absent
            // returns null.
            if (string.IsNullOrEmpty(cultureKey))
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的区域信息主键不允许为空或者null");
                throw new VALRELIODataException(DataErrorCode.CULTURE_KEY_NOT_ALLOWED_NULL_OR_EMPTY, typeof(string).FullName);
            }

            return (string) Values[cultureKey];
        }

        internal IDictionary Values
        {
            get
            {
                // While dirty, the current copy already holds every original entry plus the edits,
                // so it alone answers reads.
                if (_isDirty)
                {
                    return _currentValues;
                }
                return _originalValues;
            }
        }

        /// <summary>
        ///     得到该多语言对象内部多语言字符串值值组集合数量
        /// </summary>
        public int Count
        {
            get { return Values.Count; }
        }

        /// <summary>
        ///     根据区域信息对象得到特定多语言字符串的字符数据值
        /// </summary>
        /// <param name="culture">区域信息对象</param>
        /// <returns>特定多语言字符串的字符数据值</returns>
        public string GetValue(CultureInfo culture)
        {
            if (culture == null)
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的区域信息对象不允许为null");
                throw new VALRELIODataException(DataErrorCode.CULTURE_NOT_ALLOWED_NULL, typeof(CultureInfo).FullName);
            }

            var systemInfo = GetSystemInfo();

            var cultureKey = culture == null ? null : systemInfo.GetCultureKey(culture);

            return GetValue(cultureKey);
        }

        public string Get(string cultureName)
        {
            // CultureInfo.GetCultureInfo throws for a name it does not recognise, before any
            // lookup happens.
            CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
            return GetValue(culture);
        }

        public string Get()
        {
            var systemInfo = GetSystemInfo();

            // The culture is whatever the system info reports at call time.
            CultureInfo culture = systemInfo.GetCurrentCulture();
            return GetValue(culture);
        }

        /// <summary>
        ///     根据多语言主键设置多语言对象的字符数据值
        /// </summary>
        /// <param name="value">多语言字符数据值</param>
        /// <param name="cultureKey">多语言的Key</param>
        public void SetValue(string value, string cultureKey)
        {
            if (string.IsNullOrEmpty(cultureKey))
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的区域信息主键不允许为空或者null");
                throw new VALRELIODataException(DataErrorCode.CULTURE_KEY_NOT_ALLOWED_NULL_OR_EMPTY);
            }

            ListDictionary values = null;
            // Example with delta on and original {k1:"A"}: SetValue("B","k2") copies k1 into a new
            // dictionary, marks dirty and adds k2, so Values gives {k1:"A",k2:"B"} while the
            // original stays {k1:"A"} until AcceptChanges or RejectChanges.
            if (_useDelta)
            {
                // The copy happens only on the first write after construction or after an accept
                // or reject; later writes reuse the same current dictionary.
                if (!_isDirty)
                {
                    values = new ListDictionary();

                    if (_originalValues.Count > 0)
                    {
                        foreach (DictionaryEntry entry in _originalValues)
                        {
                            values.Add(entry.Key, entry.Value);
                        }
                    }

                    _currentValues = values;
                    _isDirty = true;
                }
                else
                {
                    values = _currentValues;
                }
            }
            else
            {
                // Without delta the original is edited in place and no change is ever reported.
                values = _originalValues;
            }

            // The indexer adds the key or replaces its value; a null value is stored as an entry,
            // not treated as a removal.
            values[cultureKey] = value;
        }

        /// <summary>
        ///     根据区域信息对象设置多语言对象的字符数据值
        /// </summary>
        /// <param name="value">多语言字符数据值</param>
        /// <param name="culture">区域信息对象</param>
        /// <seealso cref="GetSystemInfo" />
        public void SetValue(string value, CultureInfo culture)
        {
            if (culture == null)
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的区域信息对象不允许为null");
                throw new VALRELIODataException(DataErrorCode.CULTURE_NOT_ALLOWED_NULL, typeof(CultureInfo).FullName);
            }

            var systemInfo = GetSystemInfo();

            string cultureKey = systemInfo.GetCultureKey(culture);
            SetValue(value, cultureKey);
        }

        public void Set(string value, string cultureName)
        {
            // The name is checked before it reaches CultureInfo.GetCultureInfo, so null or empty
            // ends in the data exception with a trace log.
            if (string.IsNullOrEmpty(cultureName))
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的区域信息主键不允许为空或者null");
                throw new VALRELIODataException(DataErrorCode.CULTURE_KEY_NOT_ALLOWED_NULL_OR_EMPTY);
            }

            CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
            SetValue(value, culture);
        }

        public void Set(string value)
        {
            var systemInfo = GetSystemInfo();

            CultureInfo culture = systemInfo.GetCurrentCulture();
            SetValue(value, culture);
        }

        /// <summary>
        ///     判断当前多语言值类型对象与传入的对象是否相等
        /// </summary>
        /// <param name="obj">被判断的对象</param>
        /// <returns>当前对象与传入的对象相等则返回true,否则返回false</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (!(obj is MultilingualString))
            {
                return false;
            }

            var valueObject = (MultilingualString) obj;

            return valueObject.GetHashCode() == GetHashCode();
        }

        public override int GetHashCode()
        {
            // Entries are folded in with XOR, so their order does not change the result; each key
            // hash is multiplied by 29 before being combined with its value hash, and the dirty
            // flag is mixed in last, so the same strings hash differently in a dirty and a clean
            // instance.
            var hashCode = 0x7f7 ^ "MultilingualString".GetHashCode();

            foreach (DictionaryEntry entry in Values)
            {
                hashCode ^= 29*entry.Key.GetHashCode() ^
                            (entry.Value == null ? 0 : entry.Value.GetHashCode());
            }

            hashCode ^= _isDirty.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Each entry is written as key:value followed by "||", including after the last one;
            // an object with no entries gives an empty string.
            foreach (DictionaryEntry entry in Values)
            {
                sb.Append(entry.Key).Append(':').Append(entry.Value);
                sb.Append("||");
            }

            return sb.ToString();
        }


        #region ISerializable 成员

        private MultilingualString(SerializationInfo info, StreamingContext context)
        {
            // Restores both snapshots and both flags under the same names GetObjectData writes;
            // the current snapshot comes back null when the object was clean.
            _originalValues = (ListDictionary) info.GetValue("OriginalValues", typeof(ListDictionary));
            _currentValues = (ListDictionary) info.GetValue("CurrentValues", typeof(ListDictionary));
            _isDirty = info.GetBoolean("IsDirty");
            _useDelta = info.GetBoolean("UseDelta");

            _systemInfo = null; // 反序列化不处理系统系统信息(可能需要更具上下文的关系来处理)
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("OriginalValues", _originalValues);
            info.AddValue("CurrentValues", _currentValues);
            info.AddValue("IsDirty", _isDirty);
            info.AddValue("UseDelta", _useDelta);
        }

        #endregion

        #region ICommittable 成员

        void ICommittable.AcceptChanges()
        {
            // Promotes the current copy to be the original; a clean object is left untouched.
            if (_isDirty)
            {
                _originalValues = _currentValues;
                _currentValues = null;

                _isDirty = false;
            }
        }

        void ICommittable.RejectChanges()
        {
            if (_isDirty)
            {
                // Dropping the current copy is enough because Current-version writes never touch
                // the original.
                _currentValues = null;
                _isDirty = false;
            }
        }

        bool ICommittable.HasCommittableChanges()
        {
            return _isDirty;
        }

        #endregion

        #region IVersionedMultilingual成员

        string IVersionedMultilingualAccessorImplementor.GetValue(string cultureKey,
                                                                  EntityValueVersion version)
        {
            // Only Current goes through the snapshot chosen by Values; any other version reads the
            // original directly, even while the object is dirty.
            if (version == EntityValueVersion.Current)
            {
                return GetValue(cultureKey);
            }

            return (string) _originalValues[cultureKey];
        }

        void IVersionedMultilingualAccessorImplementor.SetValue(string value,
                                                                string cultureKey,
                                                                EntityValueVersion version)
        {
            // A non-Current write changes only the original; while dirty, the current copy does
            // not see it, and it never marks the object dirty.
            if (version == EntityValueVersion.Current)
            {
                SetValue(value, cultureKey);
                return;
            }

            // 非CURRENT版本只写入原始快照
            _originalValues[cultureKey] = value;
        }

        string IVersionedMultilingualAccessorImplementor.Get(string cultureName, EntityValueVersion version)
        {
            if (string.IsNullOrEmpty(cultureName))
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的区域信息主键不允许为空或者null");
                throw new VALRELIODataException(DataErrorCode.CULTURE_KEY_NOT_ALLOWED_NULL_OR_EMPTY);
            }

            CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
            return ((IVersionedMultilingualAccessorImplementor) this).GetValue(culture, version);
        }

        void IVersionedMultilingualAccessorImplementor.Set(string value, string cultureName, EntityValueVersion version)
        {
            if (string.IsNullOrEmpty(cultureName))
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的区域信息主键不允许为空或者null");
                throw new VALRELIODataException(DataErrorCode.CULTURE_KEY_NOT_ALLOWED_NULL_OR_EMPTY);
            }

            CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
            ((IVersionedMultilingualAccessorImplementor) this).SetValue(value, culture, version);
        }

        /// <summary>
        /// Reached from the name-based and no-culture overloads above; the key comes from the
        /// system info before dispatching on version.
        /// </summary>
        string IVersionedMultilingualAccessorImplementor.GetValue(CultureInfo culture, EntityValueVersion version)
        {
            var systemInfo = GetSystemInfo();

            string cultureKey = systemInfo.GetCultureKey(culture);
            return ((IVersionedMultilingualAccessorImplementor) this).GetValue(cultureKey, version);
        }

        void IVersionedMultilingualAccessorImplementor.SetValue(string value, CultureInfo culture,
                                                                EntityValueVersion version)
        {
            var systemInfo = GetSystemInfo();

            string cultureKey = systemInfo.GetCultureKey(culture);
            ((IVersionedMultilingualAccessorImplementor) this).SetValue(value, cultureKey, version);
        }

        string IVersionedMultilingualAccessorImplementor.Get(EntityValueVersion version)
        {
            var systemInfo = GetSystemInfo();

            CultureInfo culture = systemInfo.GetCurrentCulture();
            return ((IVersionedMultilingualAccessorImplementor) this).GetValue(culture, version);
        }

        void IVersionedMultilingualAccessorImplementor.Set(string value, EntityValueVersion version)
        {
            var systemInfo = GetSystemInfo();

            CultureInfo culture = systemInfo.GetCurrentCulture();
            ((IVersionedMultilingualAccessorImplementor) this).SetValue(value, culture, version);
        }

        #endregion

        /// <summary>
        /// Enumerates the DictionaryEntry items of whichever snapshot Values selects.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Values.GetEnumerator();
        }
    }
}
