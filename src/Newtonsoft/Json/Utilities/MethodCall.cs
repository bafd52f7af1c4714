/*
 * Internal delegate that invokes a call on a target with params arguments and returns TResult.
 */
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Utilities
{
  internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
