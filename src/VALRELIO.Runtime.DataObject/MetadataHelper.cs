/*
 * Singleton implementation of IMetadataHelper that answers metadata lookups for the data-object
 * layer. Name-based lookups go straight to the engine from MetadataEngineFactory.Engine.
 * Type-based lookups first read the class's BusinessAttribute and reuse its MetadataName, and
 * entity-based lookups use the entity's GetTypeName, so all three overload families end in the
 * same name-based call. GetBasicDataType instead classifies a CLR type without consulting the
 * engine.
 */
using System;
using System.Reflection;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Runtime.Metadata.Model.Enums;
using VALRELIO.Runtime.Metadata.Model.Query;
using VALRELIO.Runtime.Core.Loaders;
using VALRELIO.Runtime.Metadata.Engine;

namespace VALRELIO.Runtime.DataObject
{
    public class MetadataHelper : IMetadataHelper
    {
        private static IMetadataHelper _instance;

        public static IMetadataHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Runs before Instance is first read, so Instance is never null; the private constructor
        /// prevents any other instances.
        /// </summary>
        static MetadataHelper()
        {
            _instance = new MetadataHelper();
        }

        private MetadataHelper()
        {
        }

        /// <summary>
        /// Checks run in order and the first match wins. IsAssignableFrom accepts the same type or
        /// a subtype and applies no numeric widening or Nullable unwrapping. Example: typeof(int)
        /// gives Int32, typeof(short) and typeof(int?) give Unknown, a VALRELIOEntity subclass
        /// gives Entity, and null gives Unknown.
        /// </summary>
        public BasicDataType GetBasicDataType(Type runtimeClass)
        {

            if (typeof(Boolean).IsAssignableFrom(runtimeClass) || typeof(bool).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.Boolean;
            }

            if (typeof(Char).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.Character;
            }

            if (typeof(Int32).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.Int32;
            }

            if (typeof(Int64).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.Int64;
            }

            if (typeof(Double).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.Double;
            }

            if (typeof(String).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.String;
            }

            if (typeof(Byte[]).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.Binary;
            }

            if (typeof(DateTime).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.DateTime;
            }

            if (typeof(Entity.VALRELIOEntity).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.Entity;
            }

            if (typeof(Enums.VALRELIOEnum).IsAssignableFrom(runtimeClass))
            {
                return BasicDataType.Enum;
            }

            return BasicDataType.Unknown;

        }

        /// <summary>
        /// Reads MetadataEngineFactory.Engine on every call rather than caching it, so each lookup
        /// uses whichever engine is current at that moment.
        /// </summary>
        public static IMetadataEngine GetEngine()
        {
            return MetadataEngineFactory.Engine;
        }

        public IEnumInfo GetEnumInfo(string typeName)
        {
            return GetEngine().GetObject<IEnumInfo>(typeName);
        }

        public IEntityInfo GetEntityInfo(Type clz)
        {
            // A class without BusinessAttribute has no metadata name, so null is returned instead
            // of querying the engine.
            var res = Attribute.GetCustomAttribute(clz, typeof(BusinessAttribute)) as BusinessAttribute;
            if (res == null)
            {
                return null;
            }
            return this.GetEntityInfo(res.MetadataName);
        }

        public IEntityInfo GetEntityInfo(string typeName)
        {
            return GetEngine().GetObject<IEntityInfo>(typeName);
        }

        public IEntityInfo GetEntityInfo(Entity.IEntity entity)
        {
            // entity must be non-null; its GetTypeName result is used as the metadata name.
            return this.GetEntityInfo(entity.GetTypeName());
        }

        public IPersistentEntityInfo GetPersistentEntityInfo(Type clz)
        {
            // Same attribute-to-name resolution as GetEntityInfo(Type).
            var res = Attribute.GetCustomAttribute(clz, typeof(BusinessAttribute)) as BusinessAttribute;
            if (res == null)
            {
                return null;
            }
            return this.GetPersistentEntityInfo(res.MetadataName);
        }

        public IPersistentEntityInfo GetPersistentEntityInfo(string typeName)
        {
            return GetEngine().GetObject<IPersistentEntityInfo>(typeName);
        }

        public IPersistentEntityInfo GetPersistentEntityInfo(Entity.IEntity entity)
        {
            return this.GetPersistentEntityInfo(entity.GetTypeName());
        }

        public IQueryEntityInfo GetQueryEntityInfo(Type clz)
        {
            // Same attribute-to-name resolution as GetEntityInfo(Type).
            var res = Attribute.GetCustomAttribute(clz, typeof(BusinessAttribute)) as BusinessAttribute;
            if (res == null)
            {
                return null;
            }
            return this.GetQueryEntityInfo(res.MetadataName);
        }

        public IQueryEntityInfo GetQueryEntityInfo(string typeName)
        {
            return GetEngine().GetObject<IQueryEntityInfo>(typeName);
        }

        /// <summary>
        /// Uses the engine's TryGetObject rather than the typed GetObject used by the other
        /// lookups.
        /// </summary>
        public IRootMetadataObject TryGetRootMetadataObject(string metadataName)
        {
            return GetEngine().TryGetObject(metadataName);
        }
    }
}
