/*
 * Non-generic entity list contract: list access, commit and clone, plus type-name lookup and
 * merging from other lists or sequences.
 */
using System;
using System.Collections;

namespace VALRELIO.Runtime.DataObject.Entity.Collections
{
    /// <summary>
    /// 实体列表的非泛型接口
    /// </summary>
    public interface IEntityList : IList, ICommittable, ICloneable
    {
        string GetTypeName();

        void Merge(IEntityList srcList);

        void Merge(IEnumerable srcList);
    }
}
