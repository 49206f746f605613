namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 简单实体（查询实体和模型）
    /// </summary>
    public interface ISimpleEntity : IEntity
    {
    }
}
