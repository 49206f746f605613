/*
 * Checks what EntityFactory builds from metadata names. Persistent entities become generated
 * VALRELIOEntity subclasses marked with IDynamicObject, and entities whose parent chain names a
 * platform entity derive from that platform class. Query and model entities become SimpleEntity. A
 * runtime class maps to an EntityList of its base entity class. The same generated class is
 * returned on every call for a name.
 */
using System;
using VALRELIO.Runtime.Core.Emit;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Entity.Collections;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Entities created from metadata.
    /// </summary>
    public class EntityCreationTests
    {
        [Fact]
        public void PersistentEntityIsAGeneratedVALRELIOEntity()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");

            Assert.IsAssignableFrom<VALRELIOEntity>(order);
            Assert.IsAssignableFrom<IDynamicObject>(order);
            Assert.Equal("Test.Order", order.GetTypeName());
            // GetRuntimeClass and repeated CreateEntity calls give the same Type object for one
            // name.
            Assert.Same(order.GetType(), EntityFactory.GetRuntimeClass("Test.Order"));
            Assert.Same(order.GetType(), EntityFactory.CreateEntity("Test.Order").GetType());
            // The list type uses VALRELIOEntity as its element type, not the generated class
            // itself.
            Assert.Equal(typeof(EntityList<VALRELIOEntity>), EntityFactory.GetListType(order.GetType()));
        }

        [Fact]
        public void ParentChainNamingAPlatformEntityGivesThatClass()
        {
            Assert.IsAssignableFrom<BaseTree>(EntityFactory.CreateEntity("Test.Category"));
            Assert.IsAssignableFrom<SortEntity>(EntityFactory.CreateEntity("Test.Step"));
            Assert.IsAssignableFrom<BaseTree>(EntityFactory.CreateEntity(BaseTree.METADATA_NAME));
            // For Test.Category the list element is BaseTree, the platform class in its parent
            // chain, not the generated subclass.
            Assert.Equal(typeof(EntityList<BaseTree>), EntityFactory.GetListType(EntityFactory.GetRuntimeClass("Test.Category")));
        }

        [Fact]
        public void QueryAndModelEntitiesAreSimpleEntities()
        {
            AbstractEntity view = EntityFactory.CreateEntity("Test.OrderView");
            AbstractEntity address = EntityFactory.CreateEntity("Test.Address");

            Assert.IsAssignableFrom<SimpleEntity>(view);
            Assert.IsAssignableFrom<SimpleEntity>(address);
            // A query entity is a SimpleEntity but not a VALRELIOEntity.
            Assert.False(view is VALRELIOEntity);
            Assert.Equal("Test.Address", address.GetTypeName());
        }

        [Fact]
        public void EmptyNameAndNonEntityListTypeAreRefused()
        {
            // An empty or null name is refused with one code. A list type is refused with another,
            // both for a query entity class and for a non-entity type.
            Assert.StartsWith("000005", Assert.Throws<VALRELIODataException>(() => EntityFactory.CreateEntity("")).ErrorCode);
            Assert.StartsWith("000005", Assert.Throws<VALRELIODataException>(() => EntityFactory.GetRuntimeClass(null)).ErrorCode);
            Type viewType = EntityFactory.GetRuntimeClass("Test.OrderView");
            Assert.StartsWith("000008", Assert.Throws<VALRELIODataException>(() => EntityFactory.GetListType(viewType)).ErrorCode);
            Assert.StartsWith("000008", Assert.Throws<VALRELIODataException>(() => EntityFactory.GetListType(typeof(string))).ErrorCode);
        }
    }
}
