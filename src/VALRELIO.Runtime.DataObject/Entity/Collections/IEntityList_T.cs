using System;
using System.Collections.Generic;

namespace VALRELIO.Runtime.DataObject.Entity.Collections
{
    /// <summary>
    /// 实体列表的接口
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    public interface IEntityList<T> : IList<T>, ICommittable, ICloneable where T : IEntity
    {
        /// <summary>
        /// 合并数据列表
        /// </summary>
        /// <param name="genericList"></param>
        void Merge(IEntityList<T> genericList);
    }
}
