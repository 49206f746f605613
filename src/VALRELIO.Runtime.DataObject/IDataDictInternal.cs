/*
 * Internal contract exposing an IsRealKey flag and a QueryValue string.
 */
namespace VALRELIO.Runtime.DataObject
{
    internal interface IDataDictInternal
    {
        bool IsRealKey { get; }

        string QueryValue { get; }      
    }

}
