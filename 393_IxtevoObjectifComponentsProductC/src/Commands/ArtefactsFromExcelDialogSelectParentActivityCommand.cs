/*
 * Lets the user pick a parent activity for the Excel artefact dialog by supplying what
 * SelectFromDialogAndProcessCmd needs: the BrowserService operation to query, an input model,
 * filters and dialog setup. GetInputViewModel and GetFilters shape the browser query, SetupDialog
 * prepares the SelectElementOrActivityDialogModel, and ProcessSelection writes the chosen
 * element's id and name back into the ArtefactsFromExcelDialogModel.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ArtefactsFromExcelDialogSelectParentActivityCommand : SelectFromDialogAndProcessCmd<ArtefactsFromExcelDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <summary>
        /// Full type names that SetupDialog registers as valid dialog choices, one call per entry;
        /// adding a name here widens what can be picked as the parent activity.
        /// </summary>
        private List<string> ValidViewModelTypes = new List<string>()
        {
            "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel"
        };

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
                return "QueryBrowserForSelectElementOrActivity";
            }
        }

        protected override ViewModel GetInputViewModel(ArtefactsFromExcelDialogModel contextViewModel)
        {
            // The activity already stored on the context is preloaded together with its children,
            // so reopening the dialog starts from the previous choice.
            var inputModel = new QueryBrowserInfoModel()
            {
                PreLoadedEntityId = contextViewModel.SelectedActivityId,
                LoadPreloadedEntityChildren = true
            };

            inputModel.InitNew(null);
            return inputModel;
        }

        protected override IEnumerable<Filter> GetFilters(ArtefactsFromExcelDialogModel contextViewModel)
        {
            Filter filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter.CollectionName = "*";

            // Only one sub-condition is added, so an IElement passes when some element in its
            // hierarchy carries the Activity stereotype; the collection name is the wildcard.
            CombinedCondition conditions = new CombinedCondition();
            conditions.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Activity"
            });
            filter.Condition = conditions;

            return new Filter[] { filter };
        }

        protected override void SetupDialog(ArtefactsFromExcelDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            dialogModel.RequiredAccessKind = AccessKind.Read;
            // The browser is expanded below the preloaded entity only when one is set and it has
            // write access, even though the dialog itself asks for read access only.
            if (dialogModel.PreloadedEntityId != null && dialogModel.PreloadedEntityId.HasWriteAccessKind())
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            foreach (var viewModelType in ValidViewModelTypes)
            {
                dialogModel.AddValidViewModelTypeByFullName(viewModelType);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ArtefactsFromExcelDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // With nothing selected, both stored values are reset: the id to null and the name to
            // an empty string rather than null.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.SelectedActivityId = null;
                contextViewModel.SelectedActivityName = "";
                return null;
            }

            // The name is read by reflection from a string property called Name on the selected
            // element's runtime type, since the selection is typed only as a general element.
            var nameProperty = dialogModel.SelectedElement.GetType().GetProperty("Name", typeof(string));
            contextViewModel.SelectedActivityId = dialogModel.SelectedElement.EntityId;
            contextViewModel.SelectedActivityName = (string)nameProperty.GetValue(dialogModel.SelectedElement, null);
            // Both branches return null; the result is written to the context model, not returned.
            return null;
        }
    }
}
