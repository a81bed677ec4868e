/*
 * Navigates from a port dialog to the definition of its type. CanExecute enables the command only
 * when the port has a TypeId and falls back to the base check only for a null context. Both
 * Execute overloads repeat that guard. With a TypeId, they pass it to GotoDefinitionService along
 * with the browser service's QueryBrowserForGotoDefinition operation and a refresh list containing
 * only the dialog model. Without one, they post the localized Port_Goto_Ref_Block warning, and the
 * view model overload then returns null.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#pragma warning disable
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(Kind=Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class PortDialogGotoTypeCommand : ExecuteCmd<PortDialogModel> 
    {
        protected override string ModelServiceId {
            get {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }
        
        protected override string OperationId {
            get {
                return "QueryBrowserForGotoDefinition";
            }
        }
        
        protected override List<ViewModel> GetViewModelsToRefresh(PortDialogModel contextViewModel) {

            return new List<ViewModel>{ contextViewModel };
        }
        
        /// <summary>
        /// For a non-null model, the base check is skipped and TypeId alone decides. For example, a
        /// port whose TypeId is null is disabled even if the base would allow it.
        /// </summary>
        public override bool CanExecute(PortDialogModel contextViewModel) {

            if (contextViewModel != null) {
                return contextViewModel.TypeId != null;
            }
            return base.CanExecute(contextViewModel);
        }
        
        protected override bool GetExecuteAsync(PortDialogModel contextViewModel) {

            return base.GetExecuteAsync(contextViewModel);
        }
        
        public override void Execute(PortDialogModel contextViewModel, object contextView) {

            // The guard is repeated here, so a call made without CanExecute posts the warning
            // instead of navigating with a null id.
            if ((contextViewModel != null) && (contextViewModel.TypeId != null)) {
                GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TypeId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
            }
            else {
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationManager.Instance.Localize("Port_Goto_Ref_Block") as string);
            }
        }
        
        public override Ixtevo.RiaFramework.RiaViewModel.ViewModel Execute(PortDialogModel contextViewModel, bool executeAsync) {

            if ((contextViewModel != null) && (contextViewModel.TypeId != null)) {
                return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TypeId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
            }
            OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationManager.Instance.Localize("Port_Goto_Ref_Block") as string);
            return null;
        }
    }
}
