/*
 * Types of an extension parameter, from strings and numbers to elements, files and secrets.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ExtensionParameterType
    {
        String,
        Bool,
        Number,
        Secret,
        Element,
        File,
        Smart
    }
}
