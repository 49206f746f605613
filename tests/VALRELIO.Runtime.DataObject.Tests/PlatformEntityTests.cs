/*
 * Checks that an entity whose metadata places it under BaseTree is created as a BaseTree. Its tree
 * properties read back both as typed properties and through the indexer, next to its own fields
 * such as Description. BaseTree is also used directly with new, and SortEntity is obtained from
 * the factory.
 */
using VALRELIO.Runtime.DataObject.Entity;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// The platform's BaseTree and SortEntity.
    /// </summary>
    public class PlatformEntityTests
    {
        [Fact]
        public void MetadataEntityUnderBaseTreeHasTheTreeProperties()
        {
            BaseTree category = (BaseTree)EntityFactory.CreateEntity("Test.Category");
            category.ID = 5;
            category.PID = 1;
            category.Name = "Pens";
            category.Code = "P";
            category.FullCode = "S.P";
            category.IsLeaf = true;
            category.OrderNo = 2;
            category.Level = 3;
            category["Description"] = "writing";

            // The ID set through the typed property comes back from the indexer as a long, and the
            // entity key is a LongKey made from the type name and that ID.
            Assert.Equal(5L, category["ID"]);
            Assert.Equal(1L, category.PID);
            Assert.Equal("Pens", category.Name);
            Assert.Equal("P", category.Code);
            Assert.Equal("S.P", category.FullCode);
            Assert.True(category.IsLeaf);
            Assert.Equal(2, category.OrderNo);
            Assert.Equal(3, category.Level);
            Assert.Equal(new LongKey("Test.Category", 5), category.GetEntityKey());
            Assert.Equal(category.GetEntityKey(), ((AbstractEntity)category).GetEntityKey());
            // Assigning properties on the factory-created entity leaves it Modified.
            Assert.Equal(EntityState.Modified, category.GetEntityState());
        }

        [Fact]
        public void PlatformClassesUsedDirectly()
        {
            BaseTree tree = new BaseTree();
            SortEntity sort = (SortEntity)EntityFactory.CreateEntity("Test.Step");
            sort.OrderNo = 9;

            Assert.Equal(BaseTree.METADATA_NAME, tree.GetTypeName());
            // A tree built with new has key value 0 before any ID is set.
            Assert.Equal(0L, tree.GetEntityKey().Value);
            Assert.Equal(9L, sort.OrderNo);
            // Only OrderNo, the one property assigned, appears in the property list.
            Assert.Equal(new[] { "OrderNo" }, ((IEntity)sort).GetProperties());
        }
    }
}
