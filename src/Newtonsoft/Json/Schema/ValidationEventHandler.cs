/*
 * Delegate signature for handlers that receive a sender and a ValidationEventArgs.
 */
namespace Newtonsoft.Json.Schema
{
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
