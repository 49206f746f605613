/*
 * Exercises collection link properties. GetList on a collection link returns one cached EntityList
 * typed for the child entity, and non-collection properties are refused. Edits in list children
 * count toward the parent's committable changes and are accepted or rejected through the parent.
 * IEntityList.Merge folds a list of the same entity type into another by matching equal entities.
 */
using System.Collections;
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Entity.Collections;
using VALRELIO.Runtime.DataObject.Extensions;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Child lists.
    /// </summary>
    public class ChildListTests
    {
        /// <summary>
        /// Builds a line with ID and Product set and then accepted, so it has no committable
        /// changes; that is why adding it to a list leaves the order clean.
        /// </summary>
        private static VALRELIOEntity NewLine(long id, string product)
        {
            VALRELIOEntity line = (VALRELIOEntity)EntityFactory.CreateEntity("Test.OrderLine");
            line["ID"] = id;
            line["Product"] = product;
            line.AcceptChanges();
            return line;
        }

        [Fact]
        public void LinkCollectionGivesEntityListOfTheChildType()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");

            IList lines = order.GetList("Lines");
            Assert.IsType<EntityList<VALRELIOEntity>>(lines);
            Assert.Equal("Test.OrderLine", ((IEntityList)lines).GetTypeName());
            // Repeated calls, typed or untyped, return the same list instance, so edits through
            // any of them land in one collection.
            Assert.Same(lines, order.GetList("Lines"));
            Assert.Same(lines, order.GetList<VALRELIOEntity>("Lines"));
        }

        [Fact]
        public void NonCollectionPersistentPropertyIsRefused()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");

            Assert.StartsWith("000004", Assert.Throws<VALRELIODataException>(() => order.GetList("Title")).ErrorCode);
            // Title is a scalar and Detail is a link to a single entity; both get the same refusal
            // as non-collection properties.
            Assert.StartsWith("000004", Assert.Throws<VALRELIODataException>(() => order.GetList("Detail")).ErrorCode);
        }

        [Fact]
        public void ChildChangesAreAcceptedAndRejectedThroughTheParent()
        {
            VALRELIOEntity order = (VALRELIOEntity)EntityFactory.CreateEntity("Test.Order");
            IList<VALRELIOEntity> lines = order.GetList<VALRELIOEntity>("Lines");
            VALRELIOEntity line = NewLine(1, "pen");
            lines.Add(line);
            // Adding an already accepted child does not by itself make the parent committable.
            Assert.False(order.HasCommittableChanges());

            line["Product"] = "ink";
            Assert.True(order.HasCommittableChanges());
            // RejectChanges on the parent reaches into the list and restores the child's Product.
            order.RejectChanges();
            Assert.Equal("pen", line["Product"]);
            Assert.False(order.HasCommittableChanges());

            line["Product"] = "ink";
            order.AcceptChanges();
            Assert.False(line.HasCommittableChanges());
            Assert.Equal("ink", line["Product"]);
        }

        [Fact]
        public void MergeAddsNewAndMergesEqualEntities()
        {
            EntityList<VALRELIOEntity> target = new EntityList<VALRELIOEntity>("Test.OrderLine");
            target.Add(NewLine(1, "pen"));
            // Clone gives new entity instances, so editing source[0] does not touch target[0]
            // before the merge.
            EntityList<VALRELIOEntity> source = target.Clone();
            Assert.NotSame(target[0], source[0]);
            source[0]["Product"] = "ink";
            source.Add(NewLine(2, "cap"));

            ((IEntityList)target).Merge(source);

            // After the merge, the target's line with ID 1 holds the edited Product. The line with
            // ID 2 was added to the target as a new instance, not as the source entity itself.
            Assert.Equal(2, target.Count);
            Assert.Equal("ink", target[0]["Product"]);
            Assert.Equal("cap", target[1]["Product"]);
            Assert.NotSame(source[1], target[1]);
        }

        [Fact]
        public void MergeOfAnotherEntityTypeIsRefused()
        {
            IEntityList lines = new EntityList<VALRELIOEntity>("Test.OrderLine");
            VALRELIOEntity customer = (VALRELIOEntity)EntityFactory.CreateEntity("Test.Customer");

            // Both a list of another type name and a plain enumerable holding an entity of another
            // type are refused with the same code.
            Assert.StartsWith("000001", Assert.Throws<VALRELIODataException>(() => lines.Merge(new EntityList<VALRELIOEntity>("Test.Customer"))).ErrorCode);
            Assert.StartsWith("000001", Assert.Throws<VALRELIODataException>(() => lines.Merge((IEnumerable)new[] { customer })).ErrorCode);
        }
    }
}
