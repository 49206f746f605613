/*
 * Internal contract for one property's value on a VALRELIOEntity, which keeps an Original and a
 * Current version that can be read, set or nulled separately; the commit operations take a deep
 * flag, and a lazy-load flag can be read and set. IPropertyValueEnumerable is a non-generic
 * sequence that also reports Count.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using VALRELIO.Runtime.DataObject.Entity.Collections;
using VALRELIO.Runtime.Common.Logging;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 属性值接口
    /// </summary>
    internal interface IPropertyValue : ICommittable, ICloneable
    {
        /// <summary>
        /// version selects Original or Current, the two EntityValueVersion members.
        /// </summary>
        object GetValue(EntityValueVersion version);

        void SetValue(EntityValueVersion version, object value);

        string PropertyName
        {
            get;
        }

        object Value { get; set; }

        object NativeValue
        {
            get;
        }

        VALRELIOEntity Entity
        {
            get;
            set;
        }

        bool LazyLoad
        {
            get;
            set;
        }

        void SetNull(EntityValueVersion version);

        void AcceptChanges(Boolean deep);

        void RejectChanges(Boolean deep);

        bool HasCommittableChanges(Boolean deep);

    }

    public interface IPropertyValueEnumerable : IEnumerable
    {
        Int32 Count
        {
            get;
        }

    }
}
