namespace RenleRa.Json.Examples {
  /// <summary>
  /// Type of json object
  /// </summary>
  public enum JNObjectType {
    /// <summary>
    /// BaseClass comes first, so it is the default zero value.
    /// </summary>
    BaseClass,
    SubClass
  }
}
