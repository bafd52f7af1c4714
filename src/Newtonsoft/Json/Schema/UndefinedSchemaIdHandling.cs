/*
 * Enum choosing how an undefined schema id is filled: none, type name, assembly-qualified name.
 */
namespace Newtonsoft.Json.Schema
{
  public enum UndefinedSchemaIdHandling
  {
    None,
    UseTypeName,
    UseAssemblyQualifiedName
  }
}
