/*
 * Finds runtime types among the assemblies loaded in the current AppDomain, either by exact full
 * type name or by the metadata name on a BusinessAttribute. It can also run a callback for each
 * type in an assembly that carries a given attribute. Both scans go through GetLoadableTypes, so
 * an assembly that partly fails to load still yields the types that did load.
 */
using System;
using System.Linq;
using System.Reflection;
using VALRELIO.Runtime.Core.Loaders;

namespace VALRELIO.Runtime.Common
{
    /// <summary>
    /// 运行期类型解析
    /// </summary>
    public static class RuntimeResolver
    {
        public delegate void IfDefinedAttributeThenDoAction<TAttribute>(Type type, TAttribute attribute) where TAttribute : Attribute;

        /// <summary>
        /// 按类型全名或元数据名称（BusinessAttribute）查找已加载的类型
        /// </summary>
        public static Type ResolveRuntimeType(string typeName, bool throwOnError)
        {
            // Every assembly is searched by full name before any attribute scan. A type whose full
            // name equals typeName therefore beats a type whose BusinessAttribute has that
            // metadata name, and among equal matches the first assembly in GetAssemblies order
            // wins.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly asm in assemblies)
            {
                Type type = asm.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }
            foreach (Assembly asm in assemblies)
            {
                foreach (Type type in GetLoadableTypes(asm))
                {
                    // inherit is false, so only an attribute declared on the class itself counts,
                    // even though BusinessAttribute is marked Inherited.
                    BusinessAttribute attr = (BusinessAttribute)Attribute.GetCustomAttribute(type, typeof(BusinessAttribute), false);
                    if (attr != null && attr.MetadataName == typeName)
                    {
                        return type;
                    }
                }
            }
            // When nothing matches, throwOnError decides between a TypeLoadException and returning
            // null.
            if (throwOnError)
            {
                throw new TypeLoadException("未找到运行期类型：" + typeName);
            }
            return null;
        }

        /// <summary>
        /// 对程序集中标记了指定特性的每个类型执行操作
        /// </summary>
        public static void ResolveRuntimeTypes<TAttribute>(Assembly assembly, IfDefinedAttributeThenDoAction<TAttribute> action) where TAttribute : Attribute
        {
            foreach (Type type in GetLoadableTypes(assembly))
            {
                // Also reads only attributes declared on the type itself; the action runs once per
                // matching type, in GetTypes order.
                TAttribute attr = (TAttribute)Attribute.GetCustomAttribute(type, typeof(TAttribute), false);
                if (attr != null)
                {
                    action(type, attr);
                }
            }
        }

        /// <summary>
        /// ReflectionTypeLoadException.Types holds null for each class that failed to load. Those
        /// are dropped and the rest are returned, so a scan continues over the usable part of the
        /// assembly.
        /// </summary>
        private static Type[] GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
