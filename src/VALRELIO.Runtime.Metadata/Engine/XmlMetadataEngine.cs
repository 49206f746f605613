/*
 * Holds every root metadata object in one dictionary keyed by full name and fills it from XML
 * documents through Load, one call per document. Entities and enums share that name space, and a
 * later definition replaces an earlier one. LinkParents must run after the last Load; until then
 * persistent entities see only their own properties and key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Metadata.Model.Entity;

namespace VALRELIO.Runtime.Metadata.Engine
{
    /// <summary>
    /// 读取XML元数据文件的元数据引擎
    /// </summary>
    /// <remarks>
    /// 文件格式：根元素 Metadata，其下为 Entity（Name、Kind=Persistent|Query|Model、Parent、Key，
    /// 子元素 Property：Name、Type、TypeName、DefaultValue、Relation、Source、Compose、Collection）
    /// 与 Enum（Name、Composite，子元素 Item：Name、Value）。
    /// </remarks>
    internal class XmlMetadataEngine : IMetadataEngine
    {
        /// <summary>
        /// The default string comparer is ordinal, so names are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, IRootMetadataObject> _objects = new Dictionary<string, IRootMetadataObject>();

        public T GetObject<T>(string name) where T : class, IMetadataObject
        {
            // Null both when the name is unknown and when the object is of another kind, such as
            // asking for IEnumInfo with an entity's name.
            return TryGetObject(name) as T;
        }

        public IRootMetadataObject TryGetObject(string name)
        {
            IRootMetadataObject obj;
            // The null check is needed because Dictionary.TryGetValue throws on a null key.
            if (name == null || !_objects.TryGetValue(name, out obj))
            {
                return null;
            }
            return obj;
        }

        /// <summary>
        /// 读入一个元数据文件中的实体和枚举
        /// </summary>
        internal void Load(XDocument document)
        {
            // Entities are read before enums, so if an entity and an enum share a name in one
            // document, the enum replaces the entity.
            foreach (XElement element in document.Root.Elements("Entity"))
            {
                EntityInfo entity = CreateEntity(element);
                // Indexer assignment replaces an existing entry instead of failing; an entity
                // without a Name makes the dictionary throw.
                _objects[entity.FullName] = entity;
            }
            foreach (XElement element in document.Root.Elements("Enum"))
            {
                // A missing Composite means false; text that is not a valid boolean throws
                // FormatException.
                EnumInfo enumInfo = new EnumInfo((string)element.Attribute("Name"), (bool?)element.Attribute("Composite") ?? false);
                foreach (XElement item in element.Elements("Item"))
                {
                    enumInfo.Items.Add(new EnumItemInfo((string)item.Attribute("Name"), (string)item.Attribute("Value")));
                }
                _objects[enumInfo.FullName] = enumInfo;
            }
        }

        /// <summary>
        /// 全部文件读入后，为可持久化实体连上父实体
        /// </summary>
        internal void LinkParents()
        {
            // Only a field on each entity changes, not the dictionary, so enumerating Values here
            // stays valid.
            foreach (IRootMetadataObject obj in _objects.Values)
            {
                PersistentEntityInfo entity = obj as PersistentEntityInfo;
                if (entity == null || string.IsNullOrEmpty(entity.ParentName))
                {
                    continue;
                }
                // The parent must exist and be persistent; a Query or Model parent fails the same
                // way as a missing one.
                PersistentEntityInfo parent = TryGetObject(entity.ParentName) as PersistentEntityInfo;
                if (parent == null)
                {
                    throw new InvalidDataException(string.Format("实体[{0}]的父实体[{1}]未定义或不是可持久化实体", entity.FullName, entity.ParentName));
                }
                entity.Parent = parent;
            }
        }

        private static EntityInfo CreateEntity(XElement element)
        {
            string name = (string)element.Attribute("Name");
            string key = (string)element.Attribute("Key");
            // A missing Kind means Persistent; the match is case-sensitive, so "persistent"
            // throws.
            string kind = (string)element.Attribute("Kind") ?? "Persistent";

            EntityInfo entity;
            switch (kind)
            {
                case "Persistent":
                    // Parent is read only for persistent entities and is ignored for the other
                    // kinds.
                    entity = new PersistentEntityInfo(name, key, (string)element.Attribute("Parent"));
                    break;
                case "Query":
                    entity = new QueryEntityInfo(name, key);
                    break;
                case "Model":
                    entity = new EntityInfo(name, key);
                    break;
                default:
                    throw new InvalidDataException(string.Format("实体[{0}]的种类[{1}]无效", name, kind));
            }

            foreach (XElement property in element.Elements("Property"))
            {
                entity.Properties.Add(CreateProperty(property, entity is PersistentEntityInfo));
            }
            return entity;
        }

        private static IPropertyInfo CreateProperty(XElement element, bool persistent)
        {
            string name = (string)element.Attribute("Name");
            // Type must name a BasicDataType member, case-sensitively, or be a number. "Int64" and
            // "4" both give Int64, while a missing attribute or an unknown name throws.
            BasicDataType basicType = (BasicDataType)Enum.Parse(typeof(BasicDataType), (string)element.Attribute("Type"));
            DataType dataType = new DataType(basicType, (string)element.Attribute("TypeName"));
            // Non-persistent entities ignore DefaultValue and Relation.
            if (!persistent)
            {
                return new EntityPropertyInfo(name, dataType);
            }

            string defaultValue = (string)element.Attribute("DefaultValue");
            string relation = (string)element.Attribute("Relation");
            // The Relation attribute alone decides whether this is a link property; Source,
            // Compose and Collection default to false.
            if (relation == null)
            {
                return new PersistentPropertyInfo(name, dataType, defaultValue);
            }
            return new LinkPropertyInfo(name, dataType, defaultValue,
                new RelationInfo((RelationType)Enum.Parse(typeof(RelationType), relation)),
                (bool?)element.Attribute("Source") ?? false,
                (bool?)element.Attribute("Compose") ?? false,
                (bool?)element.Attribute("Collection") ?? false);
        }
    }
}
