/*
 * Creates a run-only dynamic assembly plus a module of the same name, then asks the subclass for
 * the type generator that will emit into them. Each instance owns its own assembly.
 */
using System.Reflection;
using System.Reflection.Emit;

namespace VALRELIO.Runtime.Core.Emit
{
    /// <summary>
    /// 动态程序集生成器：定义只运行的动态程序集和模块
    /// </summary>
    public abstract class DynamicAssemblyGenerator
    {
        private readonly DynamicTypeGenerator _typeGenerator;

        protected DynamicAssemblyGenerator(string name)
        {
            AssemblyBuilder asmBuilder = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Run);
            ModuleBuilder modBuilder = asmBuilder.DefineDynamicModule(name);
            // This virtual call runs inside the base constructor, before the subclass constructor
            // body, so an override must not depend on fields that body assigns.
            _typeGenerator = GetTypeGenerator(asmBuilder, modBuilder);
        }

        protected internal DynamicTypeGenerator TypeGenerator
        {
            get { return _typeGenerator; }
        }

        protected abstract DynamicTypeGenerator GetTypeGenerator(AssemblyBuilder asmBuilder, ModuleBuilder modBuilder);
    }
}
