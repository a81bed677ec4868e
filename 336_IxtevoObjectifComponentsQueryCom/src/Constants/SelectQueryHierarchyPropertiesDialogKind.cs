/*
 * Names which of three selection dialogs is meant, with explicit values 0 to 2.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Constants
{
    public enum SelectQueryHierarchyPropertiesDialogKind
    {
        QueryEntityHierarchySelectionDialog = 0,
        QueryPropertySelectionDialog = 1,
        FilterPropertySelectionDialog = 2
    }
}
