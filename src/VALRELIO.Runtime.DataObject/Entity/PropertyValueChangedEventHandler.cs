/*
 * Handler signature receiving the sender and PropertyValueChangedEventArgs for value-change
 * notifications.
 */
namespace VALRELIO.Runtime.DataObject.Entity
{
    public delegate void PropertyValueChangedEventHandler(object sender, PropertyValueChangedEventArgs e);
}
