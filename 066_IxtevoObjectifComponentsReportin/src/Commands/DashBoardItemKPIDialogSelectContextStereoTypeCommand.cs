/*
 * Lets a KPI item dialog choose its context stereotype through a stereotype browser. QueryDialog
 * calls BrowserService's QueryStereotypeBrowserAndPreloadFirstInput with a filter for all global
 * stereotypes, preloads the KPI dialog's current stereotype, and expands the browser to it.
 * ProcessSelection copies the chosen element's id, name and cached hierarchy back into the KPI
 * dialog, or nulls all three if none was chosen. ProcessSelection and OnDisposeDialog each remove
 * the browser dialog from ViewModelFactory.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DashBoardItemKPIDialogSelectContextStereoTypeCommand : SelectFromDialogAndProcessCmd<DashBoardItemKPIDialogModel, SelectStereoTypeDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

        public override IEnumerable<ViewModel> ProcessSelection(DashBoardItemKPIDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // Removal from the factory happens before SelectedElement is read; the read uses the
            // dialog object this method still holds.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            ViewModel element = dialogModel.SelectedElement;
            // A null selection resets the id, hierarchy and name of the KPI dialog's context.
            if (element == null)
            {
                contextViewModel.ContextStereoTypeId = null;
                contextViewModel.ContextStereoTypeHierarchy = null;
                contextViewModel.ContextStereoTypeName = null;
            }
            else
            {
                contextViewModel.ContextStereoTypeId = element.EntityId;
                contextViewModel.ContextStereoTypeName = element.TryGetName();

                // The cache lookup uses element.EntityId.Id, and the as-cast turns a missing
                // entry, or an entry of another type, into null.
                CachedStereoTypeViewModel cachedStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByIdFromCache(element.EntityId.Id) as CachedStereoTypeViewModel;
                // If the lookup misses, the previous hierarchy stays in place even though the id
                // and name now belong to the new element.
                if (cachedStereoType != null)
                {
                    contextViewModel.ContextStereoTypeHierarchy = cachedStereoType.StereoTypeHierarchy;
                }
            }
            // Nothing is returned for refresh; the only effect is on the KPI dialog's own fields.
            return null; 
        }

        public override SelectStereoTypeDialogModel QueryDialog(DashBoardItemKPIDialogModel contextViewModel)
        {
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // The info model carries the current ContextStereoTypeId as its preloaded entity and
            // is initialised with InitNew before use.
            QueryBrowserInfoModel Info = new QueryBrowserInfoModel() { PreLoadedEntityId = contextViewModel.ContextStereoTypeId };
            Info.InitNew();
            Filter filter = StereoTypeFilterHelper.GetFilterForAllGlobalStereoTypes();
            // A direct cast is used, so any result that is not a SelectStereoTypeDialogModel
            // raises InvalidCastException.
            SelectStereoTypeDialogModel dialogModel = (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, Info, new Filter[] { filter }, viewModelsToRefresh);
            if (contextViewModel.ContextStereoTypeId != null)
            {
                // The browser is expanded only when a stereotype is already set; with none set, it
                // opens collapsed.
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextStereoTypeId);
            }
            return dialogModel; 
        }
        public void OnCancelDialog(ViewModel contextViewModel, ViewModel dialogModel)
        {
        }

        public void OnDisposeDialog(ViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }
    }
}
