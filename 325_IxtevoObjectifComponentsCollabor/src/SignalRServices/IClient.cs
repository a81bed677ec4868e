/*
 * Declares the calls that can be made on one connected client: chat messages, chat creation and
 * removal, user presence and read state, plus the video-conference flow of invites,
 * running-conference lists, call state, and camera, microphone, output and screen-share flags.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices
{
    public interface IClient
    {
        void ReceiveMessage(SendMessageData messageData);
        void NewChatCreated(long chatId, long createrId);
        void ChatRemoved(long chatId);
        void UserConnected(string dbUserId);
        void UserDisconnected(string dbUserId);

        void VideoConferenceInvite(string createrName, string conferenceId, string conferenceName, string serverEndPoint, string chatId, string createrDbUserId);
        void ReceiveRunningConferenceIds(Dictionary<string, string> conferenceIds);
        /// <summary>
        /// Adding names both the chat and the conference, but removal on the next line names only
        /// the chat, so a running conference is identified here by its chat id.
        /// </summary>
        void ReceiveAddRunningConference(string chatId, string conferenceId);
        void ReceiveRemoveRunningConference(string chatId);
        void ReceiveClientHangedUp();
        void ReceiveQueryConference();
        void ReceiveConferenceIsNotAvailable();
        void ReceiveVideoConferenceConnectionClosed();
        void ReceiveClientHasConnected();
        void ReceiveClientIsScreenSharing(bool isScreenSharing);
        void ReceiveIsCamMuted(bool isCamMuted);
        void ReceiveIsMicMuted(bool isMicMuted);
        void ReceiveIsOutputMuted(bool isOutputMuted);
        void IsClientInCall(Guid identificator);
        void ReceiveClientHasDeclinedInvite(string receiverName);
        void CloseInvite(string chatId);
        void SetOnClientAllMessagesOnRead(string recipientId);
    }
}
