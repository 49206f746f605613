/*
 * In-memory metadata built by the XML engine: entities of three kinds, keys, properties, and enums
 * with items. Model entities use EntityInfo directly, query entities subclass it unchanged, and
 * persistent entities add a parent link set by LinkParents. Through that parent they inherit
 * properties (parent's first) and a key name when they declare none. Name lookups are linear and
 * case-sensitive.
 */
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Runtime.Metadata.Model.Enums;
using VALRELIO.Runtime.Metadata.Model.Query;

namespace VALRELIO.Runtime.Metadata.Engine
{
    /// <summary>
    /// 模型实体（Kind=Model）的元数据
    /// </summary>
    internal class EntityInfo : IEntityInfo
    {
        private readonly string _fullName;
        private readonly string _keyName;
        /// <summary>
        /// Properties declared on this entity only, in XML order; the engine fills the list through
        /// Properties.
        /// </summary>
        private readonly List<IPropertyInfo> _properties = new List<IPropertyInfo>();

        public EntityInfo(string fullName, string keyName)
        {
            _fullName = fullName;
            _keyName = keyName;
        }

        public string FullName
        {
            get { return _fullName; }
        }

        /// <summary>
        /// 本实体自己定义的属性
        /// </summary>
        internal List<IPropertyInfo> Properties
        {
            get { return _properties; }
        }

        internal virtual string KeyName
        {
            get { return _keyName; }
        }

        public IEntityKeyInfo EntityKey
        {
            // A new EntityKeyInfo on each read, or null when KeyName is null or empty. KeyName is
            // virtual, so persistent entities can report an inherited key.
            get { return string.IsNullOrEmpty(KeyName) ? null : new EntityKeyInfo(this, KeyName); }
        }

        public IPropertyInfo this[string propertyName]
        {
            // Linear search with exact, case-sensitive names; the first match wins. If a child
            // repeats a parent's property name, the parent's one is found first. Returns null when
            // the name is not defined.
            get { return GetAllProperties().FirstOrDefault(p => p.Name == propertyName); }
        }

        public virtual IList<IPropertyInfo> GetAllProperties()
        {
            // Returns the live list rather than a copy.
            return _properties;
        }
    }

    /// <summary>
    /// 可持久化实体（Kind=Persistent）的元数据：继承父实体的属性和键
    /// </summary>
    internal class PersistentEntityInfo : EntityInfo, IPersistentEntityInfo
    {
        private readonly string _parentName;
        /// <summary>
        /// Null until LinkParents sets it; a root entity keeps null.
        /// </summary>
        private PersistentEntityInfo _parent;

        public PersistentEntityInfo(string fullName, string keyName, string parentName)
            : base(fullName, keyName)
        {
            _parentName = parentName;
        }

        internal string ParentName
        {
            get { return _parentName; }
        }

        internal PersistentEntityInfo Parent
        {
            set { _parent = value; }
        }

        public IPersistentEntityInfo ParentEntity
        {
            get { return _parent; }
        }

        internal override string KeyName
        {
            get
            {
                // A missing or empty own key falls back to the parent's KeyName, which may fall
                // back again. A child with no Key under a parent with Key="ID" reports "ID".
                if (string.IsNullOrEmpty(base.KeyName) && _parent != null)
                {
                    return _parent.KeyName;
                }
                return base.KeyName;
            }
        }

        public override IList<IPropertyInfo> GetAllProperties()
        {
            if (_parent == null)
            {
                return Properties;
            }
            // Builds a new list on each call, with the whole parent chain first. Grandparent [ID],
            // parent [Title] and child [Qty] give [ID, Title, Qty].
            List<IPropertyInfo> all = new List<IPropertyInfo>(_parent.GetAllProperties());
            all.AddRange(Properties);
            return all;
        }

        public IList<IPersistentPropertyInfo> GetAllPersistentProperties()
        {
            // The cast holds for engine-built entities: persistent entities only get persistent or
            // link properties, and LinkParents accepts only persistent parents.
            return GetAllProperties().Cast<IPersistentPropertyInfo>().ToList();
        }
    }

    /// <summary>
    /// 查询实体（Kind=Query）的元数据
    /// </summary>
    internal class QueryEntityInfo : EntityInfo, IQueryEntityInfo
    {
        public QueryEntityInfo(string fullName, string keyName)
            : base(fullName, keyName)
        {
        }
    }

    /// <summary>
    /// 实体键的元数据
    /// </summary>
    internal class EntityKeyInfo : IEntityKeyInfo
    {
        private readonly IEntityInfo _entity;
        private readonly string _propertyName;

        public EntityKeyInfo(IEntityInfo entity, string propertyName)
        {
            _entity = entity;
            _propertyName = propertyName;
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        public IEntityInfo Entity
        {
            get { return _entity; }
        }

        /// <summary>
        /// Resolved through the entity indexer on each read, so it is null if the key names an
        /// undefined property.
        /// </summary>
        public IPropertyInfo KeyProperty
        {
            get { return _entity[_propertyName]; }
        }
    }

    /// <summary>
    /// 查询实体和模型的属性
    /// </summary>
    internal class EntityPropertyInfo : IPropertyInfo
    {
        private readonly string _name;
        private readonly DataType _dataType;

        public EntityPropertyInfo(string name, DataType dataType)
        {
            _name = name;
            _dataType = dataType;
        }

        public string Name
        {
            get { return _name; }
        }

        public DataType DataType
        {
            get { return _dataType; }
        }
    }

    /// <summary>
    /// 可持久化实体的属性
    /// </summary>
    internal class PersistentPropertyInfo : EntityPropertyInfo, IPersistentPropertyInfo
    {
        private readonly string _defaultValue;

        public PersistentPropertyInfo(string name, DataType dataType, string defaultValue)
            : base(name, dataType)
        {
            _defaultValue = defaultValue;
        }

        /// <summary>
        /// The raw attribute text; no conversion to the property's type happens here.
        /// </summary>
        public string DefaultValue
        {
            get { return _defaultValue; }
        }
    }

    /// <summary>
    /// 可持久化实体的链接属性（带 Relation）
    /// </summary>
    internal class LinkPropertyInfo : PersistentPropertyInfo, ILinkPropertyInfo
    {
        private readonly RelationInfo _relation;
        private readonly bool _isSource;
        private readonly bool _isCompose;
        private readonly bool _isCollection;

        public LinkPropertyInfo(string name, DataType dataType, string defaultValue, RelationInfo relation,
            bool isSource, bool isCompose, bool isCollection)
            : base(name, dataType, defaultValue)
        {
            _relation = relation;
            _isSource = isSource;
            _isCompose = isCompose;
            _isCollection = isCollection;
        }

        public RelationInfo Relation
        {
            get { return _relation; }
        }

        public bool IsSource
        {
            get { return _isSource; }
        }

        public bool IsCompose
        {
            get { return _isCompose; }
        }

        public bool IsCollection
        {
            get { return _isCollection; }
        }
    }

    /// <summary>
    /// 枚举的元数据
    /// </summary>
    internal class EnumInfo : IEnumInfo
    {
        private readonly string _fullName;
        private readonly bool _isComposite;
        private readonly List<IEnumItemInfo> _items = new List<IEnumItemInfo>();

        public EnumInfo(string fullName, bool isComposite)
        {
            _fullName = fullName;
            _isComposite = isComposite;
        }

        public string FullName
        {
            get { return _fullName; }
        }

        public bool IsComposite
        {
            get { return _isComposite; }
        }

        public IList<IEnumItemInfo> Items
        {
            get { return _items; }
        }

        public IEnumItemInfo GetItemByValue(string value)
        {
            // Exact, case-sensitive match on Value; with duplicates the first item wins, and null
            // is returned when none matches.
            return _items.FirstOrDefault(item => item.Value == value);
        }
    }

    /// <summary>
    /// 枚举项的元数据
    /// </summary>
    internal class EnumItemInfo : IEnumItemInfo
    {
        private readonly string _name;
        private readonly string _value;

        public EnumItemInfo(string name, string value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
