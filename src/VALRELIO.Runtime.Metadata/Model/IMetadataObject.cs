namespace VALRELIO.Runtime.Metadata.Model
{
    /// <summary>
    /// 元数据对象
    /// </summary>
    public interface IMetadataObject
    {
    }

    /// <summary>
    /// 可按全名查找的根元数据对象
    /// </summary>
    public interface IRootMetadataObject : IMetadataObject
    {
        string FullName { get; }
    }

    /// <summary>
    /// 根元数据对象的种类
    /// </summary>
    public enum RootObjectType
    {
        Entity,
        SimpleModel
    }
}
