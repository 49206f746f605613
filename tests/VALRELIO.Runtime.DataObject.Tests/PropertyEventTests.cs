/*
 * Subscribes to the static PropertyValueChanging and PropertyValueChanged events on EntityFactory.
 * It checks what a Changed event carries, that a Changing handler can veto a write, and that
 * DisablePropertyEventScope silences the events. Because the events are static and reach every
 * entity, each test removes its handler in finally so it cannot fire in other tests. Scopes stack
 * through DisablePropertyEventScope.Current and must be disposed innermost first.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.DataObject.Entity;
using Xunit;

namespace VALRELIO.Runtime.DataObject.Tests
{
    /// <summary>
    /// Property events.
    /// </summary>
    public class PropertyEventTests
    {
        [Fact]
        public void ChangedCarriesOldAndNewValue()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            // Set before subscribing, so the one event recorded is the change from before to
            // after.
            order["Title"] = "before";
            List<PropertyValueChangedEventArgs> seen = new List<PropertyValueChangedEventArgs>();
            object sender = null;
            PropertyValueChangedEventHandler handler = delegate(object s, PropertyValueChangedEventArgs e)
            {
                sender = s;
                seen.Add(e);
            };

            EntityFactory.PropertyValueChanged += handler;
            try
            {
                order["Title"] = "after";
            }
            finally
            {
                EntityFactory.PropertyValueChanged -= handler;
            }

            PropertyValueChangedEventArgs args = Assert.Single(seen);
            // The sender handed to the handler is the entity.
            Assert.Same(order, sender);
            Assert.Equal("Title", args.PropertyName);
            Assert.Equal("before", args.OldValue);
            Assert.Equal("after", args.NewValue);
        }

        [Fact]
        public void ChangingHandlerCanCancelTheSet()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            order["Title"] = "kept";
            PropertyValueChangingEventHandler handler = delegate(object s, PropertyValueChangingEventArgs e)
            {
                // Cancels any write of null or of refused and lets every other value through.
                e.Canceled = e.NewValue == null || "refused".Equals(e.NewValue);
            };

            EntityFactory.PropertyValueChanging += handler;
            try
            {
                // A canceled write leaves the old value in place without throwing.
                order["Title"] = "refused";
                Assert.Equal("kept", order["Title"]);
                order["Title"] = "accepted";
                Assert.Equal("accepted", order["Title"]);
                ((VALRELIOEntity)order).AcceptChanges();
                // SetNull also passes through Changing with a null new value, so the handler
                // cancels it and accepted stays.
                order.SetNull("Title");
                Assert.Equal("accepted", order["Title"]);
            }
            finally
            {
                EntityFactory.PropertyValueChanging -= handler;
            }
        }

        [Fact]
        public void DisabledScopeSilencesEventsAndMustBeLeftInOrder()
        {
            AbstractEntity order = EntityFactory.CreateEntity("Test.Order");
            int raised = 0;
            PropertyValueChangedEventHandler handler = delegate(object s, PropertyValueChangedEventArgs e)
            {
                raised++;
            };

            EntityFactory.PropertyValueChanged += handler;
            try
            {
                using (new DisablePropertyEventScope())
                {
                    order["Title"] = "silent";
                }
                // No Changed event fired inside the scope, and after its disposal the next write
                // is heard once.
                Assert.Equal(0, raised);
                order["Title"] = "heard";
                Assert.Equal(1, raised);
            }
            finally
            {
                EntityFactory.PropertyValueChanged -= handler;
            }

            // Each new scope becomes Current. Disposing the outer one while the inner one is still
            // active throws InvalidOperationException, yet the outer scope can still be disposed
            // after the inner one.
            DisablePropertyEventScope outer = new DisablePropertyEventScope();
            DisablePropertyEventScope inner = new DisablePropertyEventScope();
            Assert.Same(inner, DisablePropertyEventScope.Current);
            Assert.Throws<InvalidOperationException>(() => outer.Dispose());
            inner.Dispose();
            outer.Dispose();
            // With both disposed in order, no scope is active.
            Assert.Null(DisablePropertyEventScope.Current);
        }
    }
}
