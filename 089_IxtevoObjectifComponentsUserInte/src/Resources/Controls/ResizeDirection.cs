/*
 * Three resize axes; Vertical is first and so the default.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum ResizeDirection
    {
        Vertical,
        Horizontal,
        Diagonal
    }
}
