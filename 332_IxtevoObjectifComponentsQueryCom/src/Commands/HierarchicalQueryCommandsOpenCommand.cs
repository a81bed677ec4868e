/*
 * Acts as the default command for a hierarchical query, needing only read access. It opens the
 * query's grid view in the document content host. QueryViewModelToProceed reuses and refreshes an
 * existing grid view model for the same entity when one exists, and otherwise defers to the base.
 * ShowView opens whatever non-null model it receives. Execute wraps the whole base run in a busy
 * cursor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType(typeof(HierarchicalQuery))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [DefaultCommand]
    public class HierarchicalQueryCommandsOpenCommand : GenericProceedToNextViewCmd<HierarchicalQueryGridViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                // The reset sits in finally so an exception while opening never leaves the busy
                // cursor stuck.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void ShowView(HierarchicalQueryGridViewModel viewModelToShow)
        {
            // A null model is ignored, so no empty pane is opened.
            if (viewModelToShow == null)
            {
                return;
            }

            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override HierarchicalQueryGridViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            HierarchicalQueryGridViewModel queryGridViewModel;
            // The key is the grid view data type plus the target entity id, with no parent. This
            // finds one grid per query no matter which view the command is started from.
            if (ViewModelFactory.TryGetViewModel(parentViewModel: null,
                viewDataId: new ViewDataId(typeof(HierarchicalQueryGridViewData), DevianceContextEntityId),
                instance: out queryGridViewModel))
            {
                // A reused instance is refreshed together with all its loaded children so it
                // reflects current data, not the state from when it was first opened.
                ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] {queryGridViewModel}, true);
                return queryGridViewModel;
            }

            return base.QueryViewModelToProceed(contextViewModel);
        }
    }
}
