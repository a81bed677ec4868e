/*
 * Four directions; Up is first and so the zero default.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum SplitterDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
