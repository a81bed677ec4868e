/*
 * Lets the user choose one model element for an activity partition in a browser dialog and stores
 * it as the partition's only partition element. The browser query is preloaded with the currently
 * stored element id, and SetupDialog expands the browser to that element. ProcessSelection then
 * replaces whatever was stored with the chosen element's name and entity id. Read access is enough
 * to run it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityPartitionDialogSelectPartitionElementCommand : SelectFromDialogAndProcessCmd<ActivityPartitionDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Browser service and operation that the base command calls with the input view model
        /// built in GetInputViewModel.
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
                return "QueryElementBrowserAndPreloadFirstInput";
            }
        }

        protected override ViewModel GetInputViewModel(ActivityPartitionDialogModel contextViewModel)
        {
            // PreLoadedEntityId is the existing element's id, or null when the partition has none
            // yet; InitNew runs after it is set.
            var queryBrowserInfoModel = new QueryBrowserInfoModel();
            queryBrowserInfoModel.PreLoadedEntityId = GetExistingParitionElementId(contextViewModel);
            queryBrowserInfoModel.InitNew(null);
            return queryBrowserInfoModel;
        }

        /// <summary>
        /// The browser is expanded only when an element is already stored; with none the dialog
        /// opens as the base prepared it.
        /// </summary>
        protected override void SetupDialog(ActivityPartitionDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            var existingPartitionElementId = GetExistingParitionElementId(contextViewModel);
            if(existingPartitionElementId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, existingPartitionElementId);
            }
        }

        /// <summary>
        /// A null context yields null with no changes. Otherwise the stored elements are cleared
        /// before the selection is looked at, so an empty selection or one without a name or entity
        /// id leaves the partition with no element. A valid choice creates exactly one element,
        /// reached at index 0. No view models are returned in any case.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ActivityPartitionDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            if (contextViewModel == null)
            {
                return null;
            }
            ClearPartitionElements(contextViewModel);

            ViewModel selectedElement = dialogModel.SelectedElement;
            if (selectedElement != null)
            {
                // Name is read by reflection, so this works for any selected view model type that
                // exposes a public Name property.
                string selectedElementName = selectedElement.GetType().GetProperty("Name").GetValue(selectedElement, null) as string;
                if (!string.IsNullOrEmpty(selectedElementName) && selectedElement.EntityId != null)
                {
                    contextViewModel.CreateItemInPartitionElements(true);
                    contextViewModel.PartitionElements[0].SetName(selectedElementName);
                    contextViewModel.PartitionElements[0].ElementId = selectedElement.EntityId;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first stored element's id, or null when the list is empty.
        /// </summary>
        private EntityId GetExistingParitionElementId(ActivityPartitionDialogModel contextViewModel)
        {
            var partitionElement = contextViewModel.PartitionElements.FirstOrDefault();
            return partitionElement == null ? null : partitionElement.ElementId;
        }

        static private void ClearPartitionElements(ActivityPartitionDialogModel contextViewModel)
        {
            // Iterating from the last index down keeps the remaining indexes valid while items are
            // removed; for three elements it removes indexes 2, 1, then 0.
            for (int index = contextViewModel.PartitionElements.Count - 1; index >= 0; index--)
            {
                ActivityPartitionElementViewModel activityPartitionElementViewModel = contextViewModel.PartitionElements[index];
                contextViewModel.RemoveItemFromPartitionElements(activityPartitionElementViewModel);
            }
        }
    }
}
