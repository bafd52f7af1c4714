namespace Newtonsoft.Json
{
  /// <summary>
  /// Enum deciding whether unmatched JSON members are ignored or raise an error.
  /// </summary>
  public enum MissingMemberHandling
  {
    Ignore,
    Error
  }
}
