/*
 * Creates entity instances and entity runtime types from a metadata name. A single shared instance
 * and one shared assembly generator are set up in the static constructor, and the base factory's
 * CreateObject and GetPair do the lookup and construction.
 */
using VALRELIO.Runtime.Core.Emit;
using VALRELIO.Runtime.DataObject.Entity;
using System;

namespace VALRELIO.Runtime.DataObject.Emit
{
    internal class DynamicEntityFactory : DynamicObjectFactory
    {
        private static DynamicEntityAssemblyGenerator _generator;
        public static readonly DynamicEntityFactory Instance;

        static DynamicEntityFactory()
        {
            Instance = new DynamicEntityFactory();
            _generator = new DynamicEntityAssemblyGenerator();
        }

        public IEntity CreateEntity(string metadataName)
        {
            // Passes null arguments because ArgumentTypes is empty, which matches the
            // parameterless constructor that DynamicEntityTypeGenerator emits.
            return (IEntity)CreateObject(metadataName, null);
        }

        public Type GetEntityType(string metadataName)
        {
            Pair pair = GetPair(metadataName);
            // Index 0 is taken because DynamicEntityTypeGenerator.GetTypes returns a one-element
            // array for each metadata name.
            return pair.DynamicTypes[0];
        }

        protected override DynamicAssemblyGenerator Generator
        {
            get { return _generator; }
        }

        protected override Type[] ArgumentTypes
        {
            get { return Type.EmptyTypes; }
        }
    }
}
