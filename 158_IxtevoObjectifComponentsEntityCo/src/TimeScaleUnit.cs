/*
 * Units of a time scale from day to year, plus Complete.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TimeScaleUnit
    {
        Day,
        Week,
        Month,        
        Quarter,
        Year,
        Complete
    }
}
