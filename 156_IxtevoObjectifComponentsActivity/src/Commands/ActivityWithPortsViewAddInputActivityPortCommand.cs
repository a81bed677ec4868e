/*
 * Lets the user pick elements in a selection dialog and adds them as input ports to the activity
 * shown in an activity-with-ports view. QueryDialog builds a SelectElementsDialogModel through the
 * browser service's select-elements operation, passing the input view models, the filters and the
 * view models to refresh. SetupDialog then expands the browser to a preloaded element. The input
 * view model and the filters come from ActivityWithPortsViewModelService. ProcessSelection hands
 * the dialog model back to the same service, which adds the ports.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    #region ActivityWithPortsViewAddInputActivityPortCommand

    /// <summary>
    /// Command to add activity ports of input type to an activity.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [RiaFramework.RiaViewModel.Commands.IsSessionContextIndependent]
    public class ActivityWithPortsViewAddInputActivityPortCommand : SelectFromDialogAndProcessCmd<ActivityWithPortsViewModel, SelectElementsDialogModel>
    {
        #region Properties

        /// <summary>
        /// Together with OperationId, this names the service operation that QueryDialog calls to
        /// build the dialog.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryBrowserForSelectElements";
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The ports are added by the service call rather than returned, so the method returns
        /// null. The true argument matches the one passed in GetInputViewModel.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ViewModel> ProcessSelection(ActivityWithPortsViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            ActivityWithPortsViewModelService.AddActivityPorts(contextViewModel, dialogModel, true);

            return null;
        }

        /// <summary>
        /// Only delegates to the base class, so the dialog flow is the inherited one.
        /// </summary>
        public override void Execute(ActivityWithPortsViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion

        #region Protected methods

        protected override void SetupDialog(ActivityWithPortsViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Without a preloaded entity the dialog stays as the service built it.
            if (dialogModel.PreloadedEntityId == null)
            {
                return;
            }

            // Expands the browser at the preloaded entity, including its children, so that entity
            // is visible when the dialog opens.
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
        }

        public override SelectElementsDialogModel QueryDialog(ActivityWithPortsViewModel contextViewModel)
        {
            // The input view models and the view models to refresh come from base-class hooks. The
            // filters come from the GetFilters override below.
            IEnumerable<ViewModel> InputViewModels = GetInputViewModels(contextViewModel);
            IEnumerable<Filter> filters = GetFilters(contextViewModel);
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            // Falls back to OwnerEntityId when the view model has no EntityId of its own.
            var ownerEntityId = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;
            // The call runs synchronously so the dialog exists before setup. The direct cast
            // throws InvalidCastException if the service returns another type.
            SelectElementsDialogModel dialogModel = (SelectElementsDialogModel)
                                        ViewModelService.ExecuteOperation(
                                            ModelServiceId, OperationId,
                                            contextViewModel, ownerEntityId,
                                            InputViewModels, filters, viewModelsToRefresh, executeAsync: false);

            // If setup throws, the dialog is disposed and the exception is rethrown, so the caller
            // never receives a half-configured dialog that it would have to dispose.
            try
            {
                SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch
            {
                OnDisposeDialog(dialogModel);
                throw;
            }
        }

        protected override ViewModel GetInputViewModel(ActivityWithPortsViewModel contextViewModel)
        {
            // The true argument matches the one passed in ProcessSelection.
            return ActivityWithPortsViewModelService.GetInputViewModelOfSelectionDialogForAddingOfActivityPorts(contextViewModel, true);
        }

        protected override IEnumerable<Filter> GetFilters(ActivityWithPortsViewModel contextViewModel)
        {
            // The filters restrict which elements the selection dialog offers.
            return ActivityWithPortsViewModelService.GetSelectionDialogFiltersForAddingOfActivityPorts(contextViewModel);
        }

        #endregion
    }

    #endregion
}
