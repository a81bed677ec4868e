/*
 * Navigates from a port, or a port revision, to the type it references, using the browser
 * service's "QueryBrowserForGotoDefinition" operation through GotoDefinitionService. Both Execute
 * overloads resolve the port in the same way. They take the context view model when it is a
 * PortViewModel; otherwise they query one by DevianceContextEntityId. When no port or no TypeId is
 * found, a localized info message is written instead. The void overload performs the navigation,
 * while the other returns the context browser view model, or null.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command for showing the element in a browser.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PortCommandsGotoRefBlockCommand : GenericExecuteCmd
    {
        /// <summary>
        /// This id and OperationId are not used by a base call here; they are passed straight to
        /// GotoDefinitionService in both Execute overloads.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the context view model is refreshed after navigation, not the target it leads
            // to.
            return new List<ViewModel>() { contextViewModel };
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel is PortViewModel portViewModel)
            {
                // For a PortViewModel the command is enabled exactly when a type is referenced;
                // any other view model falls back to the base rules.
                return portViewModel.TypeId != null;
            }
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A context that is not a PortViewModel, such as a revision, is resolved by querying a
            // PortViewModel for DevianceContextEntityId.
            var portViewModel = contextViewModel as PortViewModel ?? ViewModelService.QueryViewModel<PortViewModel>(DevianceContextEntityId);

            if (portViewModel != null && portViewModel.TypeId != null)
            {
                // Whether navigation runs asynchronously comes from GetExecuteAsync, which here
                // keeps the base decision.
                GotoDefinitionService.GotoDefinition(portViewModel, portViewModel.TypeId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
            }
            else
            {
                // With no port or no type there is nothing to navigate to, so the user only gets a
                // localized info message.
                OutputProvider.Instance.AddMessage(MessageType.Info,
                                                   LocalizationManager.Instance.Localize("Port_Goto_Ref_Block",
                                                                                         true, false, false) as
                                                     string);
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            PortViewModel portViewModel = contextViewModel as PortViewModel ?? ViewModelService.QueryViewModel<PortViewModel>(DevianceContextEntityId);

            if (portViewModel != null && portViewModel.TypeId != null)
            {
                // Unlike the void overload, the caller's executeAsync flag is used directly and
                // the browser view model is returned instead of being navigated to here.
                return GotoDefinitionService.QueryContextBrowser(portViewModel, portViewModel.TypeId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
            }

            OutputProvider.Instance.AddMessage(MessageType.Info,
                                               LocalizationManager.Instance.Localize("Port_Goto_Ref_Block",
                                                                                     true, false, false) as
                                                 string);
            // Null tells the caller that no port or type was found; the info message above has
            // already been written.
            return null;
        }
    }
}
