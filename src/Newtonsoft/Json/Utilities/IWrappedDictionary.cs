/*
 * An IDictionary that also exposes an underlying dictionary, typed only as object.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedDictionary : IDictionary, ICollection, IEnumerable
    {
        object UnderlyingDictionary { get; }
    }
}
