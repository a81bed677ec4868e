/*
 * Lets a chart item dialog pick its context stereotype from a browser dialog. QueryDialog runs the
 * BrowserService operation QueryStereotypeBrowserAndPreloadFirstInput, filtered to all global
 * stereotypes and preloaded with the current choice. It then expands the browser to that choice.
 * ProcessSelection writes the chosen element's id, name and hierarchy into the chart dialog, or
 * clears all three when nothing was chosen. The browser dialog is removed from ViewModelFactory
 * both in ProcessSelection and in OnDisposeDialog.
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
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DashBoardItemChartDialogSelectContextStereoTypeCommand : SelectFromDialogAndProcessCmd<DashBoardItemChartDialogModel, SelectStereoTypeDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

        public override IEnumerable<ViewModel> ProcessSelection(DashBoardItemChartDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // The dialog instance is removed from the factory first; its SelectedElement is still
            // read afterwards from the object held here.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            ViewModel element = dialogModel.SelectedElement;
            // When nothing is selected, the context is cleared: id, hierarchy and name are all set
            // to null.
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

                // The hierarchy is looked up in the workspace menu's stereotype cache by the
                // entity id's Id; the as-cast yields null for an entry that is missing or of
                // another type.
                CachedStereoTypeViewModel cachedStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByIdFromCache(element.EntityId.Id) as CachedStereoTypeViewModel;
                // On such a miss the hierarchy keeps its earlier value, while the id and name have
                // already been updated.
                if (cachedStereoType != null)
                {
                    contextViewModel.ContextStereoTypeHierarchy = cachedStereoType.StereoTypeHierarchy;
                }
            }
            // Returns null, so no view models are handed back; the selection is kept only in the
            // chart dialog's fields.
            return null; 
        }

        public override SelectStereoTypeDialogModel QueryDialog(DashBoardItemChartDialogModel contextViewModel)
        {
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // The current ContextStereoTypeId is preloaded, and InitNew is called on the info
            // model before the model is passed to the operation.
            QueryBrowserInfoModel Info = new QueryBrowserInfoModel() { PreLoadedEntityId = contextViewModel.ContextStereoTypeId };
            Info.InitNew();
            Filter filter = StereoTypeFilterHelper.GetFilterForAllGlobalStereoTypes();
            // The operation's result is cast directly, so a result of any other type throws
            // InvalidCastException here.
            SelectStereoTypeDialogModel dialogModel = (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, Info, new Filter[] { filter }, viewModelsToRefresh);
            if (contextViewModel.ContextStereoTypeId != null)
            {
                // Expanding is skipped while no stereotype is set, so the first pick opens the
                // browser unexpanded.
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
