/*
 * Resolves the runtime type for an entity metadata name. A type already known to
 * BusinessClassLoader is used as it is. Otherwise a new class is emitted into the shared module.
 * The emitted class derives from a platform entity class registered under the entity's name or an
 * ancestor's name, or from VALRELIOEntity or SimpleEntity. Its only member is a constructor that
 * passes the metadata name to the base class. The registry of platform classes is filled once, in
 * the static constructor, from this assembly's BusinessAttribute markings.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Reflection;
using VALRELIO.Runtime.Core.Emit;
using VALRELIO.Runtime.Core.Loaders;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Common;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Runtime.Metadata.Model.Query;
using VALRELIO.Runtime.DataObject.Entity;

namespace VALRELIO.Runtime.DataObject.Emit
{
    internal class DynamicEntityTypeGenerator : VALRELIO.Runtime.Core.Emit.DynamicTypeGenerator
    {
        /// <summary>
        /// Maps metadata full names to platform entity classes. It is written only by the static
        /// constructor and read by GetPersistentEntityBaseType.
        /// </summary>
        private static Dictionary<string, Type> platformEntityTypeMappings = new Dictionary<string, Type>();

        public DynamicEntityTypeGenerator(AssemblyBuilder asmBuilder, ModuleBuilder modBuilder)
            : base(asmBuilder, modBuilder)
        {
        }

        /// <summary>
        /// Always succeeds with exactly one type, so callers can read element 0.
        /// </summary>
        protected override bool GetTypes(object key, out Type[] types)
        {
            string metadataName = (string)key;

            //先获取是否有平台级别的实体类型
            Type type = BusinessClassLoader.GetEntityRuntimeType(metadataName);
            if (type == null)
            {
                RootObjectType rootObjectType;
                Type persistentEntityBaseType = GetPersistentEntityBaseType(metadataName, out rootObjectType);

                // The base class and the root kind come from metadata, and the root kind decides
                // whether the emitted type is marked as Model or Entity.
                type = CreateDynamicEntityType(metadataName, persistentEntityBaseType, rootObjectType);
            }
            types = new[] { type };
            return true;
        }

        static DynamicEntityTypeGenerator()
        {
            Assembly asm = typeof(DynamicEntityAssemblyGenerator).Assembly;
            RuntimeResolver.ResolveRuntimeTypes(asm,
               new RuntimeResolver.IfDefinedAttributeThenDoAction<BusinessAttribute>((t, attr) =>
               {
                   if (attr.RuntimeType == MetadataRuntimeType.Entity)
                   {
                       // Dictionary.Add throws if two classes in the assembly carry the same
                       // metadata name, and that failure surfaces as a type-initializer exception.
                       platformEntityTypeMappings.Add(attr.MetadataName, t);
                   }
               }));
        }

        #region 平台级实体类

        public Type CreateDynamicEntityType(string metadataName, Type baseType, RootObjectType rootObjectType)
        {
            // Splits the name at its last dot while keeping the dot in the namespace part. For
            // "X.Order" the index is 2, so ns is "X." and cls is "Order", which gives
            // "X.Entities.Order". For "Order" the index is 0, so the name becomes
            // "Entities.Order".
            int lastPointIdx = metadataName.LastIndexOf('.') + 1;
            string ns = lastPointIdx > 1 ? metadataName.Substring(0, lastPointIdx) : "";
            string cls = lastPointIdx > 1 ? metadataName.Substring(lastPointIdx) : metadataName;

            TypeBuilder entityTypeBuilder = base.ModBuilder.DefineType(
                ns + "Entities." + cls,
                TypeAttributes.Public | TypeAttributes.Serializable | TypeAttributes.AutoClass | TypeAttributes.BeforeFieldInit,
                baseType, 
                new[] { typeof(IDynamicObject) }
            );

            //生成相对应的动态构造函数
            this.CreateConstructor(entityTypeBuilder, metadataName, baseType);

            //添加SerializableAttribute属性
            entityTypeBuilder.SetCustomAttribute(new CustomAttributeBuilder(typeof(SerializableAttribute).GetConstructor(Type.EmptyTypes), new object[] { }));

            //为实体类型添加BusinessAttribute标识
            MetadataRuntimeType type = rootObjectType == RootObjectType.SimpleModel ? MetadataRuntimeType.Model : MetadataRuntimeType.Entity;
            entityTypeBuilder.SetCustomAttribute(new CustomAttributeBuilder(
                    typeof(BusinessAttribute).GetConstructor(new[] { typeof(string), typeof(MetadataRuntimeType) }), 
                    new object[] { metadataName, type }
                ));

            return entityTypeBuilder.CreateType();
        }

        private void CreateConstructor(TypeBuilder entityTypeBuilder, string metadataName, Type baseType)
        {
            // FamANDAssem (2) combined with Family (4) gives the value of Public (6), so the
            // emitted parameterless constructor is public.
            ConstructorBuilder constructorBuilder = entityTypeBuilder.DefineConstructor(
                MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
                CallingConventions.Standard, 
                Type.EmptyTypes
            );

            // The base type must have an instance constructor that takes a single string, public
            // or not. The IL below calls it with the metadata name baked in as a literal.
            ConstructorInfo baseConstructor = baseType.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
                null, 
                new[] { typeof(string) }, 
                null
            );

            ILGenerator ilGen = constructorBuilder.GetILGenerator();
            ilGen.Emit(OpCodes.Ldarg_0);
            ilGen.Emit(OpCodes.Ldstr, metadataName);
            ilGen.Emit(OpCodes.Call, baseConstructor);
            ilGen.Emit(OpCodes.Ret);
        }

        private Type GetPersistentEntityBaseType(string metadataName, out RootObjectType rootObjectType)
        {
            // When the metadata lookup returns null, none of the `is` checks match. The entity
            // then falls to SimpleModel with a SimpleEntity base.
            IEntityInfo entityInfo = MetadataHelper.Instance.GetEntityInfo(metadataName);

            Type type = null;
            if (entityInfo is IPersistentEntityInfo)
            {
                //持久化类型
                rootObjectType = RootObjectType.Entity;

                //实体有可能是继承自平台对象,找到平台类
                //VALRELIOEntity创建继承自平台类的动态类型
                IPersistentEntityInfo current = entityInfo as IPersistentEntityInfo;
                // Walks from the entity itself up through ParentEntity, so the nearest registered
                // platform class wins over one registered for a more distant ancestor.
                do
                {
                    if (platformEntityTypeMappings.TryGetValue(current.FullName, out type))
                    {
                        return type;
                    }
                    current = current.ParentEntity;
                } while (current != null);

                return typeof(VALRELIOEntity);
            }
            else if (entityInfo is IQueryEntityInfo)
            {
                rootObjectType = RootObjectType.Entity;
            }
            else
            {
                rootObjectType = RootObjectType.SimpleModel;
            }

            return typeof(SimpleEntity);
        }

        #endregion
    }
}
