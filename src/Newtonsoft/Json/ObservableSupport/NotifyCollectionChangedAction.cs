namespace Newtonsoft.Json.ObservableSupport
{
  /// <summary>
  /// Enum of five collection change kinds: add, remove, replace, move and reset.
  /// </summary>
  public enum NotifyCollectionChangedAction
  {
    Add,
    Remove,
    Replace,
    Move,
    Reset
  }
}
