namespace Newtonsoft.Json.Converters
{
  /// <summary>
  /// Common base of the XML node abstractions; elements and declarations extend it.
  /// </summary>
  internal interface IXmlNode
  {
  }
}
