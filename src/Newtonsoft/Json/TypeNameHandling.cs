/*
 * Flags enum in which All is 3 (Objects plus Arrays) and does not include Auto (4).
 */
using System;

namespace Newtonsoft.Json
{
  [Flags]
  public enum TypeNameHandling
  {
    None = 0,
    Objects = 1,
    Arrays = 2,
    Auto = 4,
    All = Arrays | Objects,
  }
}
