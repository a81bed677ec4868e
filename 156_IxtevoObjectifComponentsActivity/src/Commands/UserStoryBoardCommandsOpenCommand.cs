/*
 * Opens a user story board in a pane. The named user story board service operation builds the pane
 * model from the context view model and DevianceContextEntityId. ShowView then opens the result in
 * the document content host. Read-only is set when the context lacks write access.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Front-End Command that will open the <see cref="UserStoryBoardPaneModel"/>.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UserStoryBoardCommandsOpenCommand : GenericProceedToNextViewCmd<UserStoryBoardPaneModel>
    {
        /// <summary>
        /// The model service involved.
        /// </summary>
        protected string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserStoryBoardService";

        /// <summary>
        /// The operation of the model service, that is invoked when context menu item "Open" is pressed
        /// </summary>
        protected string OperationId => "CreateUserStoryBoardPane";

        /// <inheritdoc />
        public override UserStoryBoardPaneModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // Busy cursor for the service call only; finally resets it whether the call returns or
            // throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                // The context view model is passed both as context and as input. An empty list
                // means no view models are named for refresh.
                var viewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, contextViewModel, Enumerable.Empty<ViewModel>()) as UserStoryBoardPaneModel;
                // The pane inherits the context's access: without write access on the board, the
                // pane is made read-only.
                if (!contextViewModel.HasWriteAccessKind)
                {
                    viewModel.IsReadOnly = true;
                }

                return viewModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <inheritdoc />
        protected override void ShowView(UserStoryBoardPaneModel viewModelToShow)
        {
            // A null result, e.g. when the operation returns another type and the cast yields
            // null, opens nothing.
            if (viewModelToShow != null)
            {
                PaneService.OpenInDocumentContentHost(viewModelToShow, true);
            }
        }
    }
}
