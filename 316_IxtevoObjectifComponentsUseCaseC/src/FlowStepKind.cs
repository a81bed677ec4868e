namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Kind of the use case step.
    /// </summary>
    public enum FlowStepKind
    {
        /// <summary>
        /// Defines the flow step as starting step.
        /// </summary>
        Start = 0,
        /// <summary>
        /// Defines the flow step as base flow step.
        /// </summary>
        Base = 1,
        /// <summary>
        /// Defines the flow step as alternate flow step.
        /// </summary>
        Alternate = 2,
        /// <summary>
        /// Defines the flow step as end flow step.
        /// </summary>
        End = 3,
    }
}
