/*
 * Lets an object return the metadata that describes it.
 */
using VALRELIO.Runtime.Metadata.Model;

namespace VALRELIO.Runtime.Metadata
{
    /// <summary>
    /// 能提供自身元数据的对象
    /// </summary>
    public interface IMetadataAware
    {
        IMetadataObject GetMetadata();
    }
}
