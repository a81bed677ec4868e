/*
 * Starts a new video conference for a chat or joins the one already running, both as a chat
 * command and as a static entry point that other commands call. StartVideoConference blocks
 * re-entry with a static flag and checks the WebRTC and SignalR switches. It brings forward a
 * conference the user is already in, queries the messenger service about the members' connection
 * and call state, and then asks for camera and microphone choices. InitializeVideoConference runs
 * the start or join operation, stores the conference on the messenger, applies those choices and
 * opens it in the document area.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{

    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Chat")]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ChatCommandsInviteChatToVideoConferenceCommand : GenericViewModelCommand
    {
        #region Const

        /// <summary>
        /// Every operation below runs against this one messenger service and differs only in its
        /// operation id.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
        private const string OperationIdForNewConference = "StartVideoConferenceForChat";
        private const string OperationIdToJoinConference = "JoinExistingVideoConference";
        private const string OperationIdQueryIsUserConnected = "QueryIsUserConnected";
        private const string OperationIdAreUsersConnected = "QueryAreUsersConnected";
        private const string OperationIdQueryIsUserInCall = "QueryIsUserInCall";
        private const string OperationIdQueryIsCurrentUserInConference = "QueryIsCurrentUserInConference";
        private const string OperationIdQueryAreUsersInCall = "QueryAreUsersInCall";

        #endregion

        #region GenericViewModelCommand

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            StartVideoConference(contextViewModel);
        }

        #endregion

        #region ViewModelCommand

        /// <summary>
        /// Starts or joins the video conference of a chat
        /// </summary>
        /// <param name="contextViewModel">viewmodel with chat informations</param>
        public static ConferenceViewModel StartVideoConference(ViewModel contextViewModel)
        {
            // A call that arrives before an earlier call has finished returns null at once, for
            // example a second click while a dialog is open. The finally block sets the flag back
            // on every exit from the try block, including exceptions.
            if (!_isEnabled)
            {
                return null;
            }

            try
            {
                _isEnabled = false;

                var chat = contextViewModel as ChatViewModel;
                if (chat == null)
                {
                    return null;
                }

                var messenger = ApplicationService.Messenger as MessengerViewModel;
                // A missing messenger or a system chat ends the call silently with null. When
                // WebRTC or SignalR is off, the check below instead throws a localized exception.
                if (messenger == null || chat.IsSystemChat)
                {
                    return null;
                }

                // Check is WebRTC enabled
                if (!messenger.IsWebRTCEnabled || !ApplicationService.IsSignalRServerEnabled)
                {
                    throw new Exception(LocalizationService.Localize("Messenger_Error_WebRTCDisabled"));
                }

                // Get current conference of opened chat
                if (messenger.RunningConference != null && messenger.RunningConference.HasConnected)
                {
                    // Asks the service whether the active user is in a conference; a null result
                    // or false falls through to the start or join flow. On true the running
                    // conference pane is brought forward and the call ends. It ends with an error
                    // when that conference belongs to another chat, and silently when it belongs
                    // to this chat.
                    var result = (ResultViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationIdQueryIsCurrentUserInConference, ApplicationService.ActiveDatabaseUser.ToViewModel(), new List<ViewModel>(), new List<ViewModel>());
                    if (result != null && result.BooleanResult)
                    {
                        WpfViewService.PaneService.ActivateContextIndependentPane(messenger.RunningConference, nameof(ConferenceViewModel));
                        if (messenger.RunningConference.ChatId != chat.Id)
                        {
                            throw new Exception(LocalizationService.Localize("VideoConference_Error_UserIsInRunningConference"));
                        }
                        return null;
                    }
                }

                // Replaces the passed chat with the messenger's own instance that has the same id.
                // IsConferenceRunning and IsGroupChat below are then read from the messenger's
                // chat list.
                chat = messenger.Chats.FirstOrDefault(c => c.Id == chat.Id);
                // Availability is checked only when starting a new conference; joining a running
                // one goes straight to the dialog.
                if (!chat.IsConferenceRunning)
                {
                    // Group chats only warn: unavailable members are listed in the output and the
                    // start continues. Example: if members A and B are not connected, the key
                    // passed to Localize is
                    // "_MESSAGE_|VideoConference_Warning_UsersAreNotConnected|A, B".
                    if (chat.IsGroupChat)
                    {
                        // Check for not connected users in chat
                        var notConnectedUsers = ((ResultViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationIdAreUsersConnected, chat, new List<ViewModel>(), new List<ViewModel>())).StringListResult;
                        if (notConnectedUsers != null && notConnectedUsers.Any())
                        {
                            string notConnectedUsersStr = string.Join(", ", notConnectedUsers);
                            string msg = "VideoConference_Warning_UsersAreNotConnected";
                            OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize(string.Format("_MESSAGE_|{0}|{1}", msg, notConnectedUsersStr)));
                        }

                        // Check for users that are in call
                        var databaseUsersInCall = ((ResultViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationIdQueryAreUsersInCall, chat, new List<ViewModel>(), new List<ViewModel>())).StringListResult;
                        if (databaseUsersInCall != null && databaseUsersInCall.Any())
                        {
                            string databaseUsersInCalllStr = string.Join(", ", databaseUsersInCall);
                            string msg = "VideoConference_Warning_UsersAreUsersAreInCall";
                            OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize(string.Format("_MESSAGE_|{0}|{1}", msg, databaseUsersInCalllStr)));
                        }
                    }
                    else
                    {
                        // Check for not connected users in chat
                        var result = (ResultViewModel)(ViewModelService.ExecuteOperation(ModelServiceId, OperationIdQueryIsUserConnected, chat, new List<ViewModel>(), new List<ViewModel>()));
                        // In a non-group chat, each unavailable state opens a dialog that names
                        // the chat. If the user declines, the method returns null before any
                        // conference is started.
                        if (!result.BooleanResult && !ShowConferenceUserNotConnectedDialog(chat.Name))
                        {
                            return null;   // aborted by user
                        }

                        result = (ResultViewModel)(ViewModelService.ExecuteOperation(ModelServiceId, OperationIdQueryIsUserInCall, chat, new List<ViewModel>(), new List<ViewModel>()));
                        if (result.BooleanResult && !ShowConferenceUserIsInCallDialog(chat.Name))
                        {
                            return null;   // aborted by user
                        }
                    }
                }

                // IsConferenceRunning tells the dialog whether it is joining or starting.
                // Cancelling returns null and starts nothing.
                if (!ShowStartVideoConferenceDialog(chat.IsConferenceRunning, out var dialog))
                {
                    return null;
                }

                return InitializeVideoConference(chat, dialog);
            }
            finally
            {
                _isEnabled = true;
            }
        }

        /// <summary>
        /// The ShowDialog result is returned. The dialog is handed back through out even when
        /// cancelled, so its camera and microphone settings are only acted on when this returns
        /// true.
        /// </summary>
        private static bool ShowStartVideoConferenceDialog(bool isJoinConference, out StartVideoConferenceDialogModel dialog)
        {
            dialog = new StartVideoConferenceDialogModel(true, true);
            dialog.IsJoinConference = isJoinConference;
            dialog.InitNew();
            return ViewModelService.ViewService.ShowDialog(dialog);
        }

        /// <summary>
        /// Both availability dialogs use one model type and differ only in the localized title and
        /// message. The message key carries the chat name as its argument in the
        /// "_MESSAGE_|key|arg" form. True means the user confirmed and wants to go on.
        /// </summary>
        private static bool ShowConferenceUserNotConnectedDialog(string conferenceUserName)
        {
            ConferenceUserNotAvailableDialogModel dialog = new ConferenceUserNotAvailableDialogModel();
            dialog.InitNew();
            dialog.Titel = LocalizationService.Localize("VideoConference_UserNotAvailable_Disconnected_Titel");
            dialog.Message = LocalizationService.Localize(string.Format("_MESSAGE_|{0}|{1}", "VideoConference_UserNotAvailable_Disconnected", conferenceUserName));
            return ViewModelService.ViewService.ShowDialog(dialog);
        }

        private static bool ShowConferenceUserIsInCallDialog(string conferenceUserName)
        {
            ConferenceUserNotAvailableDialogModel dialog = new ConferenceUserNotAvailableDialogModel();
            dialog.InitNew();
            dialog.Titel = LocalizationService.Localize("VideoConference_UserNotAvailable_InCall_Titel");
            dialog.Message = LocalizationService.Localize(string.Format("_MESSAGE_|{0}|{1}", "VideoConference_UserNotAvailable_InCall", conferenceUserName));
            return ViewModelService.ViewService.ShowDialog(dialog);
        }

        /// <summary>
        /// Public so that a dialog already confirmed elsewhere can be passed in; it repeats none of
        /// StartVideoConference's checks. Any exception inside, such as one from the service call,
        /// is replaced by a single localized exception.
        /// </summary>
        public static ConferenceViewModel InitializeVideoConference(ChatViewModel chat, StartVideoConferenceDialogModel dialog)
        {
            try
            {
                // Create conference under create user
                var messenger = ApplicationService.Messenger as MessengerViewModel;
                if (messenger == null)
                {
                    return null;
                }

                ConferenceViewModel conference = null;

                // Joining needs the running conference's id, which the messenger keeps per chat
                // id; it is wrapped in a ResultViewModel and passed as the second argument. A new
                // conference passes the chat itself in that slot.
                if(messenger.IsConferenceRunning(chat.Id))
                {
                    var idViewModel = new ResultViewModel() { StringResult = messenger.RunningConferenceIds[chat.Id] };
                    idViewModel.InitNew();
                    conference = (ConferenceViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationIdToJoinConference, chat, idViewModel, new List<ViewModel>());
                    
                }
                else
                {
                    conference = (ConferenceViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationIdForNewConference, chat, chat, new List<ViewModel>());
                }

                // Once stored on the messenger, this conference is what later StartVideoConference
                // calls check as the running conference. IsCreater is set to true on both the join
                // path and the start path.
                messenger.RunningConference = conference;
                conference.IsCameraEnabled = dialog.IsCameraEnabled;
                conference.IsMicrophoneEnabled = dialog.IsMicrophoneEnabled;
                conference.IsCreater = true;

                // Open the conference chat
                WpfViewService.PaneService.OpenInDocumentContentHost(conference);

                return conference;
            }
            catch 
            {
                throw new Exception(LocalizationService.Localize("VideoConference_Error_CantCreateVideoConferenceForChat"));
            }
        }

        #endregion

        #region GenericViewModelCommand

        /// <summary>
        /// Hidden for system chats and whenever the WebRTC or SignalR switch is off, the same
        /// conditions under which StartVideoConference gives up. A context that is not a chat does
        /// not hide the command by itself.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            MessengerViewModel messenger = ApplicationService.Messenger as MessengerViewModel;
            if (messenger == null || (contextViewModel as ChatViewModel)?.IsSystemChat == true)
            {
                return false;
            }

            return (messenger.IsWebRTCEnabled) && ApplicationService.IsSignalRServerEnabled;
        }

        #endregion

        #region Field

        /// <summary>
        /// The flag is static, so one guard covers the chat command and every other caller of
        /// StartVideoConference, such as the chat dialog's start command.
        /// </summary>
        private static bool _isEnabled = true;

        #endregion

    }
}
