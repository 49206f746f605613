/*
 * Implements an entity that holds its property values in a sorted list keyed by name, with no
 * per-property value objects or snapshots. The indexer, IsNull and SetNull work straight on that
 * list, which the base class reaches through InnerCollection and GetProperties. Lists and
 * multilingual strings are created on first request and stored back under the property name, and
 * cloning builds a new list, cloning each value that implements ICloneable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using VALRELIO.Runtime.Common.Logging;
using Entity = VALRELIO.Runtime.Metadata.Model.Entity;

namespace VALRELIO.Runtime.DataObject.Entity
{
    /// <summary>
    ///     简单实体基类
    /// </summary>
    [Serializable]
    public class SimpleEntity : AbstractEntity, ISimpleEntity
    {
        /// <summary>
        /// SortedList keeps keys ordered, so GetProperties and ToString list properties in key
        /// order rather than assignment order.
        /// </summary>
        private SortedList<string, object> propertyValues;

        internal override ICollection InnerCollection
        {
            get { return propertyValues; }
        }

        public SimpleEntity(string typeName)
            : this(typeName, null)
        {
        }

        internal SimpleEntity(string typeName, IMetadataHelper helper)
            : base(typeName, helper)
        {
            propertyValues = new SortedList<string, object>();
        }

        public SimpleEntity Clone()
        {
            return (SimpleEntity)base.Clone();
        }

        internal override AbstractEntity InternalClone()
        {
            // MemberwiseClone alone would leave both entities sharing one list, so a new list is
            // built; values without ICloneable are added as the same references.
            var newEntity = (SimpleEntity)MemberwiseClone();
            var newPropertyValues = new SortedList<string, object>();

            newEntity.propertyValues = newPropertyValues;

            foreach (var entry in this.propertyValues)
            {
                var value = entry.Value;
                if (value is ICloneable)
                {
                    value = (value as ICloneable).Clone();
                }

                newPropertyValues.Add(entry.Key, value);
            }

            return newEntity;
        }

        internal override IList GetInnerList(string propertyName)
        {
            // A missing property and a non-list value both lead to a new list whose element type
            // comes from the property's metadata DataType, replacing whatever was stored.
            var list = this[propertyName] as IList;

            if (list == null)
            {
                var info = this.Helper.GetEntityInfo(this);
                var dataType = info[propertyName].DataType;
                list = GetInnerSimpleList(dataType);

                this.propertyValues[propertyName] = list;
            }

            return list;
        }

        protected override MultilingualString GetInnerMultilingualString(string propertyName)
        {
            var multilingual = this[propertyName] as MultilingualString;

            if (multilingual == null)
            {
                // Created without delta, so edits go straight into its original snapshot and it
                // never reports committable changes.
                multilingual = new MultilingualString(false);
                this[propertyName] = multilingual;
            }
           
            return multilingual;
        }

        /// <summary>
        ///     按属性名称访问实体属性值
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        public override object this[string propertyName]
        {
            // A missing name reads as null rather than throwing.
            get { object value; if(!this.propertyValues.TryGetValue(propertyName, out value)) { return null; }return value;}
            set
            {
                this.propertyValues[propertyName] = value;
            }
        }

        public override bool IsNull(string propertyName)
        {
            object value;
            // True both for a missing name and for a name stored with a null value.
            return !this.propertyValues.TryGetValue(propertyName, out value) || value == null;
        }

        public override void SetNull(string propertyName)
        {
            // Removes the entry rather than storing null, so the name disappears from
            // GetProperties; a missing name is a no-op.
            if (!this.propertyValues.ContainsKey(propertyName))
            {
                return;
            }
            this.propertyValues.Remove(propertyName);
        }

        protected override string[] GetProperties()
        {
            return propertyValues.Keys.ToArray();
        }

        public override string ToString()
        {
            var sbKeys = new StringBuilder();
            var sbValues = new StringBuilder();

            foreach (var entry in this.propertyValues)
            {
                var key = entry.Key;
                var value = entry.Value;

                sbKeys.Append('[').Append(key).Append(']');
                sbKeys.Append(',');

                if (value is IEntity)
                {
                    sbValues.AppendFormat("[Entity {0}]", (value as IEntity).GetTypeName());
                }
                else if (value is IList)
                {
                    sbValues.AppendFormat("[List]");
                }
                else
                {
                    sbValues.Append(value);
                }

                sbValues.Append(',');
            }

            // Keys and values come out as two comma-separated lines, each item followed by a
            // comma; nested entities print only their type name and lists print [List].
            sbKeys.Append("\r\n");

            return sbKeys.ToString() + sbValues;
        }

        protected SimpleEntity(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the list under the same name GetObjectData writes it, after the base data.
            this.propertyValues = (SortedList<string, object>)info.GetValue("PropertyValues", typeof(SortedList<string, object>));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PropertyValues", this.propertyValues);
        }
    }
}
