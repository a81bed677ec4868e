/*
 * Provides a base for drop handlers that are bound to one target view model type. It implements
 * IViewModelDropExtension without generics by casting the target and forwarding to the typed
 * CanHandleDrop, DropOn, DropBelow and DropAbove members, which derived classes override. It also
 * supplies the default confirmation behaviour: whether to ask at all, plus a localized caption,
 * question and icon chosen by drop type and by how many view models remain. Its helpers filter
 * dragged view models by entity type, run a model service drop operation, prune the handled items
 * from the remaining list shared by ref, check access rights and post a localized success message.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Every explicit interface member casts the untyped target to TargetViewModelType, so passing
    /// a target of another type throws InvalidCastException. AcceptedTargetViewModelType exposes
    /// that type.
    /// </summary>
    public abstract class ViewModelDropExtension<TargetViewModelType> : IViewModelDropExtension where TargetViewModelType : ViewModel
    {
        public abstract bool CanHandleDrop(TargetViewModelType targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType);

        /// <summary>
        /// Every extension that does not override this gets 0.
        /// </summary>
        public virtual int Priority =>0;

        /// <summary>
        /// Copies never ask for confirmation. Otherwise it asks when the position is On and a
        /// dragged item's parent entity differs, ignoring version, from the target's entity. It
        /// also asks, at any position, when a dragged item's parent entity differs from the
        /// target's parent entity. Items whose parent has no EntityId never trigger either clause.
        /// For example, dragging a child of A onto B with On asks. Dropping it Below a sibling
        /// whose parent is also A does not ask.
        /// </summary>
        public virtual bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (dropType == DragDropType.Copy)
                return false;

            return (dragDropPosition == DragDropLocation.On && remainingDragViewModels.Any(
                        vm => vm.ParentViewModel.EntityId != null &&
                              !vm.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId)))
                   || (remainingDragViewModels.Any(vm => vm.ParentViewModel.EntityId != null && targetViewModel.ParentViewModel != null &&
                                                         !vm.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.ParentViewModel.EntityId)));

        }

        /// <summary>
        /// Copy, Move and Link each have a singular key and a Multiple key, and the Multiple key is
        /// used only when more than one view model remains. A count of 0 or 1 gives the singular
        /// key. Any other drop type gives an empty string.
        /// </summary>
        public virtual string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (dropType == DragDropType.Copy)
            {
                return remainingDragViewModels.Count > 1 ? LocalizationService.Localize("DragDropStateMachine_CopyMultiple_ConfirmCaption")
                    : LocalizationService.Localize("DragDropStateMachine_Copy_ConfirmCaption");
            }

            if (dropType == DragDropType.Move)
            {
                return remainingDragViewModels.Count > 1 ? LocalizationService.Localize("DragDropStateMachine_MoveMultiple_ConfirmCaption")
                    : LocalizationService.Localize("DragDropStateMachine_Move_ConfirmCaption");
            }

            return dropType == DragDropType.Link
                ? remainingDragViewModels.Count > 1
                    ? LocalizationService.Localize("DragDropStateMachine_LinkMultiple_ConfirmCaption")
                    : LocalizationService.Localize("DragDropStateMachine_Link_ConfirmCaption")
                : string.Empty;
        }

        public virtual ConfirmImage GetConfirmIcon(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType) => ConfirmImage.Exclamation;

        /// <summary>
        /// Uses the same selection as GetConfirmCaption, with keys ending in _ConfirmQuestion
        /// instead of _ConfirmCaption.
        /// </summary>
        public virtual string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (dropType == DragDropType.Copy)
            {
                return remainingDragViewModels.Count > 1 ? LocalizationService.Localize("DragDropStateMachine_CopyMultiple_ConfirmQuestion")
                    : LocalizationService.Localize("DragDropStateMachine_Copy_ConfirmQuestion");
            }

            if (dropType == DragDropType.Move)
            {
                return remainingDragViewModels.Count > 1 ? LocalizationService.Localize("DragDropStateMachine_MoveMultiple_ConfirmQuestion")
                    : LocalizationService.Localize("DragDropStateMachine_Move_ConfirmQuestion");
            }

            return dropType == DragDropType.Link
                ? remainingDragViewModels.Count > 1
                    ? LocalizationService.Localize("DragDropStateMachine_LinkMultiple_ConfirmQuestion")
                    : LocalizationService.Localize("DragDropStateMachine_Link_ConfirmQuestion")
                : string.Empty;
        }

        /// <summary>
        /// Casts the target and delegates to the abstract typed overload that derived classes
        /// implement.
        /// </summary>
        bool IViewModelDropExtension.CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return CanHandleDrop((TargetViewModelType)targetViewModel, remainingDragViewModels, dragDropPosition, dropType);
        }

        void IViewModelDropExtension.DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var typedDropTarget = (TargetViewModelType)targetViewModel;
            DropOn(typedDropTarget, ref remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Forwards to the same typed DropOn as the non-Execute entry point, so both interface
        /// calls do identical work in this base. The same holds for the Below and Above pairs.
        /// </summary>
        void IViewModelDropExtension.ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DropOn((TargetViewModelType)targetViewModel, ref remainingDragViewModels, dropType);
        }

        void IViewModelDropExtension.DropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var typedDropTarget = (TargetViewModelType)targetViewModel;
            DropBelow(typedDropTarget, ref remainingDragViewModels, dropType);
        }

        void IViewModelDropExtension.ExecuteDropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DropBelow((TargetViewModelType)targetViewModel, ref remainingDragViewModels, dropType);
        }

        void IViewModelDropExtension.DropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var typedDropTarget = (TargetViewModelType)targetViewModel;
            DropAbove(typedDropTarget, ref remainingDragViewModels, dropType);
        }

        void IViewModelDropExtension.ExecuteDropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DropAbove((TargetViewModelType)targetViewModel, ref remainingDragViewModels, dropType);
        }

        /// <summary>
        /// The default does nothing. The list is passed by ref, so an override may remove handled
        /// items from it or replace it, and the caller sees either change.
        /// </summary>
        public virtual void DropOn(TargetViewModelType targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
        }

        public virtual void DropBelow(TargetViewModelType targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
        }

        public virtual void DropAbove(TargetViewModelType targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
        }

        public Type AcceptedTargetViewModelType => typeof(TargetViewModelType);


        #region Added message to output provider

        /// <summary>
        /// When the name is null or empty, the tag is "_MESSAGE_|key". Otherwise the name is
        /// appended as "_MESSAGE_|key|name". For example, with name "Report" and
        /// multipleViewModelsAdded true, the tag becomes "_MESSAGE_|" +
        /// addedMultipleWithNameMessage + "|Report". That tag is localized and then added to the
        /// output provider.
        /// </summary>
        public virtual void AddSuccessMessageToOutputProvider(string targetViewModelName, bool multipleViewModelsAdded, string addedSingleMessage, string addedSingleWithNameMessage,
            string addedMultipleMessage, string addedMultipleWithNameMessage)
        {
            string locaTag;
            if (string.IsNullOrEmpty(targetViewModelName))
            {
                locaTag = multipleViewModelsAdded ? $"_MESSAGE_|{ addedMultipleMessage }" : $"_MESSAGE_|{ addedSingleMessage }";
            }
            else
            {
                locaTag = multipleViewModelsAdded
                    ? $"_MESSAGE_|{ addedMultipleWithNameMessage }|{targetViewModelName}"
                    : $"_MESSAGE_|{ addedSingleWithNameMessage }|{targetViewModelName}";
            }

            OutputProvider.Instance.AddMessage(LocalizationService.Localize(locaTag));
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns a new list, so removing items from remainingDragViewModels afterwards leaves the
        /// result unchanged.
        /// </summary>
        protected List<ViewModel> GetViewModelsWithEntityType(IEnumerable<ViewModel> draggedViewModels, string entityTypeName)
        {
            return draggedViewModels.Where(vm => vm.IsEntity(entityTypeName)).ToList();
        }

        /// <summary>
        /// Runs the drop operation of the model service with the dropped view models as input and
        /// the target refreshed, removes them from the remaining ones and gives the target's name.
        /// </summary>
        protected void ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, List<ViewModel> inputViewModels, string modelServiceId, string dropOperationName, out string targetViewModelName)
        {
            ViewModelService.ExecuteOperation(modelServiceId, dropOperationName, targetViewModel, inputViewModels, new List<ViewModel> { targetViewModel }, false);
            // This runs only after ExecuteOperation returns. If the operation throws, the
            // remaining list keeps its items. Every remaining item that inputViewModels contains
            // is removed, so items not in the input stay for other handlers.
            remainingDragViewModels.RemoveAll(inputViewModels.Contains);
            targetViewModelName = targetViewModel.TryGetName();
        }

        /// <summary>
        /// An empty list returns false rather than the true that All would give on an empty
        /// sequence. For example, zero context view models means no read right.
        /// </summary>
        protected bool AllViewModelsHaveReadRight(IList<ViewModel> contextViewModels)
        {
            if (contextViewModels.Count > 0)
            {
                return contextViewModels.All(vm => vm.HasReadAccessKind);
            }

            return false;
        }

        /// <summary>
        /// As with read rights, an empty list counts as lacking write rights.
        /// </summary>
        protected bool AllViewModelsHaveWriteRight(IList<ViewModel> contextViewModels)
        {
            if (contextViewModels.Count > 0)
            {
                return contextViewModels.All(vm => vm.HasWriteAccessKind);
            }

            return false;
        }
        #endregion
    }
}
