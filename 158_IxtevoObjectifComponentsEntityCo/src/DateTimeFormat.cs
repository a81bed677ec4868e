/*
 * Date formats: DateTime (0, the default), Date, or None.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum DateTimeFormat
    {
        DateTime = 0,
        Date,
        None
    }
}
