/*
 * Delegate signature for CollectionChanged handlers taking a sender and change arguments.
 */
namespace Newtonsoft.Json.ObservableSupport
{
  public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
