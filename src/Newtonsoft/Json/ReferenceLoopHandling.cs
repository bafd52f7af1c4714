/*
 * Enum of three ways to treat reference loops: error, ignore or serialize.
 */
namespace Newtonsoft.Json
{
  public enum ReferenceLoopHandling
  {
    Error,
    Ignore,
    Serialize
  }
}
