/*
 * Grid paging setting; Default, value 0, stands apart from the explicit Enabled and Disabled.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum GridPagingKind
    {
        Default,
        Enabled,
        Disabled
    }
}
