namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// The requirement form contexts a create-with-form dialog is asked for; the name is the first
    /// segment of the context tag the server's requirement form extension reads.
    /// </summary>
    public enum RequirementFormContextsEnum
    {
        CreateDependOnReq
    }
}
