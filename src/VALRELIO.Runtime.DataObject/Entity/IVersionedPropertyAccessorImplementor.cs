using System;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 属性访问器（原始数据字典）实现者
    /// </summary>
    public interface IVersionedPropertyAccessorImplementor
    {
        /// <summary>
        /// 读取指定版本的属性值
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        object Get(string propertyName, EntityValueVersion version);

        /// <summary>
        /// 设置指定版本的属性值
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="version"></param>
        /// <param name="value"></param>
        void Set(string propertyName, EntityValueVersion version, object value);

        /// <summary>
        /// Lazy state is kept per property name, apart from the Original and Current values handled
        /// by Get and Set.
        /// </summary>
        void SetLazyState(String propertyName, bool lazyState);

        bool IsLazyState(String propertyName);
    }

}
