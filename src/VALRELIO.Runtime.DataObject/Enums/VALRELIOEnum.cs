/*
 * Represents one item of a typed enumeration by its type name, name and string value, or a
 * composite built from several items of the same type. An item built from a name and value has no
 * baseEnums list and counts as a base item. A composite holds a read-only list of items, and its
 * Name and Value are their names and values joined by commas, built lazily and cached. Combining
 * goes through GetCompositeEnum, which gathers both sides into a SortedSet ordered by Name, so
 * items with equal names collapse into one. Equality, hashing and serialization use type name,
 * name and value, and IConvertible supports only conversion to string.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using VALRELIO.Runtime.DataObject.Enums;
using VALRELIO.Runtime.Metadata.Model.Enums;
using System.Runtime.Serialization;
using VALRELIO.Runtime.Metadata.Model;
using System.Linq;
using System.Collections.ObjectModel;
namespace VALRELIO.Runtime.DataObject.Enums
{
    /// <summary>
    /// 表示枚举项类
    /// </summary>
    [Serializable()]
    [DebuggerDisplay("TypeName: {TypeName}, Name: {Name}, Value: {Value}")]
    public class VALRELIOEnum : IEnum, ISerializable, IConvertible, IComparable<VALRELIOEnum>
    {
        #region 复合枚举
        /// <summary>
        /// Shared zero-length array, used for a null item list and as the empty side when one
        /// operand is null.
        /// </summary>
        private static readonly VALRELIOEnum[] EmptyArray = new VALRELIOEnum[0];

        /// <summary>
        /// Builds a composite; a null list becomes an empty one, so the result is never a base
        /// item.
        /// </summary>
        protected VALRELIOEnum(string typeName, IEnumerable<VALRELIOEnum> enumValues)
        {
            this.typeName = typeName;
            SetBaseEnums(enumValues);
        }
        private VALRELIOEnum CreateCompositeEnum(SortedSet<VALRELIOEnum> enumValues)
        {
            // MemberwiseClone keeps the type name and composite flag. Reset then clears the cached
            // strings and the copied own name and value, so Name and Value are recomputed from the
            // new list.
            VALRELIOEnum retEnum = (VALRELIOEnum)this.MemberwiseClone();
            retEnum.Reset();
            retEnum.SetBaseEnums(enumValues);
            return retEnum;
        }

        private void Reset()
        {
            this._allItemNames = null;
            this._allItemValues = null;
            this.name = null;
            this.value = null;
        }
        /// <summary>
        /// 表达式该枚举是否复合枚举
        /// </summary>
        [Obsolete("复合枚举已经失效，如果需要枚举列表请使用，VALRELIOEnumList")]
        public bool IsComposite
        {
            get { return _isComposite; }
        }
        [Obsolete]
        private void SetComposite(bool isComposite)
        {
            this._isComposite = isComposite;
        }
        private void SetBaseEnums(IEnumerable<VALRELIOEnum> enumValues)
        {
            VALRELIOEnum[] tempArray = enumValues == null ? EmptyArray : enumValues.ToArray();
            // Copies into a new array before wrapping it, so later changes to the caller's
            // sequence do not show through.
            this.baseEnums = new ReadOnlyCollection<VALRELIOEnum>(tempArray);
        }

        private bool IsBaseItem
        {
            get
            {
                // A base item is one without a list; both composite paths set a list, possibly
                // empty.
                return baseEnums == null;
            }
        }

        [Obsolete]
        public static VALRELIOEnum operator |(VALRELIOEnum enum1, VALRELIOEnum enum2)
        {
            // Union of both sides' items: A | B gives a composite of A and B, while A | A gives
            // back a single item equal to A.
            return GetCompositeEnum(enum1, enum2, (list1, list2) =>
            {
                SortedSet<VALRELIOEnum> sortedSet = new SortedSet<VALRELIOEnum>(list1);
                sortedSet.UnionWith(list2);
                return sortedSet;

            });
        }
        [Obsolete("复合枚举已经失效，如果需要枚举列表请使用，VALRELIOEnumList")]
        public static VALRELIOEnum operator &(VALRELIOEnum enum1, VALRELIOEnum enum2)
        {
            // Intersection; when one operand is null it is intersected with an empty set, so the
            // result is an empty composite rather than null.
            return GetCompositeEnum(enum1, enum2, (list1, list2) =>
            {
                SortedSet<VALRELIOEnum> sortedSet = new SortedSet<VALRELIOEnum>(list1);
                sortedSet.IntersectWith(list2);
                return sortedSet;

            });
        }

        /// <summary>
        /// 根据表达式进行枚举的合集
        /// </summary>
        protected static VALRELIOEnum GetCompositeEnum(VALRELIOEnum enum1, VALRELIOEnum enum2, Func<IList<VALRELIOEnum>, IList<VALRELIOEnum>, SortedSet<VALRELIOEnum>> callback)
        {
            // Both null gives null. With exactly one null, the callback runs against EmptyArray,
            // and a single-item result returns that operand itself rather than a new object.
            if (enum1 == null && enum2 == null)
            {
                return null;
            }
            VALRELIOEnum notNullEnum = null;
            if (enum1 == null)
            {
                notNullEnum = enum2;
            }
            else if (enum2 == null)
            {
                notNullEnum = enum1;
            }
            SortedSet<VALRELIOEnum> sortedSet;
            if (notNullEnum != null)
            {
                sortedSet = callback(notNullEnum.ToArray(), EmptyArray);
                if (sortedSet.Count == 1)
                {
                    return notNullEnum;
                }
                return notNullEnum.CreateCompositeEnum(sortedSet);
            }
            if (enum2.TypeName != enum1.TypeName)
            {
                // Only items of the same enum type can be combined; the exception names both
                // types.
                throw new InvalidCastException(string.Format("enum2: {0}, target: {1}", enum2.TypeName, enum1.TypeName));
            }
            sortedSet = callback(enum1.ToArray(), enum2.ToArray());
            if (sortedSet.Count == 1)
            {
                // A single surviving item is returned as that item, so A | A is a base item again;
                // zero or several items become a composite cloned from enum1.
                notNullEnum = sortedSet.Max;
            }
            else
            {
                notNullEnum = enum1.CreateCompositeEnum(sortedSet);
            }
            return notNullEnum;
        }
        #endregion

        /// <summary>
        /// Separator for joining a composite's item names and values.
        /// </summary>
        internal const string SPLITTER = ",";

        /// <summary>
        /// Null for a base item; set, possibly empty, for a composite.
        /// </summary>
        private ReadOnlyCollection<VALRELIOEnum> baseEnums;
        /// <summary>
        /// Only stored, serialized and reported by IsComposite; nothing else here reads it.
        /// </summary>
        private bool _isComposite;
        private string _allItemNames;
        private string _allItemValues;
        private string value;
        private string typeName;
        private string name;

        /// <summary>
        /// 表达式是否包含baseEnum1
        /// </summary>
        /// <param name="enum1"></param>
        /// <returns></returns>
        public bool Contains(VALRELIOEnum enum1)
        {
            // For a composite, true when enum1, or any of enum1's items, is in the list, compared
            // with Equals; for a base item, true only when it equals enum1.
            if (!IsBaseItem)
            {
                if (enum1.IsBaseItem)
                {
                    return baseEnums.Contains(enum1);
                }
                IList<VALRELIOEnum> enumList = enum1.ToArray();
                return enumList.Any(e => baseEnums.Contains(e));
            }
            else
            {
                return this == enum1;
            }
        }
        IEnum[] IEnum.ToArray()
        {
            return this.ToArray();
        }

        /// <summary>
        /// 返回组成该枚举的枚举项数组
        /// </summary>
        /// <returns></returns>
        public VALRELIOEnum[] ToArray()
        {
            VALRELIOEnum[] itemArray = null;

            if (IsBaseItem)
            {
                // A base item reports itself as its only item, so combining and Contains can treat
                // both kinds alike.
                itemArray = new VALRELIOEnum[1] { this };
            }
            else
            {
                // Returns a copy, so callers cannot change the stored list.
                itemArray = baseEnums.ToArray();
            }

            return itemArray;
        }
        public override string ToString()
        {
            return Value;
        }
        [Obsolete("隐式把枚举的值转成string,为兼容性而用，不建议直接掉用")]
        public static implicit operator string(VALRELIOEnum item)
        {
            // Gives Value, which for a composite is the comma-joined list.
            return item.Value;
        }
        /// <summary>
        /// A base item returns its own name. A composite joins its items' names with SPLITTER in
        /// list order, e.g. items named Red and Blue give "Red,Blue". The join is built under a
        /// lock on this instance, with a second null check inside so concurrent first calls build
        /// it once.
        /// </summary>
        private string InternalName()
        {
            if (baseEnums == null)
            {
                return name;
            }
            if (_allItemNames == null)
            {
                lock (this)
                {
                    if (_allItemNames == null)
                    {
                        StringBuilder retValue = new StringBuilder(500);
                        foreach (VALRELIOEnum key in baseEnums)
                        {
                            if (retValue.Length > 0)
                            {
                                retValue.Append(SPLITTER);
                            }
                            retValue.Append(key.Name);
                        }
                        _allItemNames = retValue.ToString();
                    }
                }
            }
            return _allItemNames;
        }
        /// <summary>
        /// Same scheme as InternalName but joining the items' values; an empty composite gives an
        /// empty string.
        /// </summary>
        private string InternalValue()
        {
            if (baseEnums == null)
            {
                return value;
            }
            if (_allItemValues == null)
            {
                lock (this)
                {
                    if (_allItemValues == null)
                    {
                        StringBuilder retValue = new StringBuilder(500);
                        foreach (VALRELIOEnum key in baseEnums)
                        {
                            if (retValue.Length > 0)
                            {
                                retValue.Append(SPLITTER);
                            }
                            retValue.Append(key.Value);
                        }
                        _allItemValues = retValue.ToString();
                    }
                }
            }
            return _allItemValues;
        }
        /// <summary>
        /// 构造函数，仅供子类使用
        /// </summary>
        /// <param name="typeName">枚举类型名称</param>
        /// <param name="name">枚举项名称</param>
        /// <param name="value">枚举项的值</param>
        [Obsolete("该构造函数已失效，请失用GTPEnum(string, string, string, bool)")]
        protected internal VALRELIOEnum(string typeName, string name, string value)
            : this(typeName, name, value, false)
        { }
        /// <summary>
        /// 构造函数，仅供子类使用
        /// </summary>
        /// <param name="typeName">枚举类型名称</param>
        /// <param name="name">枚举项名称</param>
        /// <param name="value">枚举项的值</param>
        /// <param name="isComposite">是否复合枚举</param>
        [Obsolete("该构造函数已失效，不再支持复合枚举")]
        protected internal VALRELIOEnum(string typeName, string name, string value, bool isComposite)
        {
            // EnumFactory checks each part before anything is stored.
            EnumFactory.CheckEnumTypeName(typeName);
            EnumFactory.CheckEnumName(name);
            EnumFactory.CheckEnumValue(value);

            this.typeName = typeName;
            this.name = name;
            this.value = value;
            this.SetComposite(isComposite);
        }
        /// <summary>
        /// 获取当前枚举项所属的枚举类型名称
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
        }
        /// <summary>
        /// 获取枚举项的值
        /// </summary>
        public string Value
        {
            get { return InternalValue(); }
        }

        /// <summary>
        /// 获取枚举项的名称
        /// </summary>
        public string Name
        {
            get { return InternalName(); }
        }

        /// <summary>
        /// 获取当前枚举项所属的枚举类型的元数据信息
        /// </summary>
        /// <returns>枚举类型的元数据配置信息</returns>
        public IEnumItemInfo GetMetadata()
        {
            // A composite has no single metadata entry, so it returns null; a base item is looked
            // up by type name and then by its value, not its name.
            if (!IsBaseItem)
            {
                return null;
            }
            IEnumInfo enumInfo = MetadataHelper.Instance.GetEnumInfo(typeName);
            IEnumItemInfo enumItemInfo = enumInfo.GetItemByValue(this.Value);

            return enumItemInfo;
        }

        /// <summary>
        /// 返回该枚举项的哈希序列
        /// </summary>
        /// <returns>哈希序列</returns>
        public override int GetHashCode()
        {
            // (29 × type-name hash) XOR name hash XOR value hash, built from the same three
            // strings that Equals compares.
            return 29 * typeName.GetHashCode() ^ this.Name.GetHashCode()
                ^ this.Value.GetHashCode();
        }
        /// <summary>
        /// 比较该枚举项与给定的枚举项是否相等
        /// </summary>
        /// <param name="obj">与两者进行比较测试的枚举项</param>
        /// <returns>True表示相等；False表示不等</returns>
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
            // Requires the exact same runtime class, so a subclass instance never equals a plain
            // VALRELIOEnum with the same strings.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            VALRELIOEnum other = obj as VALRELIOEnum;

            // Composites compare by their joined names and values, so two composites with the same
            // items in the same order are equal.
            return this.TypeName == other.TypeName && other.Value == this.Value
                && other.Name == this.Name;
        }
        /// <summary>
        /// 判断两个枚举项的值是否相等
        /// </summary>
        /// <param name="a">待比较的枚举项</param>
        /// <param name="b">待比较的枚举项</param>
        /// <returns>True表示两者相等；False表示两者不相等</returns>
        public static bool operator ==(VALRELIOEnum a, VALRELIOEnum b)
        {
            // With a null left side the result is true only when the right side is also null,
            // because Equals returns false for null.
            if (!object.ReferenceEquals(a, null))
            {
                return a.Equals(b);
            }
            else
            {
                //左右都为null的时候相等
                return object.ReferenceEquals(b, null) || b.Equals(a);
            }
        }

        public static bool operator !=(VALRELIOEnum a, VALRELIOEnum b)
        {
            return !(a == b);
        }

        public static VALRELIOEnum[] GetEnumItems(string typeName)
        {
            // The order follows the enumeration order of the dictionary returned by EnumFactory.
            return (VALRELIOEnum[])InnerGetEnumItems(typeName).ToArray(typeof(VALRELIOEnum));
        }
        protected static ArrayList InnerGetEnumItems(string typeName)
        {
            IDictionary<string, VALRELIOEnum> entries = EnumFactory.GetEnumItems(typeName);
            ArrayList ret = new ArrayList(entries.Count);
            foreach (KeyValuePair<string, VALRELIOEnum> entry in entries)
            {
                ret.Add(entry.Value);
            }
            return ret;
        }

        #region ISerializable Members
        /// <summary>
        /// 自定义反序列化构造器
        /// </summary>
        /// <param name="info">序列化的属性数据集</param>
        /// <param name="context">序列化流上下文信息</param>
        protected VALRELIOEnum(SerializationInfo info, StreamingContext context)
        {
            // A composite's own name and value are null, and the joined caches are not stored, so
            // they are rebuilt on first read after deserialization.
            name = info.GetString("Name");
            value = info.GetString("Value");
            typeName = info.GetString("TypeName");
            _isComposite = info.GetBoolean("IsComposited");
            // A null entry restores a base item; a list restores a composite.
            baseEnums = (ReadOnlyCollection<VALRELIOEnum>)info.GetValue("BaseEnums", typeof(ReadOnlyCollection<VALRELIOEnum>));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The explicit interface member forwards to the internal virtual method, so derived
            // classes in this assembly can add entries.
            this.GetObjectData(info, context);
        }
        /// <summary>
        /// 自定义序列化
        /// </summary>
        /// <param name="info">属性项中的的数据集</param>
        /// <param name="context">序列化流上下文信息</param>
        internal virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", name);
            info.AddValue("Value", value);
            info.AddValue("TypeName", typeName);
            info.AddValue("IsComposited", this._isComposite);
            // The list is written whole, and each item in it is serialized through ISerializable
            // in turn.
            info.AddValue("BaseEnums", this.baseEnums);
        }

        #endregion //ISerializable Members
        #region IConvertible Members

        /// <summary>
        /// Orders by Name with String.CompareTo, which is culture-sensitive, and null sorts before
        /// any item. SortedSet uses this ordering when items are combined, so two items with the
        /// same name count as one.
        /// </summary>
        int IComparable<VALRELIOEnum>.CompareTo(VALRELIOEnum other)
        {
            if (other == null)
            {
                return 1;
            }
            return this.Name.CompareTo(other.Name);
        }

        TypeCode IConvertible.GetTypeCode()
        {
            // Reporting Object keeps Convert from treating the item as a primitive; only the
            // string conversions below succeed.
            return TypeCode.Object;
        }
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        string IConvertible.ToString(IFormatProvider provider)
        {
            return this.Value;
        }
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // Only conversion to string is supported, giving Value; every other target type
            // throws.
            if (conversionType == typeof(string))
            {
                return this.Value;
            }
            throw new InvalidCastException();
        }
        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }
        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        #endregion //IConvertible Members
    }
}
