/*
 * Opens each diagram row marked as selected in a SelectDiagramsDialogModel in the document host.
 * Execute gets view models for the selected rows through QueryDiagrams, which builds one request
 * per row lazily, and then records the last one on the dialog model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SelectDiagramsDialogOpenDiagramsCommand : ViewModelCommand<SelectDiagramsDialogModel>
    {
        public override void Execute(SelectDiagramsDialogModel contextViewModel, object contextView)
        {
            IEnumerable<ViewModel> viewModels = QueryDiagrams(contextViewModel);
            string errorMessage;
            ViewModel workspaceViewModel;

            foreach (ViewModel diagram in viewModels)
            {
                // A diagram outside the current session context first needs its context workspace
                // opened. If that fails, any non-empty error message is reported and the method
                // returns, so later diagrams stay unopened and LastOpenedDiagram is left
                // unchanged.
                if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(diagram.EntityId) && !WorkspaceService.TryOpenContextWorkspace(diagram.EntityId.ContextKind, diagram.EntityId.ContextId, out workspaceViewModel, out errorMessage))
                {
                    if (!string.IsNullOrWhiteSpace(errorMessage))
                    {
                        ErrorProvider.Instance.AddError(new Exception(errorMessage));
                    }
                    return;
                }
                WpfViewService.PaneService.OpenInDocumentContentHost(diagram);
            }
            // This is set only when the loop runs to the end, and it is null when the query
            // returned no view models.
            contextViewModel.LastOpenedDiagram = viewModels.LastOrDefault();
        }

        public IEnumerable<ViewModel> QueryDiagrams(SelectDiagramsDialogModel dialogModel)
        {
            return ViewModelService.QueryViewModels(CreateDiagramQueryRequestViewModel(dialogModel));
        }

        /// <summary>
        /// Each selected row's view-data type id is mapped to a view model type, which is paired
        /// with the row's entity id in the request.
        /// </summary>
        private static IEnumerable<ViewModelRequest> CreateDiagramQueryRequestViewModel(SelectDiagramsDialogModel contextViewModel)
        {
            foreach (ResultDiagramViewModel resultDiagramViewModel in contextViewModel.Diagrams.Where(r => r.IsSelected))
            {
                Type viewModelType = ViewModelFactory.GetViewModelTypeByViewDataId(resultDiagramViewModel.ViewDataTypeId);
                yield return new ViewModelRequest(viewModelType, resultDiagramViewModel.EntityId);
            }
        }
    }
}
