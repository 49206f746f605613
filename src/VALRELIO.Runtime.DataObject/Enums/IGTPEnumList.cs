/*
 * Type-independent enum list contract: enumerable, serializable and convertible, exposing a string
 * list of Values, an Add that returns IGTPEnumList, Contains, Remove and ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALRELIO.Runtime.DataObject.Enums
{
    /// <summary>
    /// 枚举列表的类型无关的接口
    /// </summary>
    public interface IGTPEnumList : IEnumerable, ISerializable, IConvertible
    {
        List<string> Values { get; }
        IGTPEnumList Add(VALRELIOEnum item);
        bool Contains(VALRELIOEnum item);
        bool Remove(VALRELIOEnum item);
        string ToString();
    }
}
