/*
 * Checks how a metadata-created order entity tracks edits. Its state moves between Unchanged,
 * Modified, Created, Deleted and CreateAndDeleted, and a change summary lists the changed property
 * names in the order they were set. AcceptChanges or RejectChanges ends a round of edits. Each
 * test builds fresh entities through NewOrder, so no entity is shared between tests.
 */
using VALRELIO.Runtime.DataObject.Entity;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Tracking, accepting and rejecting changes.
    /// </summary>
    public class ChangeTrackingTests
    {
        /// <summary>
        /// A factory entity starts Unchanged. That is why a plain Delete on it gives Deleted, while
        /// SetCreated followed by Delete gives CreateAndDeleted.
        /// </summary>
        private static VALRELIOEntity NewOrder()
        {
            return (VALRELIOEntity)EntityFactory.CreateEntity("Test.Order");
        }

        [Fact]
        public void AcceptCommitsAndRejectRestores()
        {
            VALRELIOEntity order = NewOrder();
            Assert.Equal(EntityState.Unchanged, order.GetEntityState());
            Assert.False(order.HasCommittableChanges());

            order["Title"] = "first";
            order["Count"] = 1;
            ChangeSummary summary = order.GetChangeSummary();
            Assert.Equal(EntityState.Modified, summary.EntityState);
            Assert.Equal(new[] { "Title", "Count" }, summary.ChangedProperties);
            Assert.True(summary.HasCommittableChanges());

            order.AcceptChanges();
            Assert.Equal(EntityState.Unchanged, order.GetEntityState());
            Assert.False(order.HasCommittableChanges());
            // The summary taken before AcceptChanges is not a snapshot: it follows the entity's
            // later state, empty here and holding Title again after the next edit.
            Assert.Empty(summary.ChangedProperties);
            // After accepting, the original version holds the accepted value, which is what
            // RejectChanges later restores.
            Assert.Equal("first", ((IVersionedPropertyAccessorImplementor)order).Get("Title", EntityValueVersion.Original));

            order["Title"] = "second";
            Assert.Equal(new[] { "Title" }, summary.ChangedProperties);
            // Rejecting brings Title back to the accepted "first" and leaves Count at its accepted
            // 1, with nothing left to commit.
            order.RejectChanges();
            Assert.Equal("first", order["Title"]);
            Assert.Equal(1, order["Count"]);
            Assert.Equal(EntityState.Unchanged, order.GetEntityState());
            Assert.False(order.HasCommittableChanges());
        }

        [Fact]
        public void StateTransitions()
        {
            VALRELIOEntity order = NewOrder();
            order.SetModified();
            Assert.Equal(EntityState.Modified, order.GetEntityState());
            order.SetCreated();
            Assert.Equal(EntityState.Created, order.GetEntityState());
            // SetModified on a Created entity keeps it Created rather than downgrading it to
            // Modified.
            order.SetModified();
            Assert.Equal(EntityState.Created, order.GetEntityState());
            Assert.True(order.HasCommittableChanges());
            // Deleting a Created entity yields CreateAndDeleted with no committable changes,
            // unlike deleting an Unchanged one.
            order.Delete();
            Assert.Equal(EntityState.CreateAndDeleted, order.GetEntityState());
            Assert.False(order.HasCommittableChanges());

            VALRELIOEntity loaded = NewOrder();
            loaded.Delete();
            Assert.Equal(EntityState.Deleted, loaded.GetEntityState());
            Assert.True(loaded.HasCommittableChanges());

            VALRELIOEntity created = NewOrder();
            created.SetCreated();
            // SetNull on a Created entity also leaves the state at Created.
            created.SetNull("Title");
            Assert.Equal(EntityState.Created, created.GetEntityState());
        }

        [Fact]
        public void DeletedEntityCannotBeCreatedOrModified()
        {
            VALRELIOEntity order = NewOrder();
            order.Delete();

            // A deleted entity refuses SetCreated with one error code. It refuses every form of
            // modification, including the indexer and SetNull, with another.
            Assert.StartsWith("000009", Assert.Throws<VALRELIODataException>(() => order.SetCreated()).ErrorCode);
            Assert.StartsWith("000010", Assert.Throws<VALRELIODataException>(() => order.SetModified()).ErrorCode);
            Assert.StartsWith("000010", Assert.Throws<VALRELIODataException>(() => order["Title"] = "x").ErrorCode);
            Assert.StartsWith("000010", Assert.Throws<VALRELIODataException>(() => order.SetNull("Title")).ErrorCode);
        }
    }
}
