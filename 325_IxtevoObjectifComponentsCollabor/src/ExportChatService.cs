/*
 * Turns a chat's message history into a plain-text export for the current session's user, reached
 * through ExecuteCommand's operation-id dispatch. ExportChatAsText picks the messages to keep,
 * ChatMessageToText renders each one as a timestamped line with an optional shared-element line,
 * and the joined text goes back in a ResultViewData's StringResult.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices
{
    public class ExportChatService : IModelService
    {
        public ViewData ExportChatAsText(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Chat chat = contextEntity as Chat ?? throw new Exception("Conntext Entity must be of type Chat");
            ResultViewData result = new ResultViewData();
            DatabaseUser currentUser = session.GetDatabaseUser();
            // Null when the session user is not a member of the chat; the filter below then skips
            // the cleared-date check and keeps every non-system message.
            ChatUser currentChatUser = chat.ChatUsers.FirstOrDefault(cu=> cu.DatabaseUser?.Id == currentUser.Id);
            StringBuilder output = new StringBuilder();
            
            // Messages sent at or before the user's ChatClearedDate are left out, so an export
            // made after clearing starts with the first later message.
            foreach (var chatMessage in chat.ChatMessages.Where(m => !GetIsSystemMessage(m) && 
                                                                     (currentChatUser?.ChatClearedDate == null || 
                                                                      m.SendDate > currentChatUser.ChatClearedDate)))
            {
                // Each rendered message already ends in a newline, so AppendLine leaves a blank
                // line between messages.
                output.AppendLine(ChatMessageToText(chatMessage));
            }

            result.StringResult = output.ToString();
            return result;
        }

        private static string ChatMessageToText(ChatMessage message)
        {
            StringBuilder result = new StringBuilder();
            // Converted to the server process's local time zone, not the reader's.
            result.Append(message.SendDate.ToLocalTime());
            result.Append(" - ");
            result.Append(message.SendByUserFullName);
            result.Append(": ");
            result.AppendLine(message.Content);

            if (!String.IsNullOrWhiteSpace(message.SharedElementName))
            {
                result.AppendLine($"_SHAREDELEMENT_: {message.SharedElementName}");
            }

            return result.ToString();
        }

        private static bool GetIsSystemMessage(ChatMessage message)
        {
            // A message counts as a system message only when it has neither a sender object nor a
            // non-blank sender name.
            return message.SendByUser == null && System.String.IsNullOrWhiteSpace(message.SendByUserFullName);
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "ExportChatAsText")
            {
                result = ExportChatAsText(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return result;
        }
    }
}
