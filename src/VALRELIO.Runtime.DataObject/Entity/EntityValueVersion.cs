namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 版本类型枚举
    /// </summary>
    public enum EntityValueVersion
    {
        /// <summary>
        /// 原始版本
        /// </summary>
        Original = 0,

        /// <summary>
        /// 当前版本
        /// </summary>
        Current = 1
    }
}
