/*
 * Static entry points that forward entity and enum type lookups by metadata name to one
 * process-wide loader. That loader is created when the class is first used. Subclasses supply
 * lookup of metadata streams, services, service interfaces and runtime types.
 */
using System;
using System.IO;
using VALRELIO.Runtime.DataObject;

namespace VALRELIO.Runtime.Core.Loaders
{
    /// <summary>
    /// 业务类加载器：按元数据名称查找运行期类型
    /// </summary>
    public abstract class BusinessClassLoader
    {
        /// <summary>
        /// Readonly, so every static call goes to this single instance for the life of the process.
        /// </summary>
        private static readonly BusinessClassLoader _loader = new NoAssemblyClassLoader();

        protected abstract Stream GetMetadataStreamInternal(string resourceFileName);

        protected abstract object GetServiceInternal(Type serviceInterfaceType);

        protected abstract Type GetServiceInterfaceTypeInternal(string metadataName);

        protected abstract Type GetEntityRuntimeTypeInternal(string metadataName);

        protected abstract Type GetEnumRuntimeTypeInternal(string metadataName);

        /// <summary>
        /// The result, including what happens for an unknown name, is whatever the loader's
        /// override returns.
        /// </summary>
        public static Type GetEntityRuntimeType(string metadataName)
        {
            return _loader.GetEntityRuntimeTypeInternal(metadataName);
        }

        public static Type GetEnumRuntimeType(string metadataName)
        {
            return _loader.GetEnumRuntimeTypeInternal(metadataName);
        }
    }
}
