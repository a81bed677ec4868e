using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    /// <summary>
    /// Open Command.
    /// </summary>
    /// <remarks>
    /// If a new command shall be created use the command snippet
    /// 'TestCaseComponent.HowToImplementANewViewModelCommand' instead of the following example.
    /// </remarks>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [DefaultCommand]
    public class TestCaseCommandsOpenCommand : GenericProceedToNextViewCmd<TestCaseDialogModel> {

        /// <summary>
        /// Checks if the view model command is redirected. 
        /// Redirection can be used as an alternative for the Devianting of View Models
        /// The redirection command is returned as an out parameter.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="areModifierKeysPressed">A value indicating whether are modifier keys pressed.</param>
        /// <param name="redirectionCommand">A redirection command if redirected otherwise null.</param>
        /// <returns>True if command is redirected, otherwise false.</returns>
        /// <remarks>
        /// Usually the contextViewModel is the View Model on which the Command line is clicked.
        /// </remarks>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            // Redirection is decided by the context view model for the entity in
            // DevianceContextEntityId.
            return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Returns the description that is shown in the information field of the navigation overview pane for this command.
        /// </summary>
        public override string RedirectionDescriptionLocalizationKey {
            get { return "RedirectionDescription_ShowElementWithDefaultDialog"; }
        }

        /// <summary>
        /// Query the ViewModel.
        /// </summary>
        /// <param name="contextViewModel">The view model the command was executed on.</param>
        /// <returns>The ViewModel that should be shown.</returns>
        public override TestCaseDialogModel QueryViewModelToProceed(ViewModel contextViewModel) {
            try {
                TestCaseDialogModel dialogModel;
                // Looks for a dialog model already in the factory for this entity, so an open
                // dialog is reused instead of queried again.
                var dialogData = new ViewDataId(typeof(TestCaseDialogData), DevianceContextEntityId);
                ViewModelFactory.TryGetViewModel(null, dialogData, out dialogModel);
                // A freshly queried dialog always opens read-only; editing needs a separate
                // checkout.
                if (dialogModel == null) {
                    dialogModel =
                            ViewModelService.QueryViewModel<TestCaseDialogModel>(DevianceContextEntityId);
                    dialogModel.IsReadOnly = true;
                } else {
                    // A cached model whose pane is closed may be stale, so it is refreshed at
                    // depth 0 and made read-only again; an open pane keeps its state.
                    if (!WpfViewService.PaneService.IsPaneOpened(dialogModel, true)) {
                        ViewModelService.RefreshViewModel(dialogModel, 0);
                        dialogModel.IsReadOnly = true;
                    }
                }
                return dialogModel;
            } catch (MultiUserException exception) {
                ErrorProvider.Instance.AddError(new MultiUserError(exception));
                return null;
            }
        }

        /// <summary>
        /// Shows the View
        /// </summary>
        /// <param name="viewModelToShow">View Model to show</param>
        protected override void ShowView(TestCaseDialogModel viewModelToShow) {
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
                // Null comes from a multi-user error in QueryViewModelToProceed; the cursor is
                // still reset.
                if (viewModelToShow != null) {
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToShow); // may be docked to right, left, bottom instead of floating
                }
            } finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
