/*
 * A generic key that holds one typed value and supplies the value hooks, equality, hashing, text
 * form and serialization for the concrete int, long and string keys. The typed Value reads and
 * writes through the base class's object-valued Value, which calls back into the overridden hooks
 * here.
 */
namespace VALRELIO.Runtime.DataObject.Entity
{
    using System;
    using System.Data;
    using System.Runtime.Serialization;

    #region SingleKey<T>
    /// <summary>
    /// 实体主键类
    /// </summary>
    /// <typeparam name="T">主键的类型</typeparam>
    public abstract class SingleKey<T> : AbstractKey, ISingleKey<T>
    {
        #region Fields
        /// <summary>
        /// 主键值
        /// </summary>
        private T _value;
        #endregion //Fields

        #region Constructors
        public SingleKey(string entityName) : base(entityName) { }

        public SingleKey(string entityName, T value) : base(entityName)
        {
            _value = value;
        }
        #endregion //Constructors

        #region ISingleKey<T> Members

        /// <summary>
        /// 获取或设置实体主键值
        /// </summary>
        public new T Value
        {
            get
            {
                // base.Value calls the GetValue override below, so this returns _value cast back
                // to T.
                return (T)base.Value;
            }
            set
            {
                // Boxes the value and passes it to the SetValue override, which converts it again.
                base.Value = value;
            }
        }

        #endregion //ISingleKey<T> Members

        #region AbstractKey Overrides

        protected override object GetValue()
        {
            return _value;
        }

        protected override void SetValue(object value)
        {
            // Converts any IConvertible input to T, e.g. int 5 written to a LongKey becomes 5L and
            // "42" becomes 42L; Convert.ChangeType throws when the value cannot be converted.
            _value = (T)Convert.ChangeType(value, typeof(T));
        }
        #endregion //AbstractKey Overrides

        #region Object Overrides

        /// <summary>
        /// 返回实体的哈希序列
        /// </summary>
        /// <returns>实体哈希序列</returns>
        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (29 × name hash) XOR value hash,
            // using the same two parts that Equals compares.
            return 29 * this.EntityName.GetHashCode() ^ this.Value.GetHashCode();
        }
        /// <summary>
        /// 判断主键是否相等
        /// </summary>
        /// <param name="obj">与两者进行比较测试的对象</param>
        /// <returns>True：相等；False：不等</returns>
        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            // Requires the exact same runtime type, so a LongKey and an IntegerKey with the same
            // name and number are never equal.
            if (obj == null || obj.GetType() != this.GetType()) return false;

            SingleKey<T> other = (SingleKey<T>)obj;
           
            //判断是否是同一个实体的主键及主键值是否相等
            if (EntityName == other.EntityName)
            {
                if (Value.Equals(other.Value))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 输出实体主键类型的完整名称及主键值
        /// </summary>
        /// <returns>主键的字符串说明</returns>
        public override string ToString()
        {
            return EntityName + "{" + Value + "}";
        }
        #endregion //Object Overrides

        #region ISerializable Members
        /// <summary>
        /// 构造器(为支持序列化操作使用)
        /// </summary>
        /// <param name="info">序列化实体数据</param>
        /// <param name="context">序列化流上下文管理器</param>
        protected SingleKey(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the "Value" entry written by GetObjectData below after the base constructor
            // has restored the entity name.
            _value = (T)info.GetValue("Value", typeof(T));
        }

        /// <summary>
        /// 将主键数据写入序列化信息
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Value", _value);
        }
        #endregion //ISerializable Members
    }
    #endregion //SingleKey
}
