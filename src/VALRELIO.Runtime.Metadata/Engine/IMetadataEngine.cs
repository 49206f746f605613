using VALRELIO.Runtime.Metadata.Model;

namespace VALRELIO.Runtime.Metadata.Engine
{
    /// <summary>
    /// 元数据引擎
    /// </summary>
    public interface IMetadataEngine
    {
        /// <summary>
        /// 指定名称、指定种类的元数据对象；名称未定义或种类不同时为null
        /// </summary>
        T GetObject<T>(string name) where T : class, IMetadataObject;

        /// <summary>
        /// 指定名称的根元数据对象，未定义时为null
        /// </summary>
        IRootMetadataObject TryGetObject(string name);
    }
}
