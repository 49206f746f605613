/*
 * Carries the data for property change notifications: a required property name plus the old and
 * new values, fixed once built. The changing variant adds a writable Canceled flag that starts
 * false; a handler can set it, and acting on it is left to the code that raises the event.
 */
using System;

using VALRELIO.Runtime.Common.Logging;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    ///     实体对象属性值修改后的事件数据传递对象
    /// </summary>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger<PropertyValueChangedEventArgs>();

        /// <summary>
        ///     事件参数构造方法
        /// </summary>
        /// <param name="propertyName">被修改的属性名称</param>
        /// <param name="oldValue">属性的旧值</param>
        /// <param name="newValue">属性的新值</param>
        public PropertyValueChangedEventArgs(string propertyName, object oldValue, object newValue)
        {
            // Null or empty names are rejected with a trace log; the old and new values may each
            // be null.
            if (string.IsNullOrEmpty(propertyName))
            {
                logger.WriteTraceLog(LogLevel.DebugMode, "传入的属性名为空或者null");
                throw new VALRELIODataException(DataErrorCode.PROPERTY_NAME_IS_NULL_OR_EMPTY, typeof(string).FullName);
            }

            // The fields are readonly, so handlers receive values they cannot alter; only Canceled
            // on the changing variant is writable.
            this.propertyName = propertyName;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        private readonly string propertyName;

        /// <summary>
        ///     得到实体对象被修改的属性名称
        /// </summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }

        private readonly object oldValue;

        /// <summary>
        ///     得到实体对象被修改的属性名称的原始值
        /// </summary>
        public object OldValue
        {
            get { return this.oldValue; }
        }

        private readonly object newValue;

        /// <summary>
        ///     得到实体对象被修改的属性名称的新值
        /// </summary>
        public object NewValue
        {
            get { return this.newValue; }
        }
    }


    /// <summary>
    ///     实体对象属值性修改中的事件数据传递对象
    /// </summary>
    public class PropertyValueChangingEventArgs : PropertyValueChangedEventArgs
    {
        /// <summary>
        ///     实体属性值修改中的事件参数构造方法
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        public PropertyValueChangingEventArgs(string propertyName, object oldValue, object newValue)
            : base(propertyName, oldValue, newValue)
        {
            // Starts false, so a cancel request exists only if some handler sets it.
            _canceled = false;
        }

        private bool _canceled;

        /// <summary>
        ///     取消属性修改,如果设置该值为True,则表明该属性值修改将被取消
        /// </summary>
        public bool Canceled
        {
            // Plain get and set with no validation; handlers sharing one args object see each
            // other's setting, and the last write wins.
            get { return _canceled; }
            set { _canceled = value; }
        }
    }
}
