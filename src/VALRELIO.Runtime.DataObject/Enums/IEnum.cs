using VALRELIO.Runtime.Metadata.Model.Enums;

namespace VALRELIO.Runtime.DataObject.Enums
{
    /// <summary>
    /// 枚举项
    /// </summary>
    /// <remarks>
    /// 枚举项通过工厂创建
    /// </remarks>
    public interface IEnum
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// 枚举项的值
        /// </summary>
        string Value { get; }
        /// <summary>
        /// 枚举项的名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns items typed as IEnum, so callers need not know the concrete enum class.
        /// </summary>
        IEnum[] ToArray();

        /// <summary>
        /// 枚举项的元数据
        /// </summary>
        /// <returns></returns>
        IEnumItemInfo GetMetadata();
    }



}
