/*
 * Date restriction modes for filters; CurrentDate is 0, the default.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum FilterDateRestrictionKind
    {
        CurrentDate,
        Date,
        NoDate
    }
}
