/*
 * Lets the user pick a context package for the cumulative flow diagram dialog from an element
 * browser. The base command receives the browser operation, an input that preloads the current
 * package, the filters and the dialog setup. ProcessSelection then checks the chosen element,
 * stores its id and name, and asks the diagram service for state names found in existing data
 * points. When the dialog has an owning pattern, the filters narrow browsing to that pattern's
 * hierarchy.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramDialogSelectContextPackageInPatternCommand : SelectFromDialogAndProcessCmd<CumulativeFlowDiagramDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryElementBrowserAndPreloadFirstInput";

        private string PackageTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

        private string PackageViewModelTypeFullName => "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";

        private string CumulativeFlowDiagramServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService";
        private string CalculateStateNamesOperationId => "CalculateStateNamesFromExisitingDataPoints";

        /// <summary>
        /// Returns an empty sequence in every branch, because the result lives in the fields set on
        /// the context model.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(CumulativeFlowDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;

            // Clearing the selection, or choosing an element with no id, removes the context
            // package.
            if (selectedElement == null || selectedElement.EntityId == null)
            {
                contextViewModel.ContextPackageId = null;
                contextViewModel.ContextPackageName = null;

                return Enumerable.Empty<ViewModel>();
            }

            // Only elements whose entity type is the package interface are accepted. Anything else
            // raises a localized error.
            if (selectedElement.EntityId.EntityTypeId != PackageTypeFullName)
            {
                throw new System.Exception(LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextIsNotPackage"));
            }

            // Reselecting the current package, compared while ignoring version, changes nothing
            // and skips the state-name query.
            if (contextViewModel.ContextPackageId != null
                && contextViewModel.ContextPackageId.EqualsIgnoreVersion(selectedElement.EntityId))
            {
                return Enumerable.Empty<ViewModel>();
            }

            // Throws when the selected element's id occurs in the owning pattern's hierarchical
            // id.
            if (contextViewModel.OwningPatternHierarchicalId.Contains(selectedElement.EntityId.Id))
            {
                throw new System.Exception(LocalizationService.Localize("CumulativeFlowDiagramDialog_Exceptions_ContextPackageIsNotInPattern"));
            }

            contextViewModel.ContextPackageId = selectedElement.EntityId;
            contextViewModel.ContextPackageName = selectedElement.TryGetName();

            // Runs after the new package id is stored, because the context model is the
            // operation's input.
            GetStateNamesFromExisitingDataPoints(contextViewModel);

            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Stores the operation's StringResult as StateNamesFromExistingDataPoints. If the result
        /// is not a ResultViewModel, the previous value stays.
        /// </summary>
        private void GetStateNamesFromExisitingDataPoints(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            var result = ViewModelService.ExecuteOperation(
                CumulativeFlowDiagramServiceId,
                CalculateStateNamesOperationId,
                contextViewModel,
                contextViewModel, Enumerable.Empty<Filter>(),
                Enumerable.Empty<ViewModel>()) as ResultViewModel;

            if (result == null) return;

            contextViewModel.StateNamesFromExistingDataPoints = result.StringResult;
        }

        /// <summary>
        /// Limits the selection to the system package view model type with read access. When a
        /// package is already set, the browser opens expanded at it.
        /// </summary>
        protected override void SetupDialog(CumulativeFlowDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelTypeByFullName(PackageViewModelTypeFullName);
            dialogModel.RequiredAccessKind = AccessKind.Read;

            if (contextViewModel.ContextPackageId != null)
            {
                BrowserService.ExpandSelectProjectElementBrowser(dialogModel, contextViewModel.ContextPackageId);
            }
        }
        protected override ViewModel GetInputViewModel(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            // The browser input carries the current package id, which is null when none is set, so
            // the browser can preload that package.
            var input = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.ContextPackageId,
            };

            input.InitNew(null);

            return input;
        }

        /// <summary>
        /// The filters are built lazily, each time the sequence is enumerated. Without an owning
        /// pattern, a single filter admits packages only.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            Filter filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            CombinedCondition condition1 = new CombinedCondition();

            condition1.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            if (contextViewModel.OwningPatternId == null)
            {
                filter.Condition = condition1;
                yield return filter;
                yield break;
            }

            // With an owning pattern, the first filter admits packages or patterns, joined by OR.
            condition1.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            filter.Condition = condition1;
            yield return filter;

            // The second filter admits elements in the parent hierarchy of the pattern's
            // hierarchical id, or elements in the child hierarchy of the pattern id.
            CombinedCondition condition2 = new CombinedCondition();
            condition2.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsInParentHierarchyOf",
                Param = contextViewModel.OwningPatternHierarchicalId
            });
            condition2.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsInChildHierarchyOf",
                Param = contextViewModel.OwningPatternId.Id,
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition2
            };
        }
    }
}
