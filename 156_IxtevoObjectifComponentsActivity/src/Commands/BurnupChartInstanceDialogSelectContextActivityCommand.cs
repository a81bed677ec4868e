/*
 * Lets the user pick, in a browser dialog, the activity a burnup chart dialog is based on, and
 * writes that choice back into the dialog model. GetInputViewModel and GetFilters describe the
 * browser query sent to the named browser service operation. SetupDialog limits which view model
 * types can be picked and expands the tree to the current activity. ProcessSelection then checks
 * the pick and stores its entity id and display name through SetContextActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Front-End Command to retrieve the ActivityId for the <see cref="BurnupChartInstanceDialogModel.ContextActivityName"/>
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BurnupChartInstanceDialogSelectContextActivityCommand : SelectFromDialogAndProcessCmd<BurnupChartInstanceDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        /// <inheritdoc />
        public override IEnumerable<ViewModel> ProcessSelection(BurnupChartInstanceDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // A null selection is treated as clearing the choice, not as an error.
            var selectedElement = dialogModel.SelectedElement;
            if (selectedElement != null)
            {
                // Anything that isn't an Activity entity stops the command with a localized error.
                // Packages and patterns can appear in the browser but can't be chosen.
                if (selectedElement.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                {
                    throw new Exception(LocalizationService.Localize("EarnedValueAnalysisDialogSelectContextActivityCommand_SelectedIsNotActivity"));
                }

                // Picking the activity that is already set, compared without version, returns at
                // once and leaves the dialog model untouched.
                if (contextViewModel.ActivityId != null && contextViewModel.ActivityId.EqualsIgnoreVersion(selectedElement.EntityId))
                {
                    return Enumerable.Empty<ViewModel>();
                }

                // The display name comes from GetSelectedElementName, so an element without a
                // string Name still gets a label (its Id).
                contextViewModel.SetContextActivity(selectedElement.EntityId, GetSelectedElementName(selectedElement));
            }
            else
            {
                // Clearing resets both parts together: no activity id and an empty name.
                contextViewModel.SetContextActivity(null, string.Empty);
            }

            // Every path returns an empty sequence; changes reach the caller only through the
            // dialog model it already holds.
            return Enumerable.Empty<ViewModel>();
        }


        /// <summary>
        /// Gets the selected element's name either from the "Name" property, or the Id if there is no "Name".
        /// </summary>
        /// <param name="selectedElement">The selected element from the browser.</param>
        /// <returns>The name of the selected element.</returns>
        private string GetSelectedElementName(ViewModel selectedElement)
        {
            // Name is looked up by reflection because the selected element is only known as a
            // ViewModel, and not every picked type need have that property.
            var nameProperty = selectedElement.GetType().GetProperty("Name");
            if (nameProperty != null)
            {
                var nameValue = nameProperty.GetValue(selectedElement, null);
                // Only a non-null string is accepted. A Name property of another type, or a null
                // value, falls through to the Id.
                if (nameValue != null && nameValue is string name)
                {
                    return name;
                }
            }

            // Fallback when there is no usable Name, e.g. a view model type without a Name
            // property.
            return selectedElement.Id;
        }

        /// <inheritdoc />
        protected override void SetupDialog(BurnupChartInstanceDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // Only these two view model types count as valid picks.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel");
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel");
            // Reset is turned off in the dialog, so clearing can't be chosen there.
            dialogModel.IsResetDisabled = true;

            // With an activity already set, the browser opens expanded to it; with none, it keeps
            // its default expansion.
            if (contextViewModel.ActivityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ActivityId);
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<Filter> GetFilters(BurnupChartInstanceDialogModel contextViewModel)
        {
            // First filter: from the Packages collection, keep only IPackage items with an element
            // somewhere in their hierarchy that has the Activity stereotype.
            var filterPackages = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Activity"
                }
            };

            // Second filter's condition: the element is an IPackage, or a Pattern, or an Activity;
            // each later test joins the previous one with OR.
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR });
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", CombinationOperatorToPreviousCondition = Operator.OR });

            var filterPatternsAndActivities = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = combinedCondition
            };

            // Both filters are returned together, one for the Packages collection and one for any
            // collection of IElement.
            return new[] { filterPackages, filterPatternsAndActivities };
        }

        /// <inheritdoc />
        protected override ViewModel GetInputViewModel(BurnupChartInstanceDialogModel contextViewModel)
        {
            // PreLoadedEntityId carries the current activity and is null when none has been chosen
            // yet. It is set before InitNew is called.
            var vm = new QueryBrowserInfoModel();
            vm.PreLoadedEntityId = contextViewModel.ActivityId;
            vm.InitNew();

            return vm;
        }
    }
}
