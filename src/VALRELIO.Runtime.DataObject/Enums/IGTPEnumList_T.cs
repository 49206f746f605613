/*
 * Generic internal counterpart of IGTPEnumList restricted to IEnum items; its Add still returns
 * the non-generic IGTPEnumList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace VALRELIO.Runtime.DataObject.Enums
{
    /// <summary>
    /// 枚举列表的泛型接口。
    /// </summary>
    internal interface IGTPEnumList<T> : IEnumerable<T>, ISerializable, IConvertible where T : IEnum
    {
        List<string> Values { get; }
        IGTPEnumList Add(T item);
        bool Contains(T item);
        bool Remove(T item);
    }
}
