/*
 * Checks VALRELIOEntity.Merge, which folds a source entity with the same key into a target.
 * Changed values are copied, and child lists merge entities by key and add new ones as new
 * instances. A single child link merges into a child with the same key or is replaced. An
 * Unchanged source is skipped, and a deletion is carried over. A null source, another entity type,
 * or a Created source merged into a non-Created target is refused.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Extensions;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Merging entities.
    /// </summary>
    public class MergeTests
    {
        /// <summary>
        /// Setting ID leaves the entity with pending changes; tests call AcceptChanges when they
        /// need an Unchanged entity.
        /// </summary>
        private static VALRELIOEntity NewEntity(string typeName, long id)
        {
            VALRELIOEntity entity = (VALRELIOEntity)EntityFactory.CreateEntity(typeName);
            entity["ID"] = id;
            return entity;
        }

        [Fact]
        public void ChangedEntityWithChildListMergesIntoOneWithTheSameKey()
        {
            VALRELIOEntity target = NewEntity("Test.Order", 1);
            target["Title"] = "old";
            VALRELIOEntity line = NewEntity("Test.OrderLine", 10);
            line["Product"] = "pen";
            target.GetList<VALRELIOEntity>("Lines").Add(line);
            target.AcceptChanges();

            // A clone has the same key, so the source matches the target and its lines match by
            // ID.
            VALRELIOEntity source = target.Clone();
            source["Title"] = "new";
            IList<VALRELIOEntity> sourceLines = source.GetList<VALRELIOEntity>("Lines");
            sourceLines[0]["Product"] = "ink";
            VALRELIOEntity added = NewEntity("Test.OrderLine", 11);
            sourceLines.Add(added);

            target.Merge(source);

            Assert.Equal("new", target["Title"]);
            IList<VALRELIOEntity> lines = target.GetList<VALRELIOEntity>("Lines");
            Assert.Equal(2, lines.Count);
            // The target keeps its own line instance for ID 10 and takes the edit into it. ID 11,
            // absent from the target, is added as a new instance rather than the source line.
            Assert.Same(line, lines[0]);
            Assert.Equal("ink", line["Product"]);
            Assert.Equal(11L, lines[1]["ID"]);
            Assert.NotSame(added, lines[1]);
            // Merged changes stay pending in the target, which becomes Modified.
            Assert.True(target.HasCommittableChanges());
            Assert.Equal(EntityState.Modified, target.GetEntityState());
        }

        [Fact]
        public void ChildEntitiesMergeByKeyOrAreReplaced()
        {
            VALRELIOEntity target = NewEntity("Test.Order", 1);
            VALRELIOEntity detail = NewEntity("Test.OrderLine", 5);
            target["Detail"] = detail;
            target.AcceptChanges();

            VALRELIOEntity source = target.Clone();
            ((VALRELIOEntity)source["Detail"])["Product"] = "merged";
            target.Merge(source);
            // Detail with the same key (ID 5) is merged into the existing instance.
            Assert.Same(detail, target["Detail"]);
            Assert.Equal("merged", detail["Product"]);

            VALRELIOEntity other = NewEntity("Test.Order", 1);
            other["Detail"] = NewEntity("Test.OrderLine", 6);
            // other was never accepted, so it counts as changed. Its Detail has ID 6, which does
            // not match the target's ID 5, so it replaces the target's Detail.
            target.Merge(other);
            Assert.NotSame(detail, target["Detail"]);
            Assert.Equal(6L, ((VALRELIOEntity)target["Detail"])["ID"]);
        }

        [Fact]
        public void UnchangedSourceIsIgnoredAndDeletedIsCarried()
        {
            VALRELIOEntity target = NewEntity("Test.Order", 1);
            target.AcceptChanges();
            VALRELIOEntity source = NewEntity("Test.Order", 1);
            source["Title"] = "unsaved";
            source.AcceptChanges();

            // The source is Unchanged after AcceptChanges, so Merge ignores it and Title stays
            // null in the target.
            target.Merge(source);
            Assert.True(target.IsNull("Title"));

            source.Delete();
            target.Merge(source);
            // A deleted source makes the target Deleted.
            Assert.Equal(EntityState.Deleted, target.GetEntityState());
        }

        [Fact]
        public void NullOtherTypeAndCreatedIntoExistingAreRefused()
        {
            VALRELIOEntity target = NewEntity("Test.Order", 1);
            target.AcceptChanges();
            VALRELIOEntity created = NewEntity("Test.Order", 1);
            created.SetCreated();

            Assert.StartsWith("000006", Assert.Throws<VALRELIODataException>(() => target.Merge(null)).ErrorCode);
            Assert.StartsWith("000001", Assert.Throws<VALRELIODataException>(() => target.Merge(NewEntity("Test.OrderLine", 1))).ErrorCode);
            // A Created source cannot merge into an Unchanged target with the same key. Merging it
            // into a Created target works and keeps that state.
            Assert.StartsWith("000003", Assert.Throws<VALRELIODataException>(() => target.Merge(created)).ErrorCode);

            VALRELIOEntity createdTarget = NewEntity("Test.Order", 1);
            createdTarget.SetCreated();
            createdTarget.Merge(created);
            Assert.Equal(EntityState.Created, createdTarget.GetEntityState());
        }
    }
}
