/*
 * Lets the user pick the activity that scopes the cumulative flow diagram, through the browser
 * dialog of the base SelectFromDialogAndProcessCmd. SetupDialog limits the selectable view model
 * types and the access level, and GetInputViewModel preloads the current activity. GetFilters
 * builds element filters that depend on whether the dialog belongs to a pattern. ProcessSelection
 * validates the chosen element, stores its id and name, and asks the cumulative flow diagram
 * service for the state names found in existing data points. Those names go into
 * StateNamesFromExistingDataPoints, which the state-name selection commands read to offer
 * historical states.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramDialogSelectContextActivityCommand : SelectFromDialogAndProcessCmd<CumulativeFlowDiagramDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <summary>
        /// Service and operation identifiers that the base command receives for opening the browser
        /// dialog.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementOrActivity"; }
        }

        /// <summary>
        /// ProcessSelection compares this with the selected entity's EntityTypeId and rejects any
        /// other type.
        /// </summary>
        private string ActivityTypeFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
        }

        private string ActivityViewModelTypeFullName
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel"; }
        }

        private string PatternActivityViewModelTypeFullName
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel"; }
        }

        /// <summary>
        /// The service and operation called in GetStateNamesFromExisitingDataPoints to recalculate
        /// state names.
        /// </summary>
        private string CumulativeFlowDiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService"; }
        }

        private string CalculateStateNamesOperationId
        {
            get { return "CalculateStateNamesFromExisitingDataPoints"; }
        }

        protected override void SetupDialog(CumulativeFlowDiagramDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // Both the core activity and the pattern activity view model types may be selected.
            dialogModel.AddValidViewModelTypeByFullName(ActivityViewModelTypeFullName);
            dialogModel.AddValidViewModelTypeByFullName(PatternActivityViewModelTypeFullName);

            dialogModel.RequiredAccessKind = AccessKind.Write;

            // When an activity is already chosen, the browser is expanded to it so the current
            // choice is visible.
            if (contextViewModel.ContextActivityId != null)
            {
                BrowserService.ExpandSelectProjectElementBrowser(dialogModel, contextViewModel.ContextActivityId);
            }
        }

        protected override ViewModel GetInputViewModel(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            // Preloads the current activity id, which may be null when nothing is chosen yet.
            var dialogInput = new QueryBrowserInfoModel() { PreLoadedEntityId = contextViewModel.ContextActivityId };
            dialogInput.InitNew(null);
            return dialogInput;
        }

        protected override IEnumerable<Filter> GetFilters(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            // Every filter targets IElement across all collections; only the condition differs.
            var filter = new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };

            var baseCondition = new CombinedCondition();
            baseCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", CombinationOperatorToPreviousCondition = Operator.AND });

            // Outside a pattern, a single filter admits only activities.
            if (contextViewModel.OwningPatternId == null)
            {
                filter.Condition = baseCondition;
                yield return filter;
                yield break;
            }

            // Each sub-condition carries its operator to the one before it, so the order of these
            // calls defines the expression: activity AND package OR stereotype Activity AND
            // pattern OR stereotype Activity.
            baseCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CombinationOperatorToPreviousCondition = Operator.AND });
            baseCondition.AddSubCondition(new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Activity", CombinationOperatorToPreviousCondition = Operator.OR });

            baseCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.AND });
            baseCondition.AddSubCondition(new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Activity", CombinationOperatorToPreviousCondition = Operator.OR });

            filter.Condition = baseCondition;
            yield return filter;


            // A second filter is yielded only in the pattern case. It joins, with AND, a
            // parent-hierarchy test on the owning pattern's hierarchical id and a child-hierarchy
            // test on its id.
            var excludeRedundancyCondition = new CombinedCondition();
            excludeRedundancyCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsInParentHierarchyOf", Param = contextViewModel.OwningPatternHierarchicalId });
            excludeRedundancyCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsInChildHierarchyOf", Param = contextViewModel.OwningPatternId.Id, CombinationOperatorToPreviousCondition = Operator.AND });

            yield return new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = excludeRedundancyCondition };
        }

        public override IEnumerable<ViewModel> ProcessSelection(CumulativeFlowDiagramDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            ViewModel contextActivity = dialogModel.SelectedElement;
            // An empty selection clears the context activity. The name becomes an empty string
            // rather than null, and the data point state names are not recalculated.
            if (contextActivity == null || contextActivity.EntityId == null)
            {
                contextViewModel.ContextActivityId = null;
                contextViewModel.ContextActivityName = string.Empty;
                return Enumerable.Empty<ViewModel>();
            }
            // Only entities whose type id equals the Activity entity type are accepted. Any other
            // type raises a localized exception before any field changes.
            if (contextActivity.EntityId.EntityTypeId != ActivityTypeFullName)
            {
                throw (new Exception(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextIsNotActivity")));
            }
            // Reselecting the current activity, even in another version, changes nothing and skips
            // the service call.
            if (contextViewModel.ContextActivityId  != null && contextViewModel.ContextActivityId.EqualsIgnoreVersion(contextActivity.EntityId))
            {
                return Enumerable.Empty<ViewModel>();
            }
            // Rejects an activity whose id occurs in the owning pattern's hierarchical id, before
            // the model is modified.
            if (contextViewModel.OwningPatternHierarchicalId !=null && contextViewModel.OwningPatternHierarchicalId.Contains(contextActivity.EntityId.Id))
            {
                throw (new Exception(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextActivityIsNotInPattern")));
            }
            contextViewModel.ContextActivityId = contextActivity.EntityId;
            contextViewModel.ContextActivityName = contextActivity.TryGetName();

            // Runs after the new id is stored, because the service receives the updated dialog
            // model.
            GetStateNamesFromExisitingDataPoints(contextViewModel);

            return Enumerable.Empty<ViewModel>();
        }

        private void GetStateNamesFromExisitingDataPoints(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            var resultModel =
                ViewModelService.ExecuteOperation(CumulativeFlowDiagramServiceId, CalculateStateNamesOperationId, contextViewModel, contextViewModel) as ResultViewModel;
            // A null result, or one that is not a ResultViewModel, leaves
            // StateNamesFromExistingDataPoints at its previous value.
            if (resultModel == null) return;

            contextViewModel.StateNamesFromExistingDataPoints = resultModel.StringResult;
        }
    }
}
