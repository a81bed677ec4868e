/*
 * Handles dropping one element onto a chat: it records the element's id and name on the target
 * chat and makes that chat the messenger's selected chat. GetValidElementToShare, which
 * ChatDroppable also calls, accepts only a single dragged view model whose entity super type is
 * the element interface. DropOn first swaps a surrogate for its associated element, then stops
 * unless the name is non-blank and both a chat and a messenger are found. Confirmation is never
 * enabled, and the priority is int.MaxValue.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Extensions
{
  public class ElementOnChatDropExtension : ViewModelDropExtension<ViewModel>
  {
    internal static ViewModel? GetValidElementToShare(List<ViewModel> remainingDragViewModels)
    {
      // Two dragged items give null even when both are elements.
      if (remainingDragViewModels.Count == 1)
      {
        return remainingDragViewModels.FirstOrDefault(v => { return v.EntityId != null && v.EntityId.EntitySuperTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"; });
      }
      return null;
    }

    public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
    {
      return GetValidElementToShare(remainingDragViewModels) != null &&
        (targetViewModel is MessengerViewModel messenger && messenger.SelectedChat != null
        || targetViewModel is ChatViewModel);
    }

    public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      var viewModel = GetValidElementToShare(remainingDragViewModels);
      // The list is cleared before any early return, so no later extension gets these items, even
      // when the drop is dropped silently.
      remainingDragViewModels.Clear();
      if (viewModel == null)
        return;
      // A surrogate is replaced by its associated element, so the chat shares the real element's
      // id.
      var associatedElement = SurrogateElementDropService.GetAssociatedElementOfSurrogate(viewModel);
      if (associatedElement != null)
      {
        viewModel = associatedElement;
      }
      var elementId = viewModel.EntityId;
      if (elementId == null)
        return;
      viewModel.TryGetElementName(elementId, out var name);
      if (elementId == null || string.IsNullOrWhiteSpace(name))
        return;
      MessengerViewModel? messenger;
      ChatViewModel? chat;
      // On a messenger the chat is its selected chat, or null if that is not a ChatViewModel;
      // otherwise the messenger is found from the target or its parents.
      if (targetViewModel is MessengerViewModel mvm)
      {
        messenger = mvm;
        chat = mvm.SelectedChat as ChatViewModel;
      }
      else
      {
        messenger = targetViewModel.GetThisOrParentViewModelOfType<MessengerViewModel>();
        chat = targetViewModel as ChatViewModel;
      }
      if (chat == null || messenger == null)
        return;
      chat.SharedElementId = elementId;
      chat.SharedElementName = name;
      messenger.SelectedChat = chat;
    }

    public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
    {
      return false;
    }

    public override int Priority => int.MaxValue;
  }
}
