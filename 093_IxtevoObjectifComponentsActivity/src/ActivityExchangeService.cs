/*
 * Exports project activities as Exchange calendar appointments through the EWS managed API and
 * writes ICS files for single activities. ExecuteCommand sends each operation id to its handler;
 * the export handler resolves an Activity or a Project's root activities and hands each to the
 * static export routine. For every unfinished activity it reconciles the appointment ids stored
 * newline-separated in ExchangeAppointmentIds: appointments are kept, updated or soft-deleted, new
 * ones are created for resources not yet covered, and the surviving ids are written back.
 * GetExchangeService builds the connection from the project's mailbox configuration. When it
 * returns null, export and removal quietly do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using log4net;
using Microsoft.Exchange.WebServices.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Activity = Ixtevo.Objectif.Components.EntityComponent.Entities.Activity;
using Appointment = Microsoft.Exchange.WebServices.Data.Appointment;
using Project = Ixtevo.Objectif.Components.EntityComponent.Entities.Project;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Entry point for the model-service framework; ExecuteCommand is the dispatcher and the other
    /// public methods are its targets or static helpers.
    /// </summary>
    public class ActivityExchangeService : IModelService
    {
        #region fields

        /// <summary>
        /// Used only to record newly created appointments and failed saves.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActivityExchangeService));

        #endregion

        #region methods

        /// <summary>
        /// An Activity context exports that activity's tree, and a Project context exports each
        /// root activity in turn. Any other context does nothing. The method returns null in every
        /// case and ignores inputViewDatas and filter.
        /// </summary>
        public ViewData ExportAppointmentsToExchange(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var activityContext = contextEntity as Activity;
            if (activityContext != null)
            {
                ExportAppointmentsToExchange(session, activityContext);
                return null;
            }

            var projectContext = contextEntity as Project;
            if (projectContext != null)
            {
                foreach (Activity activity in projectContext.RootActivities)
                {
                    ExportAppointmentsToExchange(session, activity);
                }
            }

            return null;
        }

        /// <summary>
        /// The scheme always comes from useSsl, overriding any scheme in address. A port of 0 sets
        /// Port to -1, which makes UriBuilder drop the port so the scheme default applies; 8443
        /// would appear as ':8443' in the URI.
        /// </summary>
        private static Uri CreateUri(string address, bool useSsl, int port = 0)
        {
            var ub = new UriBuilder(address);
            ub.Scheme = useSsl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;

            if (port == 0)
            {
                ub.Port = -1;
            }
            else
            {
                ub.Port = port;
            }

            return ub.Uri;
        }

        /// <summary>
        /// Operation ids must match exactly, case included; any other id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;
            if (operationId == "ExportAppointmentsToExchange")
            {
                viewData = ExportAppointmentsToExchange(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateIcsFileAndSave")
            {
                viewData = CreateIcsFileAndSave(session, contextEntity, inputViewDatas, filter);
            }
            else
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return viewData;
        }

        /// <summary>
        /// Returns silently when there is no activity or project, or when the project has no usable
        /// Exchange configuration.
        /// </summary>
        public static void ExportAppointmentsToExchange(RiaSession session, Activity activityToExport)
        {
            if (activityToExport == null)
            {
                return;
            }

            Project project = activityToExport.Project;
            if (project == null)
            {
                return;
            }

            ExchangeService service = GetExchangeService(project);
            if (service == null)
            {
                return;
            }

            // Finished activities are skipped entirely, so their stored ids and appointments stay
            // as they are.
            foreach (var activity in activityToExport.WithChildren(a => a.ChildActivities).Where(a => !a.IsFinished))
            {
                // Activities with children have their appointments removed rather than refreshed,
                // so only leaf activities end up with calendar entries.
                var needsDeletion = activity.ChildActivities.Any();

                // Maps user id to appointment id. Its values become the new stored id list, and
                // its keys stop a second appointment from being created for a user already
                // covered.
                var processedUserIds = new Dictionary<long, string>();

                // Maps each current resource's calendar folder to that user's id. It is used below
                // to recognise appointments that sit in a resource's calendar.
                var folderIds = new Dictionary<FolderId, long>();
                foreach (var resource in activity.ActivityResources)
                {
                    if (resource.ProjectUser == null || string.IsNullOrEmpty(resource.ProjectUser.User.DatabaseUser.EMail))
                    {
                        continue;
                    }

                    var folderId = new FolderId(WellKnownFolderName.Calendar, resource.ProjectUser.User.DatabaseUser.EMail);
                    if (folderId != null)
                    {
                        try
                        {
                            // Binding checks that the mailbox exists. The id returned by the
                            // server is preferred as the key so it can match the ParentFolderId
                            // reported by bound appointments; the indexer means a repeated
                            // resource overwrites its entry instead of throwing.
                            var calendarFolder = CalendarFolder.Bind(service, folderId);
                            if (calendarFolder != null && calendarFolder.Id != null)
                            {
                                folderIds[calendarFolder.Id] = resource.ProjectUser.User.DatabaseUser.Id;
                            }
                            else
                            {
                                folderIds[folderId] = resource.ProjectUser.User.DatabaseUser.Id;
                            }
                        }
                        catch
                        {
                            // No mailbox found for user, ignore //
                        }
                    }
                }

                List<string> appointmentIds;
                if (!string.IsNullOrEmpty(activity.ExchangeAppointmentIds))
                {
                    // Ids are stored one per line; blank entries are dropped.
                    appointmentIds = activity.ExchangeAppointmentIds.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                else
                {
                    appointmentIds = new List<string>();
                }

                foreach (var appointmentId in appointmentIds)
                {
                    try
                    {
                        // If binding fails because the appointment was deleted or moved, the catch
                        // below swallows it. That id is never added to processedUserIds, so it
                        // disappears from the stored list.
                        Appointment appointment = Appointment.Bind(service, new ItemId(appointmentId));
                        
                        // Processing continues after the delete, but the stored list for such
                        // activities is cleared further down.
                        if (needsDeletion)
                        {
                            appointment.Delete(DeleteMode.SoftDelete);
                        }

                        long processedUserId;
                        // An appointment is kept when its folder belongs to a current resource or
                        // its folder carries a mailbox address. If only the second test matches,
                        // processedUserId is still 0, so the appointment is recorded under user id
                        // 0. A second Add with the same key throws inside the try, and that id is
                        // then dropped.
                        if (folderIds.TryGetValue(appointment.ParentFolderId, out processedUserId) || 
                            (appointment.ParentFolderId.Mailbox != null && !string.IsNullOrEmpty(appointment.ParentFolderId.Mailbox.Address)))
                        {
                            // Activity was already exported - update/delete existing appointment //
                            var activityBody = RtfConverter.ConvertToHtml(activity.Note);
                            // When subject, HTML body and both dates are unchanged, the id is kept
                            // without a call to the server.
                            if (appointment.Subject == activity.Name && appointment.Body == activityBody && appointment.Start == activity.StartDate &&
                                appointment.End == activity.EndDate)
                            {
                                // Nothing has changed, no need to update //
                                processedUserIds.Add(processedUserId, appointmentId);
                                continue;
                            }

                            // Activity has been changed, update //
                            appointment.Subject = activity.Name;
                            appointment.Body = activityBody;
                            // Marked as HTML because RtfConverter produced HTML from the RTF note.
                            appointment.Body.BodyType = BodyType.HTML;
                            appointment.Start = activity.StartDate;
                            appointment.End = activity.EndDate;

                            // Server changes are overwritten and no update notices go to
                            // attendees.
                            appointment.Update(ConflictResolutionMode.AlwaysOverwrite, SendInvitationsOrCancellationsMode.SendToNone);

                            processedUserIds.Add(processedUserId, appointmentId);
                        }
                        else
                        {
                            // User no longer member of assgined resources, remove //
                            appointment.Delete(DeleteMode.SoftDelete);
                        }
                    }
                    catch
                    {
                        // Appointment doesnt exist anymore or has been moved, ignore //
                    }
                }

                // Parent activities end with an empty id list and get no new appointments. The
                // continue also skips session.SaveOrUpdate, so persisting the cleared list depends
                // on the caller.
                if (needsDeletion)
                {
                    activity.ExchangeAppointmentIds = string.Empty;
                    continue;
                }

                // Creates appointments only for resources with an email address whose user was not
                // recorded in the reconcile pass above.
                foreach (var resource in activity.ActivityResources)
                {
                    if (resource.ProjectUser == null || string.IsNullOrEmpty(resource.ProjectUser.User.DatabaseUser.EMail) ||
                        processedUserIds.ContainsKey(resource.ProjectUser.User.DatabaseUser.Id))
                    {
                        continue;
                    }

                    try
                    {
                        var folderId = new FolderId(WellKnownFolderName.Calendar, resource.ProjectUser.User.DatabaseUser.EMail);
                        if (folderId == null)
                        {
                            continue;
                        }

                        // Create new appointment //
                        var appointment = new Appointment(service);

                        // Set the fields on the appointment // 
                        appointment.Subject = activity.Name;
                        appointment.Body = RtfConverter.ConvertToHtml(activity.Note);
                        appointment.Body.BodyType = BodyType.HTML;
                        // NoData leaves the free/busy status unset instead of marking the user
                        // busy.
                        appointment.LegacyFreeBusyStatus = LegacyFreeBusyStatus.NoData;
                        appointment.Start = activity.StartDate;
                        appointment.End = activity.EndDate;

                        // The link file is optional; any failure to build it just leaves the
                        // appointment without an attachment.
                        if (TryGetLinkFileAsAttachment(session, activity, resource.ProjectUser?.User?.DatabaseUser, out var attachmentFileName, out var attachmentContent))
                        {
                            appointment.Attachments.AddFileAttachment(attachmentFileName, attachmentContent);
                        }

                        // Save the appointment //
                        appointment.Save(folderId, SendInvitationsMode.SendToNone);
                        // The new id becomes part of the list written back below.
                        processedUserIds.Add(resource.ProjectUser.User.DatabaseUser.Id, appointment.Id.UniqueId);
                        _logger.InfoFormat("new Entry: User={0}, ChangeKey={1}, UniqueId={2}", resource.ProjectUser.User.DatabaseUser.EMail,
                            appointment.Id.ChangeKey, appointment.Id.UniqueId);
                    }
                    catch (Exception ex)
                    {
                        // Mailbox for the user doesnt exist so ignore the operation //
                        _logger.Error(string.Format("failed to save appointment: {0}", ex.Message), ex);
                    }
                }

                // Ids are saved in the dictionary's enumeration order, joined with the same
                // newline separator that the split above reads.
                activity.ExchangeAppointmentIds = string.Join(Environment.NewLine, processedUserIds.Values);
                session.SaveOrUpdate(activity);
            }
        }

        /// <summary>
        /// Wraps LinkCreator so that any exception becomes a false result with an empty name and
        /// null content, and the export goes on. The session's current user is passed as the
        /// sender.
        /// </summary>
        private static bool TryGetLinkFileAsAttachment(RiaSession session, Activity activity, DatabaseUser receiver, out string fileName, out byte[] content)
        {            
            try
            {
                return LinkCreator.TryCreateLinkFileAsByteArray(session, activity, receiver, session.GetDatabaseUser(), out content, out fileName);
            }
            catch (Exception)
            {
                fileName = string.Empty;
                content = null;
                return false;
            }
        }

        /// <summary>
        /// Uses the same guards as the export but has no finished-activity filter, so it also
        /// covers finished activities. It only soft-deletes: ExchangeAppointmentIds is neither
        /// cleared nor saved.
        /// </summary>
        public static void RemoveAppointmentsFromExchange(Activity activityToRemove)
        {
            if (activityToRemove == null)
            {
                return;
            }

            Project project = activityToRemove.Project;
            if (project == null)
            {
                return;
            }

            ExchangeService service = GetExchangeService(project);
            if (service == null)
            {
                return;
            }

            foreach (var activity in activityToRemove.WithChildren(a => a.ChildActivities))
            {
                List<string> appointmentIds;
                if (!string.IsNullOrEmpty(activity.ExchangeAppointmentIds))
                {
                    appointmentIds = activity.ExchangeAppointmentIds.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                else
                {
                    appointmentIds = new List<string>();
                }

                foreach (var appointmentId in appointmentIds)
                {
                    try
                    {
                        Appointment appointment = Appointment.Bind(service, new ItemId(appointmentId));                        
                        appointment.Delete(DeleteMode.SoftDelete);                        
                    }
                    catch
                    {
                        // Appointment doesnt exist anymore or has been moved, ignore //
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no configuration is set or the configured client kind is not Exchange.
        /// A configuration that is present but cannot be parsed throws a message key instead.
        /// </summary>
        private static ExchangeService GetExchangeService(Project project)
        {
            if (project == null)
            {
                return null;
            }

            // The |= adds TLS 1.2 to the protocols already enabled. The setting is process-wide
            // and affects every ServicePointManager connection, not just this service.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            
            string mailboxConfiguration = project.MailboxConfiguration;
            if (string.IsNullOrEmpty(mailboxConfiguration))
            {
                return null;
            }

            var mailboxConfigurationSettings = MailboxConfigurationSettings.CreateFromSerializedString(mailboxConfiguration);
            if (mailboxConfigurationSettings == null)
            {
                throw new Exception("_MESSAGE_|Mailbox_ReadingConfigFailed");
            }

            if (mailboxConfigurationSettings.EmailReceiveClientKind != EmailReceiveClientKind.Exchange)
            {
                return null;
            }

            // A ServerPort of 0 falls back to the default port for the chosen scheme.
            Uri uri = CreateUri(mailboxConfigurationSettings.ServerAddress, mailboxConfigurationSettings.UseSsl, mailboxConfigurationSettings.ServerPort);
            var service = new ExchangeService
            {
                Credentials = new WebCredentials(mailboxConfigurationSettings.UserName, mailboxConfigurationSettings.Password),
                Url = uri
            };

            return service;
        }

        /// <summary>
        /// Needs an Activity context. It takes the first ICS settings for the project and throws
        /// message keys when the context, the settings or the target directory product is missing.
        /// </summary>
        public ViewData CreateIcsFileAndSave(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var result = new ResultViewData();
            var contextActivity = contextEntity as Activity;

            if (contextActivity == null)
            {
                throw new Exception("_MESSAGE_|ActivityCalendarExport_Error_EntityIsNotAnActivity");
            }

            // 0. Check if Ics task has been assigned
            var settings = contextActivity.Project
                .GetProjectIcsFileSettings(session)
                .FirstOrDefault();

            if (settings == null)
            {
                throw new Exception("_MESSAGE_|ActivityCalendarExport_Error_IcsSettingsNotFound");
            }

            if (settings.IcsDirectoryProduct == null)
            {
                throw new Exception("_MESSAGE_|ActivityCalendarExport_Error_DirectoryNotFound");
            }

            //  1. Get Linked Elements
            List<IElement> linkedElements = null;

            // linkedElements stays null when attachments are disabled, and participants does the
            // same when attendees are disabled. Both are passed to IcsFileService either way.
            if (settings.AppendAttachments)
            {
                linkedElements = contextActivity.ActivityPorts.Select(ap => ap.Element).ToList();
            }

            //  2. Get Members of the activity that have a project user
            List<DatabaseUser> participants = null;

            if (settings.AppendAttendees)
            {
                // Resources without a project user are skipped. Unlike the Exchange export, users
                // are not filtered by email address here.
                participants = contextActivity.ActivityResources
                    .Where(ar => ar.ProjectUser != null)
                    .Select(ar => ar.ProjectUser.User.DatabaseUser)
                    .ToList();
            }

            // Generate Ics File Product datas
            result.StringResult = IcsFileService.CreateOrUpdateIcsFileProduct(session, contextActivity.Name, contextActivity.Note, contextActivity.TimeStamp,
                contextActivity.StartDate, contextActivity.EndDate, participants, linkedElements, settings.IcsDirectoryProduct);

            // StringResult holds whatever IcsFileService returned for the created or updated
            // product.
            return result;
        }

    #endregion
    }
}
