/*
 * Keeps an entity's property values keyed by property name and stamps the owning entity onto each
 * value that is inserted or replaced.
 */
using System;
using System.Collections.ObjectModel;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

namespace VALRELIO.Runtime.DataObject.Entity
{
    [Serializable]
    internal sealed class PropertyValueCollection : KeyedCollection<string, IPropertyValue>
    {
        public PropertyValueCollection()
        {
        }

        public PropertyValueCollection(VALRELIOEntity entity)
        {
            _entity = entity;
        }

        protected override string GetKeyForItem(IPropertyValue item)
        {
            return item.PropertyName;
        }

        protected override void InsertItem(int index, IPropertyValue item)
        {
            // The base call runs first, so a duplicate name throws before the value is given an
            // owner.
            base.InsertItem(index, item);

            item.Entity = _entity;
        }

        protected override void SetItem(int index, IPropertyValue item)
        {
            base.SetItem(index, item);

            item.Entity = _entity;
        }

        /// <summary>
        /// Not serialized, so after deserialization, as with the parameterless constructor, it is
        /// null and new items get a null owner.
        /// </summary>
        [NonSerialized] private VALRELIOEntity _entity;
    }
}
