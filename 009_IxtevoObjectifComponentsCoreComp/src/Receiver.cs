/*
 * Represents a mail recipient built from either a database user or a project group, holding its
 * id, display name, address, web service URL and language. Each constructor fills only the id
 * property matching its source, and GetSystemNotificationSettings uses that id to reload the
 * entity, fetch its settings and overlay the global settings. The language is the source's
 * geographical region culture parsed as the Language enum, falling back to DefaultLanguage. A null
 * source is tolerated: Id becomes 0 and the text fields null.
 */
using System;
using System.Net.Mail;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public class Receiver
    {
        public long? DatabaseUserId { get; private set; }
        public long? ProjectGroupId { get; private set; }
        public MailNotificationContentCreator.Language DefaultLanguage { get; set; }
        
        public long Id { get; private set; }
        public string Name { get; private set; }
        public string EMail { get; private set; }
        /// <summary>
        /// A new MailAddress is built on every access, so a null, empty or malformed EMail throws
        /// here rather than at construction.
        /// </summary>
        public MailAddress MailAddress => new MailAddress(EMail, Name);

        public string WebServiceUrl { get; private set; }
        public MailNotificationContentCreator.Language Language { get; private set; }

        public Receiver(DatabaseUser databaseUser, MailNotificationContentCreator.Language defaultLanguage = MailNotificationContentCreator.Language.DE)
        {
            // DefaultLanguage must be assigned before GetLanguage runs further down, because
            // GetLanguage falls back to it.
            DefaultLanguage = defaultLanguage;
            Id = databaseUser?.Id ?? 0;
            Name = databaseUser?.FullName;
            EMail = databaseUser?.EMail;
            WebServiceUrl = databaseUser?.GetWebServiceUrl();
            Language = GetLanguage(databaseUser);
            // For a null user this stays null while Id is 0, so GetSystemNotificationSettings
            // later returns null.
            DatabaseUserId = databaseUser?.Id;
        }
        
        public Receiver(ProjectGroup projectGroup, MailNotificationContentCreator.Language defaultLanguage = MailNotificationContentCreator.Language.DE)
        {
            DefaultLanguage = defaultLanguage;
            Id = projectGroup?.Id ?? 0;
            Name = projectGroup?.Name;
            EMail = projectGroup?.EMail;
            WebServiceUrl = projectGroup?.GetWebServiceUrl();
            Language = GetLanguage(projectGroup);
            ProjectGroupId = projectGroup?.Id;
        }

        public SystemNotificationSettings GetSystemNotificationSettings(RiaSession session)
        {
            SystemNotificationSettings systemNotificationSettings = null;
            // Only one of the two ids is set by the constructors, so at most one branch runs; with
            // neither set the method returns null.
            if (DatabaseUserId != null)
            {
                systemNotificationSettings = EntityService.QueryEntity<DatabaseUser>(session, DatabaseUserId.Value).GetSystemNotificationSettingsOfDatabaseUser(session);}
            else if (ProjectGroupId != null)
            {
                systemNotificationSettings = EntityService.QueryEntity<ProjectGroup>(session, ProjectGroupId.Value).GetSystemNotificationSettingsOfProjectGroup(session);
            }

            // Without settings for the recipient there is nothing to overlay, so the global
            // override is skipped and null returned.
            if (systemNotificationSettings is null) return null;
            // Global settings are applied after the recipient's own, so they can replace values
            // loaded for this user or group.
            SystemNotificationService.TryOverrideSystemNotificationSettingsWithGlobalSettings(session, systemNotificationSettings);
            return systemNotificationSettings;
        }

        private MailNotificationContentCreator.Language GetLanguage(DatabaseUser databaseUser)
        {
            return GetLanguage(databaseUser?.GetGeographicalRegion());
        }
        
        private MailNotificationContentCreator.Language GetLanguage(ProjectGroup projectGroup)
        {
            return GetLanguage(projectGroup?.GetGeographicalRegion());
        }

        private MailNotificationContentCreator.Language GetLanguage(GeographicalRegion geographicalRegion)
        {
            if (geographicalRegion == null) return DefaultLanguage;
            // Matching is case-insensitive, so a culture of "de" maps to Language.DE; a culture
            // that matches no enum name falls back to DefaultLanguage.
            if (Enum.TryParse<MailNotificationContentCreator.Language>(geographicalRegion.Culture, ignoreCase: true, out var language))
            {
                return language;
            }
            return DefaultLanguage;
        }
    }
}
