/*
 * Contracts for enum metadata: a composite flag, the items in definition order, and lookup of an
 * item by its stored value.
 */
using System.Collections.Generic;

namespace VALRELIO.Runtime.Metadata.Model.Enums
{
    /// <summary>
    /// 枚举元数据
    /// </summary>
    public interface IEnumInfo : IRootMetadataObject
    {
        /// <summary>
        /// Read from the Composite attribute; false when missing.
        /// </summary>
        bool IsComposite { get; }

        IList<IEnumItemInfo> Items { get; }

        /// <summary>
        /// 指定值的枚举项，没有时为null
        /// </summary>
        IEnumItemInfo GetItemByValue(string value);
    }

    /// <summary>
    /// 枚举项元数据
    /// </summary>
    public interface IEnumItemInfo
    {
        string Name { get; }

        /// <summary>
        /// GetItemByValue compares this text exactly.
        /// </summary>
        string Value { get; }
    }
}
