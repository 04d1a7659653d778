/*
 * Two modes: Ignore is 0 and so the default value, and Error is 1.
 */
namespace Newtonsoft.Json
{
    public enum MissingMemberHandling
    {
        Ignore,
        Error
    }
}
