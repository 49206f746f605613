/*
 * Checks that cloning an order copies its scalar values and its entity state. It also copies the
 * entities reached through the Lines list and the Detail link, while the Customer link keeps
 * pointing at the same instance. The second half edits the clone and confirms that the original,
 * its line and the earlier change summary stay untouched.
 */
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Extensions;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Cloning entities.
    /// </summary>
    public class CloneTests
    {
        [Fact]
        public void CloneCopiesComposedChildrenAndSharesReferences()
        {
            VALRELIOEntity order = (VALRELIOEntity)EntityFactory.CreateEntity("Test.Order");
            order["Title"] = "original";
            VALRELIOEntity line = (VALRELIOEntity)EntityFactory.CreateEntity("Test.OrderLine");
            line["Product"] = "pen";
            order.GetList<VALRELIOEntity>("Lines").Add(line);
            VALRELIOEntity detail = (VALRELIOEntity)EntityFactory.CreateEntity("Test.OrderLine");
            order["Detail"] = detail;
            VALRELIOEntity customer = (VALRELIOEntity)EntityFactory.CreateEntity("Test.Customer");
            customer.AcceptChanges();
            // The clone is expected to share this Customer instance, unlike Detail and the lines,
            // which it copies.
            order["Customer"] = customer;

            // Accepting first means the clone starts Unchanged, so its summary later lists only
            // the edits made to the clone.
            order.AcceptChanges();
            ChangeSummary originalSummary = order.GetChangeSummary();

            VALRELIOEntity clone = order.Clone();

            Assert.IsType(order.GetType(), clone);
            Assert.Equal("original", clone["Title"]);
            Assert.Equal(EntityState.Unchanged, clone.GetEntityState());
            Assert.Same(customer, clone["Customer"]);
            Assert.NotSame(detail, clone["Detail"]);
            VALRELIOEntity clonedLine = clone.GetList<VALRELIOEntity>("Lines")[0];
            Assert.NotSame(line, clonedLine);
            Assert.Equal("pen", clonedLine["Product"]);

            clone["Title"] = "changed";
            clonedLine["Product"] = "ink";
            // Clearing the clone's list leaves the original with its single line, so the two lists
            // are separate objects.
            clone.GetList<VALRELIOEntity>("Lines").Clear();
            Assert.Equal("original", order["Title"]);
            Assert.Equal("pen", line["Product"]);
            Assert.Single(order.GetList("Lines"));
            Assert.Equal(new[] { "Title" }, clone.GetChangeSummary().ChangedProperties);
            Assert.Equal(EntityState.Modified, clone.GetChangeSummary().EntityState);
            Assert.Empty(originalSummary.ChangedProperties);
        }
    }
}
