using VALRELIO.Runtime.Metadata.Model.Entity;

namespace VALRELIO.Runtime.Metadata.Model.Query
{
    /// <summary>
    /// 查询实体元数据
    /// </summary>
    public interface IQueryEntityInfo : IEntityInfo
    {
    }
}
