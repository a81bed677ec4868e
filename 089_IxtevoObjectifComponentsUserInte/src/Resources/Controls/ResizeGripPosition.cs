/*
 * Four corner positions plus Default; NorthEast, not Default, is the zero value.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum ResizeGripPosition
    {
        NorthEast,
        NorthWest,
        SouthEast,
        SouthWest,
        Default
    }
}
