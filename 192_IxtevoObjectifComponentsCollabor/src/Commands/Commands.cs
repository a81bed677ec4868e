/*
 * Handles the messenger view's commands and those of the conference dialog: sending chat messages,
 * creating chats, starting video conferences, attaching or removing a shared element, and managing
 * conference participants. Server work goes through ViewModelService.ExecuteOperation, which takes
 * a service id string and an operation id string. The messenger's SelectedChat is shared state.
 * The share commands write SharedElementId and SharedElementName on it, and the send command reads
 * those with MessageText and then clears all three. Conference participants are collected in a
 * ConferenceDialogModel by the select and remove commands while its dialog is open. The
 * start-conference command then uses that model to create the chat and the conference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    #region MessengerView

    #region MessengerViewSendTextMessageCommand

    /// <summary>
    /// Sends the selected chat's text and shared element, then empties the chat's input fields.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class MessengerViewSendTextMessageCommand : ViewModelCommand<MessengerViewModel>
    {
        public override void Execute(MessengerViewModel contextViewModel, object contextView)
        {
            // Auto-scroll is switched on before the send, so it is already set when the returned
            // chat or message is added to the messenger.
            contextViewModel.AutoScrollEnabled = true;
            SendMessage(contextViewModel);
            // This is reached only when SendMessage does not throw, so a failed send keeps the
            // typed text and the shared element for another try.
            ClearChatFields(contextViewModel.SelectedChat);
        }

        private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
        private const string SendChatMessageOperationId = "SendChatMessage";

        /// <summary>
        /// Returns null when there is nothing to send. Otherwise it returns the created
        /// ChatViewModel or the sent ChatMessageViewModel. A CreateChatViewModel (a chat that does
        /// not exist yet) is sent in the context of the other user. An existing ChatViewModel is
        /// its own context.
        /// </summary>
        public static ViewModel SendMessage(MessengerViewModel contextViewModel)
        {
            IChatView chat = contextViewModel.SelectedChat;

            // A null text becomes empty before trimming, so "  hi " becomes "hi" and "   " becomes
            // "".
            string messageText = (chat.MessageText ?? string.Empty).Trim();
            EntityId sharedElementId = chat.SharedElementId;
            string sharedElementName = chat.SharedElementName;

            // Text and a shared element are each enough on their own, so a message holding only a
            // shared element is still sent.
            if (string.IsNullOrWhiteSpace(messageText) && sharedElementId == null)
            {
                return null;
            }

            ViewModel serviceContextViewModel = null;
            ChatViewModel chatViewModel = null;
            if (chat is CreateChatViewModel createChatViewModel)
            {
                // Takes the first chat user whose id differs from the active user's id. If every
                // listed user is the active user, chatUser stays null and the exception below is
                // thrown.
                var chatUser = createChatViewModel.ChatUsers.FirstOrDefault(cu => cu.DatabaseUserId?.Id != ApplicationService.ActiveDatabaseUser.EntityId?.Id);
                if (chatUser != null)
                {
                    var entityContextViewModel = new EntityContextViewModel();
                    entityContextViewModel.Init(chatUser.DatabaseUserId);
                    serviceContextViewModel = entityContextViewModel;
                }
            }
            else if (chat is ChatViewModel)
            {
                chatViewModel = (ChatViewModel)chat;
                serviceContextViewModel = chatViewModel;
            }

            // Also reached when the selected chat is neither a CreateChatViewModel nor a
            // ChatViewModel.
            if (serviceContextViewModel is null)
                throw new Exception(LocalizationService.Localize("Messenger_Error_CantSendMessage"));

            CreateChatMessageViewModel chatMessage = InitCreateChatMessage(messageText, sharedElementId, sharedElementName);

            ViewModel sendResult;
            try
            {
                // The caller's connection id is wrapped in an initialized ResultViewModel so it
                // can travel in the operation's view model array next to the message.
                ResultViewModel connectionId = new ResultViewModel { StringResult = contextViewModel.ConnectionId };
                connectionId.InitNew();

                sendResult = SendMessageWithRetry(serviceContextViewModel, chatMessage, connectionId);
            }
            catch (Exception e)
            {
                // Only an existing chat is refreshed after a failure, because a chat still being
                // created has nothing on the server to reload. The exception is then rethrown
                // unchanged.
                if (chatViewModel != null)
                {
                    ViewModelService.RefreshViewModel(chatViewModel);
                }

                throw;
            }

            ViewModel result;
            // A returned ChatViewModel means the server created a new chat. It is added to the
            // messenger's chats and made the selected chat in place of the CreateChatViewModel.
            if (sendResult is ChatViewModel resultChatViewModel)
            {
                contextViewModel.AddItemToChats(resultChatViewModel, true);
                contextViewModel.SelectedChat = resultChatViewModel;
                result = resultChatViewModel;
            }
            else if (sendResult is ChatMessageViewModel resultChatMessageViewModel)
            {
                // A returned message is appended only to an existing chat. With any other context
                // it is returned without being added anywhere.
                if (chatViewModel != null)
                {
                    chatViewModel.AddItemInChatMessages(resultChatMessageViewModel);
                }

                return resultChatMessageViewModel;
            }
            else
            {
                // Also reached when SendMessageWithRetry returns null after every attempt hit a
                // multi-user conflict.
                throw new Exception(LocalizationService.Localize("Messenger_Error_CantSendMessage"));
            }

            return result;
        }

        /// <summary>
        /// Calls SendChatMessage up to 10 times with no delay between attempts. Only a
        /// MultiUserException leads to another attempt; any other exception leaves at once. After
        /// 10 conflicts it returns null, and SendMessage turns that into the localized error.
        /// </summary>
        private static ViewModel SendMessageWithRetry(ViewModel serviceContextViewModel, CreateChatMessageViewModel chatMessage, ResultViewModel connectionId)
        {
            int maxRetries = 10;
            int retryCount = 0;
            while (retryCount < maxRetries)
            {
                retryCount++;
                try
                {
                    return ViewModelService.ExecuteOperation(
                        ModelServiceId,
                        SendChatMessageOperationId,
                        serviceContextViewModel,
                        new ViewModel[]
                        {
                            chatMessage,
                            connectionId
                        });
                }
                catch (MultiUserException)
                {
                    // retry on multi-user conflict
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the outgoing message and initializes it. The sender's id and full name come from
        /// the active database user, and the send date is local time.
        /// </summary>
        private static CreateChatMessageViewModel InitCreateChatMessage(string content, EntityId sharedElementId, string sharedElementName)
        {
            CreateChatMessageViewModel chatMessage = new CreateChatMessageViewModel
            {
                SharedElementId = sharedElementId,
                Content = content,
                SendByUserId = ApplicationService.ActiveDatabaseUser.EntityId,
                SendByUserFullName = ApplicationService.ActiveDatabaseUser.FullName,
                SharedElementName = sharedElementName,
                SendDate = DateTime.Now
            };
            chatMessage.InitNew();
            return chatMessage;
        }

        /// <summary>
        /// Resets text, shared element id and shared element name together, so the next message
        /// starts with no leftover attachment.
        /// </summary>
        public static void ClearChatFields(IChatView chat)
        {
            chat.MessageText = string.Empty;
            chat.SharedElementId = null;
            chat.SharedElementName = string.Empty;
        }
    }

    #endregion

    #region MessengerViewCreateChatCommand

    /// <summary>
    /// Opens the modal dialog for creating a new chat, with the wait cursor shown.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class MessengerViewCreateChatCommand : ViewModelCommand<MessengerViewModel>
    {
        public override void Execute(MessengerViewModel contextViewModel, object contextView)
        {
            // The wait cursor is reset once the dialog closes, whether it is confirmed or cancelled.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            // The dialog is created with the messenger as its parent view model.
            ChatDialogModel chatDialogModel = Init(contextViewModel);

            ViewModelService.ViewService.ShowDialog(chatDialogModel, contextView);
            // ShowDialog blocks until the dialog closes, so the override is reset only after
            // confirm or cancel.
            ViewModelService.CursorService.ResetOverrideCursor();
        }

        /// <summary>
        /// Creates the chat dialog with no owner entity and with the given view model as its
        /// parent.
        /// </summary>
        public static ChatDialogModel Init(ViewModel parentViewModel)
        {
            ChatDialogModel chatDialogModel = new ChatDialogModel();
            chatDialogModel.InitNew(ownerEntityId: null, parentViewModel: parentViewModel);
            return chatDialogModel;
        }
    }

    #endregion

    #region MessengerViewStartConferenceCommand

    /// <summary>
    /// Shows the conference dialog. On confirm it creates a conference chat, queries the conference
    /// and opens it next to the messenger.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class MessengerViewStartConferenceCommand : ViewModelCommand<MessengerViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
        private const string OperationId = "QueryConference";
        public override void Execute(MessengerViewModel contextViewModel, object contextView)
        {
            ConferenceDialogModel dialogModel = InitDialog();
            // Everything inside runs only when ShowDialog returns true. Otherwise only the dialog
            // model is discarded.
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                #region ExecuteOperation

                // The active user is added after confirmation. The participant picker hides the
                // active user, so this is the only place the starter joins the participant list.
                dialogModel.AddItemToDatabaseUser(ViewModelService.QueryViewModel<SelectDatabaseUserViewModel>(ApplicationService.ActiveDatabaseUser.EntityId));
                // The chat must exist before the conference query, because QueryConference
                // receives it together with the dialog model. The new chat is also added to the
                // messenger's chats.
                var createConferenceChatViewModel = (ChatViewModel)ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    "CreateVideoConferenceChat",
                    contextViewModel,
                    dialogModel);
                contextViewModel.AddItemToChats(createConferenceChatViewModel, true);

                var conferenceViewModel = (ConferenceViewModel)ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    contextViewModel,
                    new List<ViewModel>
                    {
                        dialogModel,
                        createConferenceChatViewModel
                    });

                // The dialog model and its children are removed from the factory once both
                // operations have used it. The cancel branch does the same.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(
                    dialogModel,
                    withChildren : true);

                #endregion

                #region OpenViewModelsInSplitContainer

                // The messenger is opened in a browser pane (allowMultiple is false), and the
                // conference is opened in the document content host.
                WpfViewService.PaneService.OpenBrowserPane(ApplicationService.Messenger.ToViewModel(), allowMultiple: false);
                WpfViewService.PaneService.OpenInDocumentContentHost(
                    conferenceViewModel,
                    activateDiagramAfterOpening : true);

                #endregion
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(
                    dialogModel,
                    withChildren : true);
            }
        }

        /// <summary>
        /// Creates and initializes an empty conference dialog model.
        /// </summary>
        public static ConferenceDialogModel InitDialog()
        {
            ConferenceDialogModel dialogModel = new ConferenceDialogModel();
            dialogModel.InitNew();

            return dialogModel;
        }
    }

    #endregion

    #region MessengerViewSelectElementToShareCommand

    /// <summary>
    /// Lets the user pick an element or activity from projects and attaches it to the selected chat
    /// as the element to share.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class MessengerViewSelectElementToShareCommand :
        SelectFromDialogAndProcessCmd<MessengerViewModel, SelectElementOrActivityFromProjectsDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElementOrActivityFromProjects";

        /// <summary>
        /// Builds the picker by running the browser service's query operation, with the messenger
        /// as both context and input. When the workspace has an active context, the browser is
        /// expanded down to that entity.
        /// </summary>
        public override SelectElementOrActivityFromProjectsDialogModel QueryDialog(MessengerViewModel contextViewModel)
        {
            IEnumerable<Filter> filters = GetFilters(contextViewModel);

            ViewModel activeContext = WorkspaceService.GetActiveContext();

            SelectElementOrActivityFromProjectsDialogModel dialogModel =
                (SelectElementOrActivityFromProjectsDialogModel)
                ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    context: contextViewModel,
                    inputViewModel: contextViewModel,
                    filter: filters,
                    resultViewModels: new List<ViewModel>());

            if (activeContext != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, activeContext.EntityId);
            }

            return dialogModel;
        }

        /// <summary>
        /// Adds nothing to the base filters.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(MessengerViewModel contextViewModel)
        {
            return base.GetFilters(contextViewModel);
        }

        public override void Execute(MessengerViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Stores the picked element's id and name on the selected chat, where the send command
        /// reads them later. It returns null whether or not something was picked.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(MessengerViewModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement == null)
                return null;

            contextViewModel.SelectedChat.SharedElementId = dialogModel.SelectedElement.EntityId;
            // The name is read by reflection through a property called Name on the element's
            // runtime type. The "as string" cast yields null when the value is not a string.
            PropertyInfo nameProp = dialogModel.SelectedElement.GetType().GetProperty("Name");
            contextViewModel.SelectedChat.SharedElementName = nameProp.GetValue(dialogModel.SelectedElement) as string;
            return null;
        }
    }

    #endregion

    #region MessengerViewRemoveElementToShareCommand

    /// <summary>
    /// Detaches the shared element from the selected chat and leaves the typed text untouched.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class MessengerViewRemoveElementToShareCommand : ViewModelCommand<MessengerViewModel>
    {
        public override void Execute(MessengerViewModel contextViewModel, object contextView)
        {
            RemoveSharedElementFromChat(contextViewModel);
        }

        /// <summary>
        /// Clears the same two fields that ClearChatFields clears, but not MessageText.
        /// </summary>
        public static void RemoveSharedElementFromChat(MessengerViewModel contextViewModel)
        {
            IChatView chat = contextViewModel.SelectedChat;

            chat.SharedElementId = null;
            chat.SharedElementName = string.Empty;
        }
    }

    #endregion

    #region ChatMessageViewOpenReferencedElementOrGotoDefinitionCommand

    /// <summary>
    /// Opens the element a chat message refers to, passing the message's SharedElementId to the
    /// helper.
    /// </summary>
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ChatMessageViewOpenReferencedElementOrGotoDefinitionCommand :
        ViewModelCommand<ChatMessageViewModel>
    {
        public override void Execute(ChatMessageViewModel contextViewModel, object contextView)
        {
            Helpers.OpenReferencedElementOrGotoDefinitionHelper.Execute(contextViewModel.SharedElementId);
        }
    }

    #endregion

    #endregion

    #region ConferenceDialog

    #region ConferenceRemoveConferenceParticipantCommand

    /// <summary>
    /// Removes the selected project group or user from the conference participants. The active user
    /// cannot be removed.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ConferenceDialogRemoveConferenceParticipantCommand :
        ViewModelCommand<ConferenceDialogModel>
    {
        public override void Execute(ConferenceDialogModel contextViewModel, object contextView)
        {
            ViewModel selectedSubElement = contextViewModel.SelectedSubElement;
            // Nothing happens when no sub-element is selected or when it is neither a group nor a
            // user.
            if (selectedSubElement == null)
                return;

            if (selectedSubElement is SelectProjectGroupViewModel)
            {
                contextViewModel.RemoveItemFromProjectGroups(selectedSubElement as SelectProjectGroupViewModel);
            }
            else if (selectedSubElement is SelectDatabaseUserViewModel)
            {
                SelectDatabaseUserViewModel dbUser = selectedSubElement as SelectDatabaseUserViewModel;

                // The ids are compared without their version, so the active user is matched even
                // when the stored version differs.
                if (ApplicationService.ActiveDatabaseUser.EntityId.EqualsIgnoreVersion(dbUser.EntityId))
                {
                    throw new Exception("*Du kannst dich nicht selber aus dem Chat entfernen*");
                }

                contextViewModel.RemoveItemFromDatabaseUsers(dbUser);
            }
        }
    }

    #endregion

    #region ConferenceDialogSelectConferenceParticipantsCommand

    /// <summary>
    /// Opens a user and project group picker and adds every checked entry to the conference
    /// participants.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ConferenceDialogSelectConferenceParticipantsCommand :
        SelectFromDialogAndProcessCmd<ConferenceDialogModel, SelectDatabaseUsersOrProjectGroupsDialogModel>
    {
        #region Properties

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectDatabaseUsersOrProjectGroups";

        #endregion

        #region Methods

        /// <summary>
        /// Adds each user and project group whose IsSelected flag is set, in the picker's order. It
        /// always returns null.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ConferenceDialogModel contextViewModel, SelectDatabaseUsersOrProjectGroupsDialogModel dialogModel)
        {
            foreach (var dbUser in dialogModel.DatabaseUsers.Where(dbu => dbu.IsSelected))
            {
                contextViewModel.AddItemToDatabaseUser(dbUser);
            }

            foreach (var projectGroup in dialogModel.ProjectGroups.Where(pg => pg.IsSelected))
            {
                contextViewModel.AddItemToProjectGroups(projectGroup);
            }
            return null;
        }

        /// <summary>
        /// Before the picker shows, it removes the users already in the conference and the active
        /// user. For example, two chosen users plus the active user give three ids to hide.
        /// </summary>
        protected override void SetupDialog(ConferenceDialogModel contextViewModel, SelectDatabaseUsersOrProjectGroupsDialogModel dialogModel)
        {
            // hide already selected users and yourself
            List<string> selectedUserIDs = contextViewModel.DatabaseUsers.Select(cu => cu.Id).ToList();
            selectedUserIDs.Add(ApplicationService.ActiveDatabaseUser.EntityId.Id);
            // The loop walks a copy of the list, because users are removed from the dialog's
            // collection while it is being walked.
            foreach (SelectDatabaseUserViewModel user in dialogModel.DatabaseUsers.ToList())
            {
                if (selectedUserIDs.Contains(user.EntityId.Id))
                {
                    // Each matched id is taken out of the list once. When the list is empty, every
                    // user to hide has been found and the loop stops early.
                    selectedUserIDs.Remove(user.EntityId.Id);
                    dialogModel.RemoveItemFromDatabaseUsers(user);

                    if (!selectedUserIDs.Any())
                        break;
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base command's behaviour.
        /// </summary>
        public override void Execute(ConferenceDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }

    #endregion

    #endregion
}
