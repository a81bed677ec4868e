/*
 * Units for shifting a date and time: hour, day, month or year.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum DateTimeShiftKind
    {
        Hour,
        Day,
        Month,
        Year
    }
}
