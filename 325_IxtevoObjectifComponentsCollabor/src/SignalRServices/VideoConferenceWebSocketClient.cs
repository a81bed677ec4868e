/*
 * Plain data shapes for video-conference messages. VideoConferenceDTO is what SignalRService sends
 * for added and removed running conferences, and RunningConferencesDTO's lowercase property names
 * are serialized exactly as written.
 */
using System.Collections.Generic;
using log4net;
using Newtonsoft.Json;
using SuperSocket.ClientEngine;
using WebSocket4Net;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices
{
    public class RunningConferencesDTO
    {
        public Dictionary<string, string> conferenceIds{ get; set; }
        public string connectionId { get; set; }
    }

    public class VideoConferenceDTO
    {
        public string[] DatabaseUserIds { get; set; }
        public string ChatId { get; set; }
        public string ConferenceId { get; set; }
        public string[] ParticipantsIds { get; set; }

    }
}
