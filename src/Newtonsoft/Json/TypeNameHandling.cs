/*
 * Flags enum in which All is 3 (Objects OR Arrays), so All does not include Auto, which is 4.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        Auto = 4,
        All = Objects | Arrays
    }
}
