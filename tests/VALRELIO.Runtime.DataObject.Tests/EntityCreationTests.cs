using System;
using VALRELIO.Runtime.DataObject;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Entity.Collections;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Job 1: entities created from metadata.
    /// </summary>
    public class EntityCreationTests
    {
        [Fact]
        public void PersistentEntityIsAGeneratedVALRELIOEntity()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");

            Assert.IsAssignableFrom<VALRELIOEntity>(order);
            Assert.IsAssignableFrom<VALRELIO.Runtime.Core.Emit.IDynamicObject>(order);
            Assert.Equal("Test.Order", order.GetTypeName());
            Assert.Same(order.GetType(), EntityFactory.GetRuntimeClass("Test.Order"));
            Assert.Equal(typeof(EntityList<VALRELIOEntity>), EntityFactory.GetListType(order.GetType()));
        }
    }
}
