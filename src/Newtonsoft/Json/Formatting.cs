/*
 * Enum choosing between unformatted (None) and indented JSON output.
 */
namespace Newtonsoft.Json
{
  public enum Formatting
  {
    None,
    Indented
  }
}
