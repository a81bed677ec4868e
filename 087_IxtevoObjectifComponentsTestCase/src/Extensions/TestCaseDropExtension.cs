/*
 * Drops file products, requirements and use cases onto a test case, given either as the test case
 * entity or as a test case node. CanHandleDrop accepts only drops directly on a target whose test
 * case id has write access. It also requires every group present in the drag to be able to form
 * its relationship with that test case: attach for file products, verify for requirements and use
 * cases. DropOn runs one service operation per group in a fixed order, removes the handled view
 * models from the caller's list and adds a localized success message. GetConfirmCaption and
 * GetConfirmQuestion build their text from the same groups, and DropOn does nothing when the drag
 * contains test case view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    public class TestCaseDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Entity and view model type names are passed to the lookup helpers as strings.
        /// </summary>
        private const string TestCaseEntityName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        private const string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string FileProductEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";
        private const string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        /// <summary>
        /// ModelServiceId plus one of the three operation names selects the service operation that
        /// ExecuteDropOn runs for a group.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDragDropService";
        private const string DropFileProductsOperationName = "DropFileProductsOnTestCase";
        private const string DropRequirementsOperationName = "DropRequirementsOnTestCase";
        private const string DropUseCasesOperationName = "DropUseCasesOnTestCase";
        private const string TestCaseViewTypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel";

        public override int Priority
        {
            get { return 2; }
        }

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            
            // Drops before or after the target are rejected; only a drop on it counts.
            if (dragDropPosition != DragDropLocation.On)
                return false;

            var targetEntityId = GetTargetEntityId(targetViewModel);
            // The test case must be resolvable from the target and carry write access before any
            // group is examined.
            if (targetEntityId == null || !targetEntityId.HasWriteAccessKind()) 
                return false;

            // An absent group counts as handled, because the CanHandle helpers return false for an
            // empty list. Example: two file products where one cannot be attached fail the whole
            // drop, even if every requirement can be verified.
            var fileProducts = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            var canHandleFileProducts = fileProducts.Count == 0 || CanHandleFileProducts(fileProducts, targetEntityId);

            var requirements = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            var canHandleRequirements = requirements.Count == 0 || CanHandleRequirements(requirements, targetEntityId);

            var useCases = GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityName);
            var canHandleUseCases = useCases.Count == 0 || CanHandleUseCases(useCases, targetEntityId);

            return canHandleFileProducts && canHandleRequirements && canHandleUseCases;
        }

        private EntityId GetTargetEntityId(ViewModel targetViewModel)
        {
            // First looks for a test case context entity, then falls back to the semantic element
            // of a test case node; the result stays null if neither lookup finds one.
            EntityId targetEntityId = null;

            if (!targetViewModel.TryGetContextEntityId(TestCaseEntityName, out targetEntityId))
            {
                targetViewModel.TryGetNodeSemanticElement(TestCaseNodeViewName, out targetEntityId);
            }

            return targetEntityId;
        }

        /// <summary>
        /// Serves both the node lookup in GetTargetEntityId and the IsViewModel check in
        /// ExecuteDropOn.
        /// </summary>
        private static readonly string TestCaseNodeViewName = typeof(TestCaseNodeViewModel).FullName;


        private bool ContainsAnyTestCaseViewModels(List<ViewModel> remainingDragViewModels)
        {
            // Any test case view model among the dragged items makes DropOn return before doing
            // anything.
            return TestCaseDropWithDialogExtension.GetTestCaseViewModels(remainingDragViewModels).Any();
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (targetViewModel == null)
            {
                // A null target only produces an output message; nothing is dropped.
                OutputProvider.Instance.AddMessage(LocalizationService.Localize("_MESSAGE_|Elements_To_TestCase_NoTarget"));
                return;
            }

            if (ContainsAnyTestCaseViewModels(remainingDragViewModels))
            {
                return;
            }

            // unused receives the target's name from each ExecuteDropOn call and is then handed to
            // the success message.
            string unused;
            var targetEntityId = GetTargetEntityId(targetViewModel);

            // Each group is looked up in remainingDragViewModels after the previous group's drop
            // has already removed its handled items from that list.
            var fileProducts = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            
            if (CanHandleFileProducts(fileProducts, targetEntityId))
            {
                ExecuteDropOn(targetViewModel, ref remainingDragViewModels, fileProducts, DropFileProductsOperationName, out unused);
                // The flag is true for more than one dropped item: three file products give true,
                // one gives false.
                AddSuccessMessageToOutputProvider(unused, fileProducts.Count > 1,
                    "FileProduct_To_TestCase_Added", 
                    "FileProduct_To_TestCase_Added_WithTestCase", 
                    "FileProducts_To_TestCase_Added",
                    "FileProducts_To_TestCase_Added_WithTestCase");
            }

            // Requirements are dropped second, after file products and before use cases.
            var requirements = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);

            if (CanHandleRequirements(requirements, targetEntityId))
            {
                ExecuteDropOn(targetViewModel, ref remainingDragViewModels, requirements, DropRequirementsOperationName, out unused);
                AddSuccessMessageToOutputProvider(unused, requirements.Count > 1,
                    "Requirement_To_TestCase_Added", 
                    "Requirement_To_TestCase_Added_WithTestCase",
                    "Requirements_To_TestCase_Added",
                    "Requirements_To_TestCase_Added_WithTestCase");
            }

            var useCases = GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityName);
            // Use cases are dropped last, so they are taken from whatever the two earlier drops
            // left in the list.
            if (CanHandleUseCases(useCases, targetEntityId))
            {
                ExecuteDropOn(targetViewModel, ref remainingDragViewModels, useCases, DropUseCasesOperationName, out unused);
                AddSuccessMessageToOutputProvider(unused, useCases.Count > 1,
                    "UseCase_To_TestCase_Added",
                    "UseCase_To_TestCase_Added_WithTestCase",
                    "UseCases_To_TestCase_Added",
                    "UseCases_To_TestCase_Added_WithTestCase");
            }
        }

        private void ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, List<ViewModel> inputViewModels, string dropOperationName, out string targetViewModelName)
        {
            // The name stays empty, and the list unchanged, when the target is neither a test case
            // entity nor a test case node.
            targetViewModelName = string.Empty;
            if (targetViewModel.IsEntity(TestCaseEntityName))
            {
                // The target view model is passed both as the operation target and as the single
                // element of the last list argument.
                ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    dropOperationName,
                    targetViewModel,
                    inputViewModels,
                    new List<ViewModel> {targetViewModel});

                // Removing the handled items through the ref list means later groups, and the
                // caller, see only the items still unhandled.
                remainingDragViewModels.RemoveAll(inputViewModels.Contains);
                targetViewModelName = targetViewModel.TryGetName();
            }
            else if (targetViewModel.IsViewModel(TestCaseNodeViewName))
            {
                var targetNodeViewModel = (TestCaseNodeViewModel)targetViewModel;
                // The node is swapped for its test case, so the service receives the entity view
                // model just as in the first branch.
                targetViewModel = targetNodeViewModel.TestCase;
                ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    dropOperationName,
                    targetViewModel,
                    inputViewModels,
                    new List<ViewModel> { targetViewModel });

                remainingDragViewModels.RemoveAll(inputViewModels.Contains);
                targetViewModelName = targetNodeViewModel.TestCase.Name;
            }
        }

        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var targetEntityId = GetTargetEntityId(targetViewModel);
            // Parts are collected in the order file products, use cases, requirements, which
            // differs from the order DropOn uses.
            var confirmCaptions = new List<string>();

            var fileProducts = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            if (CanHandleFileProducts(fileProducts, targetEntityId))
            {
                confirmCaptions.Add(GetConfirmMessage(fileProducts, "FileProduct_To_TestCase_ConfirmCaption",
                    "FileProducts_To_TestCase_ConfirmCaption"));
            }

            var useCases = GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityName);
            if (CanHandleUseCases(useCases, targetEntityId))
            {
                confirmCaptions.Add(GetConfirmMessage(useCases, "UseCase_To_TestCase_ConfirmCaption",
                    "UseCases_To_TestCase_ConfirmCaption"));
            }

            var requirements = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (CanHandleRequirements(requirements, targetEntityId))
            {
                confirmCaptions.Add(GetConfirmMessage(requirements, "Requirement_To_TestCase_ConfirmCaption",
                    "Requirements_To_TestCase_ConfirmCaption"));
            }

            if (confirmCaptions.Any())
            {
                // Example: one file product and two requirements join the localized single file
                // product caption and the plural requirements caption with " & ".
                return string.Join(" & ", confirmCaptions);
            }

            // When no group can be handled, the base class caption is used.
            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var targetEntityId = GetTargetEntityId(targetViewModel);
            var confirmCaptions = new List<string>();

            var fileProducts = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            if (CanHandleFileProducts(fileProducts, targetEntityId))
            {
                confirmCaptions.Add(GetConfirmMessage(fileProducts, "FileProduct_To_TestCase_ConfirmQuestion",
                    "FileProducts_To_TestCase_ConfirmQuestion"));
            }

            var useCases = GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityName);
            if (CanHandleUseCases(useCases, targetEntityId))
            {
                confirmCaptions.Add(GetConfirmMessage(useCases, "UseCase_To_TestCase_ConfirmQuestion",
                    "UseCases_To_TestCase_ConfirmQuestion"));
            }

            var requirements = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (CanHandleRequirements(requirements, targetEntityId))
            {
                confirmCaptions.Add(GetConfirmMessage(requirements, "Requirement_To_TestCase_ConfirmQuestion",
                    "Requirements_To_TestCase_ConfirmQuestion"));
            }

            if (confirmCaptions.Any())
            {
                // Questions are separated by a blank line, where captions use " & ".
                return string.Join("\n\n", confirmCaptions);
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        private string GetConfirmMessage(IEnumerable<ViewModel> draggedViewModels, string singleDragViewModelMessage,
            string multipleDragViewModelsMessage)
        {
            // Only a count above one selects the plural key; the callers pass only non-empty
            // groups.
            if (draggedViewModels.Count() > 1)
            {
                return LocalizationService.Localize(multipleDragViewModelsMessage);
            }

            return LocalizationService.Localize(singleDragViewModelMessage);
        }

        private bool CanHandleFileProducts(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            // An empty list gives false, not true, which is why CanHandleDrop tests Count == 0
            // separately. The test case id is passed as the first argument and the dragged entity
            // as the second.
            return dropViewModels.Count > 0
                   && dropViewModels.All(
                       vm => DragDropElementExtensions.CanCreateRelationship(targetEntityId, vm.EntityId, "TestCaseAttachRship"));
        }

        private bool CanHandleRequirements(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            // Requirements need the verify relationship, which is also the one the slice droppable
            // checks.
            return dropViewModels.Count > 0
                   && dropViewModels.All(
                       vm => DragDropElementExtensions.CanCreateRelationship(targetEntityId, vm.EntityId, "TestCaseVerifyReqRshp"));
        }

        private bool CanHandleUseCases(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            // Use cases use their own verify relationship, not the requirement one.
            return dropViewModels.Count > 0
                   && dropViewModels.All(
                       vm => DragDropElementExtensions.CanCreateRelationship(targetEntityId, vm.EntityId, "TestCaseVerifyUseCaseRshp"));
        }
    }
}
