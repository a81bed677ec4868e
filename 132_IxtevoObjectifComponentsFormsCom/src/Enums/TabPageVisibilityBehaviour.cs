/*
 * Two tab page visibility choices; Show is 0, the default.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum TabPageVisibilityBehaviour
    {
        Show,
        Hide
    }
}
