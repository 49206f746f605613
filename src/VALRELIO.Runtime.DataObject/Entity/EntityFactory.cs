/*
 * Static entry point that turns entity type names into entity instances, runtime types and typed
 * entity lists, delegating creation and type lookup to the shared DynamicEntityFactory.Instance.
 * CreateEntity and GetRuntimeClass first reject null or empty names through CheckTypeName.
 * CreateEntityList chains GetRuntimeClass and GetListType and then builds the list by reflection.
 * It also hosts two static events that relay property value changes for any entity passed to its
 * internal On methods.
 */
using System;
using VALRELIO.Runtime.Common.Logging;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Emit;
using VALRELIO.Runtime.DataObject.Entity.Collections;

namespace VALRELIO.Runtime.DataObject.Entity
{


    /// <summary>
    /// 实体静态工厂
    /// </summary>
    public static class EntityFactory
    {
        static readonly IGTPLog logger = VALRELIOLogManager.GetLogger(typeof(EntityFactory));

        /// <summary>
        /// Captured once in the static initializer, so every call in this class goes through the
        /// same factory instance.
        /// </summary>
        static DynamicEntityFactory _factory = DynamicEntityFactory.Instance;

        /// <summary>
        /// Creates the entity.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns></returns>
        public static AbstractEntity CreateEntity(string typeName)
        {
            CheckTypeName(typeName);
            return (AbstractEntity)_factory.CreateEntity(typeName);
        }

        private static void CheckTypeName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                logger.WriteTraceLog(LogLevel.Error, "传入的实体的类型名称为空或null");
                throw new VALRELIODataException(DataErrorCode.TYPE_NAME_IS_NULL_OR_EMPTY, typeof(String).FullName);
            }
        }

        /// <summary>
        /// 得到实体运行期类型
        /// </summary>
        /// <param name="typeName">实体类型名称</param>
        /// <returns></returns>
        public static Type GetRuntimeClass(string typeName)
        {
            CheckTypeName(typeName);
            Type entityType = _factory.GetEntityType(typeName);

            // GetInterface matches by the interface's simple name; a type implementing
            // IDynamicObject is only logged at Info level and is still returned unchanged.
            if(entityType.GetInterface(typeof(VALRELIO.Runtime.Core.Emit.IDynamicObject).Name) != null)
            {
                logger.WriteTraceLog(LogLevel.Info,
                   string.Format("实体[{0}]没有运行期类型，使用通用类型BaseEntity", entityType.FullName));
            }
            return entityType;
        }

        /// <summary>
        /// 通过实体名称创建实体列表
        /// </summary>
        /// <param name="typeName">实体类型名称</param>
        /// <returns>实体列表类型</returns>
        internal static IEntityList CreateEntityList(string typeName)
        {
            Type entityClass = GetRuntimeClass(typeName);
            Type listType = GetListType(entityClass);

            // Activator passes typeName as the single constructor argument, so the list type needs
            // a public constructor taking one string, or a MissingMethodException is thrown.
            return (IEntityList)Activator.CreateInstance(listType, new object[] { typeName });
        }

        /// <summary>
        /// 通过实体类型得到实体列表类型
        /// </summary>
        /// <param name="itemType">实体类型</param>
        /// <returns>实体列表类型</returns>
        public static Type GetListType(Type itemType)
        {
            // Item types not assignable to VALRELIOEntity are logged and rejected with
            // TYPE_MUST_INHERITED_GTPENTITY.
            bool isInvalidItemType = !typeof(VALRELIOEntity).IsAssignableFrom(itemType);

            if (isInvalidItemType)
            {
                logger.WriteTraceLog(LogLevel.Error,
                    string.Format("实体运行期类型[{0}]必须继承于类型BaseEntity{1}",
                    itemType.FullName, "BaseEntity"));
                throw new VALRELIODataException(DataErrorCode.TYPE_MUST_INHERITED_GTPENTITY, itemType.FullName);
            }
            
            if (typeof(VALRELIO.Runtime.Core.Emit.IDynamicObject).IsAssignableFrom(itemType))
            {
                // A type implementing IDynamicObject is replaced by its direct base type, so for
                // an emitted type derived from Order the result is EntityList<Order>.
                itemType = itemType.BaseType;
            }

            Type listType = typeof(EntityList<>);
            listType = listType.MakeGenericType(itemType);

            return listType;
        }

        #region add events

        public static event PropertyValueChangedEventHandler PropertyValueChanged;
        public static event PropertyValueChangingEventHandler PropertyValueChanging;

        internal static void OnPropertyValueChanged(VALRELIOEntity entity, PropertyValueChangedEventArgs e)
        {
            // Both events are static, so one subscription receives changes for every entity that
            // reaches these methods; with no subscribers nothing happens.
            if (PropertyValueChanged != null)
            {
                PropertyValueChanged(entity, e);
            }
        }

        internal static void OnPropertyValueChanging(VALRELIOEntity entity, PropertyValueChangingEventArgs e)
        {
            if (PropertyValueChanging != null)
            {
                PropertyValueChanging(entity, e);
            }
        }

        #endregion
    }
}
