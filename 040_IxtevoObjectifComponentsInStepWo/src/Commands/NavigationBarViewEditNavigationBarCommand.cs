/*
 * Opens the navigation bar edit dialog for a navigation bar view model and, on confirmation, sends
 * the result to the navigation bar service's update operation. A service operation creates the
 * dialog model and receives two filters: one limits which elements may appear by type and
 * stereotype, and the other limits which project packages are offered. Before the update, selected
 * children whose entity type is not a valid navigation bar type are deselected. The dialog model
 * is removed from the view model factory whether the dialog is confirmed or cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(position: 200)]
    public class NavigationBarViewEditNavigationBarCommand
        : ExecuteWithDialogCmd<NavigationBarViewModel, NavigationBarDialogModel>
    {
        public override void Execute(
            NavigationBarViewModel contextViewModel,
            object contextView)
        {
            var dialogModel = InitNavigationBarDialogModel(contextViewModel);

            if (ViewModelService.ViewService.ShowDialog(
                dialogModel,
                contextView))
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(
                    dialogModel);

                // This runs before the update call, which receives the same context view model, so
                // only children of valid navigation bar types are still selected when it runs.
                foreach (var item in contextViewModel.GetSelectedChildren())
                {
                    if (!NavigationBarTypes.GetValidNavigationBarTypes().Contains(item.EntityId.EntityTypeId))
                    {
                        item.IsSelected = false;
                    }
                }

                // The update names the same service as ModelServiceId but uses a different
                // operation, and gets both the edited context and the confirmed dialog model.
                ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService",
                    "UpdateNavigationBar",
                    contextViewModel,
                    dialogModel,
                    new List<ViewModel>());
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(
                    dialogModel);
            }
        }

        public NavigationBarDialogModel InitNavigationBarDialogModel(
                NavigationBarViewModel contextViewModel)
        {
            // A null context yields a null dialog model without any service call.
            if (contextViewModel is null)
            {
                return null;
            }

            var packageFilter = BuildPackageFilter();
            var typeFilter = BuildTypeFilter();

            // The context view model is passed twice, and the filters go in the order type filter,
            // then package filter.
            return (NavigationBarDialogModel)ViewModelService.InitViewModelByExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel,
                new Filter[]
                {
                    typeFilter,
                    packageFilter,
                });
        }

        /// <summary>
        /// Builds a condition that accepts an element when any branch holds. Its type is a valid
        /// navigation bar type or one of four root element types, or it is a directory product with
        /// the FileProduct stereotype somewhere in its hierarchy, or it is a block with the
        /// InternalBlockDiagram stereotype in its hierarchy.
        /// </summary>
        internal static Filter BuildTypeFilter()
        {
            var rootElementFilterCollection = new List<string>
            {
                "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroupItem",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity",
            };

            var typeFilterCondition = new CombinedCondition();
            // Each allowed type adds one IsOfType predicate joined by OR, so the valid types and
            // the four root names form one flat list of alternatives. A name that appears in both
            // sequences just adds a duplicate predicate.
            foreach (var allowedType in NavigationBarTypes.GetValidNavigationBarTypes()
                                         .Concat(rootElementFilterCollection))
            {
                typeFilterCondition.AddSubCondition(
                    new PredicateCondition
                    {
                        PredicateType = nameof(ConditionPredicateTypes.IsOfType),
                        Param = allowedType,
                        CombinationOperatorToPreviousCondition = Operator.OR,
                    });
            }

            // Nesting the two predicates in their own combined condition keeps the AND below
            // between these two only, and the whole branch is then ORed onto the type list.
            var fileDirectoryCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
            };

            fileDirectoryCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = nameof(ConditionPredicateTypes.IsOfType),
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                });

            // Directory products match only when an element in their hierarchy carries the
            // FileProduct stereotype.
            fileDirectoryCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = nameof(ConditionPredicateTypes.AnyElementInHierarchyHasStereotypeIn),
                    Param = "FileProduct",
                    CombinationOperatorToPreviousCondition = Operator.AND,
                });

            typeFilterCondition.AddSubCondition(fileDirectoryCondition);

            // Same shape as the directory branch: a block matches only when its hierarchy also
            // carries the InternalBlockDiagram stereotype.
            var activitiesCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
            };

            activitiesCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = nameof(ConditionPredicateTypes.IsOfType),
                    Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block",
                });

            activitiesCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = nameof(ConditionPredicateTypes.AnyElementInHierarchyHasStereotypeIn),
                    Param = "InternalBlockDiagram",
                    CombinationOperatorToPreviousCondition = Operator.AND,
                });

            typeFilterCondition.AddSubCondition(activitiesCondition);

            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = typeFilterCondition,
            };
        }

        /// <summary>
        /// Limits the project's Packages collection to packages whose hierarchy carries at least
        /// one valid root stereotype. The stereotype names are joined with commas into one
        /// parameter, so a list of A and B becomes "A,B".
        /// </summary>
        internal static Filter BuildPackageFilter()
        {
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = nameof(Project.Packages),
            };

            packageFilter.Condition = new PredicateCondition
            {
                PredicateType = nameof(ConditionPredicateTypes.AnyElementInHierarchyHasStereotypeIn),
                Param = string.Join(
                    ",",
                    NavigationBarTypes.ValidNavigationBarElementRootStereoTypes),
            };

            return packageFilter;
        }

        /// <summary>
        /// InitNavigationBarDialogModel uses these two values to address the operation that builds
        /// the dialog model.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService";

        protected override string OperationId => "QueryEditNavigationBarDialog";
    }
}
