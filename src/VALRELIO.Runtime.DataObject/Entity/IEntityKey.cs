namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 表示单一键属性
    /// </summary>
    public interface IEntityKey
    {
        /// <summary>
        /// 键的值
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Read-only, unlike Value, so the owning entity name is fixed once set.
        /// </summary>
        string EntityName { get; }
    }
}
