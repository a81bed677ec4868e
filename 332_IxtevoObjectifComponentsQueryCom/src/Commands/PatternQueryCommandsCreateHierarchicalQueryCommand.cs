/*
 * Creates a hierarchical query from a pattern view. The command applies to PatternViewModel
 * contexts and needs no access right. Execute calls the hierarchical query service's QueryNew
 * operation with only the context view model, unlike the edit command, which also passes an entity
 * id. The returned dialog model is linked to the pattern view and shown. Only the pattern view
 * model is listed for refresh.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandContext(typeof(PatternViewModel))]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class PatternQueryCommandsCreateHierarchicalQueryCommand : ExecuteWithDialogCmd<ViewModel, HierarchicalQueryDialogModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryNew";
            }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, HierarchicalQueryDialogModel inputViewModel)
        {
            return new List<ViewModel>{ contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, HierarchicalQueryDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // No entity id is passed, so the service works from the pattern view model alone.
            var queryViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel) as HierarchicalQueryDialogModel;
            if (queryViewModel == null)
            {
                throw new System.Exception("Get HierarchicalQueryDialogModel failed.");
            }
            // The new query's dialog is attached to the pattern view it was started from before it
            // is shown.
            queryViewModel.SetParentViewModel(contextViewModel);

            ViewModelService.ViewService.ShowDialog(queryViewModel, contextView);
        }
    }
}
