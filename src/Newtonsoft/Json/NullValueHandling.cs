namespace Newtonsoft.Json
{
  /// <summary>
  /// Enum deciding whether null values are included or ignored in serialization.
  /// </summary>
  public enum NullValueHandling
  {
    Include,
    Ignore
  }
}
