/*
 * Three levels numbered in order: Default is 0, AllowNull is 1 and Always is 2.
 */
namespace Newtonsoft.Json
{
    public enum Required
    {
        Default,
        AllowNull,
        Always
    }
}
