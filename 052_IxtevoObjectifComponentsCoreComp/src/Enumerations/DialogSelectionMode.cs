/*
 * Dialog selection modes with explicit values: Single 0, Multiple 1, Extended 2.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum DialogSelectionMode
    {
        Single = 0,
        Multiple = 1,
        Extended = 2
    }
}
