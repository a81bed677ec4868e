/*
 * Copies output messages returned by an operation into the application's output provider,
 * translating each message's type to the framework's message type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class OutputProviderService
    {
        public static bool ProcessOutputMessagesResult(OutputMessagesViewModel resultOutputMessages)
        {
            bool messagesProcessed = false;

	        // Null input counts as nothing processed, so callers get false, just as for an empty
	        // message list.
	        if (resultOutputMessages == null)
	        {
		        return false;
	        }

	        foreach (var msg in resultOutputMessages.Messages)
            {
                switch (msg.MessageType)
                {
                    case OutputMessageType.Info:
                        OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Info, msg.Message);
                        break;
                    case OutputMessageType.Warning:
                        OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Warning, msg.Message);
                        break;
                    case OutputMessageType.Error:
                        OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, msg.Message);
                        break;
                }
                // Set for every message, including one whose type matches none of the three cases
                // and is therefore not added.
                messagesProcessed = true;
            }

            return messagesProcessed;
        }
    }
}
