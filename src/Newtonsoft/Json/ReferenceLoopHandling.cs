/*
 * Three choices: Error is 0 and so the default, then Ignore is 1 and Serialize is 2.
 */
namespace Newtonsoft.Json
{
    public enum ReferenceLoopHandling
    {
        Error,
        Ignore,
        Serialize
    }
}
