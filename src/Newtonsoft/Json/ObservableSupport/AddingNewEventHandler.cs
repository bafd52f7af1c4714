/*
 * Delegate for handlers that receive AddingNewEventArgs from System.ComponentModel with a sender.
 */
using System.ComponentModel;

namespace Newtonsoft.Json.ObservableSupport
{
  public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);
}
