/*
 * Defines the dynamic assembly in which runtime entity types are emitted. The base generator takes
 * the fixed assembly name, and the GetTypeGenerator override makes DynamicEntityTypeGenerator
 * build the types inside it.
 */
using VALRELIO.Runtime.Core.Emit;
using System.Reflection.Emit;

namespace VALRELIO.Runtime.DataObject.Emit
{
    internal class DynamicEntityAssemblyGenerator : DynamicAssemblyGenerator
    {
        internal const string DynamicAssemblyName = "VALRELIO.Dynamic.DataObject";

        protected new DynamicEntityTypeGenerator TypeGenerator
        {
            // The cast relies on GetTypeGenerator below, which creates a
            // DynamicEntityTypeGenerator.
            get { return (DynamicEntityTypeGenerator)base.TypeGenerator; }
        }

        public DynamicEntityAssemblyGenerator()
            : base(DynamicAssemblyName)
        {
        }

        protected override DynamicTypeGenerator GetTypeGenerator(AssemblyBuilder asmBuilder, ModuleBuilder modBuilder)
        {
            return new DynamicEntityTypeGenerator(asmBuilder, modBuilder);
        }
    }
}
