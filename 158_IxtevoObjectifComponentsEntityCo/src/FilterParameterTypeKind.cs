/*
 * Types of a filter parameter: string, integer, boolean, or an existence test.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FilterParameterTypeKind
    {
        STRING,
        INT,
        BOOL,
        EXISTS
    }
}
