/*
 * Wraps one entity and answers questions about its change state by asking the entity at the moment
 * of each call, never by keeping flags of its own. ChangedProperties walks the entity's property
 * values and keeps the names whose value reports committable changes, while HasCommittableChanges
 * and EntityState forward straight to the entity. The obsolete members either do nothing or
 * forward to the entity's own Delete and SetCreated.
 */
using VALRELIO.Runtime.Common.Logging;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    ///     修改摘要对象 - 提供实体状态、变更摘要等信息
    /// </summary>
    /// <remarks>
    ///     此类的数据访问均为重入获取,也就是说数据操作的判断均为此时判断， 所有的API均为此实体的当前状态的一个描述，
    ///     属性值的判断是通过同ORIGINAL的数据对应关系进行判断，而并不做任何标志判断。
    /// </remarks>
    public class ChangeSummary
    {
        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger<ChangeSummary>();

        private IBaseEntity entity;

        public ChangeSummary(IBaseEntity entity)
        {
            // A null entity is rejected up front with a trace log and ENTITY_IS_NULL, so every
            // later member can use the field without checking it.
            if (entity == null)
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的 " + typeof(IEntity).FullName + " 类型实体为null");
                throw new VALRELIODataException(DataErrorCode.ENTITY_IS_NULL, typeof(IEntity).FullName);
            }

            this.entity = entity;
        }

        internal IEntity Entity
        {
            get { return this.entity; }
        }

        /// <summary>
        ///     得到数据对象内已经被修改过的属性清单集合(数组)
        /// </summary>
        /// <returns>已经被修改过的属性清单集合</returns>
        public string[] ChangedProperties
        {
            get
            {
                // The entity is read as an enumerable of property values, and each element is also
                // treated as ICommittable, so a property counts as changed only when its value
                // object reports committable changes.
                var values = this.entity as IPropertyValueEnumerable;
                // Capacity is the total property count, the upper bound on how many names can be
                // added; an entity with no changes yields an empty array, not null.
                var collection = new System.Collections.Generic.List<string>(values.Count);
                foreach (IPropertyValue propertyValue in values)
                {
                    if (((ICommittable) propertyValue).HasCommittableChanges())
                    {
                        collection.Add(propertyValue.PropertyName);
                    }
                }
                return collection.ToArray();
            }
        }

        /// <summary>
        ///     判断实体对象的加载值ORIGINAL与设置的新值CURRENT是否存在变更的情况
        /// </summary>
        /// <returns>如果ORIGINAL与CURRENT值有变化则返回true,反之则返回false</returns>
        public bool HasCommittableChanges()
        {
            return this.entity.HasCommittableChanges();
        }

        /// <summary>
        ///     得到实体对象的状态属性
        /// </summary>
        /// <seealso cref="EntityState" />
        public EntityState EntityState
        {
            get { return this.entity.GetEntityState(); }
        }

        #region 作废功能

        /// <summary>
        ///     标记实体对象为修改状态
        /// </summary>
        /// <param name="val">
        ///     实体对象为修改状态标记的信息文本<see cref="IEntity">IEntity</see>
        /// </param>
        [System.Obsolete("新的实体ChangeSummary方法应用后就失效")]
        public void MarkChanged(string val)
        {
            // 新的机制暂时取消该方法

            return;
        }

        /// <summary>
        ///     设置修改状态标记
        /// </summary>
        [System.Obsolete("新的实体ChangeSummary方法应用后就失效")]
        public void SetModified()
        {
            // Has no effect; like MarkChanged, the call simply returns.
            return;
        }

        /// <summary>
        ///     设置删除状态标记
        /// </summary>
        /// <remarks>
        ///     设置实体对象被删除的态标记
        /// </remarks>
        [System.Obsolete("新的实体ChangeSummary方法应用后就失效")]
        public void SetDeleted()
        {
            // Unlike the other obsolete members, this one still changes state by deleting the
            // entity.
            this.entity.Delete();
        }

        /// <summary>
        ///     将实体对象标记为新建加载状态
        /// </summary>
        [System.Obsolete("新的实体ChangeSummary方法应用后就失效")]
        public void SetCreated()
        {
            this.entity.SetCreated();
        }

        #endregion
    }
}
