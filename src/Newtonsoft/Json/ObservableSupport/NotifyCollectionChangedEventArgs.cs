using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.ObservableSupport
{
  /// <summary>
  /// Event data for CollectionChanged handlers.
  /// </summary>
  public class NotifyCollectionChangedEventArgs : System.EventArgs
  {
  }
}
