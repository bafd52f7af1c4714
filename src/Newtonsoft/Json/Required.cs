/*
 * Enum of three requirement levels for members: default, allow null, always.
 */
namespace Newtonsoft.Json
{
  public enum Required
  {
    Default,
    AllowNull,
    Always
  }
}
