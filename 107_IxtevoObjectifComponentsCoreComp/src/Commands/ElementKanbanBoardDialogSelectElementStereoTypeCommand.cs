/*
 * Lets the user pick the element stereotype a kanban board is built on, then rebuilds the dialog
 * data that depends on it. QueryDialog opens a stereotype browser for the board's owner, preloaded
 * with and expanded to the current stereotype, with the forbidden base stereotypes blacklisted.
 * ProcessSelection stores the choice as a "systemType|name" id and replaces the stereotype
 * properties with those queried for the new stereotype. It also prunes each state group's state
 * names to the states known to the active project and resets the tile property names.
 * GetElementStereoTypeFromElementKanbanBoard turns such an id back into a stereotype view model.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPositionAttribute(1400)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ElementKanbanBoardDialogSelectElementStereoTypeCommand : SelectFromDialogAndProcessCmd<ElementKanbanBoardDialogModel, SelectStereoTypeDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryStereotypeBrowserAndPreloadFirstInput";

        public override IEnumerable<ViewModel> ProcessSelection(ElementKanbanBoardDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // The picker model is evicted first, so this happens even when the selection turns out
            // to be unchanged.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);

            var oldStereoTypeId = contextViewModel.ElementStereoTypeId;
            var selectedElement = dialogModel.SelectedElement;
            var stereoTypeProperties = new List<ElementKanbanBoardDialogStereoTypePropertyViewModel>(contextViewModel.StereoTypeProperties);
            // The id stays empty when nothing is selected, so with an old id of null the
            // comparison below still differs and the clearing path runs.
            var stereoTypeId = string.Empty;
            var systemStereoType = string.Empty;
            if (selectedElement != null)
            {
                systemStereoType = ApplicationService.WorkspaceMenu.GetStereoTypeObjectifTypeFromCache(selectedElement.EntityId.Id);
                stereoTypeId = string.Join("|", systemStereoType, selectedElement.TryGetName());
            }

            // With the same system type and name as before, properties, state names and tile
            // settings are all left as they are.
            if (stereoTypeId == oldStereoTypeId)
            {
                return null;
            }

            // The removal loop walks the copy made earlier, not StereoTypeProperties itself, which
            // is changed by each removal.
            foreach (var stereoTypeProperty in stereoTypeProperties)
            {
                contextViewModel.RemoveItemFromStereoTypeProperties(stereoTypeProperty);
            }

            if (selectedElement == null)
            {
                contextViewModel.ElementStereoTypeId = null;
                contextViewModel.ElementStereoTypeName = null;
                foreach (ElementKanbanBoardDialogStateGroupViewModel stateGroup in contextViewModel.StateGroups)
                {
                    stateGroup.StateNames = null;
                }
            }
            else
            {
                contextViewModel.ElementStereoTypeName = selectedElement.TryGetName();
                contextViewModel.ElementStereoTypeId = string.Join("|", systemStereoType, contextViewModel.ElementStereoTypeName);
                StereoTypeViewModel stereoTypeViewModel = ViewModelService.QueryViewModel<StereoTypeViewModel>(selectedElement.EntityId);

                var stereoTypePropertiesfromProxy = StereoTypeFilterHelper.GetFilterForProjectContextGlobalStereoTypes();
                
                // The service answers with a dialog model whose StereoTypeProperties are copied
                // and added to this dialog in place of the removed ones.
                stereoTypeProperties = new List<ElementKanbanBoardDialogStereoTypePropertyViewModel>(((ViewModelService.ExecuteOperation(
                        "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementKanbanBoardService",
                        "QueryPropertiesForElementStereoType",
                        stereoTypeViewModel, contextViewModel,
                        new[] { stereoTypePropertiesfromProxy }, 
                        Enumerable.Empty<ViewModel>()) as ElementKanbanBoardDialogModel).StereoTypeProperties));
                contextViewModel.CreateStereoTypeProperties(stereoTypeProperties);
                
                var states = GetStatesfromProject(contextViewModel);
                if (states?.States != null && states.States.Any())
                {
                    foreach (ElementKanbanBoardDialogStateGroupViewModel stateGroup in contextViewModel.StateGroups)
                    {
                        if (stateGroup.StateNames != null)
                        {
                            // Names are removed from a copy while the original list is iterated.
                            // For example, ["Open", "Done"] with project states Open and InWork
                            // becomes ["Open"].
                            List<string> stateNames = new List<string>(stateGroup.StateNames);

                            foreach (string stateName in stateGroup.StateNames)
                            {
                                if (states.States.All(s => s.Name != stateName))
                                {
                                    stateNames.Remove(stateName);
                                }
                            }

                            stateGroup.StateNames = stateNames;
                        }
                    }
                }
                else
                {
                    // With no active project, or a project with no states, every group loses its
                    // state names.
                    foreach (ElementKanbanBoardDialogStateGroupViewModel stateGroup in contextViewModel.StateGroups)
                    {
                        stateGroup.StateNames = null;
                    }
                }
            }

            // This runs on every changed selection, including a cleared one, so no tile setting
            // carries over from the previous stereotype.
            contextViewModel.TileShortInfoPropertyName = string.Empty;
            contextViewModel.TileToolTipPropertyName = string.Empty;
            contextViewModel.TileUsersPropertyName = string.Empty;

            return null;
        }

        public override SelectStereoTypeDialogModel QueryDialog(ElementKanbanBoardDialogModel contextViewModel)
        {
            ViewModel stereoTypeViewModel = new ViewModel();
            var browserInfoModel = new QueryBrowserInfoModel();
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            if (!string.IsNullOrEmpty(contextViewModel.ElementStereoTypeId))
            {
                // The id has the form "systemType|name", and index 1 is the name used for the
                // cache lookup, so an id without '|' throws here.
                string[] stereotypeIdentifier = contextViewModel.ElementStereoTypeId.Split('|');
                string stereoTypeName = stereotypeIdentifier[1];
                stereoTypeViewModel = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(stereoTypeName);
                browserInfoModel = new QueryBrowserInfoModel { PreLoadedEntityId = stereoTypeViewModel.EntityId };
            }
            // InitNew runs on the preloaded model when a stereotype is set, and on an empty one
            // otherwise.
            browserInfoModel.InitNew();
            // A saved board passes its own EntityId; an unsaved one falls back to OwnerEntityId.
            var ownerId = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;
            
            var dialogModel =
                (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, ownerId,
                    browserInfoModel, new Filter[0], viewModelsToRefresh);
            
            dialogModel.AddBlacklistStereoTypes(StereoTypeFilters.ForbiddenBaseStereoTypes);

            if (!string.IsNullOrEmpty(contextViewModel.ElementStereoTypeId))
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, stereoTypeViewModel.EntityId);
            }
            return dialogModel;
        }

        public static ViewModel GetElementStereoTypeFromElementKanbanBoard(ElementKanbanBoardDialogModel elementKanbanBoard)
        {
            // This requires a non-null ElementStereoTypeId containing '|': index 0 is the base
            // system stereotype and index 1 is the display name.
            string[] stereoTypeId = elementKanbanBoard.ElementStereoTypeId.Split('|');
            string baseStereoTypeName = stereoTypeId[0];
            string displayName = stereoTypeId[1];

            SystemStereoTypeSimpleViewModel baseStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByObjectifTypeFromCache(baseStereoTypeName) as SystemStereoTypeSimpleViewModel;
            ViewModel elementStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(displayName) as SystemStereoTypeSimpleViewModel;
            // First throws when the base stereotype has no sub-stereotype with the named
            // stereotype's Id.
            return baseStereoType.SubStereoTypes.First(s => s.Id == elementStereoType.Id);
        }

        public void OnCancelDialog(ViewModel contextViewModel, ViewModel dialogModel)
        {
        }

        public void OnDisposeDialog(ViewModel dialogModel)
        {
            // Evicts the picker model from ViewModelFactory, as ProcessSelection does after a
            // selection.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        /// <summary>
        /// Returns null without an active project. The result is read with 'as', so an answer of
        /// another type also yields null, which the caller treats like having no states.
        /// </summary>
        private static SelectElementStatesFromProjectDialogModel GetStatesfromProject(ElementKanbanBoardDialogModel contextElementKanbanBoardDialog)
        {
            if (WorkspaceService.GetActiveProject() == null)
            {
                return null;
            }
            return ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementKanbanBoardService",
                "QueryStatesForStereoType",
                contextElementKanbanBoardDialog,
                contextElementKanbanBoardDialog ,
                Enumerable.Empty<ViewModel>()) as SelectElementStatesFromProjectDialogModel;
        }
    }
}
