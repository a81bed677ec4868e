/*
 * Adds output activity ports to an activity through a selection dialog. QueryDialog asks the
 * CoreServices BrowserService operation QueryBrowserForSelectElements for a
 * SelectElementsDialogModel. It passes the context model, an owner id, the input view models, the
 * filters from ActivityDialogService and the models to refresh. SetupDialog then pre-expands the
 * browser at a preloaded entity, and ProcessSelection hands the selection to
 * ActivityDialogService.AddActivityPorts. Apart from the command position and the false flag
 * passed to both ActivityDialogService calls, the code matches the input-port command, which
 * passes true.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for the 'activity' dialog for the operation 'AddOutputActivityPort'.
    ///<para>Behavior:</para>
    /// <para>Queries a selection dialog of available elements of type 'Activity'/'Output' for the operation 'AddOutputActivityPort'.</para>
    /// <para>Shows the selection dialog and updates the values of the selected items in a message that can be processed by the other modules on client and server side.</para>
    /// </summary>
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
    [IsSessionContextIndependent]
    public class ActivityDialogAddOutputActivityPortCommand : SelectFromDialogAndProcessCmd<ActivityDialogModel, SelectElementsDialogModel>
    {
        #region Overrides

        /// <inheritdoc/>
        protected override ViewModel GetInputViewModel(ActivityDialogModel contextViewModel)
        {
            // The false flag given here is passed again to AddActivityPorts in ProcessSelection,
            // so the query input and the final processing use the same flag value.
            return ActivityDialogService.GetInputViewModelOfSelectionDialogForAddingOfActivityPorts(contextViewModel, false);
        }

        protected override IEnumerable<Filter> GetFilters(ActivityDialogModel contextViewModel)
        {
            // The filter list comes from the same ActivityDialogService method, with the same
            // argument, that the input-port command uses.
            return ActivityDialogService.GetSelectionDialogFiltersForAddingOfActivityPorts(contextViewModel);
        }

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";

        /// <inheritdoc/>
        public override SelectElementsDialogModel QueryDialog(ActivityDialogModel contextViewModel)
        {
            var additionalInputViewModels = GetInputViewModels(contextViewModel);
            var filters = GetFilters(contextViewModel);
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            // The ?? operator picks EntityId when it is set and otherwise falls back to
            // OwnerEntityId, which may itself be null.
            var ownerEntityId = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;
            // The generic operation result is cast to SelectElementsDialogModel before the try
            // block, so a failed cast throws without any dispose call.
            var dialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, ownerEntityId, additionalInputViewModels, filters, viewModelsToRefresh);
            try
            {
                // If setup throws, the dialog is released through OnDisposeDialog and the
                // exception is rethrown unchanged, so callers never get back a dialog whose setup
                // failed.
                SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch
            {
                OnDisposeDialog(dialogModel);
                throw;
            }
        }

        /// <inheritdoc/>
        protected override void SetupDialog(ActivityDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // The browser is expanded only when the query returned a preloaded entity; otherwise
            // the dialog is returned exactly as queried.
            if (dialogModel.PreloadedEntityId != null)
            {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        protected string QueryAcceptedStatesModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";

        protected string QueryAcceptedStatesOperationId => "QueryDefaultAcceptedStates";

        /// <inheritdoc/>
        public override IEnumerable<ViewModel> ProcessSelection(ActivityDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // All port creation happens inside AddActivityPorts, and no view models are handed
            // back from this step.
            ActivityDialogService.AddActivityPorts(contextViewModel, dialogModel, false);
            return null;
        }
        #endregion
    }
}
