/*
 * Declares the contract for an entity: its key and type name, null checks, list, dictionary and
 * multilingual-string access by property name, and its property names; the string indexer used by
 * EntityExtensions comes from IAccessor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Metadata.Model.Enums;
using VALRELIO.Runtime.DataObject.Entity.Collections;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 接口：实体接口
    /// </summary>
    public interface IEntity : IAccessor
    {
        #region Obsolete Methods
        [Obsolete("本属性已过期，请使用GetEntityKey方法")]
        IEntityKey EntityKey
        {
            get;
        }
        [Obsolete("本属性已过期，请使用GetTypeName方法")]
        string TypeName
        {
            get;
        }
        #endregion

        IEntityKey GetEntityKey();
        string GetTypeName();
        bool IsNull(string propertyName);
        /// <summary>
        /// Returns a non-generic IList; EntityExtensions.GetList&lt;V&gt; casts it to
        /// IList&lt;V&gt;.
        /// </summary>
        IList GetList(string propertyName);
        Dictionary<string, object> ToDictionary();
        MultilingualString GetMultilingualString(string propertyName);
        void SetMultilingualString(string propertyName, MultilingualString value);
        string[] GetProperties();
    }
}
