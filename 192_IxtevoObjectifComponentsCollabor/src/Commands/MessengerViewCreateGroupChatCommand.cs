/*
 * Opens the chat dialog for creating a group chat from the messenger view, with a wait cursor
 * while the dialog model is built and shown. Init is public and static so other code can build the
 * same dialog model without running the command. It starts a new ChatDialogModel with no owner
 * entity and the given view model as parent.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;


namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class MessengerViewCreateGroupChatCommand : ViewModelCommand<MessengerViewModel>
    {
        #region ViewModelCommand<MessengerViewModel>

        public override void Execute(MessengerViewModel contextViewModel, object contextView)
        {
            // The wait cursor is reset once the dialog closes, whether it is confirmed or cancelled.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            ChatDialogModel data = Init(contextViewModel);
            // The dialog's result is not read here.
            ViewModelService.ViewService.ShowDialog(data, contextView);
            ViewModelService.CursorService.ResetOverrideCursor();
        }

        #endregion

        #region SelectFromDialogAndProcessCmd

        public static ChatDialogModel Init(ViewModel parentViewModel)
        {
            ChatDialogModel dialogModel = new ChatDialogModel();
            dialogModel.InitNew(ownerEntityId: null, parentViewModel: parentViewModel);

            return dialogModel;
        }

        #endregion
    }
}
