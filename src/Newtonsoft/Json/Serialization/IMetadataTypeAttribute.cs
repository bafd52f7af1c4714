/*
 * Internal interface exposing the metadata class Type carried by an attribute.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
  internal interface IMetadataTypeAttribute
  {
    Type MetadataClassType { get; }
  }
}
