/*
 * Holds one entity property's value in two versions: an original value, and a current value that
 * counts only while the dirty flag is set. Writes go through SetValue, which skips no-op
 * assignments and raises a changing event that handlers can cancel. It then stores the value and
 * raises a changed event. Both events reach EntityFactory only when an entity is attached and no
 * DisablePropertyEventScope is active. AcceptChanges folds the effective value into the original,
 * RejectChanges drops the current value, and both can pass the call on to a committable value.
 * Clone copies values according to the property's metadata, and serialization keeps the values and
 * flags but not the owning entity.
 */
namespace VALRELIO.Runtime.DataObject.Entity
{
    using System;
    using System.Data;
    using System.Runtime.Serialization;
    using System.Diagnostics;
    using VALRELIO.Runtime.Metadata;
    using VALRELIO.Runtime.Metadata.Model;
    using VALRELIO.Runtime.DataObject.Enums;
    using VALRELIO.Runtime.Metadata.Model.Entity;
    using VALRELIO.Runtime.Common.Logging;
    ///<summary>
    ///实体的属性项
    ///</summary>
    [Serializable]
    [DebuggerDisplay("{Value}", Name = "{PropertyName}")]
    class PropertyValue : IPropertyValue, ICommittable, ICloneable, ISerializable
    {
        #region Fields

        private static readonly IGTPLog logger = VALRELIOLogManager
            .GetLogger<PropertyValue>();
        /// <summary>
        /// 属性名
        /// </summary>
        /// <remarks>
        /// 属性名非空，并与实体模型属性中已定义的名称一致
        /// </remarks>
        private string _propertyName;
        /// <summary>
        /// 属性值
        /// </summary>
        /// <remarks>
        /// 属性值必须与实体模型属性中已定义的类型一致
        /// </remarks>
        private object _currentValue;
        /// <summary>
        /// 属性值
        /// </summary>
        /// <remarks>
        /// 属性值必须与实体模型属性中已定义的类型一致
        /// </remarks>
        private object _originalValue;

        /// <summary>
        /// 属性值是否已作修改(默认为false：未修改)
        /// </summary>
        private bool _isDirty;

        // 属性
        [NonSerialized]
        private VALRELIOEntity _entity;
        /// <summary>
        /// Apart from construction and deserialization, only SetValue, which clears it, and the
        /// LazyLoad accessor change it.
        /// </summary>
        private bool _lazyLoad;
        /// <summary>
        /// 所属的实体
        /// </summary>
        VALRELIOEntity IPropertyValue.Entity
        {
            get { return _entity; }
            // Not serialized, so after deserialization it stays null and no events are raised
            // until an entity is set here.
            set { this._entity = value; }
        }

        #endregion //Fields

        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="propertyName">属性名</param>
        public PropertyValue(string propertyName)
            : this(propertyName, null, null, false)
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <param name="originalValue">属性的初值</param>
        internal PropertyValue(string propertyName, object originalValue)
            : this(propertyName, originalValue, null, false)
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <param name="currentValue">属性的当前值</param>
        internal PropertyValue(string propertyName, object originalValue, object currentValue)
            : this(propertyName, originalValue, currentValue, true)
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        private PropertyValue(string propertyName, object originalValue, object currentValue,
            bool isDirty)
        {
            // The name must be non-empty because Clone looks up the property's metadata by it and
            // the event arguments report it.
            if (String.IsNullOrEmpty(propertyName))
            {
                logger.WriteTraceLog(LogLevel.WARN, "传入的属性名为空或者null");
                throw new VALRELIODataException(DataErrorCode.PROPERTY_NAME_IS_NULL_OR_EMPTY, typeof(string).FullName);
            }

            this._propertyName = propertyName;
            this._originalValue = originalValue;
            this._currentValue = currentValue;
            // The three-value constructor passes true, so a value created with a separate current
            // value starts dirty; the one- and two-value constructors start clean.
            this._isDirty = isDirty;

            this._entity = null;
            _lazyLoad = false;
        }

        #endregion //Constructors

        #region Internal
        /// <summary>
        /// 触发属性值变化事件
        /// </summary>
        /// <param name="value">新值</param>
        private void OnPropertyValueChanged(object oldValue, object value)
        {
            // The event arguments carry the effective value seen before the write and the value
            // just stored.
            if (DisablePropertyEventScope.Current == null)
            {
                VALRELIOEntity entity = _entity;
                PropertyValueChangedEventArgs e = new PropertyValueChangedEventArgs(this._propertyName, oldValue, value);
                if (entity != null)
                {
                    EntityFactory.OnPropertyValueChanged(entity, e);
                }
            }
        }
        /// <summary>
        /// 触发属性值采用前的事件，可以即将被赋的值进行验证/修改/取消
        /// </summary>
        /// <param name="e">属性值变化事件的参数</param>
        private void OnPropertyValueChanging(PropertyValueChangingEventArgs e)
        {
            // A handler may set Canceled on e; SetValue checks it after this returns.
            if (DisablePropertyEventScope.Current == null)
            {
                VALRELIOEntity entity = _entity;
                if (entity != null)
                {
                    EntityFactory.OnPropertyValueChanging(entity, e);
                }
            }
        }

        #endregion //Internal

        #region  Object

        /// <summary>
        /// 属性值哈希算法
        /// </summary>
        public override int GetHashCode()
        {
            // Combines the name, both values and the dirty flag with XOR, with a null value
            // counting as 0. Because these fields change, the hash changes after SetValue,
            // AcceptChanges or RejectChanges.
            int hashPropertyName = _propertyName.GetHashCode();
            int hashCurValue = (_currentValue == null) ? 0 : _currentValue.GetHashCode();
            int hashOrigValue = (_originalValue == null) ? 0 : _originalValue.GetHashCode();

            return hashPropertyName ^ hashCurValue ^ hashOrigValue
                ^  _isDirty.GetHashCode();
        }

        #endregion //Object

        #region ICloneable Members

        /// <summary>
        /// 主要用于内部，克隆PropertyValue
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        public PropertyValue Clone()
        {
            object curValue = null, orgValue = null;
            // Gets the metadata through the attached entity, so Clone needs _entity to be set and
            // to provide persistent entity metadata.
            IPersistentEntityInfo entityInfo = (IPersistentEntityInfo)((IMetadataAware)_entity).GetMetadata();
            IPropertyInfo propInfo = entityInfo[_propertyName];

            // A property that is missing from the metadata shares its value references with the
            // clone.
            if (propInfo == null)
            {
                curValue = _currentValue;
                orgValue = _originalValue;
            }
            else if (!(propInfo is ILinkPropertyInfo))
            {
                curValue = CloneValue(_currentValue);
                orgValue = CloneValue(_originalValue);
            }
            else
            {
                ILinkPropertyInfo linkPropInfo = (ILinkPropertyInfo)propInfo;
                // A link that is not composed shares the referenced objects instead of copying
                // them.
                if (!linkPropInfo.IsCompose)
                {
                    curValue = _currentValue;
                    orgValue = _originalValue;
                }
                else if ((linkPropInfo.Relation.RelationType == RelationType.OneToOne
                    && linkPropInfo.IsSource) || linkPropInfo.IsCollection)
                {
                    // A composed link is deep-copied only on the source side of a one-to-one
                    // relation or for a collection; any other composed link leaves both values
                    // null in the clone.
                    curValue = CloneValue(_currentValue);
                    orgValue = CloneValue(_originalValue);
                }
            }

            // The clone keeps the dirty flag but is built detached: no entity, and lazy loading
            // off.
            return new PropertyValue(_propertyName, orgValue, curValue, _isDirty);
        }

        /// <summary>
        /// Boxed value types are returned as is, ICloneable objects are copied through their own
        /// Clone, and anything else, including null, is shared.
        /// </summary>
        private object CloneValue(object value)
        {
            if (value is ValueType)
            {
                return value;
            }
            if (value is ICloneable)
            {
                return ((ICloneable)value).Clone();
            }
            return value;
        }

        #endregion //ICloneable Members

        #region ISerializable Members

        /// <summary>
        /// 自定义反序列化构造器
        /// </summary>
        /// <param name="info">序列化的属性数据集</param>
        /// <param name="context">序列化流上下文信息</param>
        protected PropertyValue(SerializationInfo info, StreamingContext context)
        {
            // Reads the entries written by GetObjectData below; the entity stays null until it is
            // reattached through IPropertyValue.Entity.
            _propertyName = info.GetString("PropertyName");
            _originalValue = info.GetValue("OriginalValue", typeof(object));
            _currentValue = info.GetValue("CurrentValue", typeof(object));
            _isDirty = info.GetBoolean("IsDirty");
            _lazyLoad = info.GetBoolean("LazyLoad");
            _entity = null;
        }

        /// <summary>
        /// 自定义序列化
        /// </summary>
        /// <param name="info">属性项中的的数据集</param>
        /// <param name="context">序列化流上下文信息</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These entry names must match the deserialization constructor; the entity is not
            // written.
            info.AddValue("PropertyName", _propertyName);
            info.AddValue("OriginalValue", _originalValue);
            info.AddValue("CurrentValue", _currentValue);
            info.AddValue("IsDirty", _isDirty);
            info.AddValue("LazyLoad", _lazyLoad);
        }

        #endregion //ISerializable Members

        #region IPropertyValue Members

        /// <summary>
        /// 返回指定(当前与原始)版本中的属性值
        /// </summary>
        /// <param name="version">实体属性值的版本</param>
        /// <returns></returns>
        public object GetValue(EntityValueVersion version)
        {
            // The current version falls back to the original while the value is clean, e.g. after
            // AcceptChanges, which clears _currentValue.
            if (version == EntityValueVersion.Original)
            {
                return _originalValue;
            }

            if (!_isDirty)
            {
                //只读取属性，而没有修改
                return _originalValue;
            }
            return _currentValue;
        }

        /// <summary>
        /// 设置指定(当前与原始)版本中的属性值
        /// </summary>
        /// <param name="version">实体属性值的版本</param>
        /// <param name="value">属性值</param>
        public void SetValue(EntityValueVersion version, object value)
        {
            // oldValue is the effective current value even when the original version is being
            // written, and the events report it as the previous value.
            _lazyLoad = false;
            object oldValue = GetValue(EntityValueVersion.Current);

            // The same reference, or an equal boxed value type, is a no-op with no events, unless
            // the new value is ICommittable. Strings are compared by reference here, so an equal
            // but separate string instance still goes through.
            if (oldValue == value || (value is ValueType && value.Equals(oldValue)))
            {
                if (!(value is ICommittable))
                {
                    return;
                }
            }

            PropertyValueChangingEventArgs e = new PropertyValueChangingEventArgs(_propertyName, oldValue, value);
            ////触发属性值变化前的事件
            OnPropertyValueChanging(e);

            //属性赋值操作已取消，退出操作
            if (e.Canceled)
            {
                // A cancelled change leaves the values and the dirty flag untouched and raises no
                // changed event, although lazy loading has already been switched off.
                logger.WriteTraceLog(LogLevel.INFO, "事件处理程序取消了对实体属性的赋值");
                return;
            }
            // Writing the original version does not mark the property dirty; only writes to the
            // current version do.
            if (version == EntityValueVersion.Original)
            {
                this._originalValue = value;
            }
            else
            {
                this._currentValue = value;
                _isDirty = true;
            }

            //触发属性值变化后的事件
            OnPropertyValueChanged(oldValue, value);
        }

        /// <summary>
        /// 返回属性名
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// 返回当前版本中的属性值
        /// </summary>
        public object Value
        {
            get
            {
                return GetValue(EntityValueVersion.Current);
            }
            set
            {
                SetValue(EntityValueVersion.Current, value);
            }
        }

        /// <summary>
        /// 返回当前版本中的属性值
        /// </summary>
        public object NativeValue
        {
            // Same read as Value, but with no setter.
            get
            {
                return GetValue(EntityValueVersion.Current);
            }
        }

        bool IPropertyValue.LazyLoad
        {
            get
            {
                return _lazyLoad;
            }
            set
            {
                _lazyLoad = value;
            }
        }
        #endregion //IPropertyValue Members

        #region ICommittable Members


        /// <summary>
        /// 保存实体的修改
        /// </summary>
        public void AcceptChanges()
        {
            ((IPropertyValue)this).AcceptChanges(true);
        }


        void IPropertyValue.AcceptChanges(bool deep)
        {
            // The effective current value: the current value while dirty, otherwise the original.
            object obj = _isDirty ? _currentValue : _originalValue;
            if (deep && (obj is ICommittable))
            {
                (obj as ICommittable).AcceptChanges();
            }

            // Afterwards the property is clean and both versions read obj. For example, original 1
            // with dirty current 2 becomes original 2 with current null.
            this._originalValue = obj;
            this._currentValue = null;
            this._isDirty = false;
        }

        /// <summary>
        /// 取消对实体的修改
        /// </summary>
        public void RejectChanges()
        {
            ((IPropertyValue)this).RejectChanges(true);
        }

        void IPropertyValue.RejectChanges(bool deep)
        {
            // Unlike AcceptChanges, this chooses by null rather than by the dirty flag, so a dirty
            // property whose current value is null passes its original value to the nested reject.
            object obj = this._currentValue != null ? this._currentValue : this._originalValue;
            if (deep && (obj is ICommittable))
            {
                (obj as ICommittable).RejectChanges();
            }

            // The original value is kept, so both versions read it afterwards.
            this._currentValue = null;
            this._isDirty = false;
        }

        public bool HasCommittableChanges()
        {
            return ((IPropertyValue)this).HasCommittableChanges(true);
        }

        bool IPropertyValue.HasCommittableChanges(bool deep)
        {
            // A dirty flag alone answers true; a clean property asks its original value only when
            // deep is true and that value is ICommittable.
            if (_isDirty)
            {
                return true;
            }

            object obj = this._originalValue;
            return deep && (obj is ICommittable)
                && (obj as ICommittable).HasCommittableChanges();
        }
        #endregion 

        /// <summary>
        /// SetValue can return early, e.g. when the value is already null, so for the current
        /// version the property is then marked dirty whenever the effective value is null. Example:
        /// with original null and a clean flag, SetValue returns early, GetValue gives null, and
        /// _isDirty becomes true. If a handler cancels and the value stays "x", nothing is marked.
        /// </summary>
        public void SetNull(EntityValueVersion version)
        {
            SetValue(version, null);
            if (version == EntityValueVersion.Current && GetValue(version) == null)
            {
                _isDirty = true;
            }
        }
    }
}
