/*
 * Opens a test case for editing. Init first runs LockService's Lock operation on
 * DevianceContextEntityId and then queries an editable TestCaseDialogModel for it. A
 * MultiUserException in either step is reported through ErrorProvider and gives null.
 * ShowViewToProceed shows a wait cursor, opens the model in a floating pane when it is not null,
 * and always resets the cursor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(800), GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseCommandsEditCommand : GenericExecuteAndProceedCmd<TestCaseDialogModel>
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Whether the command is redirected depends on DevianceContextEntityId and the
            // modifier keys, and the choice is delegated to the context view model.
            return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override string RedirectionDescriptionLocalizationKey => "RedirectionDescription_UpdateElementWithDefaultDialog";
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
        protected override string OperationId => "Lock";

        public override TestCaseDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                // Queries the model by entity id, so it reflects the entity's current stored
                // state.
                var model = ViewModelService.QueryViewModel<TestCaseDialogModel>(
                DevianceContextEntityId);
                // The dialog is made editable before it is returned.
                model.IsReadOnly = false;
                return model;
            }
            catch (MultiUserException e)
            {
                ErrorProvider.Instance.AddError(new MultiUserError(e));
                return null;
            }
        }

        public TestCaseDialogModel Init(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // The lock is taken before the query, so the dialog is only built once the lock
                // call has succeeded.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId);
                return QueryViewModelToProceed(contextViewModel);
            }
            catch (MultiUserException e)
            {
                ErrorProvider.Instance.AddError(new MultiUserError(e));
                return null;
            }
        }

        protected override void ShowViewToProceed(TestCaseDialogModel viewModelToProceed)
        {
            try
            {
                // The cursor is overridden strongly for the ViewModel type, and the finally block
                // restores it even if opening the pane throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

                // A null model, as returned after a multi-user error, opens no pane.
                if (viewModelToProceed != null)
                {
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToProceed);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
