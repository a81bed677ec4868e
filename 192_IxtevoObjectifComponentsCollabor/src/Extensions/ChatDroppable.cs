/*
 * Decides whether one dragged view model may be dropped on a chat, either a messenger whose
 * selected chat is not a system chat or a non-system chat itself. The dragged item must pass the
 * same single-element test that the drop extension uses. Copy, link and multi-drop are all turned
 * off.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Extensions
{
  public class ChatDroppable : ViewModelDroppable<ViewModel, ViewModel>
  {
    public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
      // && binds tighter than ||, so each side of the || is one complete test of the target.
      if (targetViewModel is MessengerViewModel messenger && messenger.SelectedChat != null && !messenger.SelectedChat.IsSystemChat
        || targetViewModel is ChatViewModel chat && !chat.IsSystemChat)
      {
        return ElementOnChatDropExtension.GetValidElementToShare([dragViewModel]) != null;
      }
      return false;
    }

    public override bool IsCopyAllowed => false;
    public override bool IsLinkAllowed => false;
    public override bool IsMultiDropAllowed => false;
  }
}
