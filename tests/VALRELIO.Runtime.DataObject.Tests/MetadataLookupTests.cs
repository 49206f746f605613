/*
 * Checks the lookups IMetadataHelper offers through MetadataHelper.Instance. Entity metadata is
 * found by name, runtime type or entity instance, narrowed to persistent or query entities, with
 * inherited properties and keys. The tests also look up enum metadata, root metadata objects and
 * the basic data type for CLR types. An unknown name or type, or one of the wrong kind, gives null
 * instead of an error.
 */
using System;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.Metadata.Model;
using VALRELIO.Runtime.Metadata.Model.Entity;
using VALRELIO.Runtime.Metadata.Model.Enums;
using VALRELIO.Runtime.Metadata.Model.Query;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Metadata look-ups through MetadataHelper.
    /// </summary>
    public class MetadataLookupTests
    {
        /// <summary>
        /// One shared helper serves every test, and the Same assertions rely on lookups returning
        /// one info object.
        /// </summary>
        private readonly IMetadataHelper helper = MetadataHelper.Instance;

        [Fact]
        public void EntityInfoByNameTypeAndEntity()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");

            IPersistentEntityInfo info = helper.GetPersistentEntityInfo("Test.Order");
            Assert.Equal("Test.Order", info.FullName);
            // Name, entity and runtime type lookups all reach the same info object.
            Assert.Same(info, helper.GetEntityInfo(order));
            Assert.Same(info, helper.GetPersistentEntityInfo(order));
            Assert.Same(info, helper.GetEntityInfo(order.GetType()));
            Assert.Same(info, helper.GetPersistentEntityInfo(order.GetType()));
            Assert.Equal("ID", info.EntityKey.PropertyName);
            Assert.Equal(BasicDataType.Int64, info.EntityKey.KeyProperty.DataType.BasicType);
            Assert.True(((ILinkPropertyInfo)info["Lines"]).IsCollection);
            Assert.Equal(RelationType.ManyToOne, ((ILinkPropertyInfo)info["Customer"]).Relation.RelationType);
            Assert.IsAssignableFrom<IPersistentPropertyInfo>(info["Title"]);
            // The property indexer gives null for an unknown name.
            Assert.Null(info["Missing"]);
        }

        [Fact]
        public void ParentPropertiesAndKeyAreInherited()
        {
            IPersistentEntityInfo category = helper.GetPersistentEntityInfo("Test.Category");

            Assert.Equal(BaseTree.METADATA_NAME, category.ParentEntity.FullName);
            // ID comes first at index 0 and Description sits at index 8; nine of the properties
            // are persistent.
            Assert.Equal("ID", category.GetAllProperties()[0].Name);
            Assert.Equal("Description", category.GetAllProperties()[8].Name);
            Assert.Equal(9, category.GetAllPersistentProperties().Count);
            Assert.Equal("ID", category.EntityKey.PropertyName);
            // The inherited key still reports the category as its entity, not BaseTree.
            Assert.Same(category, category.EntityKey.Entity);
            // The platform class BaseTree maps to the same info as its metadata name.
            Assert.Same(helper.GetEntityInfo(BaseTree.METADATA_NAME), helper.GetEntityInfo(typeof(BaseTree)));
        }

        [Fact]
        public void QueryEntityAndModelInfo()
        {
            AbstractEntity view = EntityFactory.CreateEntity("Test.OrderView");

            IQueryEntityInfo info = helper.GetQueryEntityInfo("Test.OrderView");
            Assert.Same(info, helper.GetQueryEntityInfo(view.GetType()));
            Assert.Same(info, helper.GetEntityInfo(view));
            // Query entity properties are not persistent property infos.
            Assert.False(info["Title"] is IPersistentPropertyInfo);
            // Asking for the wrong kind gives null: a query entity is not persistent, and the
            // model Test.Address is an entity but not a query entity.
            Assert.Null(helper.GetPersistentEntityInfo("Test.OrderView"));
            Assert.NotNull(helper.GetEntityInfo("Test.Address"));
            Assert.Null(helper.GetQueryEntityInfo("Test.Address"));
        }

        [Fact]
        public void EnumInfoAndRootObjects()
        {
            IEnumInfo colors = helper.GetEnumInfo("Test.Colors");

            Assert.True(colors.IsComposite);
            Assert.Equal(3, colors.Items.Count);
            Assert.Equal("Green", colors.GetItemByValue("2").Name);
            // GetItemByValue finds single items only here: "3" gives null although 1 and 2 are Red
            // and Green.
            Assert.Null(colors.GetItemByValue("3"));
            Assert.Same(colors, helper.TryGetRootMetadataObject("Test.Colors"));
            // An enum is a root metadata object but not entity metadata.
            Assert.Null(helper.GetEntityInfo("Test.Colors"));
        }

        [Fact]
        public void UnknownNamesAndTypesGiveNull()
        {
            Assert.Null(helper.GetEntityInfo("Test.Nothing"));
            Assert.Null(helper.GetPersistentEntityInfo("Test.Nothing"));
            Assert.Null(helper.GetQueryEntityInfo("Test.Nothing"));
            Assert.Null(helper.GetEnumInfo("Test.Nothing"));
            Assert.Null(helper.TryGetRootMetadataObject("Test.Nothing"));
            Assert.Null(helper.GetEntityInfo(typeof(string)));
        }

        [Fact]
        public void BasicDataTypeOfRuntimeClasses()
        {
            Assert.Equal(BasicDataType.Boolean, helper.GetBasicDataType(typeof(bool)));
            Assert.Equal(BasicDataType.Int32, helper.GetBasicDataType(typeof(int)));
            Assert.Equal(BasicDataType.Int64, helper.GetBasicDataType(typeof(long)));
            Assert.Equal(BasicDataType.String, helper.GetBasicDataType(typeof(string)));
            Assert.Equal(BasicDataType.Binary, helper.GetBasicDataType(typeof(byte[])));
            Assert.Equal(BasicDataType.DateTime, helper.GetBasicDataType(typeof(DateTime)));
            // An entity class such as BaseTree maps to Entity, and the runtime enum class maps to
            // Enum.
            Assert.Equal(BasicDataType.Entity, helper.GetBasicDataType(typeof(BaseTree)));
            Assert.Equal(BasicDataType.Enum, helper.GetBasicDataType(typeof(Enums.VALRELIOEnum)));
            // A CLR type with no mapping, such as decimal, gives Unknown rather than an error.
            Assert.Equal(BasicDataType.Unknown, helper.GetBasicDataType(typeof(decimal)));
        }
    }
}
