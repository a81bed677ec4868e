namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Removes the use case currently selected in the requirement dialog from its derived
    /// relationships.
    /// </summary>
    [CommandPosition(3100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependentAttribute]
    public class RequirementDialogRemoveDerivingUseCaseCommand : ViewModelCommand<RequirementDialogModel>
    {
        /// <summary>
        /// Command execution logic
        /// </summary>
        /// <param name="contextViewModel">RequirementDialogModel</param>
        /// <param name="contextView">contextView</param>
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedUseCase != null)
            {
                contextViewModel.RemoveItemFromChildUseCaseDerivedReqRshps(contextViewModel.SelectedUseCase);
            }
        }

        /// <summary>
        /// Determines whether this view model command can be executed.        
        /// </summary>
        /// <param name="contextViewModel">view model to check</param>
        /// <returns>
        /// true, if this command can be executed
        /// </returns>
        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            // The command is disabled until a use case is selected.
            return contextViewModel != null && contextViewModel.SelectedUseCase != null;
        }
    }
}
