/*
 * Maps a SystemNotificationSettings entity to and from the notification settings dialog data. On
 * read, the stored dashboard item UUIDs are parsed from XML and resolved to elements through
 * LocateElementsServices, and the view data factory turns those elements into DashBoardItems.
 * Newsfeed flags come from the session's database user and from NewsfeedService, and the other
 * settings are copied field by field. On write, NotificationSettingsDialogHelper copies its
 * additional data first, then the same fields are copied and the entity is saved. CreateEntity
 * attaches a new settings entity to a database user, project group or element, and unwraps domain
 * entity wrappers through a recursive call.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class NotificationSettingsDialogDataService : EntityViewDataServiceBase<NotificationSettingsDialogData, SystemNotificationSettings>
    {
        protected override void CopyFromEntity(RiaSession session, NotificationSettingsDialogData resultViewData, object parentEntity, SystemNotificationSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int num = Math.Max(0, depth - 1);
            // This stays an empty list when there is no source entity, so the factory call at the
            // end then receives no elements.
            IEnumerable<IElement> dashBoardElements = new List<IElement>();

            if (sourceEntity != null)
            {
                List<IElement> dashBoardCollected = new List<IElement>();
                List<Guid> selectedUuids = new List<Guid>();
                // A null or empty UUID string skips parsing and leaves the selection empty.
                // Malformed XML also ends up as an empty list, because DeserializeFromXml catches
                // the exception.
                if (!String.IsNullOrEmpty(sourceEntity.DashBoardItemUuids))
                {
                    selectedUuids = NotificationSettingsDialogDataService.DeserializeFromXml(sourceEntity.DashBoardItemUuids);
                }

                foreach (Guid guid in selectedUuids)
                {
                    // Each GUID is looked up by its string form. Elements that are not found, or
                    // that have no stereotype, are dropped, and the rest keep their stored order.
                    // For example, three stored UUIDs where one no longer resolves give two
                    // dashboard elements.
                    IElement iElement = LocateElementsServices.GetEntityByUuid<IElement>(session, guid.ToString());

                    if (iElement == null || iElement.StereoType == null)
                    {
                        continue;
                    }
                    dashBoardCollected.Add(iElement);
                }

                dashBoardElements = dashBoardCollected;
            }
            else
            {
                // Settings that have no entity yet default these three flags to true. The other
                // settings flags are not set on this path.
                resultViewData.GenerateLinkAttachmentsForSharedElements = true;
                resultViewData.GenerateHyperlinksForSharedElements = true;
                resultViewData.SendNotificationsImmediatelyByMail = true;
            }

            NotificationSettingsDialogData notificationSettingsDialogData = resultViewData;
            // The null-conditional chain covers a missing database user or a missing newsfeed. In
            // either case, or when the flag itself is null, GetValueOrDefault(true) gives true.
            bool? flag = SessionExtension.GetDatabaseUserOrDefault(session)?.Newsfeed?.SubscribeToNewsfeed;
            notificationSettingsDialogData.SubscribeToNewsfeed = flag.GetValueOrDefault(true);
            NotificationSettingsDialogData notificationSettingsDialogData1 = resultViewData;
            bool? showLatestUnseenEntryOnStartUp = SessionExtension.GetDatabaseUserOrDefault(session)?.Newsfeed?.ShowLatestUnseenEntryOnStartUp;
            notificationSettingsDialogData1.ShowLatestUnseenEntryOnStartUp = showLatestUnseenEntryOnStartUp.GetValueOrDefault(true);
            // This is read from NewsfeedService for the session and does not depend on the source
            // entity.
            resultViewData.SystemSubscribedToNewsfeed = NewsfeedService.SystemSubscribedToNewsfeed(session);

            if (sourceEntity != null)
            {
                // GetGrandChildCounts is called only when depth is exactly 1, the top level of a
                // mapping.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                // These assignments mirror CopyToEntity one for one. A field added on only one
                // side will not survive a read-then-write round trip.
                resultViewData.GenerateSummaryInterval = sourceEntity.GenerateSummaryInterval;
                resultViewData.LastGeneratedSummary = sourceEntity.LastGeneratedSummary;
                resultViewData.GenerateLinkAttachmentsForSharedElements = sourceEntity.GenerateLinkAttachmentsForSharedElements;
                resultViewData.GenerateHyperlinksForSharedElements = sourceEntity.GenerateHyperlinksForSharedElements;
                resultViewData.GenerateReplyLinksToEditors = sourceEntity.GenerateReplyLinksToEditors;
                resultViewData.SendNotificationsImmediatelyByMail = sourceEntity.SendNotificationsImmediatelyByMail;
                resultViewData.GenerateOnlyUnreadNotificationsIntoSummary = sourceEntity.GenerateOnlyUnreadNotificationsIntoSummary;
                resultViewData.SendSummaryOnlyWithExistingSystemNotification = sourceEntity.SendSummaryOnlyWithExistingSystemNotification;
                resultViewData.SendOnMondays = sourceEntity.SendOnMondays;
                resultViewData.SendOnTuesdays = sourceEntity.SendOnTuesdays;
                resultViewData.SendOnWednesdays = sourceEntity.SendOnWednesdays;
                resultViewData.SendOnThursdays = sourceEntity.SendOnThursdays;
                resultViewData.SendOnFridays = sourceEntity.SendOnFridays;
                resultViewData.SendOnSaturdays = sourceEntity.SendOnSaturdays;
                resultViewData.SendOnSundays = sourceEntity.SendOnSundays;

                // The owner is the database user when one is set, otherwise the project group. If
                // neither is set, OwnerEntityId is left as it was. These are the two parent kinds
                // that CreateEntity links through a direct property.
                if (sourceEntity.DatabaseUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                }
                else if (sourceEntity.ProjectGroup != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
                }
            }
            else if (parentEntity != null)
            {
                // With no settings entity yet, the parent it would be created under is reported as
                // the owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // This runs after both branches and uses whichever element list was gathered above,
            // which is empty when there is no source entity.
            resultViewData.DashBoardItems = ViewDataServiceFactory.QueryViewDataCollection<SelectedDashBoardItemViewData>(session, dashBoardElements, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, SystemNotificationSettings targetEntity, NotificationSettingsDialogData sourceViewData)
        {
            // The helper runs before the field copies below. If it sets any of the same fields,
            // the view data values assigned afterwards take effect.
            NotificationSettingsDialogHelper.CopyAdditionalDataToEntity(session, targetEntity, sourceViewData);

            targetEntity.GenerateSummaryInterval = sourceViewData.GenerateSummaryInterval;
            targetEntity.LastGeneratedSummary = sourceViewData.LastGeneratedSummary;
            targetEntity.GenerateLinkAttachmentsForSharedElements = sourceViewData.GenerateLinkAttachmentsForSharedElements;
            targetEntity.GenerateHyperlinksForSharedElements = sourceViewData.GenerateHyperlinksForSharedElements;
            targetEntity.GenerateReplyLinksToEditors = sourceViewData.GenerateReplyLinksToEditors;
            targetEntity.SendNotificationsImmediatelyByMail = sourceViewData.SendNotificationsImmediatelyByMail;
            targetEntity.GenerateOnlyUnreadNotificationsIntoSummary = sourceViewData.GenerateOnlyUnreadNotificationsIntoSummary;
            targetEntity.SendSummaryOnlyWithExistingSystemNotification = sourceViewData.SendSummaryOnlyWithExistingSystemNotification;
            targetEntity.SendOnMondays = sourceViewData.SendOnMondays;
            targetEntity.SendOnTuesdays = sourceViewData.SendOnTuesdays;
            targetEntity.SendOnWednesdays = sourceViewData.SendOnWednesdays;
            targetEntity.SendOnThursdays = sourceViewData.SendOnThursdays;
            targetEntity.SendOnFridays = sourceViewData.SendOnFridays;
            targetEntity.SendOnSaturdays = sourceViewData.SendOnSaturdays;
            targetEntity.SendOnSundays = sourceViewData.SendOnSundays;

            // Saving is part of the copy, so the settings entity is persisted through the session
            // as soon as the fields are written.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Parses an XmlSerializer document of a List&lt;Guid&gt;. Any exception, including one
        /// caused by a null string or malformed XML, is caught and returns a new empty list instead
        /// of propagating.
        /// </summary>
        public static List<System.Guid> DeserializeFromXml(string xmlString)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<System.Guid>));
                StringReader stringReader = new StringReader(xmlString);
                var result = serializer.Deserialize(stringReader) as List<System.Guid>;
                stringReader.Close();

                return result;
            }
            catch (Exception)
            {
                return new List<Guid>();
            }
        }
        /// <summary>
        /// Creates settings tied to the parent. A DatabaseUser or ProjectGroup parent becomes the
        /// matching reference, an IElement parent becomes the instance parent, and a domain entity
        /// wrapper is unwrapped and passed back into this method. Any other non-null parent type
        /// returns null.
        /// </summary>
        protected override SystemNotificationSettings CreateEntity(RiaSession session, object parentEntity)
        {
            SystemNotificationSettings systemNotificationSettings = null;
            if (parentEntity is DatabaseUser)
            {
                DatabaseUser parentDatabaseUser = (DatabaseUser)parentEntity;
                systemNotificationSettings = new SystemNotificationSettings(session);
                systemNotificationSettings.DatabaseUser = parentDatabaseUser;
            }
            else if (parentEntity is ProjectGroup)
            {
                ProjectGroup projectGroup = (ProjectGroup)parentEntity;
                systemNotificationSettings = new SystemNotificationSettings(session);
                systemNotificationSettings.ProjectGroup = projectGroup;
            }
            else if (parentEntity is IElement)
            {
                IElement parentECElement = (IElement)parentEntity;
                systemNotificationSettings = new SystemNotificationSettings(session);
                // For an element parent, the link is set through the settings' Instance object
                // rather than through a property of the settings themselves.
                systemNotificationSettings.Instance.Parent = parentECElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                systemNotificationSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return systemNotificationSettings;
        }
    }
}
