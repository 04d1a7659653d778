/*
 * Chooses between None, which is 0 and so the default, and Indented, which is 1.
 */
namespace Newtonsoft.Json
{
    public enum Formatting
    {
        None,
        Indented
    }
}
