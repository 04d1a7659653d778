/*
 * An IList that also exposes an underlying list, typed only as object.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedList : IList, ICollection, IEnumerable
    {
        object UnderlyingList { get; }
    }
}
