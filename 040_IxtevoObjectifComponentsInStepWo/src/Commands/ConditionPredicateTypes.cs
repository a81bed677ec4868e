namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    /// <summary>
    /// The filter predicates the navigation bar's element filters name.
    /// </summary>
    public enum ConditionPredicateTypes
    {
        IsOfType,
        AnyElementInHierarchyHasStereotypeIn
    }
}
