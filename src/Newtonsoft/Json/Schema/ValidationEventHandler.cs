/*
 * Delegate for validation handlers that take a sender and ValidationEventArgs.
 */
namespace Newtonsoft.Json.Schema
{
  public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
