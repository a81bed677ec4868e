/*
 * Navigates from a flow-property dialog to the definition of its type. Both Execute overloads hand
 * GotoDefinitionService the same inputs: the dialog's TypeId, the browser service id, the
 * "QueryBrowserForGotoDefinition" operation, and a refresh list holding only the dialog. The
 * view-based overload calls GotoDefinition with the async choice from GetExecuteAsync. The other
 * overload calls QueryContextBrowser with the caller's flag and returns the view model it yields.
 * CanExecute follows the model's CanGoToType flag.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FlowPropertyDialogGotoTypeCommand : ExecuteCmd<FlowPropertyDialogModel>
    {
        /// <summary>
        /// Together with OperationId this names the service and the operation that
        /// GotoDefinitionService is told to run.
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
                return "QueryBrowserForGotoDefinition";
            }
        }

        /// <summary>
        /// Only the dialog itself is refreshed after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(FlowPropertyDialogModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(FlowPropertyDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(FlowPropertyDialogModel contextViewModel, object contextView)
        {
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel); 
			var executeAsync = GetExecuteAsync(contextViewModel);
            // Navigation uses TypeId, so the target is the flow property's type, not the property.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TypeId, ModelServiceId, OperationId, viewModelsToRefresh, executeAsync);
        }

        public override ViewModel Execute(FlowPropertyDialogModel contextViewModel, bool executeAsync)
        {
            List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            // Here the caller chooses sync or async, and the browser result is returned rather
            // than navigated to.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TypeId, ModelServiceId, OperationId, viewModelsToRefresh, executeAsync);
        }

        /// <summary>
        /// The command is available only while the dialog model reports CanGoToType.
        /// </summary>
        public override bool CanExecute(FlowPropertyDialogModel contextViewModel)
        {
            return contextViewModel.CanGoToType;
        }
    }
}
