namespace VALRELIO.Runtime.DataObject.Entity
{
    ///  复合键属性
    internal interface ICompositeKey : IEntityKey
    {
        /// <summary>
        /// 获取或设置指定名称的联合键
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        object this[string propertyName] { get; set; }

    }
}
