/*
 * Copies the dialog's extra settings onto a notification-settings entity. Dashboard item UUIDs are
 * stored as an XML string, and the entity must already have a database user or project group as
 * owner. A stereotype and a blank name are then set, and the newsfeed flags of the session's
 * current database user are updated from the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public static class NotificationSettingsDialogHelper
    {
        public static void CopyAdditionalDataToEntity(
            RiaSession session,
            SystemNotificationSettings targetEntity,
            NotificationSettingsDialogData sourceViewData)
        {
            var dashBoardItemUuids = sourceViewData.DashBoardItems.Items
                .Select(db => db.Uuid)
                .ToList();

            // The XML is written before the owner check, so the entity already holds it when that
            // check throws.
            targetEntity.DashBoardItemUuids = SerializeToXml(dashBoardItemUuids);

            if (targetEntity.DatabaseUser is null &&
                targetEntity.ProjectGroup is null)
            {
                throw new Exception("NotificationSettingsDialog_Exception_Owner");
            }

            // Only set the type if we are creating a new settings item
            if (targetEntity.StereoType is null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(SystemNotificationSettings));
            }

            targetEntity.Name = String.Empty;

            // The newsfeed belongs to the session's user, not to targetEntity; with no user or no
            // newsfeed this whole step is skipped.
            var newsfeed = session.GetDatabaseUserOrDefault()?.Newsfeed;

            if (newsfeed != null)
            {
                // Only a switch from unsubscribed to subscribed resets the retrieval date to
                // today's midnight; a user who stays subscribed keeps the old date.
                if (!newsfeed.SubscribeToNewsfeed && sourceViewData.SubscribeToNewsfeed)
                {
                    newsfeed.LastRetrievalOfNewsfeed = DateTime.Now.Date;
                }

                newsfeed.SubscribeToNewsfeed = sourceViewData.SubscribeToNewsfeed;
                newsfeed.ShowLatestUnseenEntryOnStartUp = sourceViewData.ShowLatestUnseenEntryOnStartUp;
            }
        }

        static string SerializeToXml(List<Guid> dashBoardItemUuids)
        {
            // An empty list still serializes to a document with an empty root element, never to an
            // empty string.
            var serializer = new XmlSerializer(typeof(List<Guid>));
            var stringWriter = new StringWriter();

            serializer.Serialize(stringWriter, dashBoardItemUuids);
            var result = stringWriter.ToString();
            stringWriter.Close();

            return result;
        }
    }
}
