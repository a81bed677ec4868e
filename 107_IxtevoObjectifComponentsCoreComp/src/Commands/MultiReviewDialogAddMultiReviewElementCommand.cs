/*
 * Lets the user pick elements in a browser dialog and adds them to the review elements of a
 * MultiReviewDialogModel. The browser comes from the BrowserService operation
 * QueryBrowserForSelectElements. Its input preloads the review's owner entity, and its filters
 * limit it to packages, blocks, model activities and elements of the configured entity types whose
 * ids are not yet assigned. SetupDialog expands the preloaded entity and registers the accepted
 * view model types. ProcessSelection keeps only selections of those types, revives entries that
 * were flagged removed or creates new ones, and stores the first selection under a setting key.
 * Exceptions from the base Execute are reported through ErrorProvider.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class MultiReviewDialogAddMultiReviewElementCommand : SelectFromDialogAndProcessCmd<MultiReviewDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The same key is passed as EntityToPreloadSettingKey in GetInputViewModel and used by
        /// SaveSettings. The last saved selection and the next preload therefore share one setting.
        /// </summary>
        private const string SettingKey = "MultiReviewDialogAddMultiReviewElementSetting";

        /// <summary>
        /// Full type names of the accepted view models. They are registered with the dialog in
        /// SetupDialog and compared against each selection's runtime type in ProcessSelection. A
        /// new list is built on every access.
        /// </summary>
        private IEnumerable<string> ValidViewModelTypes => new List<string>
        {
            "Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.ArtifactTreeViewItemModel",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel",
            "Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentViewModel",
            "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalViewModel",
            "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel",
            "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupViewModel",
            "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel",
            "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductViewModel",
            "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramViewModel",
            "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramViewModel",
            "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramViewModel",
            "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramViewModel",
            "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramViewModel",
            "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramViewModel",
            "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramViewModel",
            "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramViewModel",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramViewModel",
            "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.SystemProcessStateMachineViewModel",
        };

        /// <summary>
        /// Joined with commas, these names form the parameter of the
        /// AnyElementInHierarchyHasStereotypeIn predicate in the package filter.
        /// </summary>
        private IEnumerable<string> ValidStereotypes => new List<string>
        {
            "Artifact",
            "UseCase",
            "Requirement",
            "Document",
            "Goal",
            "Block",
            "ModelActivity",
            "TestCase",
            "ElementGroup",
            "Package",
            "DirectoryProduct",
            "FileProduct",
            "RequirementsDiagram",
            "BlockDiagram",
            "InternalBlockDiagram",
            "ClassDiagram",
            "GoalDiagram",
            "SystemContextDiagram",
            "ActivityDiagram",
            "PackageDiagram",
            "UseCaseDiagram",
            "StateMachine",
        };

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";

        /// <summary>
        /// Builds the query input for the browser: the owner entity of the review is preloaded
        /// together with its children, and the setting key is passed along.
        /// </summary>
        protected override ViewModel GetInputViewModel(MultiReviewDialogModel contextViewModel)
        {
            var inputViewModel = new QueryBrowserInfoModel();
            // InitNew runs before the properties are set, so those values are not overwritten by
            // initialization.
            inputViewModel.InitNew();

            inputViewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputViewModel.EntityToPreloadSettingKey = SettingKey;
            inputViewModel.LoadPreloadedEntityChildren = true;

            return inputViewModel;
        }

        protected override IEnumerable<Filter> GetFilters(MultiReviewDialogModel contextViewModel)
        {
            // Collects the ids of elements still in the review, skipping those flagged WasRemoved,
            // and joins them with "|". For example, ids A and B give "A|B". Every filter below
            // reuses this string.
            IEnumerable<string> ids = contextViewModel.MultiReviewElements.Where(view => view.WasRemoved == false).Select(view => view.ElementId.Id);
            string joinedAlreadyAssignedElementsEntityIds = string.Join("|", ids);

            // Filter for packages and branches containing packages (branches include all items)
            CombinedCondition combinedTopLevelCondition = new CombinedCondition();
            // The package condition combines a stereotype check over the hierarchy with a negated
            // children check. Packages thus require at least one element below them with a listed
            // stereotype.
            combinedTopLevelCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                Param = string.Join(",", this.ValidStereotypes),
            });
            // The parameter has the form "part?ids". Here the part before "?" is "*"; the two
            // diagram filters below use a diagram name instead. The condition is ANDed and
            // negated, so a package passes only when the stereotype predicate holds and this
            // children predicate does not. With ids A and B the parameter is "*?A|B".
            combinedTopLevelCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = $"{"*"}?{joinedAlreadyAssignedElementsEntityIds}",
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true,
            });

            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = combinedTopLevelCondition,
            };

            // Filter for internal block diagrams
            PredicateCondition internalBlockDiagramCondition = new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = $"{"InternalBlockDiagram"}?{joinedAlreadyAssignedElementsEntityIds}",
                Negate = true,
            };
            // Blocks are searched in every collection ("*"). A block passes unless the children
            // predicate for InternalBlockDiagram holds against the assigned ids.
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block",
                CollectionName = "*",
                Condition = internalBlockDiagramCondition,
            };

            // Filter for activity diagrams
            PredicateCondition activityDiagramCondition = new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = $"{"ActivityDiagram"}?{joinedAlreadyAssignedElementsEntityIds}",
                Negate = true,
            };
            // Same shape as the block filter, applied to ModelActivity with ActivityDiagram as the
            // part before "?".
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity",
                CollectionName = "*",
                Condition = activityDiagramCondition,
            };

            // Filter for some generic elements
            var priorElementCondition = new CombinedCondition();
            // One negated ElementHasIdIn condition over the assigned ids. The loop below adds this
            // same instance after every type check.
            var filterNode = new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = joinedAlreadyAssignedElementsEntityIds,
                Negate = true,
                CombinationOperatorToPreviousCondition = Operator.AND,
            };

            // For types T1 and T2 the sub-conditions come out in this order: IsOfType T1, AND
            // not-in-ids, OR IsOfType T2, AND not-in-ids. Each type check is followed by the id
            // exclusion.
            foreach (string predicateParameter in MultiReviewConstants.ValidEntityTypes)
            {
                priorElementCondition.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "IsOfType",
                    Param = predicateParameter,
                    CombinationOperatorToPreviousCondition = Operator.OR,
                });
                priorElementCondition.AddSubCondition(filterNode);
            }

            // The generic filter applies to IElement across all collections.
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = priorElementCondition,
            };
        }

        protected override void SetupDialog(MultiReviewDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Load preloaded entity with children
            if (dialogModel.PreloadedEntityId != null)
            {
                // Expands the preloaded entity with its children, so the browser opens at the
                // owner entity.
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            // Registers every accepted view model type name with the dialog.
            foreach (string validViewModelTypeFullName in this.ValidViewModelTypes)
            {
                dialogModel.AddValidViewModelTypeFullName(validViewModelTypeFullName);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(MultiReviewDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.SelectedElements is null || !dialogModel.SelectedElements.Any())
            {
                // An empty or missing selection changes nothing and saves no setting.
                return null;
            }

            // Matching compares the exact runtime type full name with the list. A subclass of a
            // listed type is therefore not accepted.
            var selectedViewModelsWithCorrectType =
                dialogModel.SelectedElements.Where(vm => this.ValidViewModelTypes.Contains(vm.GetType().FullName)).ToList();

            // Entries that were flagged removed are snapshotted before the loop. They are reused
            // instead of being duplicated when the same element is picked again.
            var outdatedMultiReviewElementViewModels =
                contextViewModel.MultiReviewElements.Where(e => e.WasRemoved).ToList();

            foreach (ViewModel viewModel in selectedViewModelsWithCorrectType)
            {
                MultiReviewElementViewModel multiReviewElementViewModel =
                    outdatedMultiReviewElementViewModels.FirstOrDefault(e => e.ElementId.EqualsIgnoreVersion(viewModel.EntityId));

                if (multiReviewElementViewModel is null)
                {
                    // Selections are typed only as ViewModel, so Name, StereoTypeName and
                    // StereoTypeHierarchy are read by property name through reflection.
                    MultiReviewElementViewModel multiReviewElement = contextViewModel.CreateItemInMultiReviewElements();
                    multiReviewElement.Name = (string)viewModel.GetType().GetProperty("Name").GetValue(viewModel);
                    multiReviewElement.StereoTypeName = (string)viewModel.GetType().GetProperty("StereoTypeName").GetValue(viewModel);
                    multiReviewElement.StereoTypeHierarchy = (string)viewModel.GetType().GetProperty("StereoTypeHierarchy").GetValue(viewModel);
                    multiReviewElement.ElementId = viewModel.EntityId;
                    // WasAddedNew lets the remove command delete this entry outright instead of
                    // only flagging it removed.
                    multiReviewElement.WasAddedNew = true;

                    // CurrentStateId is copied only when the selected view model type declares
                    // that property. Otherwise the new entry's state stays unset.
                    var stateProperty = viewModel.GetType().GetProperty("CurrentStateId");
                    if (stateProperty != null)
                    {
                        EntityId stateId = (EntityId)stateProperty.GetValue(viewModel);
                        multiReviewElement.CurrentStateId = stateId;
                    }
                }
                else
                {
                    // A revived entry keeps its earlier data; only the removed flag is cleared.
                    multiReviewElementViewModel.WasRemoved = false;
                }
            }

            // Only the first accepted selection is stored. If none were accepted, null is passed
            // and SaveSettings does nothing.
            SaveSettings(selectedViewModelsWithCorrectType.FirstOrDefault());

            // Both paths return null. The changes are made directly on contextViewModel's element
            // list.
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Saves only when the selection is non-null and has a parent view model.
            if (selectedViewModel is {ParentViewModel: { }})
            {
                // The save is started without waiting for it to finish.
                SelectElementSettingsService.SaveAsync(selectedViewModel, SettingKey);
            }
        }

        public override void Execute(MultiReviewDialogModel contextViewModel, object contextView)
        {
            try
            {
                // Exceptions from the base flow are reported through ErrorProvider instead of
                // propagating.
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }
    }
}
