using System;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 存取器接口
    /// </summary>
    public interface IAccessor
    {
        /// <summary>
        /// 指定属性名称的属性的值
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">属性名称<paramref name="propertyName"/>为null</exception>
        /// <exception cref="ArgumentException">属性名称<paramref name="propertyName"/>为空字符串</exception>
        object this[string propertyName] { get; set; }

        /// <summary>
        /// 将属性值设置为空
        /// </summary>
        /// <param name="propertyName"></param>
        void SetNull(string propertyName);
    }
}
