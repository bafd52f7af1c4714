namespace Newtonsoft.Json
{
  /// <summary>
  /// Enum choosing auto, reuse or replace handling for objects during deserialization.
  /// </summary>
  public enum ObjectCreationHandling
  {
    Auto,
    Reuse,
    Replace
  }
}
