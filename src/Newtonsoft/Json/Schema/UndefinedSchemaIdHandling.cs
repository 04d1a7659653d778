/*
 * Three choices: None is 0, UseTypeName is 1 and UseAssemblyQualifiedName is 2.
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
