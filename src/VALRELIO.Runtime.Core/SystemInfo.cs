/*
 * Single shared instance that gives the current UI culture and the key used for multilingual text,
 * which is the culture's name.
 */
using System.Globalization;

namespace VALRELIO.Runtime.Core
{
    /// <summary>
    /// 系统信息：区域信息与多语言的Key
    /// </summary>
    public class SystemInfo
    {
        private static readonly SystemInfo _instance = new SystemInfo();

        public static SystemInfo Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 区域信息对应的多语言Key（区域名称）
        /// </summary>
        public string GetCultureKey(CultureInfo culture)
        {
            // For example, the en-US culture gives the key "en-US".
            return culture.Name;
        }

        /// <summary>
        /// 当前界面区域信息
        /// </summary>
        public CultureInfo GetCurrentCulture()
        {
            // CurrentUICulture is per thread, so the result depends on the calling thread.
            return CultureInfo.CurrentUICulture;
        }
    }
}
