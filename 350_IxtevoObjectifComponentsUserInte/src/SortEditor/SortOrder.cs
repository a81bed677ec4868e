/*
 * Declares the two sort directions used inside the sort editor.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SortEditor
{
    internal enum SortOrder
    {
        Ascending,
        Descending,
    }
}
