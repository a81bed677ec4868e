/*
 * Handles dropping use cases, or references to use cases, onto an actor so that a communicates
 * relationship links the actor to each use case. CanHandleDrop, GetConfirmCaption,
 * GetConfirmQuestion and DropOn all find the target actor through GetTargetEntityId. They all
 * filter the dragged items through GetUseCaseViewModels, which turns each reference into a new
 * UseCaseViewModel built from its UseCaseId. DropOn first swaps those references for use case view
 * models inside the caller's list, then runs the DropUseCasesOnActor operation of the use case
 * drag-drop service and posts a localized success message.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    public class ActorDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Full type name of actor diagram nodes, used to find an actor behind a diagram node when
        /// the view model carries no actor context entity.
        /// </summary>
        private static readonly string ActorNodeViewName = typeof(UseCaseDiagramActorNodeViewModel).FullName;
        private const string ActorEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor";
        private const string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        private const string UseCaseReferenceEntityName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
        private const string UseCaseModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseDragDropService";
        private const string DropUseCasesOnActorOperationName = "DropUseCasesOnActor";

        /// <summary>
        /// Returns int.MaxValue, the largest value an int priority can take.
        /// </summary>
        public override int Priority => int.MaxValue;

        /// <summary>
        /// A drop is accepted only directly On a target whose actor is writable, and only if at
        /// least one dragged item turns out to be a use case. Dragged items that are neither use
        /// cases nor references are filtered out rather than rejecting the drop.
        /// </summary>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            // The null test must come first because CanHandleUseCases dereferences targetEntityId.
            if (targetEntityId == null || !targetEntityId.HasWriteAccessKind())
            {
                return false;
            }

            List<ViewModel> useCaseViewModels = GetUseCaseViewModels(remainingDragViewModels);
            return CanHandleUseCases(useCaseViewModels, targetEntityId);
        }

        /// <summary>
        /// Keeps only items that have an entity id, in their original order. Use cases are kept as
        /// they are; references are mapped to use case view models, and references without a
        /// UseCaseId are skipped. For example, dragging one use case, one reference and one package
        /// yields two view models.
        /// </summary>
        private List<ViewModel> GetUseCaseViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            List<ViewModel> useCaseViewModels = new List<ViewModel>();

            foreach (ViewModel viewModel in remainingDragViewModels.Where(viewModel => viewModel.EntityId != null))
            {
                if (viewModel.IsEntity(UseCaseEntityName))
                {
                    useCaseViewModels.Add(viewModel);
                }
                else if (viewModel.IsEntity(UseCaseReferenceEntityName))
                {
                    ViewModel useCaseViewModel = GetUseCaseViewModelFromReference(viewModel);
                    if (useCaseViewModel != null)
                    {
                        useCaseViewModels.Add(useCaseViewModel);
                    }
                }
            }

            return useCaseViewModels;
        }

        /// <summary>
        /// Returns a new view model that is separate from the dragged reference and initialised
        /// only from the reference's UseCaseId entry. Returns null when the reference has no such
        /// entry.
        /// </summary>
        private ViewModel GetUseCaseViewModelFromReference(ViewModel useCaseReferenceViewModel)
        {
            if (useCaseReferenceViewModel.TryGetEntityId("UseCaseId", out EntityId useCaseEntityId))
            {
                UseCaseViewModel useCaseViewModel = new UseCaseViewModel();
                useCaseViewModel.Init(useCaseEntityId, null);
                return useCaseViewModel;
            }

            return null;
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // With no target, the drop only posts a localized message and changes nothing.
            if (targetViewModel == null)
            {
                OutputProvider.Instance.AddMessage(LocalizationService.Localize("_MESSAGE_|Elements_To_Actor_NoTarget"));

                return;
            }

            // This must run before HandleUseCases, so that the list passed by ref to ExecuteDropOn
            // holds use case view models where the references were.
            ReplaceReferencesWithAssociatedUseCases(remainingDragViewModels);

            HandleUseCases(targetViewModel, ref remainingDragViewModels);
        }

        /// <summary>
        /// Changes the caller's list in place. Each resolvable reference is removed and its use
        /// case view model is appended at the end, so the order changes. ToList takes a snapshot
        /// first, because changing a List while enumerating it throws InvalidOperationException.
        /// </summary>
        private void ReplaceReferencesWithAssociatedUseCases(List<ViewModel> contextViewModels)
        {
            foreach (ViewModel useCaseReferenceViewModel in contextViewModels.Where(viewModel => viewModel.IsEntity(UseCaseReferenceEntityName)).ToList())
            {
                ViewModel useCaseViewModel = GetUseCaseViewModelFromReference(useCaseReferenceViewModel);
                if (useCaseViewModel != null)
                {
                    contextViewModels.Remove(useCaseReferenceViewModel);
                    contextViewModels.Add(useCaseViewModel);
                }
            }
        }

        private void HandleUseCases(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            // The references have already been replaced, so this filter now picks up the appended
            // use case view models directly. CanHandleUseCases is checked again on this list.
            List<ViewModel> useCaseViewModels = GetUseCaseViewModels(remainingDragViewModels).ToList();
            if (CanHandleUseCases(useCaseViewModels, targetEntityId))
            {
                ExecuteDropOn(targetViewModel, ref remainingDragViewModels, useCaseViewModels,
                              UseCaseModelServiceId, DropUseCasesOnActorOperationName, out string operationDisplayName);

                // A count above 1 selects the plural message keys; exactly one selects the
                // singular keys. Each key comes in a plain form and a form that names the actor.
                AddSuccessMessageToOutputProvider(operationDisplayName, useCaseViewModels.Count() > 1,
                                                  "UseCase_To_Actor_Added", "UseCase_To_Actor_Added_WithActor",
                                                  "UseCases_To_Actor_Added", "UseCases_To_Actor_Added_WithActor");
            }
        }

        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            List<string> confirmCaptions = new List<string>();

            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            List<ViewModel> contextUseCaseViewModels = GetUseCaseViewModels(remainingDragViewModels);
            if (CanHandleUseCases(contextUseCaseViewModels, targetEntityId))
            {
                confirmCaptions.Add(GetConfirmMessage(contextUseCaseViewModels, "UseCase_To_Actor_ConfirmCaption", "UseCases_To_Actor_ConfirmCaption"));
            }

            // The list can hold at most one caption here. When no use case qualifies, the base
            // caption is returned instead.
            return confirmCaptions.Any() ? string.Join(" & ", confirmCaptions) : base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            List<string> confirmQuestions = new List<string>();

            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            List<ViewModel> contextUseCaseViewModels = GetUseCaseViewModels(remainingDragViewModels);
            if (CanHandleUseCases(contextUseCaseViewModels, targetEntityId))
            {
                confirmQuestions.Add(GetConfirmMessage(contextUseCaseViewModels, "UseCase_To_Actor_ConfirmQuestion", "UseCases_To_Actor_ConfirmQuestion"));
            }

            // The question works the same way as the caption, but with paragraph breaks as the
            // separator.
            return confirmQuestions.Any() ? string.Join("\n\n", confirmQuestions) : base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        private string GetConfirmMessage(IEnumerable<ViewModel> draggedViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
        {
            // A count of 0 or 1 uses the singular key.
            if (draggedViewModels.Count() > 1)
            {
                return LocalizationService.Localize(multipleDragViewModelsMessage);
            }
            return LocalizationService.Localize(singleDragViewModelMessage);
        }

        private EntityId GetTargetEntityId(ViewModel targetViewModel)
        {
            EntityId targetEntityId = null;
            // The actor context entity is tried first; the actor diagram node's semantic element
            // is the fallback. Callers treat a null result as "no actor".
            if (!targetViewModel.TryGetContextEntityId(ActorEntityName, out targetEntityId))
            {
                targetViewModel.TryGetNodeSemanticElement(ActorNodeViewName, out targetEntityId);
            }
            return targetEntityId;
        }

        private bool CanHandleUseCases(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            // An empty list returns false. Because of All, a single use case that cannot be linked
            // to the actor blocks the whole drop.
            return dropViewModels.Count > 0 && dropViewModels.All(vm => targetEntityId.CanCreateRelationship(vm.EntityId, "CommunicatesRelationship", true));
        }
    }
}
