/*
 * Same flow as the source stereotype command, but the chosen stereotype is written to the target
 * fields of the CustomizedViewTypeDialogModel. Choices come from the same BrowserService operation
 * under the same filter, and ProcessSelection stores the selected stereotype's id and name. Only
 * read access is required, and the command sits at position 3500, one step after the source
 * picker.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(3500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CustomizedViewTypeDialogSelectTargetStereoTypeCommand : SelectFromDialogAndProcessCmd<CustomizedViewTypeDialogModel, SelectStereoTypeDialogModel>
    {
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
                return "QueryStereotypeBrowserAndPreloadFirstInput";
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(CustomizedViewTypeDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                // The selected element is read as a SystemStereoTypeSimpleViewModel, and its
                // EntityId and Name become the target id and target name.
                var vm = dialogModel.SelectedElement as SystemStereoTypeSimpleViewModel;
                contextViewModel.TargetContextElementStereoTypeId = vm.EntityId;
                contextViewModel.TargetContextElementStereoTypeName = vm.Name;
            }
            else
            {
                contextViewModel.TargetContextElementStereoTypeId = null;
                contextViewModel.TargetContextElementStereoTypeName = "";
            }

            return null;
        }

        public override void Execute(CustomizedViewTypeDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override IEnumerable<Filter> GetFilters(CustomizedViewTypeDialogModel contextViewModel)
        {
            var filters = new List<Filter>();
            // The filter parameter follows IsSelectedItemActivity: true passes "Activity" to
            // StereoTypeIsOrIsChildByName and false passes "Package", across all IStereoType
            // collections.
            filters.Add(new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType",
                CollectionName = "*",
                Condition = new PredicateCondition() { PredicateType = "StereoTypeIsOrIsChildByName", Param = contextViewModel.IsSelectedItemActivity ? "Activity" : "Package" }

            });
            return filters;
        }
    }
}
