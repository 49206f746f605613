/*
 * Reads and writes multilingual text per EntityValueVersion, with the culture given as a name, a
 * key string or a CultureInfo, or omitted in the Get and Set overloads that take only a version.
 */
using System.Globalization;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 版本化的多语言文本访问器实现者接口
    /// </summary>
    public interface IVersionedMultilingualAccessorImplementor
    {
        string Get(string cultureName, EntityValueVersion version);

        string GetValue(string cultureKey, EntityValueVersion version);

        string GetValue(CultureInfo culture, EntityValueVersion version);

        string Get(EntityValueVersion version);

        void Set(string value, string cultureName, EntityValueVersion version);

        void SetValue(string value, string cultureKey, EntityValueVersion version);

        void SetValue(string value, CultureInfo culture, EntityValueVersion version);

        void Set(string value, EntityValueVersion version);
    }
}
