/*
 * Loads a chat's messages by calling the messenger service's LoadChatMessages operation. The
 * inputs are an optional result whose DateTimeResult holds the send date of the oldest loaded
 * message, followed by the chat view model itself. Execute gathers these inputs and runs the
 * operation through ViewModelService. When the output is a ChatViewModel, Execute calls
 * InitOldestLoadedMessage on it, so a later call sends the updated date.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ChatViewLoadChatMessagesCommand : ExecuteCmd<ChatViewModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService"; }
		}

		protected override string OperationId
		{
			get { return "LoadChatMessages"; }
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ChatViewModel contextViewModel)
		{
			List<ViewModel> viewModels = new List<ViewModel>();
			viewModels.Add(contextViewModel);

			return new List<ViewModel>();
		}

        protected override bool GetExecuteAsync(ChatViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override ViewModel Execute(ChatViewModel contextViewModel, bool executeAsync)
        {
            var inputs = GetInputViewModels(contextViewModel);

            ViewModel outputVM = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
            inputs, new List<ViewModel>(), executeAsync, null);

            // Output that is null or is not a ChatViewModel is returned unchanged, without
            // re-initialising.
            ChatViewModel ret = outputVM as ChatViewModel;
            if (ret != null)
            {
                ret.InitOldestLoadedMessage();
            }
            return outputVM;
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ChatViewModel contextViewModel)
        {
            // If nothing is recorded yet, initialisation is tried first. If it still gives null,
            // only the context is yielded, so no date is sent.
            if (contextViewModel.OldestLoadedMessage == null)
            {
                contextViewModel.InitOldestLoadedMessage();
            }
            if (contextViewModel.OldestLoadedMessage != null)
            {
                // A fresh ResultViewModel, set up with InitNew(null), carries the date.
                var res = new ResultViewModel();
                res.InitNew(null);
                res.DateTimeResult = contextViewModel.OldestLoadedMessage.SendDate;
                yield return res;
            }
            yield return contextViewModel;
        }
        
    }
}
