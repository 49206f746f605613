/*
 * Declares the concrete base entity type, which adds no state or behaviour of its own. It forwards
 * its public, internal and deserialization constructors to VALRELIOEntity and exposes a constant
 * holding the same metadata name used in its attribute.
 */
using System;
using System.Runtime.Serialization;
using VALRELIO.Runtime.Core.Loaders;
using VALRELIO.Runtime.Metadata;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 基础实体
    /// </summary>
    [BusinessAttribute("VALRELIO.Runtime.Metadata.BaseEntity", MetadataRuntimeType.Dynamic)]
    [Serializable]
    public class BaseEntity : VALRELIOEntity
    {
        public BaseEntity(string typeName):base(typeName)
        {
        }
        internal BaseEntity(string typeName, IMetadataHelper helper)
            : base(typeName, helper)
        {
        }
        protected BaseEntity(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        public const string METADATA_NAME = "VALRELIO.Runtime.Metadata.BaseEntity";
    }
}
