/*
 * Lists three import actions: two that show problem stereotypes, and one for an executed import.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Enums
{
    public enum DeriveRequirementsFromProjectImportAction
    {
        ShowStereoTypesInWrongHierarchyAction,

        ShowStereoTypesNotExistInContextAction,

        ImportExecutedAction
    }
}
