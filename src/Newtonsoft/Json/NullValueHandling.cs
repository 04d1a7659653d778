/*
 * Include is 0, so a default-initialized field of this type holds Include.
 */
namespace Newtonsoft.Json
{
    public enum NullValueHandling
    {
        Include,
        Ignore
    }
}
