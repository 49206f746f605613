/*
 * Abstract base for entity objects. Subclasses supply the storage through the indexer,
 * GetProperties, IsNull/SetNull, the inner list and collection accessors, and InternalClone. The
 * base adds the metadata-driven key, key-based equality and hashing, dictionary export, and
 * serialization of the type name. Metadata comes through Helper, which falls back to the global
 * MetadataHelper when no helper was given or after deserialization, and the entity info is looked
 * up lazily and cached.
 */
using VALRELIO.Runtime.Common;
using VALRELIO.Runtime.Common.Logging;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Enums;
using VALRELIO.Runtime.DataObject.Extensions;
using VALRELIO.Runtime.Metadata;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Metadata.Model.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 实体对象基类
    /// </summary>
    public abstract class AbstractEntity : IEntity, IAccessor, IMetadataAware, ICloneable, IEnumerable
    {
        /// <summary>
        /// 日志记录器
        /// </summary>
        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger<AbstractEntity>();

        /// <summary>
        /// Not serialized, so a deserialized entity has no helper and Helper falls back to
        /// MetadataHelper.Instance.
        /// </summary>
        [NonSerialized]
        private IMetadataHelper _helper;
        /// <summary>
        /// 本实体内部的类型名称
        /// </summary>
        private string typeName;
        /// <summary>
        /// Cache filled on first GetMetadata call. It is not serialized, so it is looked up again
        /// after deserialization.
        /// </summary>
        [NonSerialized]
        private IEntityInfo _entityInfo;

        internal abstract ICollection InnerCollection { get; }

        /// <summary>
        /// 获取指定名称的多语言
        /// </summary>
        protected abstract MultilingualString GetInnerMultilingualString(string propertyName);

        /// <summary>
        /// 获取所有属性
        /// </summary>
        protected abstract string[] GetProperties();

        internal abstract IList GetInnerList(string propertyName);

        /// <summary>
        /// 使用索引器语法获取指定的属性值
        /// </summary>
        public abstract object this[string propertyName] { get; set; }

        internal abstract AbstractEntity InternalClone();

        /// <summary>
        /// 判断某个属性是否是null
        /// </summary>
        public abstract bool IsNull(string propertyName);

        /// <summary>
        /// 设置指定的属性是NULL
        /// </summary>
        public abstract void SetNull(string propertyName);

        internal IMetadataHelper Helper
        {
            get
            {
                if (_helper == null)
                {
                    return MetadataHelper.Instance;
                }
                return _helper;
            }
        }

        /// <summary>
        /// 初始化一个实体
        /// </summary>
        /// <param name="typeName">实体的类型名称</param>
        protected AbstractEntity(string typeName, IMetadataHelper helper)
        {
            // Null and empty type names are both rejected, after an Info-level trace log.
            if (string.IsNullOrEmpty(typeName))
            {
                logger.WriteTraceLog(LogLevel.Info, "传入的实体的类型名称为空或null");
                throw new VALRELIODataException(DataErrorCode.TYPE_NAME_IS_NULL_OR_EMPTY, typeof(string).FullName);
            }

            this.typeName = typeName;
            _helper = helper;
        }

        #region Unsupported

        /// <summary>
        /// 获取实体的键
        /// 当实体是分片实体或者DTO时将返回Null
        /// </summary>
        [Obsolete("本属性已过期，请使用IEntity.GetEntityKey方法")]
        IEntityKey IEntity.EntityKey
        {
            get { return GetEntityKey(); }
        }

        /// <summary>
        /// 获取实体的键
        /// 当实体是分片实体或者DTO时将返回Null
        /// 在查看调试会话中可能会出现空意外
        /// </summary>
        [Obsolete("本属性已过期，请使用GetEntityKey方法")]
        public AbstractKey EntityKey
        {
            get { return GetEntityKey(); }
        }

        #endregion

        /// <summary>
        /// 获取实体的键
        /// 当实体是分片实体或者DTO时将返回Null
        /// </summary>
        public AbstractKey GetEntityKey()
        {
            // Each missing step returns null: no entity info, no key definition, an empty key
            // property name, a key property absent from the info, or a key value that IsNull
            // reports as null. Only a set key value on a known key property produces a key, built
            // from this entity's type name and that value.
            IEntityInfo entityInfo = Helper.GetEntityInfo(this);
            if (entityInfo == null)
            {
                return null;
            }

            IEntityKeyInfo keyInfo = entityInfo.EntityKey;
            if (keyInfo == null)
            {
                return null;
            }

            string keyName = keyInfo.PropertyName;
            if (string.IsNullOrEmpty(keyName))
            {
                return null;
            }

            IPropertyInfo key = entityInfo[keyName];
            if (key == null)
            {
                return null;
            }

            if (!IsNull(keyName))
            {
                object value = this.Get(keyName);
                AbstractKey entityKey = AbstractKey.CreateEntityKey(typeName, value);
                return entityKey;
            }
            return null;
        }

        /// <summary>
        /// 将实体中的内容装换成字典
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            string[] keys = GetProperties();
            // Dictionary.Add throws if GetProperties reports the same name twice.
            foreach (string key in keys)
            {
                dict.Add(key, this[key]);
            }
            return dict;
        }

        public IList GetList(string propertyName)
        {
            return GetInnerList(propertyName);
        }

        IEntityKey IEntity.GetEntityKey()
        {
            return GetEntityKey();
        }

        string[] IEntity.GetProperties()
        {
            return GetProperties();
        }

        public MultilingualString GetMultilingualString(string propertyName)
        {
            return GetInnerMultilingualString(propertyName);
        }

        public void SetMultilingualString(string propertyName, MultilingualString value)
        {
            this[propertyName] = value;
        }

        /// <summary>
        /// Builds an empty List&lt;T&gt; whose element type matches the property's data type.
        /// Entity, Dto and QueryEntity resolve through EntityFactory, Model through
        /// RuntimeResolver, Enum through EnumFactory, and any other kind uses BasicRuntimeType. The
        /// resolved type must be non-null for MakeGenericType to succeed.
        /// </summary>
        protected IList GetInnerSimpleList(DataType type)
        {
            string typeName = type.BasicRuntimeTypeName;

            Type innerType = null;
            switch (type.BasicType)
            {
                case BasicDataType.Entity:
                case BasicDataType.Dto:
                case BasicDataType.QueryEntity:
                    innerType = EntityFactory.GetRuntimeClass(typeName);
                    break;
                case BasicDataType.Model:
                    innerType = RuntimeResolver.ResolveRuntimeType(typeName, true);
                    break;
                case BasicDataType.Enum:
                    innerType = DataObject.Enums.EnumFactory.GetRuntimeClass(typeName);
                    break;
                default:
                    innerType = type.BasicRuntimeType;
                    break;
            }

            Type listType = typeof(List<>).MakeGenericType(innerType);
            return (IList)Activator.CreateInstance(listType);
        }

        public string GetTypeName()
        {
            return typeName;
        }

        /// <summary>
        /// typeName属性
        /// </summary>
        [Obsolete("本属性已过期，请使用GetTypeName方法")]
        public string TypeName
        {
            get { return typeName; }
        }

        #region 比较

        /// <summary>
        /// 判断对象是否相同
        /// 操作符 == 的功能相当于调用 Equals()
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two entities are equal only when all of these hold: they have the same CLR type, the
            // same metadata type name, and a non-null, equal key with equal hash codes. Entities
            // without a key are therefore equal only to themselves.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            AbstractEntity entity = obj as AbstractEntity;

            if (GetTypeName() != entity.GetTypeName())
            {
                return false;
            }

            AbstractKey entityKey = GetEntityKey();
            return entityKey != null && entityKey.Equals(entity.GetEntityKey()) && GetHashCode() == entity.GetHashCode();
        }

        /// <summary>
        /// 操作符
        /// 操作符 == 的功能相当于调用 Equals()
        /// </summary>
        public static bool operator ==(AbstractEntity a, AbstractEntity b)
        {
            // A null left side defers to the right side. Both null gives true, and a non-null
            // right side compares against null, which gives false.
            if (!ReferenceEquals(a, null))
            {
                return a.Equals(b);
            }

            return ReferenceEquals(b, null) || b.Equals(a);
        }

        /// <summary>
        /// 判断两个实体是否相等
        /// </summary>
        public static bool operator !=(AbstractEntity a, AbstractEntity b)
        {
            return !(a == b);
        }

        #endregion

        #region ISerializable成员

        /// <summary>
        /// 初始化实体
        /// </summary>
        protected AbstractEntity(SerializationInfo info, StreamingContext context)
        {
            // Only the type name is restored. The helper and the cached metadata stay null and are
            // resolved again lazily.
            typeName = info.GetString("TypeName");
        }

        /// <summary>
        /// 序列化实体
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TypeName", typeName);
        }

        #endregion

        #region IMetadataAware 成员

        IMetadataObject IMetadataAware.GetMetadata()
        {
            if (_entityInfo == null)
            {
                _entityInfo = Helper.GetEntityInfo(this);
            }
            return _entityInfo;
        }

        #endregion

        #region 克隆

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public AbstractEntity Clone()
        {
            return this.InternalClone();
        }

        public override int GetHashCode()
        {
            // Hashes by key when one exists so that it matches Equals. Because of this, the hash
            // changes if the key property is set or changed after the entity was placed in a
            // hashed collection.
            IEntityKey entityKey = GetEntityKey();
            if (entityKey != null)
            {
                return entityKey.GetHashCode();
            }

            return base.GetHashCode();
        }

        #endregion

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Enumeration is delegated to the subclass's InnerCollection.
            return InnerCollection.GetEnumerator();
        }
    }
}
