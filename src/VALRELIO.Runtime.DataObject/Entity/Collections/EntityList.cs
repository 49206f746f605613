/*
 * Holds entities that share one entity type name and lets another list or sequence be merged into
 * it, entity by entity. The three Merge entry points check type names and then funnel into
 * MergeAdd. MergeAdd merges into an equal existing element or appends a clone, so the target never
 * shares entity instances with the source. Commit, reject and change queries fan out to every
 * element, and Clone copies each element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VALRELIO.Runtime.Common;
using VALRELIO.Runtime.Common.Logging;

namespace VALRELIO.Runtime.DataObject.Entity.Collections
{
    /// <summary>
    /// 运行期实体列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class EntityList<T> : Collection<T> , IEntityList, IEntityList<T>, ICommittable, ICloneable where T : VALRELIOEntity
    {
        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger<EntityList<T>>();
        /// <summary>
        /// Entity type name that every merged list or entity must match; it is compared as a plain
        /// string, and Clone passes it on to the copy.
        /// </summary>
        private string typeName;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="typeName"></param>
        public EntityList(string typeName)
        {
            this.typeName = typeName;
        }

        /// <summary>
        /// 获取实体列表的实体类型名
        /// </summary>
        /// <returns></returns>
        public string GetTypeName()
        {
            return typeName;
        }

        /// <summary>
        /// Rejects a list whose type name differs before handing it to the generic Merge as
        /// IEntityList&lt;T&gt;.
        /// </summary>
        void IEntityList.Merge(IEntityList srcList)
        {
            if (srcList.GetTypeName() != this.GetTypeName())
            {
                logger.WriteTraceLog(LogLevel.Error,"实体列表的实体类型不匹配 传入实体类型："+srcList.GetTypeName()+"，原实体类型："+this.typeName);
                throw new VALRELIODataException(DataErrorCode.ENTITY_TYPE_IS_NOT_MATCH, srcList.GetTypeName(), this.GetTypeName());
            }
            IEntityList<T> srcEntityList = (IEntityList<T>)srcList;
            ((IEntityList<T>)this).Merge(srcEntityList);
        }

        /// <summary>
        /// A list gets the list-level type check once; any other sequence is checked element by
        /// element, so elements before a mismatching one are already merged when the exception is
        /// thrown.
        /// </summary>
        void IEntityList.Merge(IEnumerable srcList)
        {
            if (srcList is IEntityList)
            {
                ((IEntityList)this).Merge((IEntityList)srcList);
                return;
            }
            foreach (IEntity entity in srcList)
            {
                if (entity.GetTypeName() != this.GetTypeName())
                {
                    logger.WriteTraceLog(LogLevel.Error, "实体列表的实体类型不匹配 传入实体类型：" + entity.GetTypeName() + "，原实体类型：" + this.typeName);
                    throw new VALRELIODataException(DataErrorCode.ENTITY_TYPE_IS_NOT_MATCH,entity.GetTypeName(), this.GetTypeName());
                }
                MergeAdd((T)entity);
            }
        }

        void IEntityList<T>.Merge(IEntityList<T> srcList)
        {
            // Merging null, or the list into itself, does nothing.
            if (srcList == null || srcList == this)
            {
                return;
            }
            //srcList不可能实现两个IEntityList接口
            EntityList<T> srcEntityList = (EntityList<T>)srcList;

            if (srcEntityList.GetTypeName() != this.GetTypeName())
            {
                logger.WriteTraceLog(LogLevel.Error, "实体列表的实体类型不匹配 传入实体类型：" + srcEntityList.GetTypeName() + "，原实体类型：" + this.typeName);
                throw new VALRELIODataException(DataErrorCode.ENTITY_TYPE_IS_NOT_MATCH, srcEntityList.GetTypeName(), this.GetTypeName());
            }
            foreach (T entity in srcEntityList)
            {
                this.MergeAdd(entity);
            }
        }

        private void MergeAdd(T srcEntity)
        {
            // IndexOf matches by the element's equality, so a source entity equal to one already
            // present is merged into it instead of added. Example: target [A] and source [A', B],
            // with A' equal to A, give [A merged with A', clone of B].
            int idx = this.IndexOf(srcEntity);
            if (idx >= 0)
            {
                VALRELIOEntity target = this[idx];
                target.Merge(srcEntity);
            }
            else
            {
                // Adds a clone rather than the source instance, so later edits to the source
                // list's entities don't leak into this list.
                this.Add((T)srcEntity.Clone());
            }
        }

        void ICommittable.AcceptChanges()
        {
            foreach (T entity in this.Items)
            {
                entity.AcceptChanges();
            }
        }

        void ICommittable.RejectChanges()
        {
            foreach (T entity in this.Items)
            {
                entity.RejectChanges();
            }
        }

        bool ICommittable.HasCommittableChanges()
        {
            // Stops at the first element reporting changes; an empty list reports none.
            foreach (T entity in this.Items)
            {
                if (entity.HasCommittableChanges())
                {
                    return true;
                }
            }
            return false;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
        /// <summary>
        /// Copies the type name and a Clone of each element, so edits to the copy's entities don't
        /// reach this list.
        /// </summary>
        public EntityList<T> Clone()
        {
            EntityList<T> newList = new EntityList<T>(typeName);
            foreach (T item in this)
            {
                newList.Add((T)item.Clone());
            }
            return newList;
        }

    }
}
