namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 实体状态
    /// </summary>
    public enum EntityState
    {
        /// <summary>
        /// Value 0, so this is the default of an uninitialized EntityState.
        /// </summary>
        CreateAndDeleted = 0,

        Unchanged = 1,

        /// <summary>
        /// 创建
        /// </summary>
        Created = 2,

        /// <summary>
        /// 删除
        /// </summary>
        Deleted = 3,

        /// <summary>
        /// 修改
        /// </summary>
        Modified = 4
    }
}
