namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 强类型的单一键
    /// </summary>
    /// <typeparam name="T">键值的类型</typeparam>
    public interface ISingleKey<T> : IEntityKey
    {
        new T Value { get; set; }
    }
}
