/*
 * Read-only contracts for entity metadata: the entity key, property lookup by name, parent
 * inheritance for persistent entities, and link properties with their relation kind. The engine
 * classes implement them.
 */
using System.Collections.Generic;

namespace VALRELIO.Runtime.Metadata.Model.Entity
{
    /// <summary>
    /// 实体元数据
    /// </summary>
    public interface IEntityInfo : IRootMetadataObject
    {
        /// <summary>
        /// In the engine implementation this is null when no key name is declared or inherited.
        /// </summary>
        IEntityKeyInfo EntityKey { get; }

        /// <summary>
        /// 指定名称的属性，未定义时为null
        /// </summary>
        IPropertyInfo this[string propertyName] { get; }

        /// <summary>
        /// 全部属性，父实体的在前
        /// </summary>
        IList<IPropertyInfo> GetAllProperties();
    }

    /// <summary>
    /// 可持久化实体元数据
    /// </summary>
    public interface IPersistentEntityInfo : IEntityInfo
    {
        /// <summary>
        /// Null for a root entity, and for every entity before parents are linked.
        /// </summary>
        IPersistentEntityInfo ParentEntity { get; }

        /// <summary>
        /// Same order as GetAllProperties.
        /// </summary>
        IList<IPersistentPropertyInfo> GetAllPersistentProperties();
    }

    /// <summary>
    /// 实体键元数据
    /// </summary>
    public interface IEntityKeyInfo
    {
        string PropertyName { get; }

        IEntityInfo Entity { get; }

        IPropertyInfo KeyProperty { get; }
    }

    /// <summary>
    /// 属性元数据
    /// </summary>
    public interface IPropertyInfo
    {
        string Name { get; }

        DataType DataType { get; }
    }

    /// <summary>
    /// 可持久化属性元数据
    /// </summary>
    public interface IPersistentPropertyInfo : IPropertyInfo
    {
        string DefaultValue { get; }
    }

    /// <summary>
    /// 链接属性元数据
    /// </summary>
    public interface ILinkPropertyInfo : IPersistentPropertyInfo
    {
        /// <summary>
        /// These flags are read from the Source, Compose and Collection attributes and are false
        /// when absent.
        /// </summary>
        bool IsCollection { get; }

        bool IsSource { get; }

        bool IsCompose { get; }

        RelationInfo Relation { get; }
    }

    /// <summary>
    /// 实体关系
    /// </summary>
    public enum RelationType
    {
        /// <summary>
        /// The Relation attribute is parsed case-sensitively against these names, or as a number:
        /// "0" gives OneToOne.
        /// </summary>
        OneToOne,
        OneToMany,
        ManyToOne
    }

    /// <summary>
    /// 链接属性的关系
    /// </summary>
    public class RelationInfo
    {
        private readonly RelationType _relationType;

        public RelationInfo(RelationType relationType)
        {
            _relationType = relationType;
        }

        public RelationType RelationType
        {
            get { return _relationType; }
        }
    }
}
