using System;

namespace Newtonsoft.Json.ObservableSupport
{
  /// <summary>
  /// Event data for PropertyChanging handlers.
  /// </summary>
  public class PropertyChangingEventArgs : EventArgs
  {
  }
}
