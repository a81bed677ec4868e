/*
 * Names the overlay kinds that can be set for an icon; None is the first member and so the zero
 * default value.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum IconOverlay
    {
        None,
        Create,
        Edit,
        Open,
        Unhide,
        Delete,
        Remove,
        Goto,
        History,
        Revision,
        Reference,
        Link,
        Catalog,
        Import,
        Export,
        Calc,
        ElementRights,
        Generate,
        Execute,
        Duplicate,
        AccessToken,
        AiAnalyse
    }
}
