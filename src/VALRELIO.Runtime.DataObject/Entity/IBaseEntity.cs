/*
 * Base entity contract combining key-based property access, merging, state marking and commit;
 * GetChangeSummary supersedes the obsolete ChangeSummary property.
 */
using System;
using System.ComponentModel;
namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 基础实体类
    /// </summary>    
    public interface IBaseEntity : IEntity, IAccessor, IEntityMergeable, ICommittable
    {

        #region Obsolete Methods

        [Obsolete("本属性已过期，请使用GetChangeSummary方法")]
        ChangeSummary ChangeSummary
        {
            get;
        }

        #endregion

        ChangeSummary GetChangeSummary();
    }
}
