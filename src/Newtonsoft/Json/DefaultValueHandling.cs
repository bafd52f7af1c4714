/*
 * Flags enum in which IgnoreAndPopulate is 3, the union of Ignore and Populate.
 */
using System;

namespace Newtonsoft.Json
{
  [Flags]
  public enum DefaultValueHandling
  {
    Include,
    Ignore,
    Populate,
    IgnoreAndPopulate
  }
}
