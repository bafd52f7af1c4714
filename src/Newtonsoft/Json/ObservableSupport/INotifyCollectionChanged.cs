namespace Newtonsoft.Json.ObservableSupport
{
  /// <summary>
  /// Interface exposing a CollectionChanged event that uses NotifyCollectionChangedEventHandler.
  /// </summary>
  public interface INotifyCollectionChanged
  {
    event NotifyCollectionChangedEventHandler CollectionChanged;  
  }
}
