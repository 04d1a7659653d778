/*
 * Delegate signature for handlers that receive a sender and a PropertyChangingEventArgs.
 */
namespace Newtonsoft.Json.ObservableSupport
{
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
