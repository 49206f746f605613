using System;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Runtime.Metadata.Model.Enums;
using VALRELIO.Runtime.Metadata.Model.Query;

namespace VALRELIO.Runtime.DataObject
{
    /// <summary>
    /// Resolves metadata for entities, queries and enums by type name, CLR type or entity instance.
    /// </summary>
    public interface IMetadataHelper
    {

        /// <summary>
        /// 查询基本数据类型
        /// </summary>
        /// <param name="runtimeClass"></param>
        /// <returns></returns>
        BasicDataType GetBasicDataType(Type runtimeClass);

        /// <summary>
        /// 查询查询实体
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        IQueryEntityInfo GetQueryEntityInfo(string typeName);

       

        /// <summary>
        /// The CLR type overloads read the metadata name from BusinessAttribute and yield null when
        /// the attribute is absent.
        /// </summary>
        IQueryEntityInfo GetQueryEntityInfo(Type clz);

        /// <summary>
        /// 查询业务实体
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        IEntityInfo GetEntityInfo(Entity.IEntity entity);

        /// <summary>
        /// Looks up entity metadata directly by metadata name.
        /// </summary>
        IEntityInfo GetEntityInfo(string typeName);

        IEntityInfo GetEntityInfo(Type clz);

        /// <summary>
        /// 查询枚举
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        IEnumInfo GetEnumInfo(string typeName);

        /// <summary>
        /// 查询可持久化业务实体
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        IPersistentEntityInfo GetPersistentEntityInfo(Entity.IEntity entity);

        /// <summary>
        /// Same lookup as GetEntityInfo, but typed for persistent entities.
        /// </summary>
        IPersistentEntityInfo GetPersistentEntityInfo(string typeName);

        IPersistentEntityInfo GetPersistentEntityInfo(Type clz);


        /// <summary>
        /// 查询元数据实体
        /// </summary>
        /// <param name="metadataName"></param>
        /// <returns></returns>
        IRootMetadataObject TryGetRootMetadataObject(string metadataName);
    }
}
