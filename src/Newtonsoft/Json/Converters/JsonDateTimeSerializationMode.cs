/*
 * Enumerates four date-time serialization modes, numbered 0 to 3 in declaration order.
 */
namespace Newtonsoft.Json.Converters
{
    public enum JsonDateTimeSerializationMode
    {
        Local,
        Utc,
        Unspecified,
        RoundtripKind
    }
}
