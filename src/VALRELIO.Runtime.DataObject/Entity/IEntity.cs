using System.Collections.Generic;
using System;
using VALRELIO.Runtime.DataObject.Entity.Collections;

namespace VALRELIO.Runtime.DataObject.Entity
{
    public interface IEntity: IAccessor, ICloneable
    {
        /// <summary>
        /// 得到实体名称
        /// </summary>
        string EntityName { get; }

        /// <summary>
        /// 得到实体键值接口
        /// </summary>
        IEntityKey EntityKey { get; set; }

        /// <summary>
        /// 得到基于实体关系通过指定属性名称得到相应的子实体列表
        /// </summary>
        /// <typeparam name="V">子实体类型</typeparam>
        /// <param name="propertyName">指定属性名称</param>
        /// <returns>相应的子实体列表</returns>
        IList<V> GetList<V>(string propertyName) where V: IEntity;

        /// <summary>
        /// 得到基于实体关系通过指定属性名称得到相应的子实体列表
        /// </summary>
        /// <param name="propertyName">指定属性名称</param>
        /// <returns>相应的子实体列表</returns>
        IEntityList GetList(string propertyName);

        /// <summary>
        /// 判断当前实体是否为持久实体
        /// </summary>
        /// <returns>true/false</returns>
        bool IsPersisted { get; }

        /// <summary>
        /// 判断当前实体是否被修改
        /// </summary>
        /// <returns>true/false</returns>
        bool IsModified { get; set; }

        /// <summary>
        /// 克隆实体
        /// </summary>
        /// <returns>克隆后的实体</returns>
        new IEntity Clone();

        /// <summary>
        /// 判断当前实体是否相同
        /// </summary>
        /// <returns>false/true</returns>
        new bool Equals(object obj);
    }
}
