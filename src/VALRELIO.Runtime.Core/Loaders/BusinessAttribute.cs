/*
 * Attributes that tag classes with metadata. BusinessAttribute carries the metadata name that
 * RuntimeResolver compares with exactly, plus the runtime kind. GeneratedAttribute marks types
 * built from metadata, and VersionAttribute holds a version string.
 */
using System;

namespace VALRELIO.Runtime.Core.Loaders
{
    /// <summary>
    /// 运行期类型的种类
    /// </summary>
    public enum MetadataRuntimeType
    {
        Dynamic,
        Entity,
        Model,
        /// <summary>
        /// Alias with the same value as Entity.
        /// </summary>
        VALRELIOEntity = Entity
    }

    /// <summary>
    /// 标识运行期类型对应的元数据
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class BusinessAttribute : Attribute
    {
        /// <summary>
        /// At most one per class.
        /// </summary>
        private readonly string _metadataName;
        private readonly MetadataRuntimeType _runtimeType;

        public BusinessAttribute(string metadataName, MetadataRuntimeType runtimeType)
        {
            _metadataName = metadataName;
            _runtimeType = runtimeType;
        }

        public string MetadataName
        {
            get { return _metadataName; }
        }

        public MetadataRuntimeType RuntimeType
        {
            get { return _runtimeType; }
        }
    }

    /// <summary>
    /// 标识由元数据生成的类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GeneratedAttribute : Attribute
    {
    }

    /// <summary>
    /// 生成类型的版本
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class VersionAttribute : Attribute
    {
        private readonly string _version;

        public VersionAttribute(string version)
        {
            _version = version;
        }

        public string Version
        {
            get { return _version; }
        }
    }
}
