/*
 * Builds and delivers system notifications in two ways. A single event is rendered as text and
 * posted into a system chat through a model service command. A periodic summary collects the
 * messages of a user's or project group's system chat since the last run and mails them as one
 * HTML message. The summary path looks up the chat, queries its messages, assembles the body
 * (greeting, introduction, dashboard images, stereotype preview, per-element grouped list), adds
 * attachments, sends through NotificationService, and then marks the messages read or deletes
 * them. Further helpers copy global notification settings onto per-user or per-group settings and
 * decide whether mails go out immediately.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Xml.Serialization;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;


namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    /// <summary>
    /// 
    /// </summary>
    public static class SystemNotificationService
    {

        #region Fields 

        /// <summary>
        /// 
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";

        /// <summary>
        /// 
        /// </summary>
        private const string OperationId = "SendMessageInSystemChat";


        /// <summary>
        /// 
        /// </summary>
        private const string SetOnReadOperationId = "SetAllMessagesOnRead";

        /// <summary>
        /// 
        /// </summary>
        private const string NEWLINE = "<br>\n";

        /// <summary>
        /// 
        /// </summary>
        private const string SEPARATOR = "<hr style='dashed #bbb;background-color: #dce6f1'>";

        /// <summary>
        /// 
        /// </summary>
        private static readonly ILog _logger = log4net.LogManager.GetLogger(typeof(SystemNotificationService));

        /// <summary>
        /// 
        /// </summary>
        private static Color _deletedElementColor = Color.LightGray;

        /// <summary>
        /// 
        /// </summary>
        private const MailNotificationContentCreator.Language DE = MailNotificationContentCreator.Language.DE;

        #endregion


        #region Public Methods and Operators

        /// <summary>
        /// 
        /// </summary>
        /// <param name="systemNotification"></param>
        public static void SendSystemNotification(SystemNotification systemNotification)
        {
            // Unpacks the notification object, including its own Session, and passes every part to
            // the full overload; a null systemNotification fails here on the first member access.
            SendSystemNotification(
                systemNotification.Session,
                systemNotification.Receiver,
                systemNotification.ContextElement,
                systemNotification.TransitionId,
                systemNotification.SystemNotificationBodyConfiguration,
                systemNotification.ReasonForSending,
                systemNotification.DesiredLanguage);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="systemNotification"></param>
        public static void SendSystemNotification(RiaSession session, SystemNotification systemNotification)
        {
            // Works like the single-argument overload, except that the given session replaces
            // systemNotification.Session, so the message is sent under the caller's session rather
            // than the one stored in the notification.
            SendSystemNotification(
                session,
                systemNotification.Receiver,
                systemNotification.ContextElement,
                systemNotification.TransitionId,
                systemNotification.SystemNotificationBodyConfiguration,
                systemNotification.ReasonForSending,
                systemNotification.DesiredLanguage);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="receiver"></param>
        /// <param name="contextElement"></param>
        /// <param name="transitionId"></param>
        /// <param name="stateActionConfiguration"></param>
        /// <param name="reasonForSendingNotification"></param>
        /// <param name="desiredLanguage"></param>
        public static void SendSystemNotification(
            RiaSession session,
            Receiver receiver,
            NotificationContextElement contextElement,
            EntityId transitionId,
            string stateActionConfiguration,
            ReasonForSendingNotification reasonForSendingNotification,
            MailNotificationContentCreator.Language desiredLanguage)
        {
            // Both branches below assign the body, so the command always receives either the
            // formatted template or the generated default sentence, never this empty start value.
            string body = "";

            // Both guards throw ArgumentException before any database access, so nothing is
            // queried or posted when the receiver or the context element is missing.
            if (receiver == null)
            {
                throw new ArgumentException("DatabaseUser is null");
            }
            if (contextElement == null)
            {
                throw new ArgumentException("contextElement is null");
            }

            // The session's executing user becomes the sender; its FullName is used as the sender
            // name even when the mail address below falls back to the endpoint sender.
            DatabaseUser executingUser = session.GetDatabaseUser();
            string senderName = executingUser.FullName;
            string senderEmailAddress = executingUser.EMail;

            // A null transitionId skips the query and gives the formatter a null transition;
            // otherwise the transition type is loaded by id through EntityService.
            ITransitionType transition = transitionId == null ? null : EntityService.QueryEntity<ITransitionType>(session, transitionId);

            // Stays null when neither the executing user nor the current endpoint has a sender
            // address, and the formatter then receives null for it.
            MailAddress senderMailAddress = null;

            // The user's own EMail, with FullName as display name, takes priority; only when the
            // user has no EMail is the endpoint's configured sender address and name used.
            if (!string.IsNullOrEmpty(senderEmailAddress))
            {
                senderMailAddress = new MailAddress(senderEmailAddress, senderName);
            }
            else if (!string.IsNullOrEmpty(CurrentEndpoint.SenderMailAdress))
            {
                senderMailAddress = new MailAddress(CurrentEndpoint.SenderMailAdress, CurrentEndpoint.SenderName);
            }

            // A non-empty state action configuration selects the template formatter with
            // NotificationKind.SystemChat; a null or empty one falls through to the default
            // sentence instead.
            if (!string.IsNullOrEmpty(stateActionConfiguration))
            {
                NotificationTemplateFormatter formater = new NotificationTemplateFormatter(
                    session,
                    contextElement,
                    NotificationKind.SystemChat,
                    reasonForSendingNotification,
                    transition,
                    null,
                    stateActionConfiguration,
                    receiver,
                    senderMailAddress,
                    senderName,
                    senderEmailAddress,
                    true);

                // GetBody renders the configured template for this receiver, context element,
                // reason and transition; the "<br>" removal below only applies to this template
                // path.
                body = formater.GetBody();

                //newline okay, but not working within an chat message.
                body = body.Replace("<br>", "");
            }
            else
            {
                // The default text is the "what was performed" sentence, a blank line, then the
                // "who performed it" sentence, all in desiredLanguage.
                body = GenerateDefaultStateChangedText(
                    senderName,
                    contextElement,
                    reasonForSendingNotification,
                    desiredLanguage);
            }
            // The messenger command reads both the body (StringResult) and the recipient id
            // (LongResult) from this single ResultViewData, so both must be set on the same
            // element.
            ViewData[] viewData = new ViewData[]
            {
                 new ResultViewData
                 {
                     StringResult = body,
                     LongResult = receiver.Id,
                 }
            };

            // Order matters to the receiving operation: the context element comes first, then the
            // reason converted to the enum type that chat messages store.
            List<object> paramterObjects = new List<object> { contextElement, ConvertReasonToSendToEntityEnum(reasonForSendingNotification) };
            // Dispatches synchronously to the chat-send operation of the service named by
            // ModelServiceId, with no filters; nothing is caught here, so exceptions from the
            // command reach the caller.
            ModelServiceFactory.ExecuteCommand(session, ModelServiceId, OperationId, paramterObjects, viewData, new Filter[0]);

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reasonToSend"></param>
        /// <returns></returns>
        private static ReasonForSendingSystemNotification ConvertReasonToSendToEntityEnum(ReasonForSendingNotification reasonToSend)
        {
            // The two enums are distinct types, so each known ReasonForSendingNotification value
            // is mapped by hand to the ReasonForSendingSystemNotification value of the same name.
            if (reasonToSend == ReasonForSendingNotification.StateChanged)
            {
                return ReasonForSendingSystemNotification.StateChanged;
            }
            else if (reasonToSend == ReasonForSendingNotification.ElementAdded)
            {
                return ReasonForSendingSystemNotification.ElementAdded;
            }
            else if (reasonToSend == ReasonForSendingNotification.ElementChanged)
            {
                return ReasonForSendingSystemNotification.ElementChanged;
            }
            else if (reasonToSend == ReasonForSendingNotification.ElementDeleted)
            {
                return ReasonForSendingSystemNotification.ElementDeleted;
            }
            else if (reasonToSend == ReasonForSendingNotification.ElementMoved)
            {
                return ReasonForSendingSystemNotification.ElementMoved;
            }
            else if (reasonToSend == ReasonForSendingNotification.StateAction)
            {
                return ReasonForSendingSystemNotification.StateAction;
            }
            else if (reasonToSend == ReasonForSendingNotification.AssignedToProject)
            {
                return ReasonForSendingSystemNotification.AssignedToProject;
            }

            // Any reason not matched above, including values added to the source enum later, is
            // recorded as StateChanged.
            return ReasonForSendingSystemNotification.StateChanged;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="nameWhoPerformedIt"></param>
        /// <param name="changedElement"></param>
        /// <param name="reasonForSendingNotification"></param>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        public static string GenerateDefaultStateChangedText(
            string nameWhoPerformedIt,
            NotificationContextElement changedElement,
            ReasonForSendingNotification reasonForSendingNotification,
            MailNotificationContentCreator.Language desiredLanguage)
        {
            // GenerateWhatWasPerformed receives null as its second argument; two newline
            // characters separate its sentence from the author line appended next.
            string body =
                NotificationTemplateFormatter.GenerateWhatWasPerformed(
                    changedElement,
                    null,
                    desiredLanguage,
                    reasonForSendingNotification) + "\n\n";

            // The author sentence closes the text with no trailing newline; for example the result
            // reads "<what was done>\n\n<who did it>".
            body +=
                NotificationTemplateFormatter.GenerateWhoPerformedIt(
                    nameWhoPerformedIt,
                    desiredLanguage);
            // Also public, so it is reused by callers that need the same default wording outside
            // the chat path.
            return body;
        }

        #endregion


        #region Methods Public Summary

        /// <summary>
        /// if the summary notification setting is on "immediately", then create summary from interval
        /// </summary>
        ///<param name="session"></param>
        /// <param name="databaseUser"></param>
        /// <param name="systemNotificationSettings"></param>
        /// <param name="lastExecution"></param>
        public static void SendSystemNotificationSummary(RiaSession session, DatabaseUser databaseUser, SystemNotificationSettings systemNotificationSettings, DateTime lastExecution)
        {
            // Looks up the user's system chat, which is the first chat the user belongs to, has
            // not deleted, and that is flagged as a system chat; without one, nothing is sent and
            // nothing is marked.
            Chat relatedChat = GetDatabaseUserSystemChat(session.GetNHibernateSession(), databaseUser.Id);

            if (relatedChat == null)
            {
                return;
            }
            // With the unread-only setting, only messages that still have at least one unread
            // notification status are taken; otherwise every message sent after lastExecution is
            // included.
            var chatMessages = systemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary
                                   ? GetAllUnreadChatMessagesFromDate(session, relatedChat, lastExecution)
                                   : GetChatMessagesFromDate(session, relatedChat, lastExecution);
            // The receiver is always built with German here, so every text block of the summary
            // takes its DE branch regardless of other preferences.
            Receiver receiver = new Receiver(databaseUser, MailNotificationContentCreator.Language.DE);
            // The mail is sent before any status is changed; if sending throws, the marking below
            // never runs and the same messages stay unread for the next run.
            CreateAndSendSystemNotificationSummary(session, receiver, systemNotificationSettings, chatMessages, systemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary, lastExecution);


            // Set the related receiving user message notification status's "WasRead" to true, so the mail will not send again
            foreach (var chatMessage in chatMessages)
            {
                // Takes every status of the message that is still unread, whichever receiving user
                // it belongs to.
                var receivingUserMessageNotificationStatuses = chatMessage.ReceivingUserMessageNotificationStatus.Where(r => r.WasRead == false);

                foreach (var receivingUserMessageNotificationStatus in receivingUserMessageNotificationStatuses)
                {
                    receivingUserMessageNotificationStatus.WasRead = true;
                    // Each changed status is saved on its own through the session.
                    session.SaveOrUpdate(receivingUserMessageNotificationStatus);
                }
            }

            // The set-all-read command is issued only when the summary contained at least one
            // message, with the user passed as the parameter object.
            if (chatMessages.Count != 0)
            {
                ModelServiceFactory.ExecuteCommand(session, ModelServiceId, SetOnReadOperationId, databaseUser,
                    new ViewData[0], new Filter[0]);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="projectGroup"></param>
        /// <param name="systemNotificationSettings"></param>
        /// <param name="lastExecution"></param>
        public static void SendSystemNotificationSummary(RiaSession session, ProjectGroup projectGroup, SystemNotificationSettings systemNotificationSettings, DateTime lastExecution)
        {
            // Project groups use a separate lookup through ChatProjectGroup, which has no
            // per-member deleted flag.
            Chat relatedChat = GetProjectGroupSystemChat(session.GetNHibernateSession(), projectGroup.Id);

            if (relatedChat == null)
            {
                return;
            }

            // Uses the same rule as the user variant: only unread messages with the unread-only
            // setting, otherwise all messages after lastExecution.
            var chatMessages = systemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary
                                   ? GetAllUnreadChatMessagesFromDate(session, relatedChat, lastExecution)
                                   : GetChatMessagesFromDate(session, relatedChat, lastExecution);

            // Here too the receiver is built with German, so the group summary always uses the DE
            // texts.
            Receiver receiver = new Receiver(projectGroup, MailNotificationContentCreator.Language.DE);

            // The group variant follows the same send-then-clean-up order; a failure while sending
            // leaves the messages in place.
            CreateAndSendSystemNotificationSummary(session, receiver, systemNotificationSettings, chatMessages, systemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary, lastExecution);

            // Unlike the user variant, the summarised group messages are deleted, not marked read;
            // with unread-only, messages that were already read are never fetched and so remain in
            // the chat.
            foreach (var chatMessage in chatMessages)
            {
                session.Delete(chatMessage);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="chat"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private static List<ChatMessage> GetAllUnreadChatMessagesFromDate(RiaSession session, Chat chat, DateTime dateTime)
        {
            // Loads every message after the date first and then filters in memory; the ascending
            // SendDate order from GetChatMessagesFromDate is kept.
            return GetChatMessagesFromDate(session, chat, dateTime).Where(c => c.ReceivingUserMessageNotificationStatus.Any(n => n.WasRead == false)).ToList();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="chat"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private static List<ChatMessage> GetChatMessagesFromDate(RiaSession session, Chat chat, DateTime dateTime)
        {
            // The HQL uses named parameters. The date test is strictly greater-than, so a message
            // sent exactly at dateTime is left out of this and every later call with that
            // boundary.
            ISession nhibernateSession = session.GetNHibernateSession();
            StringBuilder hqlCommand = new StringBuilder();
            hqlCommand.AppendLine("SELECT cm");
            hqlCommand.AppendLine("FROM ChatMessage cm");
            hqlCommand.AppendLine("WHERE cm.Chat.Id = :chatId AND cm.SendDate > :date");

            var chatMessages = nhibernateSession.CreateQuery(hqlCommand.ToString());
            chatMessages.SetInt64("chatId", chat.Id);
            chatMessages.SetDateTime("date", dateTime);
            // Sorting happens in memory after loading, ascending by SendDate, so the earliest
            // message comes first in every summary section.
            return chatMessages.List<ChatMessage>().ToList().OrderBy(cm => cm.SendDate).ToList();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="receiver"></param>
        /// <param name="systemNotificationSettings"></param>
        /// <param name="chatMessagesForSummary"></param>
        /// <param name="generateOnlyUnreadNotificationsIntoSummary"></param>
        /// <param name="lastGeneratedSummary"></param>
        public static void CreateAndSendSystemNotificationSummary(RiaSession session, Receiver receiver, SystemNotificationSettings systemNotificationSettings, List<ChatMessage> chatMessagesForSummary, bool generateOnlyUnreadNotificationsIntoSummary, DateTime lastGeneratedSummary)
        {
            // The receiver's language drives every text block, the subject and the date formats of
            // the mail.
            MailNotificationContentCreator.Language language = receiver.Language;

            // Dashboard uuids come from the XML list stored in the settings; an empty or
            // unreadable value yields no dashboard section.
            var dashBoardUuids = GetDashBoardUuids(systemNotificationSettings);

            // With no messages, the mail is skipped only when the settings require existing
            // notifications; otherwise a summary with a zero count, and possibly dashboard images,
            // still goes out.
            if (chatMessagesForSummary.Count == 0 && systemNotificationSettings.SendSummaryOnlyWithExistingSystemNotification)
            {
                return;
            }
            string body = "";
            // The three flags are read once here and then passed down, so links, reply links and
            // attachments are decided per summary, not per message.
            bool isReplyToEditorEnabled = systemNotificationSettings.GenerateReplyLinksToEditors;
            bool isLinksEnabled = systemNotificationSettings.GenerateHyperlinksForSharedElements;
            bool isAttachmentsEnabled = systemNotificationSettings.GenerateLinkAttachmentsForSharedElements;

            // The receiver name is HTML-encoded before insertion; for example a name containing
            // "&" is shown as literal text. Two NEWLINE sequences follow the greeting.
            body += GenerateGreeting(new List<string> { WebUtility.HtmlEncode(receiver.Name) }, language) + NEWLINE + NEWLINE;

            // The introduction counts every message in the list, including those later left out of
            // the grouped list because they have no shared element uuid.
            body += GenerateIntroduction(
                chatMessagesForSummary.Count,
                generateOnlyUnreadNotificationsIntoSummary,
                lastGeneratedSummary,
                language)
                    + NEWLINE + NEWLINE + SEPARATOR;

            // Receives the raw image bytes through the out parameter; the HTML only refers to them
            // by content id.
            List<byte[]> dashBoardImages;

            // Sections are appended in this order: greeting, introduction, dashboard images,
            // per-stereotype preview, then the grouped message list.
            body += GenerateDashBoardImages(session, dashBoardUuids, out dashBoardImages, language);

            body += GeneratePreviewOfChangedElement(chatMessagesForSummary, language);

            // createdByUser is passed as null, so every hyperlink in the summary is created
            // without a creating user.
            body += GenerateChatMessageGroupedList(
                session,
                chatMessagesForSummary,
                receiver,
                null,
                language,
                isLinksEnabled,
                isReplyToEditorEnabled
                );

            // Attachments are built only when the setting asks for them; otherwise an empty list
            // is handed to the request.
            List<Attachment> attachments = isAttachmentsEnabled ?
                GenerateAttachments(session, chatMessagesForSummary, receiver, null) :
                new List<Attachment>();

            byte[] bodyAsRtf;
            string bodyAsText;
            string bodyAsHtml;

            // The composed HTML is turned into three forms, RTF bytes, plain text and
            // inline-styled HTML, and all three go into the mail request.
            MailNotificationContentCreator.CreateBodyAsInlineHtml(out bodyAsRtf, out bodyAsText, out bodyAsHtml, body, language);

            // The sender is always the endpoint's configured sender here, never the author of any
            // summarised message.
            MailAddress fromAddress = new MailAddress(CurrentEndpoint.SenderMailAdress, CurrentEndpoint.SenderName);

            // The mail has a single recipient, the receiver's address. The reason is StateAction,
            // the subject carries the message count, and "html" marks the body format.
            MailRequest mailRequest = new MailRequest(null, ReasonForSendingNotification.StateAction, fromAddress, new List<MailAddress>() { receiver.MailAddress }, attachments, GetSubject(language, chatMessagesForSummary.Count), bodyAsHtml, "html", bodyAsRtf, bodyAsText);
            // Images are appended in the order they were rendered, which matches the cid numbering
            // written into the body.
            mailRequest.DashBoardItemImages.AddRange(dashBoardImages);
            // Hands the complete request to NotificationService for delivery.
            NotificationService.SendMessage(mailRequest);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="systemNotificationSettings"></param>
        /// <returns></returns>
        private static List<Guid> GetDashBoardUuids(SystemNotificationSettings systemNotificationSettings)
        {
            // Starts with an empty list, so a null or empty settings value yields no uuids without
            // any parsing.
            List<Guid> dashBoardUuids = new List<Guid>();
            if (!String.IsNullOrEmpty(systemNotificationSettings.DashBoardItemUuids))
            {
                dashBoardUuids = DeserializeFromXml(systemNotificationSettings.DashBoardItemUuids);
            }
            return dashBoardUuids;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="receiverNames"></param>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        public static string GenerateGreeting(IEnumerable<string> receiverNames, MailNotificationContentCreator.Language desiredLanguage)
        {
            // Names are joined with ", "; for example names X and Y in English give "Hello X, Y,".
            // Every language other than DE gets the English greeting.
            if (desiredLanguage == MailNotificationContentCreator.Language.DE)
            {
                return string.Format("Hallo {0},", string.Join(", ", receiverNames));
            }
            else
            {
                return string.Format("Hello {0},", string.Join(", ", receiverNames));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="uuids"></param>
        /// <param name="dashBoardImages"></param>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        private static string GenerateDashBoardImages(RiaSession session, List<Guid> uuids, out List<byte[]> dashBoardImages, MailNotificationContentCreator.Language desiredLanguage)
        {
            // The out list is created first, so the caller always gets a list, which stays empty
            // when no image renders.
            dashBoardImages = new List<byte[]>();

            var dashBoardItems = new List<IDomainElement>();

            string dashBoardImagesBody = "";

            int dashBoardElementCount = 0;

            // Uuids that do not resolve to an element, or whose element has no stereotype, are
            // dropped without notice.
            foreach (var singleUuid in uuids)
            {
                var item = QueryElementByUuid(session, singleUuid.ToString());
                if (item == null || item.StereoType == null)
                {
                    continue;
                }

                dashBoardItems.Add(item);
            }

            // When no usable item remains, the whole section, including its heading and closing
            // separator, is omitted.
            if (dashBoardItems.Count == 0)
            {
                return "";
            }

            // DE gets the German heading; every other language gets the English one.
            var evaluationAndKpis = desiredLanguage == MailNotificationContentCreator.Language.DE ? "Auswertung und Kennzahlen:" : "Evaluation and KPI's:";

            dashBoardImagesBody += string.Format("<div class='smallheadline'>{0}</div>", evaluationAndKpis);

            var isFirstKPI = true;

            // Sorting descending by SubtypeName keeps items of the same subtype together; each
            // item is handled in its own try block, so one failing render does not stop the rest.
            foreach (var item in dashBoardItems.OrderByDescending(x => x.SubtypeName))
            {
                try
                {
                    string subtypeName = item.SubtypeName;

                    // The domain element is wrapped in the entity wrapper for its subtype, which
                    // is the form the render command expects.
                    var dashBoardItemAsDomainEntityWrapper = EntityService.GetWrapperInstance(session, subtypeName, item);

                    // Images are JPEG encoded; the culture tag is en-US only for EN and de-DE for
                    // every other language.
                    var bitmapExportSettings = new BitmapExportSettingsViewData();
                    bitmapExportSettings.BitmapEncoderKind = BitmapEncoderKind.JpegBitmap;
                    bitmapExportSettings.IetfLanguageTag = desiredLanguage == MailNotificationContentCreator.Language.EN ? "en-US" : "de-DE";

                    // The KPI subtype gets a small 200 by 150 tile; every other subtype is
                    // rendered at 300 by 300.
                    if (subtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI")
                    {
                        bitmapExportSettings.BitmapHeight = 150;
                        bitmapExportSettings.BitmapWidth = 200;
                        
                    }
                    else
                    {
                        bitmapExportSettings.BitmapHeight = 300;
                        bitmapExportSettings.BitmapWidth = 300;


                        // Before the first item that is not of the KPI subtype, an empty div is
                        // written once, so all following images start after it.
                        if (isFirstKPI)
                        {
                            isFirstKPI = false;

                            dashBoardImagesBody += "<div/>"; ;
                        }
                    }

                    // The command result is cast through object to BitmapExportResultViewData; the
                    // service and operation names select the dashboard renderer.
                    var bitmapExportResult = (BitmapExportResultViewData)(object)(ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService", "RenderDashBoardItemAsBitmapForNotificationSummary", dashBoardItemAsDomainEntityWrapper, new List<ViewData> { bitmapExportSettings }, new Filter[0]));

                    // A null result skips the item without increasing the counter, so it takes no
                    // cid number.
                    if (bitmapExportResult == null)
                    {
                        continue;
                    }

                    dashBoardImages.Add(bitmapExportResult.BitmapImage);
                    // The counter only advances for images actually added, so cids run 1, 2, 3
                    // without gaps: the first image in the list is dashBoardImage1.png.
                    dashBoardElementCount++;

                    dashBoardImagesBody += string.Format("<span class=\"dashBoardContainer\"><img class='dashBoardImage' alt='dashboard image' src='cid:dashBoardImage{0}.png'/></span>", dashBoardElementCount);
                }
                catch (Exception ex)
                {
                    // The error is logged with its exception and the loop continues with the next
                    // item.
                    _logger.Error(ex.Message, ex);
                }
            }

            // A non-empty dashboard section always ends with SEPARATOR.
            return dashBoardImagesBody + SEPARATOR;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        private static IDomainElement QueryElementByUuid(RiaSession session, string uuid)
        {
            Guid parsedUuid;

            // A string that is not a Guid returns null instead of throwing; callers pass
            // Guid.ToString output, so parsing succeeds for them.
            if (Guid.TryParse(uuid, out parsedUuid) == false)
            {
                return null;
            }

            // Runs a criteria query on the Uuid property across IDomainElement and returns the
            // first match, or null when none exists.
            var queryResults = session.GetNHibernateSession().CreateCriteria<IDomainElement>().Add(Restrictions.Eq("Uuid", parsedUuid)).List<IDomainElement>();
            return queryResults.FirstOrDefault();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static List<Guid> DeserializeFromXml(string xmlString)
        {
            // Any failure while parsing, for example malformed XML, yields an empty list rather
            // than an exception.
            try
            {
                // Expects the XML layout that XmlSerializer writes for List<Guid>.
                XmlSerializer serializer = new XmlSerializer(typeof(List<Guid>));
                StringReader reader = new StringReader(xmlString);
                List<Guid> uuids = serializer.Deserialize(reader) as List<Guid>;
                reader.Close();
                return uuids;
            }
            catch (Exception)
            {
                return new List<Guid>();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="chatMessage"></param>
        /// <param name="receiver"></param>
        /// <param name="createdByUser"></param>
        /// <param name="language"></param>
        /// <param name="isLinksEnabled"></param>
        /// <param name="isReplyToEditorEnabled"></param>
        /// <param name="isOlderMessage"></param>
        /// <returns></returns>
        private static string GenerateSummaryMessage(RiaSession session, ChatMessage chatMessage, Receiver receiver, DatabaseUser createdByUser, MailNotificationContentCreator.Language language, bool isLinksEnabled, bool isReplyToEditorEnabled, bool isOlderMessage)
        {
            string message = "";
            // May be null; the sender name below then falls back to the name stored on the
            // message.
            DatabaseUser sendingUser = chatMessage.SendByUser;

            // The text part comes first, and links, if enabled, are appended beneath it in the
            // same cell.
            message += FormatTextSummaryFromChatMessage(session, chatMessage, language, isOlderMessage);

            // Per-message links appear only when enabled; GenerateChatMessageGroupedList passes
            // false, so grouped entries show their links once, in the group header.
            if (isLinksEnabled && chatMessage.SharedElement != null)
            {
                message += NEWLINE + GenerateHyperTextLink(session, chatMessage.SharedElement, receiver, createdByUser, language);
                message += ReviewParentElementHyperTextLink(session, chatMessage.SharedElement, receiver, createdByUser, language);
            }

            // A reply link needs the setting, a sender and a non-empty EMail. The address is
            // HTML-encoded and the subject is left null.
            string replyLink = isReplyToEditorEnabled && sendingUser != null && !string.IsNullOrEmpty(sendingUser.EMail) ? GenerateReplyLink(language, WebUtility.HtmlEncode(sendingUser.EMail), null) : "";

            // Prefers the current FullName of the sending user and falls back to the name that was
            // stored on the message when it was sent.
            var from = sendingUser != null && !string.IsNullOrEmpty(sendingUser.FullName) ? sendingUser.FullName : chatMessage.SendByUserFullName;

            // An empty name produces no sender line at all; otherwise the name is HTML-encoded
            // into a small gray right-aligned block.
            string sendingUserFullNameLine = string.IsNullOrEmpty(from) ? "" : string.Format("<DIV style='font-size:12Px; color:Gray; vertical-align:top' align='right'>{0}</DIV>", WebUtility.HtmlEncode(from));

            // Builds a two-cell table: the left cell holds the text and links, the right cell
            // stacks the date, the sender line and the reply link.
            message = string.Format("<table style='max-width:600px'; width='100%'><tr><td>{0}</td><td>{1}{2}{3}</td></tr></table>", message, GenerateMessageDate(chatMessage, language), sendingUserFullNameLine, replyLink);

            // The leading separator divides consecutive messages of the same group.
            return SEPARATOR + message;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="chatMessage"></param>
        /// <param name="language"></param>
        /// <param name="isOlderMessage"></param>
        /// <returns></returns>
        private static string FormatTextSummaryFromChatMessage(RiaSession session, ChatMessage chatMessage, MailNotificationContentCreator.Language language, bool isOlderMessage)
        {
            // Stored content is used unchanged when present; only empty or null content triggers
            // the generated sentence.
            string message = chatMessage.Content;

            if (String.IsNullOrEmpty(message))
            {
                // The generated sentence uses the element data stored on the message itself, so it
                // needs no live element. It is HTML-encoded before it goes into the div.
                message = WebUtility.HtmlEncode(GenerateWhatWasPerformedForSummary(chatMessage.SharedElementName, chatMessage.SharedElementCurrentStateName,
                chatMessage.SharedElementTargetStateName, chatMessage.SharedElementStereoTypeName,
                chatMessage.SharedElementOwnerName, language,
                chatMessage.ReasonForSendingNotification));
            }

            // Older messages of a group get the grayed CSS class; the caller passes false only for
            // the newest one.
            if (isOlderMessage)
            {
                return string.Format("<div class ='grayedsummarymessage'>{0}</div>", message);
            }

            return string.Format("<div>{0}</div>", message);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="chatMessagesForSummary"></param>
        /// <param name="receiver"></param>
        /// <param name="createdByUser"></param>
        /// <param name="language"></param>
        /// <param name="isLinksEnabled"></param>
        /// <param name="isReplyToEditorEnabled"></param>
        /// <returns></returns>
        private static string GenerateChatMessageGroupedList(RiaSession session, List<ChatMessage> chatMessagesForSummary, Receiver receiver, DatabaseUser createdByUser, MailNotificationContentCreator.Language language, bool isLinksEnabled, bool isReplyToEditorEnabled)
        {
            string body = "";
            // An empty list produces no section at all.
            if (chatMessagesForSummary.Count == 0)
            {
                return "";
            }
            // Groups by distinct non-null SharedElementUuid, in order of first appearance;
            // messages without a uuid appear in no group.
            foreach (var uuid in chatMessagesForSummary.Where(c => c.SharedElementUuid != null).Select(c => c.SharedElementUuid).Distinct().ToList())
            {
                List<ChatMessage> chatMessageListForElement = chatMessagesForSummary.Where(e => e.SharedElementUuid == uuid).ToList();

                // Within a group, messages are sorted ascending by SendDate, so Last() is the
                // newest message and is the one that supplies the element, name and color.
                chatMessageListForElement = chatMessageListForElement.OrderBy(x => x.SendDate).ToList();

                // if the changed element is deleted, the element is no longer queriable by uuid
                IElement changedElement = chatMessageListForElement.Last().SharedElement;

                // The left border color comes from the newest message's element state icon; it is
                // light gray when the element or its state icon is missing.
                var color = GetStateColorAsString(changedElement);

                // ColorTranslator.ToHtml turns the Color into an HTML color string for the inline
                // style.
                body += string.Format("<Div class = 'leftboder' style='border-left-color:{0}'>", ColorTranslator.ToHtml(color));

                // The name comes from the value stored on the newest message, so a heading exists
                // even when SharedElement is null.
                string changedElementName = WebUtility.HtmlEncode(chatMessageListForElement.Last().SharedElementName);

                // With a live element, the heading reads "Context / Element" when a context name
                // is found; an exception from the context lookup is swallowed and only the element
                // name is shown.
                if (changedElement != null)
                {
                    string contextElementName = String.Empty;

                    try
                    {
                        IElement contextElement;

                        if (changedElement != null && changedElement.TryGetElementContext(session, out contextElement))
                        {
                            contextElementName = contextElement.Name;
                        }
                    }
                    catch
                    {
                    }

                    if (String.IsNullOrEmpty(contextElementName))
                    {
                        body += string.Format("<h3>{0}</h3>", changedElementName);
                    }
                    else
                    {
                        body += string.Format("<h3>{0} / {1}</h3>", WebUtility.HtmlEncode(contextElementName), changedElementName);
                    }
                }
                else
                {
                    body += string.Format("<h3>{0}</h3>", changedElementName);
                }

                // Group-level links are built from the newest message's element and appear once
                // per group.
                if (isLinksEnabled && changedElement != null)
                {
                    body += GenerateHyperTextLink(session, changedElement, receiver, createdByUser, language);
                    body += ReviewParentElementHyperTextLink(session, changedElement, receiver, createdByUser, language);
                }

                // Each message is rendered with links off; isOlderMessage is true for every
                // message except the reference-equal last one.
                foreach (var chatMessage in chatMessageListForElement)
                {
                    body += GenerateSummaryMessage(session, chatMessage, receiver, createdByUser, language, false, isReplyToEditorEnabled, chatMessageListForElement.Last() != chatMessage);
                }
                // Each group closes with a separator, then the div carrying the colored border,
                // then two NEWLINE sequences.
                body += SEPARATOR;
                body += "</Div>" + NEWLINE + NEWLINE;
            }
            return body;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="chatMessages"></param>
        /// <param name="receiver"></param>
        /// <param name="createdByUser"></param>
        /// <returns></returns>
        private static List<Attachment> GenerateAttachments(RiaSession session, List<ChatMessage> chatMessages, Receiver receiver, DatabaseUser createdByUser)
        {
            // Distinct elements are used, so an element shared by several messages contributes its
            // attachments only once.
            List<IElement> elementsWithAttachments = chatMessages.Where(c => c.SharedElement != null).Select(c => c.SharedElement).Distinct().ToList();

            List<AttachmentInfo> attachments = new List<AttachmentInfo>();
            foreach (var element in elementsWithAttachments)
            {
                // MailNotificationContentCreator supplies the attachment infos for each element
                // and this receiver.
                attachments.AddRange(MailNotificationContentCreator.GetAttachmentInfos(session, element, receiver, createdByUser));
            }

            // Each info's content is wrapped in its own MemoryStream under the info's name.
            var attachmentCollection = attachments.Select(ai => new Attachment(new MemoryStream(ai.AttachmentContent), ai.AttachmentName))
                .ToList();

            // More than 30 attachments drops all of them: exactly 30 are all sent, while 31
            // results in none.
            if (attachmentCollection.Count > 30)
            {
                attachmentCollection.Clear();
            }

            return attachmentCollection;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="chatMessagesForSummary"></param>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        private static string GeneratePreviewOfChangedElement(List<ChatMessage> chatMessagesForSummary, MailNotificationContentCreator.Language desiredLanguage)
        {
            // An empty list produces no preview section.
            if (chatMessagesForSummary.Count == 0)
            {
                return "";
            }
            string body = string.Format("<div class='smallheadline'>{0}</div>", desiredLanguage == MailNotificationContentCreator.Language.DE ? "Folgende Benachrichtigungen über Änderungen haben Sie erhalten:" : "Notification about changes:");

            Dictionary<string, int> notificationOfStereotypesCounter = new Dictionary<string, int>();
            string labelForOtherCategory = desiredLanguage == MailNotificationContentCreator.Language.DE ? "Sonstiges" : "Other";
            int summedUpOtherCategories = 0;

            // Messages without a shared element or without a stereotype are not counted, so the
            // totals can be lower than the message count in the introduction.
            foreach (var chatMessage in chatMessagesForSummary)
            {
                if (chatMessage.SharedElement == null)
                {
                    continue;
                }

                if (chatMessage.SharedElement.StereoType == null)
                {
                    continue;
                }

                // Counts are keyed by the stereotype name, so two stereotypes with the same name
                // are counted together.
                string sharedElementStereotypeLabel = chatMessage.SharedElement.StereoType.Name;

                if (notificationOfStereotypesCounter.ContainsKey(sharedElementStereotypeLabel))
                {
                    notificationOfStereotypesCounter[sharedElementStereotypeLabel]++;
                }
                else
                {
                    notificationOfStereotypesCounter.Add(sharedElementStereotypeLabel, 1);
                }
            }

            // determine which stereotypes should be packed together under "others"
            var othersElements = notificationOfStereotypesCounter.Where(e => e.Value < 3).ToDictionary(i => i.Key, i => i.Value);

            // Returns only the heading, without a separator, when every stereotype has fewer than
            // 3 messages or there are 10 or more stereotypes. For example, Task 5, Risk 2 and Doc
            // 1 passes this check and continues.
            if (othersElements.Count == notificationOfStereotypesCounter.Count || notificationOfStereotypesCounter.Count >= 10)
            {
                // If all elements are in othersElements, stereotype distribution doesn't help
                return body;
            }

            // Each stereotype with fewer than 3 messages is folded into the Other sum and removed;
            // in the example, Risk and Doc give Other 3.
            foreach (var others in othersElements.ToList())
            {
                summedUpOtherCategories += others.Value;
                notificationOfStereotypesCounter.Remove(others.Key);
            }

            // Do actual formatting
            var changesTranslation = (desiredLanguage == MailNotificationContentCreator.Language.DE) ? "Änderungen" : "Changes";
            // The singular form is chosen per line, below, when a count is exactly 1.
            var changeTranslation = (desiredLanguage == MailNotificationContentCreator.Language.DE) ? "Änderung" : "Change";

            // Order by most changed types first...
            notificationOfStereotypesCounter = notificationOfStereotypesCounter.OrderByDescending(o => o.Value).ToDictionary(i => i.Key, i => i.Value); ;
            // Other is added after the descending sort, so it follows the named stereotypes; in
            // the example the lines read "Task: 5 Changes" and "Other: 3 Changes".
            if (summedUpOtherCategories != 0)
            {
                notificationOfStereotypesCounter.Add(labelForOtherCategory, summedUpOtherCategories);
            }

            foreach (var sortedChangedStereotypes in notificationOfStereotypesCounter)
            {
                // Named stereotypes kept here always have at least 3 messages, so the singular
                // form can only appear on the Other line, for example "Other: 1 Change".
                if (sortedChangedStereotypes.Value == 1)
                {
                    body += string.Format("<div class='totalelementslist'>{0}: {1} {2}</div>", WebUtility.HtmlEncode(sortedChangedStereotypes.Key), sortedChangedStereotypes.Value, changeTranslation);
                }
                else
                {
                    body += string.Format("<div class='totalelementslist'>{0}: {1} {2}</div>", WebUtility.HtmlEncode(sortedChangedStereotypes.Key), sortedChangedStereotypes.Value, changesTranslation);
                }
            }
            // A completed preview always ends with SEPARATOR.
            return body + SEPARATOR;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        /// <param name="receiver"></param>
        /// <param name="createdByUser"></param>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        private static string GenerateHyperTextLink(RiaSession session, IElement contextElement, Receiver receiver, DatabaseUser createdByUser, MailNotificationContentCreator.Language desiredLanguage)
        {
            string linkAddress;
            // Success is judged by whether linkAddress comes back non-empty; the boolean result of
            // the call plays no part.
            LinkCreator.TryCreateHyperlink(session, contextElement, receiver, out linkAddress, createdByUser);

            if (!String.IsNullOrEmpty(linkAddress))
            {
                // NotificationTemplateFormatter renders the link markup for the element in the
                // desired language.
                return NotificationTemplateFormatter.GenerateHyperlink(contextElement, linkAddress, desiredLanguage);
            }

            // With no link address, the caller gets an empty string and adds nothing visible.
            return "";
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="numberOfMessages"></param>
        /// <param name="generateOnlyUnreadNotificationsIntoSummary"></param>
        /// <param name="lastGeneratedSummary"></param>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        private static string GenerateIntroduction(int numberOfMessages, bool generateOnlyUnreadNotificationsIntoSummary, DateTime lastGeneratedSummary, MailNotificationContentCreator.Language desiredLanguage)
        {
            string introduction = "";

            // Both dates are converted to local time and formatted without seconds; the end of the
            // range is MailNotificationInitializer.TimeOfCurrentSummaryCreation, not the current
            // clock.
            string lastSummaryDate = FormatDate(lastGeneratedSummary.ToLocalTime(), desiredLanguage, false);
            string thisSummaryDate = FormatDate(MailNotificationInitializer.TimeOfCurrentSummaryCreation.ToLocalTime(), desiredLanguage, false);

            if (desiredLanguage == MailNotificationContentCreator.Language.DE)
            {
                string unreadSummaryMarker = generateOnlyUnreadNotificationsIntoSummary ? "ungelesene" : "";
                // The singular form is used only for exactly 1 message; for example 3 messages
                // with unread-only in English read "you have a total of 3 unread notifications
                // between … and …".
                string notificationCount = numberOfMessages == 1 ? "Benachrichtigung" : "Benachrichtigungen";

                introduction += string.Format("Sie haben insgesamt {0} {1} {2} zwischen dem {3} und dem {4} erhalten.", numberOfMessages, unreadSummaryMarker, notificationCount, lastSummaryDate, thisSummaryDate);
            }
            else
            {
                string unreadSummaryMarker = generateOnlyUnreadNotificationsIntoSummary ? "unread " : "";
                string notificationCount = numberOfMessages == 1 ? "notification" : "notifications";

                introduction += string.Format("you have a total of {0} {1}{2} between {3} and {4}.", numberOfMessages, unreadSummaryMarker, notificationCount, lastSummaryDate, thisSummaryDate);
            }
            return introduction;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="date"></param>
        /// <param name="desiredLanguage"></param>
        /// <param name="withSeconds"></param>
        /// <returns></returns>
        private static string FormatDate(DateTime date, MailNotificationContentCreator.Language desiredLanguage, bool withSeconds)
        {
            // Seconds are added only when requested: message dates include them, the introduction
            // range does not.
            string secondsFormat = withSeconds ? ":ss" : "";

            // DE uses a day.month.year pattern with a 24-hour clock; every other language uses
            // day/month/year with a 12-hour clock and an AM/PM marker.
            string format = desiredLanguage == MailNotificationContentCreator.Language.DE ? "dd.MM.yyyy HH:mm" + secondsFormat : string.Format("dd/MM/yyyy hh:mm{0} tt", secondsFormat);

            // The invariant culture keeps separators and the AM/PM text the same whatever culture
            // the server runs under.
            return date.ToString(
            format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="changedElement"></param>
        /// <param name="receiver"></param>
        /// <param name="createdByUser"></param>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        private static string ReviewParentElementHyperTextLink(RiaSession session, IElement changedElement, Receiver receiver, DatabaseUser createdByUser, MailNotificationContentCreator.Language desiredLanguage)
        {
            IElement parentReviewElement = null;

            // A review comment relationship is checked first, using its Review's parent; a Review
            // itself is used directly. Any other element type gets no parent link.
            ReviewCommentRship changedReviewComment = changedElement as ReviewCommentRship;
            Review changedReview = changedElement as Review;

            if (changedReviewComment != null && changedReviewComment.Review != null)
            {
                parentReviewElement = changedReviewComment.Review.ParentElementToReview;
            }

            else if (changedReview != null)
            {
                parentReviewElement = changedReview.ParentElementToReview;
            }

            // Elements that are neither reviews nor review comments, or that have no parent to
            // review, add nothing.
            if (parentReviewElement == null)
            {
                return "";
            }

            // Places a NEWLINE before the parent's link so it sits on its own line beneath the
            // element's own link.
            return NEWLINE + GenerateHyperTextLink(session, parentReviewElement, receiver, createdByUser, desiredLanguage);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="chatMessage"></param>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        private static string GenerateMessageDate(ChatMessage chatMessage, MailNotificationContentCreator.Language desiredLanguage)
        {
            // Message dates are converted to local time and include seconds.
            string sendDateString = FormatDate(chatMessage.SendDate.ToLocalTime(), desiredLanguage, true);

            return string.Format("<DIV style='font-size:12Px; color:Gray; vertical-align:top' align='right'>{0}</DIV>", sendDateString);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="desiredLanguage"></param>
        /// <param name="numberOfElements"></param>
        /// <returns></returns>
        private static string GetSubject(MailNotificationContentCreator.Language desiredLanguage, int numberOfElements)
        {
            // For example, 4 messages in DE give "Zusammenfassung (4)"; every other language uses
            // the English subject.
            if (desiredLanguage == MailNotificationContentCreator.Language.DE)
            {
                return string.Format("Zusammenfassung ({0})", numberOfElements);
            }
            else
            {
                return string.Format("Notification summary ({0})", numberOfElements);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="nHibernateSession"></param>
        /// <param name="databaseUserId"></param>
        /// <returns></returns>
        private static Chat GetDatabaseUserSystemChat(ISession nHibernateSession, long databaseUserId)
        {
            // The HQL selects system chats of the given user, excluding chats the user has
            // deleted.
            var chatUserHqlQueryBuilder = new StringBuilder();

            chatUserHqlQueryBuilder.AppendLine("SELECT cu.Chat");
            chatUserHqlQueryBuilder.AppendLine("FROM ChatUser cu");
            chatUserHqlQueryBuilder.AppendLine("WHERE cu.DatabaseUser.Id = :databaseUserId");
            chatUserHqlQueryBuilder.AppendLine("AND cu.HasChatDeleted = false");
            chatUserHqlQueryBuilder.AppendLine("AND cu.Chat.IsSystemChat = true");

            // When several rows match, the first row returned is used; when none match, the result
            // is null.
            return nHibernateSession.CreateQuery(chatUserHqlQueryBuilder.ToString()).SetInt64("databaseUserId", databaseUserId).List<Chat>().FirstOrDefault();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="nHibernateSession"></param>
        /// <param name="projectGroupId"></param>
        /// <returns></returns>
        private static Chat GetProjectGroupSystemChat(ISession nHibernateSession, long projectGroupId)
        {
            var chatProjectGroupHqlQueryBuilder = new StringBuilder();

            // Same query shape as the user lookup, but there is no deleted condition because group
            // membership has no such flag.
            chatProjectGroupHqlQueryBuilder.AppendLine("SELECT cpg.Chat");
            chatProjectGroupHqlQueryBuilder.AppendLine("FROM ChatProjectGroup cpg");
            chatProjectGroupHqlQueryBuilder.AppendLine("WHERE cpg.ProjectGroup.Id = :projectGroupId");
            chatProjectGroupHqlQueryBuilder.AppendLine("AND cpg.Chat.IsSystemChat = true");

            // Returns the first matching system chat, or null when the group has none.
            return nHibernateSession.CreateQuery(chatProjectGroupHqlQueryBuilder.ToString()).SetInt64("projectGroupId", projectGroupId).List<Chat>().FirstOrDefault();
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="contextElementName"></param>
        /// <param name="currentState"></param>
        /// <param name="targetState"></param>
        /// <param name="stereoTypeName"></param>
        /// <param name="ownerName"></param>
        /// <param name="desiredLanguage"></param>
        /// <param name="reasonForSendingNotification"></param>
        /// <returns></returns>
        public static string GenerateWhatWasPerformedForSummary(
            string contextElementName,
            string currentState,
            string targetState,
            string stereoTypeName,
            string ownerName,
            MailNotificationContentCreator.Language desiredLanguage,
            ReasonForSendingSystemNotification reasonForSendingNotification)
        {
            // A null name gives an empty sentence; an empty but non-null name still produces text.
            if (contextElementName == null)
            {
                return string.Empty;
            }

            // For ElementChanged, the state is mentioned only when currentState is present; note
            // the placeholder order, where {2} is the stereotype and {1} is the state.
            if (reasonForSendingNotification == ReasonForSendingSystemNotification.ElementChanged)
            {
                if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                {
                    if (string.IsNullOrEmpty(currentState))
                    {
                        return string.Format("Das Element '{0}' ({1}) wurde geändert.", contextElementName, stereoTypeName);
                    }
                    else
                    {
                        return string.Format("Das Element '{0}' ({2}) wurde geändert. Es befindet sich aktuell im Zustand '{1}'.", contextElementName, currentState, stereoTypeName);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(currentState))
                    {
                        return string.Format("The element '{0}' ({1}) was changed.", contextElementName, stereoTypeName);
                    }
                    else
                    {
                        return string.Format("The element '{0}' ({2}) was changed. It is currently in state '{1}'.", contextElementName, currentState, stereoTypeName);
                    }
                }
            }
            else if (reasonForSendingNotification == ReasonForSendingSystemNotification.ElementDeleted)
            {
                // Deletion texts name only the element, with no stereotype or state.
                if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                {
                    return string.Format("Das Element '{0}' wurde gelöscht.", contextElementName);
                }
                else
                {
                    return string.Format("The element '{0}' was deleted.", contextElementName);
                }
            }
            else if (reasonForSendingNotification == ReasonForSendingSystemNotification.ElementAdded)
            {
                // For added elements, the owner is appended when known, for example "A new element
                // 'N' (Task) was created under 'P'."
                if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                {
                    if (!string.IsNullOrEmpty(ownerName))
                    {
                        return string.Format("Ein neues Element '{0}' ({1}) wurde unter '{2}' angelegt.", contextElementName, stereoTypeName, ownerName);
                    }
                    else
                    {
                        return string.Format("Ein neues Element '{0}' ({1}) wurde angelegt.", contextElementName, stereoTypeName);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(ownerName))
                    {
                        return string.Format("A new element '{0}' ({1}) was created under '{2}'.", contextElementName, stereoTypeName, ownerName);
                    }
                    else
                    {
                        return string.Format("A new element '{0}' ({1}) was created.", contextElementName, stereoTypeName);
                    }
                }
            }
            else if (reasonForSendingNotification == ReasonForSendingSystemNotification.ElementMoved)
            {
                // For moved elements, the owner name is the destination of the move.
                if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                {
                    if (!string.IsNullOrEmpty(ownerName))
                    {
                        return string.Format("Das Element '{0}' ({1}) wurde verschoben nach '{2}'.", contextElementName, stereoTypeName, ownerName);
                    }
                    else
                    {
                        return string.Format("Das Element '{0}' ({1}) wurde verschoben.", contextElementName, stereoTypeName);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(ownerName))
                    {
                        return string.Format("The element '{0}' ({1}) was moved to '{2}'.", contextElementName, stereoTypeName, ownerName);
                    }
                    else
                    {
                        return string.Format("The element '{0}' ({1}) was moved.", contextElementName, stereoTypeName);
                    }
                }
            }
            else
            {
                // Every other reason prefers targetState, then falls back to currentState, and
                // returns empty when both are missing; for example name N, target Done, stereotype
                // Task in English gives "The element 'N' (Task) is now in state 'Done'."
                if (!string.IsNullOrEmpty(targetState))
                {
                    if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                    {
                        return string.Format("Das Element '{0}' ({2}) befindet sich jetzt im Zustand '{1}'.", contextElementName, targetState, stereoTypeName);
                    }
                    else
                    {
                        return string.Format("The element '{0}' ({2}) is now in state '{1}'.", contextElementName, targetState, stereoTypeName);
                    }
                }
                else
                {
                    if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                    {
                        if (string.IsNullOrEmpty(currentState))
                        {
                            return string.Empty;
                        }

                        return string.Format("Das Element '{0}' ({2}) befindet sich jetzt im Zustand '{1}'.", contextElementName, currentState, stereoTypeName);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(currentState))
                        {
                            return string.Empty;
                        }

                        return string.Format("The element '{0}' ({2}) is now in state '{1}'.", contextElementName, currentState, stereoTypeName);
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="systemNotificationSettings"></param>
        public static void TryOverrideSystemNotificationSettingsWithGlobalSettings(RiaSession session, SystemNotificationSettings systemNotificationSettings)
        {
            GeneralSystemNotificationSettings generalSystemNotificationSettings = null;

            // Null settings leave nothing to override, so the method returns without any query.
            if (systemNotificationSettings == null)
            {
                return;
            }

            var nhSession = session.GetNHibernateSession();

            // Loads every global setting group and picks the one with the fixed name in memory.
            GlobalSettingGroup globalSystemNotificationSettingGroup = nhSession.CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "GeneralSystemNotificationSettingsGroup");

            // Without that group, the settings stay unchanged and are not saved.
            if (globalSystemNotificationSettingGroup == null)
            {
                return;
            }

            generalSystemNotificationSettings =
                GeneralSystemNotificationSettingsHelper.GetExistingGlobalSystemNotificationSettings(globalSystemNotificationSettingGroup);

            // Global values are copied only when ScopeKind equals 2; any other value leaves the
            // settings as they are.
            if (generalSystemNotificationSettings.ScopeKind != 2)
            {
                return;
            }

            // Copies the interval, content flags, immediate-mail flag and all seven weekday flags;
            // the four-argument overload copies the same set, so the two must be kept in step.
            systemNotificationSettings.GenerateSummaryInterval = generalSystemNotificationSettings.GenerateSummaryInterval;
            systemNotificationSettings.GenerateLinkAttachmentsForSharedElements = generalSystemNotificationSettings.GenerateLinkAttachmentsForSharedElements;
            systemNotificationSettings.GenerateHyperlinksForSharedElements = generalSystemNotificationSettings.GenerateHyperlinksForSharedElements;
            systemNotificationSettings.GenerateReplyLinksToEditors = generalSystemNotificationSettings.GenerateReplyLinksToEditors;
            systemNotificationSettings.SendNotificationsImmediatelyByMail = generalSystemNotificationSettings.SendNotificationsImmediatelyByMail;
            systemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary = generalSystemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary;
            systemNotificationSettings.SendSummaryOnlyWithExistingSystemNotification = generalSystemNotificationSettings.SendSummaryOnlyWithExistingSystemNotification;
            systemNotificationSettings.SendOnMondays = generalSystemNotificationSettings.SendOnMondays;
            systemNotificationSettings.SendOnTuesdays = generalSystemNotificationSettings.SendOnTuesdays;
            systemNotificationSettings.SendOnWednesdays = generalSystemNotificationSettings.SendOnWednesdays;
            systemNotificationSettings.SendOnThursdays = generalSystemNotificationSettings.SendOnThursdays;
            systemNotificationSettings.SendOnFridays = generalSystemNotificationSettings.SendOnFridays;
            systemNotificationSettings.SendOnSaturdays = generalSystemNotificationSettings.SendOnSaturdays;
            systemNotificationSettings.SendOnSundays = generalSystemNotificationSettings.SendOnSundays;
            // Saved right away, so callers that only read a value afterwards still persist the
            // override.
            session.SaveOrUpdate(systemNotificationSettings);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="systemNotificationSettings"></param>
        /// <param name="generalSystemNotificationSettings"></param>
        /// <param name="forceOverride"></param>
        public static void TryOverrideSystemNotificationSettingsWithGlobalSettings(RiaSession session, SystemNotificationSettings systemNotificationSettings, GeneralSystemNotificationSettings generalSystemNotificationSettings, bool forceOverride)
        {
            // Returns without changes when either side is null.
            if (systemNotificationSettings == null || generalSystemNotificationSettings == null)
            {
                return;
            }

            // forceOverride bypasses the ScopeKind check, so the global values are copied whatever
            // the scope.
            if (generalSystemNotificationSettings.ScopeKind != 2 && !forceOverride)
            {
                return;
            }

            systemNotificationSettings.GenerateSummaryInterval = generalSystemNotificationSettings.GenerateSummaryInterval;
            systemNotificationSettings.GenerateLinkAttachmentsForSharedElements = generalSystemNotificationSettings.GenerateLinkAttachmentsForSharedElements;
            systemNotificationSettings.GenerateHyperlinksForSharedElements = generalSystemNotificationSettings.GenerateHyperlinksForSharedElements;
            systemNotificationSettings.GenerateReplyLinksToEditors = generalSystemNotificationSettings.GenerateReplyLinksToEditors;
            systemNotificationSettings.SendNotificationsImmediatelyByMail = generalSystemNotificationSettings.SendNotificationsImmediatelyByMail;
            systemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary = generalSystemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary;
            systemNotificationSettings.SendSummaryOnlyWithExistingSystemNotification = generalSystemNotificationSettings.SendSummaryOnlyWithExistingSystemNotification;
            systemNotificationSettings.SendOnMondays = generalSystemNotificationSettings.SendOnMondays;
            systemNotificationSettings.SendOnTuesdays = generalSystemNotificationSettings.SendOnTuesdays;
            systemNotificationSettings.SendOnWednesdays = generalSystemNotificationSettings.SendOnWednesdays;
            systemNotificationSettings.SendOnThursdays = generalSystemNotificationSettings.SendOnThursdays;
            systemNotificationSettings.SendOnFridays = generalSystemNotificationSettings.SendOnFridays;
            systemNotificationSettings.SendOnSaturdays = generalSystemNotificationSettings.SendOnSaturdays;
            systemNotificationSettings.SendOnSundays = generalSystemNotificationSettings.SendOnSundays;
            // Persists the overwritten settings through the session.
            session.SaveOrUpdate(systemNotificationSettings);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="generalSystemNotificationSettings"></param>
        /// <returns></returns>
        public static bool TryGetGlobalSystemNotificationSettings(RiaSession session, out GeneralSystemNotificationSettings generalSystemNotificationSettings)
        {
            // Set before the try, so a failure leaves the out value null.
            generalSystemNotificationSettings = null;
            try
            {
                var session1 = session.GetNHibernateSession();

                // Uses the same name lookup as the override method, loading all groups and
                // filtering in memory.
                GlobalSettingGroup globalSystemNotificationSettingGroup = session1.CreateCriteria<GlobalSettingGroup>()
                    .List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "GeneralSystemNotificationSettingsGroup");

                generalSystemNotificationSettings =
                    GeneralSystemNotificationSettingsHelper.GetExistingGlobalSystemNotificationSettings(globalSystemNotificationSettingGroup);

                // Returns true only when the helper produced a settings object.
                return generalSystemNotificationSettings != null;
            }
            catch (Exception e)
            {
                // Any exception is logged as a warning and reported as false instead of
                // propagating.
                _logger.Warn(e);
                return false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="receiver"></param>
        /// <returns></returns>
        public static bool GetSendNotificationsImmediatelyByMail(RiaSession session, Receiver receiver)
        {
            // A null receiver never gets immediate mail.
            if (receiver == null)
            {
                return false;
            }
            // This overload reads the receiver's settings without applying the global override,
            // unlike the DatabaseUser and ProjectGroup overloads.
            var databaseUserSettings = receiver.GetSystemNotificationSettings(session);

            // If the user doesn't have his notification settings, send them immediately
            // Else ignore overriding
            if (databaseUserSettings == null)
            {
                return true;
            }

            // The stored flag decides when settings exist.
            return databaseUserSettings.SendNotificationsImmediatelyByMail;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="dataBaseUser"></param>
        /// <returns></returns>
        public static bool GetSendNotificationsImmediatelyByMail(RiaSession session, DatabaseUser dataBaseUser)
        {
            // A null user never gets immediate mail.
            if (dataBaseUser == null)
            {
                return false;
            }
            // Settings are read through the user's extension method.
            var databaseUserSettings = dataBaseUser.GetSystemNotificationSettingsOfDatabaseUser(session);

            // If the user doesn't have his notification settings, send them immediately
            if (databaseUserSettings == null)
            {
                return true;
            }

            // Applies the global override first, which also saves the settings when ScopeKind is
            // 2, and then reads the possibly replaced flag.
            SystemNotificationService.TryOverrideSystemNotificationSettingsWithGlobalSettings(session, databaseUserSettings);
            return databaseUserSettings.SendNotificationsImmediatelyByMail;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="projectGroup"></param>
        /// <returns></returns>
        public static bool GetSendNotificationsImmediatelyByMail(RiaSession session, ProjectGroup projectGroup)
        {
            if (projectGroup == null)
            {
                // A null project group never gets immediate mail.
                return false;
            }
            // Settings are read through the project group's extension method.
            var projectGroupSettings = projectGroup.GetSystemNotificationSettingsOfProjectGroup(session);

            // If the user doesn't have his notification setting, generate it immediately
            if (projectGroupSettings == null)
            {
                return true;
            }
            // As for users, the global override is applied and persisted before the flag is read.
            SystemNotificationService.TryOverrideSystemNotificationSettingsWithGlobalSettings(session, projectGroupSettings);
            return projectGroupSettings.SendNotificationsImmediatelyByMail;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="desiredLanguage"></param>
        /// <param name="userAddress"></param>
        /// <param name="subject"></param>
        /// <returns></returns>
        public static string GenerateReplyLink(MailNotificationContentCreator.Language desiredLanguage, string userAddress, string subject)
        {
            string replyLink = "";
            // An empty or null address gives no link at all.
            if (string.IsNullOrEmpty(userAddress))
            {
                return "";
            }
            if (desiredLanguage == MailNotificationContentCreator.Language.DE)
            {
                // DE prefixes the subject with "AW:", other languages with "RE:"; a null subject
                // formats as empty, leaving only the prefix.
                replyLink = string.Format("<a  style='font-size:12Px' href=\"mailto:{0}?subject=AW: {1}\">Dem Bearbeiter antworten</a>", userAddress, subject);
            }
            else
            {
                replyLink = string.Format("<a style='font-size:12Px' href=\"mailto:{0}?subject=RE: {1}\">Reply to the Editor</a>", userAddress, subject);
            }

            // Wraps the link in the same small gray right-aligned block used for dates and sender
            // names.
            replyLink = string.Format("<DIV style='font-size:12Px; color:Gray; vertical-align:top' align ='right'>{0}</DIV>", replyLink);

            return replyLink;
        }

        /// <summary>
        /// Returns a Color, which callers turn into HTML text with ColorTranslator; a missing
        /// element, state or icon gives light gray.
        /// </summary>
        public static Color GetStateColorAsString(IElement element)
        {
            if (element == null || element.CurrentState == null || element.CurrentState.Icon == null)
            {
                return _deletedElementColor;
            }

            // Uses the most frequent color of the current state's icon image.
            return GetDominantColor(element.CurrentState.Icon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <returns></returns>
        public static Color GetDominantColor(byte[] imageBytes)
        {
            // Null bytes give the same light gray used for elements without a state.
            if (imageBytes == null)
            {
                return _deletedElementColor;
            }

            // Load bitmap image
            Bitmap bitmap;
            // Decodes the icon bytes into a Bitmap before scanning.
            using (var ms = new MemoryStream(imageBytes))
            {
                bitmap = new Bitmap(ms);
            }

            // find all colors and puts it in a dicitonary
            Dictionary<Color, int> colorSums = new Dictionary<Color, int>();
            // Scans every pixel with GetPixel, counting exact ARGB values and skipping fully
            // transparent ones; if every pixel is transparent, the dictionary stays empty and the
            // default pair's key, an empty Color, is returned.
            for (var i = 0; i < bitmap.Width; i++)
            {
                for (var j = 0; j < bitmap.Height; j++)
                {
                    var pixel = bitmap.GetPixel(i, j);
                    if (pixel.A == 0)
                    {
                        continue;
                    }
                    if (colorSums.ContainsKey(pixel))
                    {
                        colorSums[pixel]++;
                    }
                    else
                    {
                        colorSums.Add(pixel, 1);
                    }
                }
            }

            // sorts the diciotinary to get the color with highest value
            return colorSums.OrderByDescending(pair => pair.Value).FirstOrDefault().Key;
        }

        #endregion
    }
}
