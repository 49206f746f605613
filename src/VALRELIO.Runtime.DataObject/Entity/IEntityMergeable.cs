using VALRELIO.Runtime.DataObject.Entity.Collections;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 可合并的实体接口
    /// </summary>
    public interface IEntityMergeable : ICommittable
    {
        /// <summary>
        /// 合并实体数据
        /// </summary>
        /// <param name="entity"></param>
        void Merge(IEntity entity);

        /// <summary>
        /// 标记当前实体为创建状态
        /// </summary>
        void SetCreated();

        /// <summary>
        /// 标记当前实体为修改状态
        /// </summary>
        void SetModified();

        /// <summary>
        /// 标记当前实体为删除状态
        /// </summary>
        void Delete();

        /// <summary>
        /// Reports the entity's state; the members above are described as marking it created,
        /// modified or deleted.
        /// </summary>
        EntityState GetEntityState();
    }
}
