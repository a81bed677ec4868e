/*
 * Four directions; Left is first and so the zero default.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum PopOutDirection
    {
        Left,
        Up,
        Right,
        Down
    }
}
