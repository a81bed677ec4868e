/*
 * Collects mail requests and system notifications per RiaSession in the session's extended data,
 * and releases them only after the session's transaction commits. Queuing a new item first removes
 * earlier queued items that it supersedes, so repeated changes to one element produce a single
 * notification per receiver set. The static constructor hooks the commit event. On commit, the
 * outbox is handed to the outer session if there is one, so nothing leaves before the outermost
 * commit. Otherwise it is sent from a background task that opens its own session and transaction.
 */
using System.Collections.Generic;
using System;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Data;
using System.Linq;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public class SessionOutbox
    {
        private const string SESSION_DATA_KEY = "SessionOutbox";
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SessionOutbox));

        private readonly List<MailRequest> _mailRequests = new List<MailRequest>();
        private readonly List<SystemNotification> _systemNotifications = new List<SystemNotification>();

        public IEnumerable<MailRequest> MailRequests => _mailRequests;
        public IEnumerable<SystemNotification> SystemNotifications => _systemNotifications;

        static SessionOutbox()
        {
            // The handler is subscribed once, when the type is first used, and it serves every
            // session.
            RiaSession.AfterTransactionCommitStaticEvent += RiaSessionOnAfterTransactionCommitStaticEvent;
        }

        private static void RiaSessionOnAfterTransactionCommitStaticEvent(RiaSession session, EventArgs eventArgs)
        {

            try
            {
                // Sessions that never queued anything have no outbox and need no work.
                if (!session.TryGetExtendedSessionData(SESSION_DATA_KEY, out SessionOutbox sessionOutbox))
                {
                    return;
                }

                /*
                * Because we are in the building phase of the RiaSessionOuterBoundary.IsClosing, no queries against the db are allowed.
                * So flush, the mails to the mail queue now.
                */
                session.Flush();

                // Queuing into the outer session applies the same replacement rules there, which
                // merges this outbox with what the outer session already holds.
                if (session.OuterRiaSession != null)
                {
                    sessionOutbox.MailRequests.ForEach(mailRequest => SendMail(session.OuterRiaSession, mailRequest));
                    sessionOutbox.SystemNotifications.ForEach(systemNotification => SendSystemNotification(session.OuterRiaSession, systemNotification));
                }
                else
                {
                    // The task runs outside the committed session, so it opens a new session from
                    // the same SessionInfo. Errors inside the task are logged and never reach the
                    // committing caller.
                    Task notificationTask = new Task(() =>
                    {
                        try
                        {
                            using (var notificationSession = new RiaSession(session.SessionInfo))
                            {
                                notificationSession.BeginTransaction(IsolationLevel.RepeatableRead);
                                // Mails only enter the NotificationService queue here; the actual
                                // sending happens later on its worker thread.
                                sessionOutbox.MailRequests.ForEach(NotificationService.SendMessage);
                                sessionOutbox.SystemNotifications.ForEach(systemNotification => SystemNotificationService.SendSystemNotification(notificationSession, systemNotification));
                                notificationSession.Commit();
                                notificationSession.CloseTransaction();
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e);
                        }
                    });
                    notificationTask.Start();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Requests are merged in order, so a later request in the sequence can replace an earlier
        /// one from the same call.
        /// </summary>
        public static void SendMails(RiaSession session, IEnumerable<MailRequest> mailRequests)
        {
            if (!session.TryGetExtendedSessionData(SESSION_DATA_KEY, out SessionOutbox currentSessionOutbox))
            {
                // The first item queued in a session creates the outbox and stores it under
                // SESSION_DATA_KEY, where the commit handler looks it up.
                currentSessionOutbox = new SessionOutbox();
                session.SetExtendedSessionData(SESSION_DATA_KEY, currentSessionOutbox);
            }

            foreach (var mailRequest in mailRequests)
            {
                currentSessionOutbox.SendMail(mailRequest);
            }
        }

        public static void SendMail(RiaSession session, MailRequest mailRequest)
        {
            if (!session.TryGetExtendedSessionData(SESSION_DATA_KEY, out SessionOutbox currentSessionOutbox))
            {
                currentSessionOutbox = new SessionOutbox();
                session.SetExtendedSessionData(SESSION_DATA_KEY, currentSessionOutbox);
            }

            currentSessionOutbox.SendMail(mailRequest);
        }

        private void SendMail(MailRequest mailRequest)
        {
            // Removing before adding keeps the newest request, placed at the end of the list, in
            // place of any it replaces.
            _mailRequests.RemoveAll(mail => IsReplacingMail(mail, mailRequest));
            _mailRequests.Add(mailRequest);
        }

        /// <summary>
        /// An ElementChanged or StateChanged mail replaces an earlier one of either kind for the
        /// same element (version ignored) and receiver set. Otherwise reasons, element (version ignored) and receiver
        /// set must all match.
        /// </summary>
        private bool IsReplacingMail(MailRequest previousMail, MailRequest newMail)
        {
            // Cancel prevoiusMail when the previous mail was an StateChanged and the new is an StateChanged or a ElementChanged mail
            if (previousMail.ReasonForSendingNotification == ReasonForSendingNotification.ElementChanged || previousMail.ReasonForSendingNotification == ReasonForSendingNotification.StateChanged)
            {
                if (newMail.ReasonForSendingNotification == ReasonForSendingNotification.ElementChanged ||
                    newMail.ReasonForSendingNotification == ReasonForSendingNotification.StateChanged)
                {
                    // Receiver sets are compared with two Except calls, which ignore order and
                    // duplicates: {a, b} and {b, a, a} match, but {a} and {a, b} do not. A
                    // previous mail without an element id is never replaced.
                    return previousMail.ContextElementId != null && previousMail.ContextElementId.EqualsIgnoreVersion(newMail.ContextElementId)
                        && previousMail.Receivers.Except(newMail.Receivers).Any() == false && newMail.Receivers.Except(previousMail.Receivers).Any() == false;
                }
            }

            // Outside the ElementChanged and StateChanged pair, only a mail with the same reason
            // can replace another.
            if (previousMail.ReasonForSendingNotification != newMail.ReasonForSendingNotification)
            {
                return false;
            }


            if (previousMail.ContextElementId == null || !previousMail.ContextElementId.EqualsIgnoreVersion(newMail.ContextElementId))
            {
                return false;
            }

            return previousMail.Receivers.Except(newMail.Receivers).Any() == false && newMail.Receivers.Except(previousMail.Receivers).Any() == false;

        }

        /// <summary>
        /// The public entry point for system notifications; like SendMail, it creates the outbox on
        /// first use.
        /// </summary>
        public static void SendSystemNotification(RiaSession session, SystemNotification systemNotification)
        {
            if (!session.TryGetExtendedSessionData(SESSION_DATA_KEY, out SessionOutbox currentSessionOutbox))
            {
                currentSessionOutbox = new SessionOutbox();
                session.SetExtendedSessionData(SESSION_DATA_KEY, currentSessionOutbox);
            }

            currentSessionOutbox.ExecuteSendSystemNotification(session, systemNotification);
        }

        private void ExecuteSendSystemNotification(RiaSession session, SystemNotification newSystemNotification)
        {
            // Follows the same pattern as SendMail: superseded notifications are removed and the
            // new one is appended.
            _systemNotifications.RemoveAll(systemNotification => IsReplacingSystemNotification(session, systemNotification, newSystemNotification));
            _systemNotifications.Add(newSystemNotification);
        }

        private bool IsReplacingSystemNotification(RiaSession session, SystemNotification previousNotification, SystemNotification newNotification)
        {
            // Cancel previousSystemNotication when the previous mail was an StateChanged and the new is an StateChanged or a ElementChanged mail
            if (previousNotification.ReasonForSending == ReasonForSendingNotification.ElementChanged || previousNotification.ReasonForSending == ReasonForSendingNotification.StateChanged)
            {
                if (newNotification.ReasonForSending == ReasonForSendingNotification.ElementChanged ||
                    newNotification.ReasonForSending == ReasonForSendingNotification.StateChanged)
                {
                    // Unlike for mails, a missing element id on either side counts as a match
                    // here, and receivers are compared with == instead of as sets.
                    return (previousNotification.ChangedElementId == null || newNotification.ChangedElementId == null || previousNotification.ChangedElementId.EqualsIgnoreVersion(newNotification.ChangedElementId))
                        && previousNotification.Receiver == newNotification.Receiver;
                }
            }

            if (previousNotification.ReasonForSending != newNotification.ReasonForSending)
            {
                return false;
            }

            // When either id is null, the element check is skipped and only reason and receiver
            // decide. For example, two notifications with the same other reason and the same
            // receiver replace each other even if one has no element id.
            if (previousNotification.ChangedElementId != null && newNotification.ChangedElementId != null)
            {
                if (previousNotification.ChangedElementId == null || !previousNotification.ChangedElementId.EqualsIgnoreVersion(newNotification.ChangedElementId))
                {
                    return false;
                }
            }

            return previousNotification.Receiver == newNotification.Receiver;
        }

    }
}
