/*
 * Enum choosing default or non-public default constructor use during object creation.
 */
namespace Newtonsoft.Json
{
  public enum ConstructorHandling
  {
    Default,
    AllowNonPublicDefaultConstructor
  }
}
