/*
 * Enumeration with one easing choice, PowerEase, which is also its zero default.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum EasingFunction
    {
        PowerEase
    }
}
