/*
 * Runtime entity that keeps its data as a collection of named, versioned property values plus an
 * entity state. Reads and writes go through GetValue and SetValue with a version. A
 * Current-version write that leaves committable changes moves the state from Unchanged to
 * Modified, while SetCreated, SetModified and Delete guard the other transitions. AcceptChanges,
 * RejectChanges and HasChanges walk the properties declared in the entity's metadata, following
 * link properties only from their source side. Merge copies another same-typed entity's values,
 * nested entities and lists into this one, and Clone copies every property value into a fresh
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using VALRELIO.Runtime.Common;
using VALRELIO.Runtime.Common.Logging;
using VALRELIO.Runtime.Core.Loaders;
using VALRELIO.Runtime.DataObject.Entity.Collections;
using VALRELIO.Runtime.Metadata;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Runtime.Scripts;
using VALRELIO.Runtime.Scripts.Expression;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    /// 运行期实体
    /// </summary>
    [BusinessAttribute("VALRELIO.Runtime.Metadata.VALRELIOEntity", MetadataRuntimeType.Dynamic)]
    [Serializable]
    public class VALRELIOEntity : AbstractEntity, IBaseEntity, IVersionedPropertyAccessorImplementor, IPropertyValueEnumerable, IMetadataAware
    {
        private static readonly IGTPLog logger = VALRELIOLogManager.GetLogger(typeof (VALRELIOEntity));
        /// <summary>
        /// Not serialized and cleared on clone, so GetChangeSummary rebuilds it lazily for
        /// whichever instance asks.
        /// </summary>
        [NonSerialized]
        private ChangeSummary _changeSummary; //每一个实体有一个专用的变更摘要
        /// <summary>
        /// Holds only properties that have been written or loaded; a property missing here reads as
        /// null.
        /// </summary>
        private PropertyValueCollection _propertyValues;
        /// <summary>
        /// Starts as Unchanged; MemberwiseClone copies it into clones and serialization carries it
        /// across.
        /// </summary>
        private EntityState _entityState = EntityState.Unchanged;

        /// <summary>
        /// Hands the property values to the base class as its inner collection.
        /// </summary>
        internal override ICollection InnerCollection
        {
            get
            {
                return this._propertyValues;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="typeName"></param>
        public VALRELIOEntity(string typeName) : this(typeName,null)
        {
        }

        /// <summary>
        /// Every construction path gets an empty property collection owned by this entity.
        /// </summary>
        internal VALRELIOEntity(string typeName,IMetadataHelper helper):base(typeName,helper)
        {
            this._propertyValues = new PropertyValueCollection(this);
        }

        /// <summary>
        /// 反序列化构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected VALRELIOEntity(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Keys must match those written in GetObjectData; the change summary is not restored
            // and is created again on demand.
            this._propertyValues = (PropertyValueCollection)info.GetValue("PropertyValues", typeof(PropertyValueCollection));
            this._entityState = (EntityState)info.GetValue("EntityState", typeof(EntityState));
        }

        /// <summary>
        /// 序列化实体数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PropertyValues", this._propertyValues);
            info.AddValue("EntityState", this._entityState);
        }

        #region 增加新的构造函数,将来的内部构造函数

        private void Initialize()
        {
            IPersistentEntityInfo entityInfo = this.Helper.TryGetRootMetadataObject(this.GetTypeName()) as IPersistentEntityInfo;

            if (entityInfo == null)
            {
                return;
            }
            IScriptEngine engine = ScriptEngineManager.Manager.GetScriptEngine("ExpressionCalculationEngine",true);
            IScriptContext context = ScriptExpressionContextManager.CreateScriptContext();
            foreach (IPersistentPropertyInfo pInfo in entityInfo.GetAllPersistentProperties())
            {
                if (!string.IsNullOrEmpty(pInfo.DefaultValue))
                {
                    engine.Run(context, pInfo.DefaultValue);
                }
            }


        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override string[] GetProperties()
        {
            // Returns names only for property values present, in collection order, not every
            // property the metadata declares.
            PropertyValueCollection pValues = this._propertyValues;
            string[] names = new string[pValues.Count];
            for (int i = 0; i < pValues.Count; i++)
            {
                names[i] = pValues[i].PropertyName;
            }
            return names;
        }

        internal PropertyValueCollection PropertyValues
        {
            get
            {
                return this._propertyValues;
            }

        }

        IMetadataObject IMetadataAware.GetMetadata()
        {
            return this.Helper.GetEntityInfo(this);
        }

        /// <summary>
        /// 获取实体的变更摘要
        /// </summary>
        [Obsolete("本属性已过期，请使用GetChangeSummary方法")]
        public ChangeSummary ChangeSummary
        {
            get
            {
                return this.GetChangeSummary();
            }
        }

        /// <summary>
        /// 获取实体的变更摘要
        /// </summary>
        /// <returns></returns>
        public ChangeSummary GetChangeSummary()
        {
            // Created on first request and reused afterwards, so each instance has one summary.
            if (this._changeSummary == null)
            {
                this._changeSummary = new ChangeSummary(this);
            }
            return this._changeSummary;
        }

        #region 实现IPropertyValueAccessor接口

        /// <summary>
        /// 获取指定名称的属性值
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override object this[string propertyName]
        {
            get
            {
                // The indexer always uses the Current version; a write may therefore mark the
                // entity Modified through SetValue.
                return ((IVersionedPropertyAccessorImplementor)this).Get(propertyName, EntityValueVersion.Current);
            }
            set
            {
                ((IVersionedPropertyAccessorImplementor)this).Set(propertyName, EntityValueVersion.Current, value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool IsNull(string propertyName)
        {
            // True both when no property value exists and when one exists holding null.
            if (!this._propertyValues.Contains(propertyName))
                return true;
            IPropertyValue pValue = _propertyValues[propertyName];
            return pValue == null || pValue.Value == null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="propertyName"></param>
        public override void SetNull(string propertyName)
        {
            // Creates the property value if missing and marks the entity Modified even if it was
            // already null, unlike SetValue, which checks for changes first. On a Deleted or
            // CreateAndDeleted entity, SetModified throws.
            IPropertyValue pValue = this.GetPropertyValue(propertyName, true);
            pValue.SetNull(EntityValueVersion.Current);

            this.SetModified();
        }
        #endregion

        protected override MultilingualString GetInnerMultilingualString(string propertyName)
        {
            //如果特定属性配置为多文化属性
            MultilingualString multilingualString = (MultilingualString)this[propertyName];
            // A missing value is replaced by a new MultilingualString stored under the Original
            // version, so creating it does not mark the entity modified.
            if (multilingualString == null)
            {
                multilingualString = new MultilingualString(true);
                this.SetValue(propertyName, EntityValueVersion.Original, multilingualString);
            }
            return multilingualString;
        }


        /// <summary>
        /// Returns the stored list when the Current value is already an IList. Otherwise it creates
        /// a list from metadata and stores it under the Original version, so creation is not a
        /// change. A property that is neither link nor persistent gets a list from
        /// GetInnerSimpleList for its data type. A link property marked as a collection gets an
        /// entity list of the linked type. Any other property throws PROPERTY_IS_NOT_COLLECTION.
        /// </summary>
        internal override IList GetInnerList(string propertyName)
        {
            IList list = this[propertyName] as IList;
            if (list == null)
            {
                IEntityInfo entityInfo = this.Helper.GetEntityInfo(this);
                if (!(entityInfo[propertyName] is ILinkPropertyInfo) && !(entityInfo[propertyName] is IPersistentPropertyInfo))
                {
                    DataType dType= entityInfo[propertyName].DataType;
                    list = this.GetInnerSimpleList(dType);
                    this.SetValue(propertyName, EntityValueVersion.Original, list);
                    return list;
                }
                ILinkPropertyInfo pInfo = entityInfo[propertyName] as ILinkPropertyInfo;
                if (pInfo != null && pInfo.IsCollection)
                {
                    list = EntityFactory.CreateEntityList(pInfo.DataType.BasicRuntimeTypeName);
                    this.SetValue(propertyName, EntityValueVersion.Original, list);
                    return list;
                }
                logger.WriteTraceLog(LogLevel.Error, "该运行期属性不是集合类型");
                throw new VALRELIODataException(DataErrorCode.PROPERTY_IS_NOT_COLLECTION, entityInfo.FullName, propertyName);
            }
            return list;
        }

        #region IEntity 成员

        public override int GetHashCode()
        {
            return 29 * base.GetHashCode() + (_propertyValues.Count > 1 ? 1 : 0);
        }
        /// <summary>
        /// Builds two comma-separated parts joined by a line break: bracketed names, then values,
        /// with nested entities and lists shown only by type name. Example: Name="x" and Items
        /// holding a list of Order give "[Name],[Items],\r\nx,[BaseEntityList Order],".
        /// </summary>
        public override string ToString()
        {
            StringBuilder res = new StringBuilder();
            StringBuilder val = new StringBuilder();
            object value;
            foreach (IPropertyValue propValue in this._propertyValues)
            {
                res.Append('[').Append(propValue.PropertyName).Append(']');
                res.Append(',');
                value = propValue.Value;
                if (value is IEntity)
                {
                    val.AppendFormat("[BaseEntity {0}]", (value as IEntity).GetTypeName());
                }
                else if (value is IEntityList)
                {
                    val.AppendFormat("[BaseEntityList {0}]", (value as IEntityList).GetTypeName());
                }
                else
                {
                    val.Append(value);
                }
                val.Append(',');
            }
            res.Append("\r\n");

            return res.ToString() + val.ToString();
        }
        /// <summary>
        /// Validates the argument first, so MergeEntity only receives a non-null VALRELIOEntity
        /// with the same type name.
        /// </summary>
        public void Merge(IEntity entity)
        {
            this.CheckMergedEntity(entity);
            VALRELIOEntity srcEntity = entity as VALRELIOEntity;
            this.MergeEntity(srcEntity);
        }
        /// <summary>
        /// Commits each stored metadata property, deeply only for composing source links, then
        /// resets the state to Unchanged, even after Delete.
        /// </summary>
        public virtual void AcceptChanges()
        {
            this.DoCommitableTemplate(delegate(IPropertyValue propValue, bool deep)
            {
                propValue.AcceptChanges(deep);
            });
            this._entityState = EntityState.Unchanged;
        }

        /// <summary>
        /// Same walk as AcceptChanges but reverting values; the state also returns to Unchanged.
        /// </summary>
        public virtual void RejectChanges()
        {
            this.DoCommitableTemplate(delegate(IPropertyValue propValue, bool deep)
            {
                propValue.RejectChanges(deep);
            });
            this._entityState = EntityState.Unchanged;
        }

        /// <summary>
        /// Allowed from Unchanged or Modified and a no-op when already Created; from Deleted or
        /// CreateAndDeleted it throws.
        /// </summary>
        public void SetCreated()
        {
            if (this._entityState == EntityState.Created)
            {
                return;
            }
            if ((this._entityState != EntityState.Unchanged) && (this._entityState != EntityState.Modified))
            {
                logger.WriteTraceLog(LogLevel.Error, "实体状态不能被标识为创建" + this.GetTypeName());
                throw new VALRELIODataException(DataErrorCode.ENTITY_STATE_CAN_NOT_BE_SET_TO_CREATED, this.GetTypeName());
            }

            this._entityState = EntityState.Created;
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetModified()
        {
            // Created and Modified already imply change, so both are kept; only Unchanged moves to
            // Modified, and every other state throws.
            if ((this._entityState == EntityState.Modified) || (this._entityState == EntityState.Created))
            {
                return;
            }
            if (this._entityState != EntityState.Unchanged)
            {
                logger.WriteTraceLog(LogLevel.Error, "实体状态不能被标识为创建" + this.GetTypeName());
                throw new VALRELIODataException(DataErrorCode.ENTITY_STATE_CAN_NOT_BE_SET_TO_MODIFIED, this.GetTypeName());
            }
            this._entityState = EntityState.Modified;
        }

        /// <summary>
        /// Deleting a Created entity yields CreateAndDeleted, which HasChanges does not count as an
        /// entity-level change; any other state becomes Deleted.
        /// </summary>
        public void Delete()
        {
            if (this._entityState == EntityState.Created)
            {
                this._entityState = EntityState.CreateAndDeleted;
                return;
            }
            this._entityState = EntityState.Deleted;
        }

        /// <summary>
        /// Always the deep check, so changed values in persistent or source-link properties count
        /// even while the state is Unchanged.
        /// </summary>
        public virtual bool HasCommittableChanges()
        {
            return this.HasChanges(true);
        }

        public EntityState GetEntityState()
        {
            return _entityState;
        }
        #endregion

        #region 实体Merge方法
        /// <summary>
        /// 合并实体
        /// 
        /// </summary>
        /// <param name="entity"></param>
        private void MergeEntity(VALRELIOEntity entity)
        {
            // A source without committable changes leaves this entity, its values and its state
            // untouched.
            if (!entity.HasCommittableChanges())
            {
                return;
            }
            //可能该实体在原来的基础上增加了属性值

            PropertyValueCollection pValues = entity._propertyValues;
            //遍历被引用的实体属性值
            foreach (IPropertyValue propValue in pValues)
            {
                string propName = propValue.PropertyName;
                object pValueObj = propValue.Value;

                 // A property missing here is added as a clone of the source's property value;
                 // targetObject then stays null and the value is assigned at the end of the loop
                 // body.
                 IPropertyValue targetPropertyValue = this._propertyValues.Contains(propName)?this._propertyValues[propName] : null;
                 object targetObject = null; 
                 if (targetPropertyValue == null)
                 {
                     targetPropertyValue = (IPropertyValue)propValue.Clone();
                     _propertyValues.Add(targetPropertyValue);
                 }
                 else
                {
                    targetObject = targetPropertyValue.Value;
                }

                if (pValueObj is VALRELIOEntity)
                {
                    VALRELIOEntity srcEntity = propValue.Value as VALRELIOEntity;

                     // With no value here yet, a clone of the source entity becomes the value
                     // assigned at the end of the loop body.
                     if (targetObject == null)
                     {
                         targetObject = srcEntity.Clone();
                     }
                     else
                     {
                         VALRELIOEntity theEntity = targetObject as VALRELIOEntity;
                         if (!(targetObject is VALRELIOEntity))
                         {
                             logger.WriteTraceLog(LogLevel.Error,"该" + targetObject.GetType().FullName + "实体必须继承自运行期实体{实体类型}" + this.GetTypeName());
                             throw new VALRELIODataException(DataErrorCode.ENTITY_CLASS_MUST_INHERIT_FROM_GTPENTITY,targetObject.GetType().FullName);
                         }
                         if (theEntity.GetTypeName() != srcEntity.GetTypeName())
                         {
                             logger.WriteTraceLog(LogLevel.Error, "实体列表的实体类型不匹配｛传入实体类型" + srcEntity.GetTypeName() + "，原实体类型｝" +theEntity.GetTypeName());
                             throw new VALRELIODataException(DataErrorCode.ENTITY_TYPE_IS_NOT_MATCH, srcEntity.GetTypeName(), theEntity.GetTypeName());
                         }
                         // A different key means a different entity, so a clone of the source
                         // replaces it; an equal key merges recursively. Either way, continue
                         // skips the shared assignment below.
                         if (!theEntity.GetEntityKey().Equals(srcEntity.GetEntityKey()))
                         {
                             targetPropertyValue.Value = srcEntity.Clone();
                         }
                         else
                         {
                             theEntity.Merge(srcEntity);
                         }
                         continue;
                     }
                }
                else if (pValueObj is IEntityList)
                {
                    IEntityList innerList = pValueObj as IEntityList;
                    IEntityList targetList = targetObject as IEntityList;
                    // An empty target gets a clone of the source list; an existing list merges
                    // through its own Merge, which keeps elements it already holds.
                    if (targetList == null)
                    {
                        targetList = innerList.Clone() as IEntityList;
                        targetObject = targetList;
                    }
                    else
                    {
                        // 将合并委托给实体列表，它将实现将多个实体填充到实体列表之中
                        targetList.Merge(innerList);
                        continue;
                    }
                }
                else
                {
                    //合并仅剩下值类型了 ,-_-!!!
                    object realValue;
                    // Cloneable values are copied so the two entities don't share one mutable
                    // object; other values are assigned as they are.
                    if (pValueObj is ICloneable)
                    {
                        ICloneable cloneable = pValueObj as ICloneable;
                        realValue = cloneable.Clone();
                    }
                    else
                    {
                        realValue = pValueObj;
                    }
                    targetObject = realValue;
                }
                // Writes through the property value's Value setter rather than SetValue, so no
                // state change happens here; the state block below settles the state.
                targetPropertyValue.Value = targetObject;
            }
            //进行实体状态的处理
            if (entity.GetEntityState() == EntityState.Deleted)
            {
                // A deleted source deletes this entity too, which turns a Created target into
                // CreateAndDeleted.
                this.Delete();
            }
            else if ((entity.GetEntityState() == EntityState.Created)&&(this.GetEntityState()!=EntityState.Created))
            {
                // A created source can only merge into a target that is also Created.
                logger.WriteTraceLog(LogLevel.Error, "实体状态不匹配");
                throw new VALRELIODataException(DataErrorCode.ENTITY_MERGE_STATE_NOT_MATCH,
                    entity.GetTypeName(), entity.GetEntityState(), this.GetTypeName(), this.GetEntityState());
            }
            else
            {
                //不是被删除 
                //也不是创建
                //那么该实体就设置为修改状态
                switch (entity.GetEntityState())
                {
                    // Example: a target that is Unchanged with Name="a", merged from a Modified
                    // source with Name="b" and a new Qty=3, ends with Name="b", Qty=3 and state
                    // Modified. A target already Created or Modified keeps its state.
                    case (EntityState.Modified):
                        {
                            if (this.GetEntityState() == EntityState.Unchanged)
                            {
                                this.SetModified();
                            }
                            break;
                        }
                    case (EntityState.Unchanged):
                        {
                            ;
                            break;
                        }
                    case (EntityState.Deleted):
                        {
                            this.Delete();
                            break;
                        }
                    default:
                        break;
                }
            }

        }

        private void CheckMergedEntity(IEntity entity)
        {
            // Null is checked before the type name so that the later checks can safely call into
            // the argument.
            if (entity == null)
            {
                logger.WriteTraceLog(LogLevel.Error, "传入的" + typeof(IEntity).FullName + "类型实体为null");
                throw new VALRELIODataException(DataErrorCode.ENTITY_IS_NULL, typeof(IEntity).FullName);
            }
            if (entity.GetTypeName() != this.GetTypeName())
            {
                logger.WriteTraceLog(LogLevel.Error, "实体列表的实体类型不匹配");
                throw new VALRELIODataException(DataErrorCode.ENTITY_TYPE_IS_NOT_MATCH, entity.GetTypeName(), this.GetTypeName());
            }
            if (!(entity is VALRELIOEntity))
            {
                logger.WriteTraceLog(LogLevel.Error, "该" + entity.GetTypeName() + "实体必须继承自运行期实体");
                throw new VALRELIODataException(DataErrorCode.ENTITY_CLASS_MUST_INHERIT_FROM_GTPENTITY,entity.GetTypeName());
            }
        }
        #endregion


        #region 以下是值操作方法


        /// <summary>
        /// Any state other than Unchanged or CreateAndDeleted counts as a change on its own; with
        /// deep set, the stored property values are then asked one by one.
        /// </summary>
        private bool HasChanges(bool deep)
        {
            // 实体状态如果修改，说明改变了
            if ((this._entityState != EntityState.Unchanged) && (this._entityState != EntityState.CreateAndDeleted))
            {
                return true;
            }
            if (!deep)
            {
                return false;
            }
            IEntityInfo entityInfo = this.Helper.GetEntityInfo(this);
            PropertyValueCollection pValues = this._propertyValues;
            foreach (IPropertyInfo pInfo in entityInfo.GetAllProperties())
            {
                // Metadata properties without a stored value are skipped, and only link properties
                // seen from their source side and persistent properties are checked; all other
                // property kinds are ignored.
                if (!pValues.Contains(pInfo.Name))
                    continue;
                //如果是父子链接属性
                if (pInfo is ILinkPropertyInfo)
                {
                    ILinkPropertyInfo lpInfo = (ILinkPropertyInfo)pInfo;
                    //如果是源实体 而且属性值时可以提交的，表示发生了改变

                    if (lpInfo.IsSource && ((ICommittable)pValues[pInfo.Name]).HasCommittableChanges())
                    {
                        return true;
                    }
                }
                else if (pInfo is IPersistentPropertyInfo)
                {
                    if ((((ICommittable)pValues[pInfo.Name]).HasCommittableChanges()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 设置特定属性的值，如果这个属性值不存在，就创建这个属性值到本体之中。
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="version"></param>
        /// <param name="value"></param>
        private void SetValue(string propertyName, EntityValueVersion version, object value)
        {
            // The first write creates the property value.
            IPropertyValue pValue = this.GetPropertyValue(propertyName, true);
            pValue.SetValue(version, value);

            // Only Current writes can mark the entity Modified, and only when they leave
            // committable changes. Original writes, as used for lazily created lists and strings,
            // never do.
            if (version == EntityValueVersion.Current)
            {
                if (((ICommittable)pValue).HasCommittableChanges())
                {
                    this.SetModified();
                }
            }
        }

        private IPropertyValue GetPropertyValue(string propertyName, bool createIfNotExist)
        {
            // With createIfNotExist false, a missing property yields null and no entry is added.
            IPropertyValue propertyValue = null;
            if (!this._propertyValues.Contains(propertyName))
            {
                if (createIfNotExist)
                {
                    propertyValue = new PropertyValue(propertyName);
                    this._propertyValues.Add(propertyValue);
                }
            }
            else
            {
                propertyValue = this._propertyValues[propertyName];
            }
            return propertyValue;

        }

        private object GetValue(string propertyName, EntityValueVersion version)
        {
            // A missing property reads as null for any version.
            if (!this._propertyValues.Contains(propertyName))
            {
                return null;
            }
            else
            {
                IPropertyValue propertyValue = _propertyValues[propertyName];
                return propertyValue.GetValue(version);
            }
        }

        #endregion

        #region 实现IVersionedPropertyAccessorImplementor接口

        object IVersionedPropertyAccessorImplementor.Get(string propertyName, EntityValueVersion version)
        {
            return this.GetValue(propertyName, version);
        }

        void IVersionedPropertyAccessorImplementor.Set(string propertyName, EntityValueVersion version, object value)
        {
            this.SetValue(propertyName, version, value);
        }

        void IVersionedPropertyAccessorImplementor.SetLazyState(string propertyName, bool lazyState)
        {
            // Setting the lazy flag creates the property value if needed; IsLazyState does not
            // create one and reports false when it is missing.
            IPropertyValue pValue = this.GetPropertyValue(propertyName, true);
            pValue.LazyLoad = lazyState;
        }

        bool IVersionedPropertyAccessorImplementor.IsLazyState(string propertyName)
        {
            IPropertyValue pValue = this.GetPropertyValue(propertyName, false);
            return pValue != null && pValue.LazyLoad;
        }

        #endregion

        #region 实体的深拷贝

        private void DoCommitableTemplate(Action<IPropertyValue, bool> action)
        {
            // Runs the action for each metadata property that has a stored value. Link properties
            // are skipped unless this entity is their source, and for those, deep follows
            // IsCompose; every other property gets deep set to true.
            IEntityInfo entityInfo = this.Helper.GetEntityInfo(this);
            PropertyValueCollection pValues = this._propertyValues;
            foreach (IPropertyInfo pInfo in entityInfo.GetAllProperties())
            {
                if (pValues.Contains(pInfo.Name))
                {
                    bool deep = true;
                    if (pInfo is ILinkPropertyInfo)
                    {
                        ILinkPropertyInfo lpInfo = (ILinkPropertyInfo)pInfo;
                        if (!lpInfo.IsSource)
                            continue;
                        deep = lpInfo.IsCompose;
                    }
                    action(pValues[pInfo.Name], deep);
                }
            }
        }

        /// <summary>
        /// 克隆实体及其级联链接实体，但是父级链接及其父子链接和简单链接不进行克隆
        /// </summary>
        /// <returns></returns>
        public new VALRELIOEntity Clone()
        {
            // Hides the base Clone only to return the typed result.
            return (VALRELIOEntity)base.Clone();
        }

        internal override AbstractEntity InternalClone()
        {
            // MemberwiseClone copies all fields, including the entity state. The shared collection
            // is then replaced by a new one owned by the copy and filled with clones of each
            // property value. The change summary is cleared so the copy builds its own.
            VALRELIOEntity newEntity = (VALRELIOEntity)this.MemberwiseClone();
            PropertyValueCollection pvCollection = new PropertyValueCollection(newEntity);
            newEntity._propertyValues = pvCollection;
            newEntity._changeSummary = null;
            foreach (IPropertyValue pValue in this._propertyValues)
            {
                pvCollection.Add((IPropertyValue)pValue.Clone());
            }

            return newEntity;
        }
        #endregion




        #region IPropertyValueEnumerable 成员
        int IPropertyValueEnumerable.Count
        {
            get { return this._propertyValues.Count; }
        }
        #endregion

        /// <summary>
        /// 以强类型方式包装非泛型列表的内部列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        protected class VALRELIOInnerList<T> : IList<T> where T : IEntity
        {
            /// <summary>
            /// The wrapped non-generic list; reads cast its elements to T.
            /// </summary>
            private IList items;

            public VALRELIOInnerList(IList iList)
            {
                // Keeps the reference, so changes made through the wrapper act on the wrapped
                // list.
                this.items = iList;
            }

            int IList<T>.IndexOf(T item)
            {
                return this.items.IndexOf(item);
            }

            void IList<T>.Insert(int index, T item)
            {
                if (this.items.IsReadOnly)
                {
                    this.ThrowException("ReadOnly");
                }
                // Insert accepts an index equal to Count, which appends at the end; RemoveAt and
                // the setter require an index below Count.
                if (index < 0 || index > this.items.Count)
                {
                    this.ThrowException("ArgumentOutOfRange_ListInsert");
                }
                this.InsertItem(index, item);
            }

            /// <summary>
            /// Protected virtual hooks: Insert, Add, RemoveAt, Remove, the indexer setter and Clear
            /// route through them after their checks, so a subclass can intercept every change.
            /// </summary>
            protected virtual void InsertItem(int index, T item)
            {
                this.items.Insert(index, item);
            }

            void IList<T>.RemoveAt(int index)
            {
                if (this.items.IsReadOnly)
                {
                    this.ThrowException("ReadOnly");
                }
                if (index < 0 || index >= this.items.Count)
                {
                    this.ThrowException("ArgumentOutOfRange_ListInsert");
                }
                this.RemoveItem(index);
            }

            protected virtual void RemoveItem(int index)
            {
                this.items.RemoveAt(index);
            }

            T IList<T>.this[int index]
            {
                get
                {
                    return (T)this.items[index];
                }
                set
                {
                    if (this.items.IsReadOnly)
                    {
                        this.ThrowException("ReadOnly");
                    }
                    if (index < 0 || index >= this.items.Count)
                    {
                        this.ThrowException("ArgumentOutOfRange_ListInsert");
                    }
                    this.SetItem(index, value);
                }
            }

            protected virtual void SetItem(int index, T item)
            {
                this.items[index] = item;
            }

            void ICollection<T>.Add(T item)
            {
                if (this.items.IsReadOnly)
                {
                    this.ThrowException("ReadOnly");
                }
                // Add is an insert at the current end of the list.
                int index = this.items.Count;
                this.InsertItem(index, item);
            }

            void ICollection<T>.Clear()
            {
                if (this.items.IsReadOnly)
                {
                    this.ThrowException("ReadOnly");
                }
                this.ClearItems();
            }

            protected virtual void ClearItems()
            {
                this.items.Clear();
            }

            bool ICollection<T>.Contains(T item)
            {
                return this.items.Contains(item);
            }

            void ICollection<T>.CopyTo(T[] array, int arrayIndex)
            {
                this.items.CopyTo(array, arrayIndex);
            }

            int ICollection<T>.Count
            {
                get { return this.items.Count; }
            }

            bool ICollection<T>.IsReadOnly
            {
                get { return this.items.IsReadOnly; }
            }

            bool ICollection<T>.Remove(T item)
            {
                if (this.items.IsReadOnly)
                {
                    this.ThrowException("ReadOnly");
                }
                int index = this.items.IndexOf(item);
                // Returns false without touching the list when the item is not found.
                if (index < 0)
                {
                    return false;
                }
                this.RemoveItem(index);
                return true;
            }

            IEnumerator<T> IEnumerable<T>.GetEnumerator()
            {
                return (IEnumerator<T>)this.items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.items.GetEnumerator();
            }

            private void ThrowException(string exception)
            {
            }
        }
    }
}
