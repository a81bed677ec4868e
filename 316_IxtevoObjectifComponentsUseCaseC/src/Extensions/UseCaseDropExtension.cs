/*
 * Decides whether dragged items can be dropped onto a use case, asks for confirmation, and then
 * links each item to that use case. The use case is found in one of three ways: from the view
 * model's use-case context entity, from a use-case diagram node, or from a use-case reference.
 * Dragged view models are split into five kinds by entity type: file products, test cases,
 * requirements, goals and actors. Each kind is checked against one relationship type, and each
 * kind has its own drop operation. CanHandleDrop, the two confirm-text methods and DropOn all use
 * the same per-kind checks, so a kind they accept is also the kind that gets dropped and
 * described.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// Each kind of dragged entity goes to a drag-drop service and an operation named by the
    /// constants below. File products, goals and actors use the use-case service; test cases and
    /// requirements use their own components' services.
    /// </summary>
    public class UseCaseDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Full entity type names are compared with the types of the view models, both to recognise
        /// the target and to sort the dragged items into kinds.
        /// </summary>
        private const string ActorEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor";
        private const string FileProductEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";
        private const string GoalEntityName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";

        private const string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        private const string UseCaseReferenceEntityName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
        /// <summary>
        /// This is computed from the node view model's type at run time because a type's full name
        /// cannot be a compile-time constant; it is the key passed to TryGetNodeSemanticElement.
        /// </summary>
        private static readonly string UseCaseNodeName = typeof (UseCaseDiagramUseCaseNodeViewModel).FullName;
        private const string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string TestCaseEntityName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        private const string UseCaseModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseDragDropService";
        private const string DropFileProductsOperationName = "DropFileProductsOnUseCase";
        private const string DropGoalsOperationName = "DropGoalsOnUseCase";
        private const string DropActorsOperationName = "DropActorsOnUseCase";
        private const string TestCaseModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDragDropService";
        private const string DropTestCasesOperationName = "DropTestCasesOnUseCase";
        private const string RequirementModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";
        private const string DropRequirementsOnUseCaseOperationName = "DropRequirementsOnUseCase";

        /// <summary>
        /// Returns the largest value an int can hold, so no other extension can report a higher
        /// priority than this one.
        /// </summary>
        public override int Priority
        {
            get
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Accepts the drop only when it lands directly on the target and the target resolves to a
        /// use case. Every dragged kind that is present must then pass its relationship check. A
        /// kind with no dragged items does not block the drop. Each flag is ANDed with the one
        /// before it, so the first failing kind makes the method return false.
        /// </summary>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            EntityId targetEntityId;
            // The three lookups run in the same order as in GetTargetEntityId. The first one that
            // succeeds supplies the use-case id that every later check uses.
            if (!targetViewModel.TryGetContextEntityId(UseCaseEntityName, out targetEntityId) &&
                !targetViewModel.TryGetNodeSemanticElement(UseCaseNodeName, out targetEntityId) &&
                !this.IsUseCaseReference(targetViewModel, out targetEntityId))
            {
                return false;
            }

            var fileProducts = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            var canHandleFileProducts = fileProducts.Count == 0 ||
                                        this.CanHandleFileProducts(fileProducts, targetEntityId);

            var goals = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            var handleGoals = canHandleFileProducts &&
                              (goals.Count == 0 || this.CanHandleGoals(goals, targetEntityId));

            var actors = GetViewModelsWithEntityType(remainingDragViewModels, ActorEntityName);
            var handleActors = handleGoals &&
                              (actors.Count == 0 || this.CanHandleActors(actors, targetEntityId));

            var testCases = GetViewModelsWithEntityType(remainingDragViewModels, TestCaseEntityName);
            var handleTestCases = handleActors &&
                                  (testCases.Count == 0 || this.CanHandleTestCases(testCases, targetEntityId));

            var requirement = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            return handleTestCases &&
                   (requirement.Count == 0 || this.CanHandleRequirements(requirement, targetEntityId));
        }

        /// <summary>
        /// Returns true whenever the view model is a use-case reference entity. The id is read from
        /// its UseCaseId field, and the result of that read is ignored. The id is set to null
        /// first, so a view model of another type reports false with a null id.
        /// </summary>
        private bool IsUseCaseReference(ViewModel targetViewModel, out EntityId useCaseEntityId)
        {
            useCaseEntityId = null;
            if (!targetViewModel.IsEntity(UseCaseReferenceEntityName))
            {
                return false;
            }

            targetViewModel.TryGetEntityId("UseCaseId", out useCaseEntityId);
            return true;
        }

        /// <summary>
        /// Resolves the use case the same way CanHandleDrop does and returns whatever id the last
        /// lookup tried left behind. DropOn and the confirm-text methods call it so that they act
        /// on the same use case that CanHandleDrop checked.
        /// </summary>
        private EntityId GetTargetEntityId(ViewModel targetViewModel)
        {
            EntityId targetEntityId = null;
            if (!targetViewModel.TryGetContextEntityId(UseCaseEntityName, out targetEntityId) &&
                !targetViewModel.TryGetNodeSemanticElement(UseCaseNodeName, out targetEntityId))
            {
                this.IsUseCaseReference(targetViewModel, out targetEntityId);
            }

            return targetEntityId;
        }

        /// <summary>
        /// A null target is reported to the user through the output provider and nothing is
        /// dropped. Otherwise each kind is handled in turn: file products, test cases,
        /// requirements, goals, then actors. This order differs from the order in which
        /// CanHandleDrop checks the kinds.
        /// </summary>
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (targetViewModel == null)
            {
                OutputProvider.Instance.AddMessage(LocalizationService.Localize("_MESSAGE_|Elements_To_UseCase_NoTarget"));
                return;
            }

            var targetEntityId = this.GetTargetEntityId(targetViewModel);

            // The list is passed by reference to each handler. ExecuteDropOn can therefore change
            // it, and each later handler filters the list as the previous handler left it.
            HandleFileProducts(targetViewModel, targetEntityId, ref remainingDragViewModels);
            HandleTestCases(targetViewModel, targetEntityId, ref remainingDragViewModels);
            HandleRequirements(targetViewModel, targetEntityId, ref remainingDragViewModels);
            HandleGoals(targetViewModel, targetEntityId, ref remainingDragViewModels);
            HandleActors(targetViewModel, targetEntityId, ref remainingDragViewModels);
        }

        /// <summary>
        /// Links the dragged file products to the use case through the use-case service. An empty
        /// subset fails CanHandleFileProducts, so nothing is executed and no message is shown when
        /// no file products were dragged.
        /// </summary>
        private void HandleFileProducts(ViewModel targetViewModel, EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var fileProducts = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            if (this.CanHandleFileProducts(fileProducts, targetEntityId))
            {
                string message;
                this.ExecuteDropOn(
                    targetViewModel,
                    ref remainingDragViewModels,
                    fileProducts,
                    UseCaseModelServiceId,
                    DropFileProductsOperationName,
                    out message);
                // The message from the drop operation and a plural flag (true for more than one
                // item) go to the output helper together with four resource keys. The keys cover
                // one item or several, each with and without the use case named.
                AddSuccessMessageToOutputProvider(
                    message,
                    fileProducts.Count() > 1,
                    "FileProduct_To_UseCase_Added",
                    "FileProduct_To_UseCase_Added_WithUseCase",
                    "FileProducts_To_UseCase_Added",
                    "FileProducts_To_UseCase_Added_WithUseCase");
            }
        }

        /// <summary>
        /// Sends the dragged test cases to the test-case service's drop operation, but only if
        /// every one of them can form a verify relationship with the use case.
        /// </summary>
        private void HandleTestCases(ViewModel targetViewModel, EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var testCases = GetViewModelsWithEntityType(remainingDragViewModels, TestCaseEntityName);
            if (this.CanHandleTestCases(testCases, targetEntityId))
            {
                string message;
                this.ExecuteDropOn(
                    targetViewModel,
                    ref remainingDragViewModels,
                    testCases,
                    TestCaseModelServiceId,
                    DropTestCasesOperationName,
                    out message);
                AddSuccessMessageToOutputProvider(
                    message,
                    testCases.Count() > 1,
                    "TestCase_To_UseCase_Added",
                    "TestCase_To_UseCase_Added_WithUseCase",
                    "TestCases_To_UseCase_Added",
                    "TestCases_To_UseCase_Added_WithUseCase");
            }
        }

        /// <summary>
        /// Sends the dragged requirements to the requirement service. The check asks whether each
        /// requirement can form a derived-requirement relationship toward the use case.
        /// </summary>
        private void HandleRequirements(ViewModel targetViewModel, EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var requirements = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (this.CanHandleRequirements(requirements, targetEntityId))
            {
                string message;
                this.ExecuteDropOn(
                    targetViewModel,
                    ref remainingDragViewModels,
                    requirements,
                    RequirementModelServiceId,
                    DropRequirementsOnUseCaseOperationName,
                    out message);
                AddSuccessMessageToOutputProvider(
                    message,
                    requirements.Count() > 1,
                    "Requirement_To_UseCase_Added",
                    "Requirement_To_UseCase_Added_WithUseCase",
                    "Requirements_To_UseCase_Added",
                    "Requirements_To_UseCase_Added_WithUseCase");
            }
        }

        /// <summary>
        /// Sends the dragged goals to the use-case service. Unlike for actors and requirements, the
        /// relationship check runs from the use case toward each goal.
        /// </summary>
        private void HandleGoals(ViewModel targetViewModel, EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var goals = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (this.CanHandleGoals(goals, targetEntityId))
            {
                string message;
                this.ExecuteDropOn(
                    targetViewModel,
                    ref remainingDragViewModels,
                    goals,
                    UseCaseModelServiceId,
                    DropGoalsOperationName,
                    out message);
                AddSuccessMessageToOutputProvider(
                    message,
                    goals.Count() > 1,
                    "Goal_To_UseCase_Added",
                    "Goal_To_UseCase_Added_WithUseCase",
                    "Goals_To_UseCase_Added",
                    "Goals_To_UseCase_Added_WithUseCase");
            }
        }

        /// <summary>
        /// Sends the dragged actors to the use-case service once each actor can form a communicates
        /// relationship with the use case.
        /// </summary>
        private void HandleActors(ViewModel targetViewModel, EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var actors = GetViewModelsWithEntityType(remainingDragViewModels, ActorEntityName);
            if (this.CanHandleActors(actors, targetEntityId))
            {
                string message;
                this.ExecuteDropOn(
                    targetViewModel,
                    ref remainingDragViewModels,
                    actors,
                    UseCaseModelServiceId,
                    DropActorsOperationName,
                    out message);
                AddSuccessMessageToOutputProvider(
                    message,
                    actors.Count() > 1,
                    "Actor_To_UseCase_Added",
                    "Actor_To_UseCase_Added_WithUseCase",
                    "Actors_To_UseCase_Added",
                    "Actors_To_UseCase_Added_WithUseCase");
            }
        }

        /// <summary>
        /// Builds one caption segment for each kind that would be dropped, checking the kinds in
        /// the same order as DropOn. The segments are joined with " &amp; ". For example, dragging
        /// two goals and one actor gives the plural goals caption, then " &amp; ", then the
        /// singular actor caption. If no kind qualifies, the base caption is returned.
        /// </summary>
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var confirmCaptions = new List<string>();
            var targetEntityId = this.GetTargetEntityId(targetViewModel);

            var fileProductViewModels = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            if (this.CanHandleFileProducts(fileProductViewModels, targetEntityId))
            {
                confirmCaptions.Add(this.GetConfirmMessage(
                    fileProductViewModels,
                    "FileProduct_To_UseCase_ConfirmCaption",
                    "FileProducts_To_UseCase_ConfirmCaption"));
            }

            var testCaseViewModels = GetViewModelsWithEntityType(remainingDragViewModels, TestCaseEntityName);
            if (this.CanHandleTestCases(testCaseViewModels, targetEntityId))
            {
                confirmCaptions.Add(this.GetConfirmMessage(
                    testCaseViewModels,
                    "TestCase_To_UseCase_ConfirmCaption",
                    "TestCases_To_UseCase_ConfirmCaption"));
            }

            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (this.CanHandleRequirements(requirementViewModels, targetEntityId))
            {
                confirmCaptions.Add(this.GetConfirmMessage(
                    requirementViewModels,
                    "Requirement_To_UseCase_ConfirmCaption",
                    "Requirements_To_UseCase_ConfirmCaption"));
            }

            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (this.CanHandleGoals(goalViewModels, targetEntityId))
            {
                confirmCaptions.Add(this.GetConfirmMessage(
                    goalViewModels,
                    "Goal_To_UseCase_ConfirmCaption",
                    "Goals_To_UseCase_ConfirmCaption"));
            }

            var actorViewModels = GetViewModelsWithEntityType(remainingDragViewModels, ActorEntityName);
            if (this.CanHandleActors(actorViewModels, targetEntityId))
            {
                confirmCaptions.Add(this.GetConfirmMessage(
                    actorViewModels,
                    "Actor_To_UseCase_ConfirmCaption",
                    "Actors_To_UseCase_ConfirmCaption"));
            }

            // No caption segments means this extension has nothing to describe, so the caption is
            // left to the base class.
            if (confirmCaptions.Any())
            {
                return string.Join(" & ", confirmCaptions);
            }

            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Works like GetConfirmCaption but uses the question resource keys. The segments are
        /// joined with a blank line between them, so each kind's question appears as its own
        /// paragraph.
        /// </summary>
        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var confirmQuestions = new List<string>();
            var targetEntityId = this.GetTargetEntityId(targetViewModel);

            var fileProductViewModels = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            if (this.CanHandleFileProducts(fileProductViewModels, targetEntityId))
            {
                confirmQuestions.Add(this.GetConfirmMessage(
                    fileProductViewModels,
                    "FileProduct_To_UseCase_ConfirmQuestion",
                    "FileProducts_To_UseCase_ConfirmQuestion"));
            }

            var testCaseViewModels = GetViewModelsWithEntityType(remainingDragViewModels, TestCaseEntityName);
            if (this.CanHandleTestCases(testCaseViewModels, targetEntityId))
            {
                confirmQuestions.Add(this.GetConfirmMessage(
                    testCaseViewModels,
                    "TestCase_To_UseCase_ConfirmQuestion",
                    "TestCases_To_UseCase_ConfirmQuestion"));
            }

            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (this.CanHandleRequirements(requirementViewModels, targetEntityId))
            {
                confirmQuestions.Add(this.GetConfirmMessage(
                    requirementViewModels,
                    "Requirement_To_UseCase_ConfirmQuestion",
                    "Requirements_To_UseCase_ConfirmQuestion"));
            }

            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (this.CanHandleGoals(goalViewModels, targetEntityId))
            {
                confirmQuestions.Add(this.GetConfirmMessage(
                    goalViewModels,
                    "Goal_To_UseCase_ConfirmQuestion",
                    "Goals_To_UseCase_ConfirmQuestion"));
            }

            var actorViewModels = GetViewModelsWithEntityType(remainingDragViewModels, ActorEntityName);
            if (this.CanHandleActors(actorViewModels, targetEntityId))
            {
                confirmQuestions.Add(this.GetConfirmMessage(
                    actorViewModels,
                    "Actor_To_UseCase_ConfirmQuestion",
                    "Actors_To_UseCase_ConfirmQuestion"));
            }

            if (confirmQuestions.Any())
            {
                return string.Join("\n\n", confirmQuestions);
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Localizes the plural key when more than one view model is given and the singular key
        /// otherwise. Callers only call it after a CanHandle check has passed, so it always
        /// receives at least one view model.
        /// </summary>
        private string GetConfirmMessage(IEnumerable<ViewModel> draggedViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
        {
            if (draggedViewModels.Count() > 1)
            {
                return LocalizationService.Localize(multipleDragViewModelsMessage);
            }

            return LocalizationService.Localize(singleDragViewModelMessage);
        }

        /// <summary>
        /// Each CanHandle method returns false for an empty list, even though All on an empty list
        /// would be true. That keeps DropOn and the confirm-text methods from acting on kinds that
        /// were not dragged. CanHandleDrop handles empty kinds on its own through its Count == 0
        /// checks. For actors, the relationship is checked from each actor toward the use case.
        /// </summary>
        private bool CanHandleActors(IList<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => vm.EntityId.CanCreateRelationship(targetEntityId, "CommunicatesRelationship"));
        }

        /// <summary>
        /// For file products the relationship is checked from the use case toward each file
        /// product, the opposite direction from actors.
        /// </summary>
        private bool CanHandleFileProducts(IList<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => targetEntityId.CanCreateRelationship(vm.EntityId, "UseCaseAttachRship"));
        }

        /// <summary>
        /// For goals the relationship is checked from the use case toward each goal, in the same
        /// direction as for file products.
        /// </summary>
        private bool CanHandleGoals(IList<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => targetEntityId.CanCreateRelationship(vm.EntityId, "GoalDerivedUseCaseRshp"));
        }

        /// <summary>
        /// For requirements the relationship is checked from each requirement toward the use case.
        /// </summary>
        private bool CanHandleRequirements(IList<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => vm.EntityId.CanCreateRelationship(targetEntityId, "UseCaseDerivedReqRshp"));
        }

        /// <summary>
        /// For test cases the relationship is checked from each test case toward the use case. A
        /// single test case that fails the check rejects the whole test-case group.
        /// </summary>
        private bool CanHandleTestCases(IList<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => vm.EntityId.CanCreateRelationship(targetEntityId, "TestCaseVerifyUseCaseRshp"));
        }
    }
}
