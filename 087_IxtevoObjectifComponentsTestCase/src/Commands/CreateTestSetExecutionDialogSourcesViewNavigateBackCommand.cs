namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines the <see cref="CreateTestSetExecutionDialogSourcesViewNavigateBackCommand" />.
    /// </summary>
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateTestSetExecutionDialogSourcesViewNavigateBackCommand : ProceedToNextViewCmd<CreateTestSetExecutionDialogSourcesViewModel, CreateTestSetExecutionDialogPropertiesViewModel>
    {
        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="contextViewModel">The context viewmodel.</param>
        /// <param name="contextView">The visual representation of the viewmodel.</param>
        public override void Execute(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, object contextView)
        {
            // The busy cursor is reset in the finally block, so it is cleared even if building or
            // showing the properties view throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(CreateTestSetExecutionDialogPropertiesViewModel));
                // Reuses the properties view already held by the dialog when there is one, so
                // values entered earlier survive stepping back.
                CreateTestSetExecutionDialogPropertiesViewModel viewModelToProceed = this.QueryViewModelToProceed(contextViewModel);
                // Assumes the sources view always sits inside a CreateTestSetExecutionDialogModel;
                // any other parent makes this cast throw.
                CreateTestSetExecutionDialogModel parentViewModel = (CreateTestSetExecutionDialogModel)contextViewModel.ParentViewModel;
                parentViewModel.ShowPropertiesView(viewModelToProceed);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Defines the method to be used to provide the viewModel to which the dialog will proceed on next view.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>Return the properties view model (first view of dialog).</returns>
        public override CreateTestSetExecutionDialogPropertiesViewModel QueryViewModelToProceed(CreateTestSetExecutionDialogSourcesViewModel contextViewModel)
        {
            CreateTestSetExecutionDialogModel dialogModel = (CreateTestSetExecutionDialogModel)contextViewModel.ParentViewModel;
            CreateTestSetExecutionDialogPropertiesViewModel propertiesViewModel = dialogModel.PropertiesView;
            // A properties view is created only when the dialog has none yet, and it is
            // initialised with the same owner entity as the sources view.
            if (propertiesViewModel == null)
            {
                propertiesViewModel = new CreateTestSetExecutionDialogPropertiesViewModel();
                propertiesViewModel.InitNew(contextViewModel.OwnerEntityId, dialogModel);
            }

            return propertiesViewModel;
        }
    }
}
