/*
 * Lets the user pick stereotypes in a SelectStereoTypesDialogModel and turns each new pick into a
 * criterion on the ElementGroupDialogModel. GetFilters limits the dialog's query to IStereoType
 * entities, in any collection, that meet the StereotypeIsElementGroupCompatible predicate. The
 * service id and operation id name where that browser query runs. ProcessSelection then edits the
 * criteria of contextViewModel in place and returns no view models.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands {
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    using Ixtevo.RiaFramework.RiaAccessScopes;

    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Select stereotypes for Element Group Criterion Dialog.
    /// </summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ElementGroupDialogSelectStereotypesCommand : SelectFromDialogAndProcessCmd<ElementGroupDialogModel, SelectStereoTypesDialogModel> {
        /// <inheritdoc cref="SelectFromDialogAndProcessCmd{ContextViewModelType,DialogModelType}.ProcessSelection"/>
        public override IEnumerable<ViewModel> ProcessSelection(ElementGroupDialogModel contextViewModel, SelectStereoTypesDialogModel dialogModel) {
            // Selected elements of any other type are dropped, and ToList fixes the selection once
            // before the loop.
            IList<SystemStereoTypeSimpleViewModel> stereoTypes = dialogModel.SelectedElements.OfType<SystemStereoTypeSimpleViewModel>().ToList();

            if (!stereoTypes.Any()) {
                return Enumerable.Empty<ViewModel>();
            }

            foreach (var selectedStereotype in stereoTypes)
            {
                // A stereotype already among the criteria is skipped, with ids compared while
                // ignoring version. For example, selecting A and B when A is already a criterion
                // adds only B.
                if (contextViewModel.ElementGroupCriteria.Any(s => s.StereoTypeId.EqualsIgnoreVersion(selectedStereotype.EntityId)))
                {
                    continue;
                }

                // The new criterion comes from the dialog model itself and is then filled with the
                // picked stereotype's name and id.
                var newElementGroupCriterion = contextViewModel.CreateItemInElementGroupCriteria(true);
                newElementGroupCriterion.StereoTypeName = selectedStereotype.Name;
                newElementGroupCriterion.StereoTypeId = selectedStereotype.EntityId;
            }

            // The result is empty in both branches, so the criteria added to contextViewModel are
            // the command's only effect.
            return Enumerable.Empty<ViewModel>();
        }

        /// <inheritdoc cref="SelectCmd{ViewModelType}.GetFilters"/>
        protected override IEnumerable<Filter> GetFilters(ElementGroupDialogModel contextViewModel) {
            // CollectionName "*" and the predicate together keep only stereotypes that may serve
            // as element group criteria.
            var filter = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType",
                CollectionName = "*",
                Condition = new PredicateCondition {
                    PredicateType = "StereotypeIsElementGroupCompatible",
                },
            };

            return new[] { filter };
        }

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";

        /// <inheritdoc cref="GenericExecuteCmd.OperationId" />
        protected override string OperationId => "QueryBrowserForElementGroupCriterion";
    }
}
