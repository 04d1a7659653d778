/*
 * Abstracts an attribute that supplies a metadata class through its MetadataClassType property.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
    internal interface IMetadataTypeAttribute
    {
        Type MetadataClassType { get; }
    }
}
