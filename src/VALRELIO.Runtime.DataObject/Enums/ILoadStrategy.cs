/*
 * Resolves an enum's metadata name to a runtime Type; EnumFactory treats null as not found.
 */
using System;

namespace VALRELIO.Runtime.DataObject.Enums
{
    /// <summary>
    /// Enum管理相关问题：枚举管理类、枚举缓存管理类、枚举的加载策略、枚举的实现类管理。
    /// </summary>
    internal interface ILoadStrategy
    {
        Type GetEnumType(string metadataName);
    }
}
