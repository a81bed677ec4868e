namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Query depths of the create commands, as their int value: QueryResultViewModel loads the
    /// created element with its direct children, so its window can be opened.
    /// </summary>
    public enum SemanticOperationKind
    {
        QueryResultViewModel = 1
    }
}
