namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    /// <summary>
    /// Implicit values from zero; Unchanged is the default value of an unset field.
    /// </summary>
    public enum ValueStreamProjectBudgetStatus
    {
        Unchanged,
        New, 
        ToReplace,
        ToDelete,
        AlreadyAssigned, // budget is already assigned
        AlreadyAssignedProject, // PI/Project relation already exists
        NotAssigned
    }
}
