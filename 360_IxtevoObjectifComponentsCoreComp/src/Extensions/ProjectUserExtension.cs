/*
 * After a project user is inserted or updated, this code registers a handler on the session's
 * before-completion event. That handler notifies the added user about being assigned to a
 * simulated project. It skips deleted entries, non-simulated projects and users who added
 * themselves. Otherwise it queues a system notification, and it also queues mails if a mail server
 * is configured and the receiver wants immediate mail. The checks run when the event fires rather
 * than at save time, and exceptions inside the handler are caught so they do not leave it.
 */
using System;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions
{
    public class ProjectUserExtension : EntityExtensionBase<ProjectUser>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AfterInsertOrUpdate;
        }

        /// <summary>
        /// Each call subscribes a new handler and defers all notification work until the session
        /// raises BeforeOperationCompletedEvent.
        /// </summary>
        public override void OnSave([NotNull] ISession session, ProjectUser projectUser)
        {
            RiaSession riaSession = session.GetRiaSession();
            riaSession.BeforeOperationCompletedEvent += (sender, args) =>
            {
                try
                {
                    // The null and deletion checks run inside the handler, so they see the
                    // entity's state when the event fires.
                    if (projectUser == null || projectUser.IsEntityDeleted)
                    {
                        // Project user is deleted, no notification needed
                        return;
                    }

                    if (projectUser.Project == null || projectUser.Project.ProjectKind != ProjectKind.Simulated)
                    {
                        // Notification only needed for simulated project
                        return;
                    }

                    DatabaseUser databaseUser = riaSession.GetDatabaseUser();
                    // This compares the added user's database user with the user of the current
                    // session.
                    if (projectUser.User.DatabaseUser == databaseUser)
                    {
                        // Project controller has added himself, no notification needed
                        return;
                    }

                    // The receiver is always built with Language.DE, whatever the user's settings
                    // are.
                    var receiver = new Receiver(projectUser.User.DatabaseUser, MailNotificationContentCreator.Language.DE);
                    // Added to siumulated project -> Sending a notification to the project controller about the adding of the to do process
                    var notificationRequest = new SystemNotification(
                        riaSession, receiver, projectUser.Project, ReasonForSendingNotification.AssignedToProject);
                    // The system notification is queued before the mail checks, so it goes out
                    // even when mail is not configured.
                    SessionOutbox.SendSystemNotification(riaSession, notificationRequest);

                    // Mail needs both a non-empty mail server and the receiver's immediate-mail
                    // setting, and either one missing ends the handler here.
                    if (string.IsNullOrEmpty(CurrentEndpoint.MailServer) ||
                        !MailNotificationService.SystemNotificationService.GetSendNotificationsImmediatelyByMail(
                            riaSession, receiver))
                    {
                        // sending of mail notification are not configured
                        return;
                    }

                    // The sender name and address are taken from the current session's user, who
                    // is the one adding the project user.
                    var mailRequests = MailNotificationContentCreator.CreateMailRequests(
                        riaSession, projectUser.Project, ReasonForSendingNotification.AssignedToProject,
                        null, null, null, new[] { receiver }, databaseUser.FullName, databaseUser.EMail);

                    // Sending emails
                    SessionOutbox.SendMails(riaSession, mailRequests);
                }
                catch (Exception)
                {
                    // unable to create mail notification
                }
            };
        }
    }
}
