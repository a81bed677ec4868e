/*
 * Lets the user pick the parent package for a test case's refining activity diagram. QueryDialog
 * asks the browser service for a selection dialog filtered to packages, and also to the owning
 * pattern's hierarchy when there is one. Execute shows the dialog, and only on confirmation does
 * ProcessSelection check that the chosen package's pattern membership matches the dialog's
 * OwningPatternId. If it does, the package id and name are written back onto the dialog model.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(500)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class TestCaseRefineActDiagramDialogSelectParentPackageCommand : SelectFromDialogAndProcessCmd<TestCaseRefineActDiagramDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        public override SelectElementDialogModel QueryDialog(TestCaseRefineActDiagramDialogModel contextViewModel)
        {
            var inputVms = new List<ViewModel>();

            // The dialog model is passed for both context arguments and no input view models are
            // supplied. The result is cast directly to SelectElementDialogModel, so any other
            // returned type throws.
            SelectElementDialogModel dialogModel = (SelectElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, GetFilters(contextViewModel), inputVms);
            // Listing packages needs only List access, but the chosen package must be writable by
            // the user.
            dialogModel.RequiredAccessKind = AccessKind.Write;
            dialogModel.IsResetDisabled = true;
            // Only system package view models count as valid selections, even though the filter
            // admits any package and, inside a pattern, the pattern itself.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel");
            return dialogModel;
        }

        public override void Execute(TestCaseRefineActDiagramDialogModel contextViewModel, object contextView)
        {
            SelectElementDialogModel dialogModel = QueryDialog(contextViewModel);

            // ProcessSelection runs only when ShowDialog returns true; otherwise the parent
            // package fields stay unchanged.
            if(ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                ProcessSelection(contextViewModel, dialogModel);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(TestCaseRefineActDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            var parent = dialogModel.SelectedElement;

            // An empty selection aborts with an exception carrying a message key, and nothing is
            // written to the dialog model.
            if (parent == null)
            {
                throw new Exception("_MESSAGE_|ModelActivityComponent_Messages_PackageMustBeSelected");
            }

            bool bPatternUseCase = IsInPattern(parent);
            bool bPatternPackage = parent.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern";
            // Example: for an activity without an OwningPatternId, a package nested under a
            // pattern gives false != true, so it throws. With OwningPatternId set, choosing the
            // pattern entity itself passes the first test, because IsInPattern counts the element
            // itself, but bPatternPackage is true, so it still throws.
            if ((contextViewModel.OwningPatternId != null) != bPatternUseCase || bPatternPackage)
            {
                //If activity is for pattern, then package parent shall be an element of a pattern
                //If activity is not for pattern, then package parent shall not be in a pattern
                throw new Exception("_MESSAGE_|ModelActivityComponent_Exceptions_UseCaseAssignToDiagramInPattenError");
            }


            contextViewModel.ParentPackageId = parent.EntityId;
            contextViewModel.ParentPackageName = parent.TryGetName();
            // Returns null, so the selection reports no view models back.
            return null;
        }
        
        private bool IsInPattern(ViewModel viewModel)
        {
            // Walks from the element itself up through ParentViewModel to the root, so a selected
            // Pattern also counts as being in a pattern.
            for (; viewModel != null; viewModel = viewModel.ParentViewModel) 
            {
                if (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    return true;
                }
            }

            return false;
        }

        private IEnumerable<Filter> GetFilters(TestCaseRefineActDiagramDialogModel contextViewModel)
        {
            List<Filter> filter = new List<Filter>();

            Filter newFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };
           
            CombinedCondition combinedCondition = new CombinedCondition();
            // Without an owning pattern, this IsOfType IPackage test is the only condition.
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            // Read in order, the added predicates give: package AND in the parent hierarchy of
            // OwningPatternHierarchicalId, OR package AND in the child hierarchy of the pattern
            // id, OR pattern AND in that pattern's hierarchy. Each operator links a predicate to
            // the one before it.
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
                    CombinationOperatorToPreviousCondition = Operator.OR,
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
                    CombinationOperatorToPreviousCondition = Operator.OR,
                });
                
                combinedCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsElementInPatternHierarchy",
                    Param = contextViewModel.OwningPatternId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                });
            }

            newFilter.Condition = combinedCondition;

            filter.Add(newFilter);

            return filter;
        }
    }
}
