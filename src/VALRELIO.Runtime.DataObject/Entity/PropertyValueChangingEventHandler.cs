/*
 * Handler signature receiving the sender and PropertyValueChangingEventArgs for value-changing
 * notifications.
 */
namespace VALRELIO.Runtime.DataObject.Entity
{
    public delegate void PropertyValueChangingEventHandler(object sender, PropertyValueChangingEventArgs e);
}
