/*
 * Two member-selection modes: OptOut is 0 and so the default value, and OptIn is 1.
 */
namespace Newtonsoft.Json
{
    public enum MemberSerialization
    {
        OptOut,
        OptIn
    }
}
