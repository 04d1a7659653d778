/*
 * Three modes; Auto is 0, so an unset field of this type holds Auto.
 */
namespace Newtonsoft.Json
{
    public enum ObjectCreationHandling
    {
        Auto,
        Reuse,
        Replace
    }
}
