/*
 * Base for emitters that build types for a key into a shared module. Subclasses implement
 * GetTypes; Generate turns a false result into an InvalidOperationException, so callers either get
 * types or an exception.
 */
using System;
using System.Reflection.Emit;

namespace VALRELIO.Runtime.Core.Emit
{
    /// <summary>
    /// 动态类型生成器
    /// </summary>
    public abstract class DynamicTypeGenerator
    {
        private readonly ModuleBuilder _modBuilder;

        protected DynamicTypeGenerator(AssemblyBuilder asmBuilder, ModuleBuilder modBuilder)
        {
            // Only the module is kept; types are defined through ModBuilder.
            _modBuilder = modBuilder;
        }

        protected ModuleBuilder ModBuilder
        {
            get { return _modBuilder; }
        }

        /// <summary>
        /// 为键生成类型
        /// </summary>
        protected abstract bool GetTypes(object key, out Type[] types);

        internal Type[] Generate(object key)
        {
            Type[] types;
            if (!GetTypes(key, out types))
            {
                // The message includes the key's ToString text.
                throw new InvalidOperationException("无法为[" + key + "]生成动态类型");
            }
            return types;
        }
    }
}
