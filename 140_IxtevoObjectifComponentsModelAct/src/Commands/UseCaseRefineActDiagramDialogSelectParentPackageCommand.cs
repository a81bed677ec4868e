/*
 * Lets the user pick the parent package for a use case refinement diagram and writes its id and
 * name into the dialog model. Execute queries the browser model with a package filter, shows the
 * dialog, and processes the selection only when the dialog returns true. When the diagram is owned
 * by a pattern, the filter gains hierarchy predicates tied to that pattern. ProcessSelection also
 * checks that the choice is inside a pattern exactly when the diagram is, and that the choice is
 * not a pattern itself.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UseCaseRefineActDiagramDialogSelectParentPackageCommand : SelectFromDialogAndProcessCmd<UseCaseRefineActDiagramDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowser";

        public override SelectElementDialogModel QueryDialog(UseCaseRefineActDiagramDialogModel contextViewModel)
        {
            var inputParameters = new List<ViewModel>();
            // The operation runs directly with an empty input list. Its result must be a
            // SelectElementDialogModel, or the cast throws.
            var model = (SelectElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, GetFilter(contextViewModel), inputParameters);
            // Only elements the user may create in, and only system package view models, count as
            // valid. Resetting the selection is disabled.
            model.RequiredAccessKind = AccessKind.Create;
            model.IsResetDisabled = true;
            model.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel");

            return model;
        }

        public override void Execute(UseCaseRefineActDiagramDialogModel contextViewModel, object contextView)
        {
            var model = QueryDialog(contextViewModel);
            // Cancelling the dialog leaves the context model untouched.
            if (ViewModelService.ViewService.ShowDialog(model, contextView))
                ProcessSelection(contextViewModel, model);
        }

        public override IEnumerable<ViewModel> ProcessSelection(UseCaseRefineActDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            var selectedVm = dialogModel.SelectedElement;
            if (selectedVm == null)
            {
                // The message key is carried in the exception text after the "_MESSAGE_|" prefix.
                throw new Exception("_MESSAGE_|ModelActivityComponent_Messages_PackageMustBeSelected");
            }

            var selectedVmInsidePattern = IsInPattern(selectedVm);
            var selectedVmIsPattern = selectedVm.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern";

            // With an owning pattern the selection must sit inside a pattern, and without one it
            // must not. For example, no owning pattern plus a package under a pattern gives false
            // != true, so it throws. Choosing the pattern element itself always throws.
            if (((contextViewModel.OwningPatternId != null) != selectedVmInsidePattern) || selectedVmIsPattern)
            {
                throw new Exception("_MESSAGE_|ModelActivityComponent_Exceptions_UseCaseAssignToDiagramInPattenError");
            }

            contextViewModel.ParentPackageId = selectedVm.EntityId;
            contextViewModel.ParentPackageName = selectedVm.TryGetName();

            return null;
        }

        /// <summary>
        /// Walks up the ParentViewModel chain starting at the element itself, so a pattern counts
        /// as being inside a pattern.
        /// </summary>
        private bool IsInPattern(ViewModel viewModel)
        {
            while (viewModel != null)
            {
                if (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                    return true;
                viewModel = viewModel.ParentViewModel;
            }
            return false;
        }

        private IEnumerable<Filter> GetFilter(UseCaseRefineActDiagramDialogModel contextViewModel)
        {
            // Only IElement contexts are searched, across all collections ("*"). The base
            // condition admits packages only.
            var filters = new List<Filter>();

            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            var filterForBrowserService = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            // Five predicates are added for pattern-owned diagrams and chained with AND, OR, AND,
            // OR, AND. The parent-hierarchy check uses the hierarchical id, while the others use
            // the plain pattern id.
            if (contextViewModel.OwningPatternId != null)
            {
                combinedCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsInParentHierarchyOf",
                    Param = contextViewModel.OwningPatternHierarchicalId,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                });
                combinedCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                combinedCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsInChildHierarchyOf",
                    Param = contextViewModel.OwningPatternId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                });
                combinedCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                combinedCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsElementInPatternHierarchy",
                    Param = contextViewModel.OwningPatternId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND
                });
            }

            // The condition is assigned after the optional predicates, so the filter sees the
            // complete chain.
            filterForBrowserService.Condition = combinedCondition;
            filters.Add(filterForBrowserService);

            return filters;
        }
    }
}
