/*
 * Three modes; Split is first and so the zero default value.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum SplitButtonMode
    {
        Split,
        Dropdown,
        Button
    }
}
