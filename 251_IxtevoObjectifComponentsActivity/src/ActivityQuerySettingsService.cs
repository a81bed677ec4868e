/*
 * Builds the per-user settings view data for three customized views: Gantt, time recording and
 * scaled cost. Each view is identified by its Uuid as a string. Each Create method returns null
 * when no view type is given and then looks for stored settings. If it finds them, it converts
 * them through ViewDataServiceFactory.QueryViewData; if not, it returns a new view data that
 * carries only the owner entity id and the view uuid. Gantt and time-recording settings are looked
 * up on the user, while scaled cost settings are looked up on the user's membership in one
 * project.
 */
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    internal class ActivityQuerySettingsService
    {
        /// <summary>
        /// The full type name is the subtype key that picks out Gantt settings among the user's
        /// domain elements.
        /// </summary>
        private static readonly string ganttViewSettingsSubType =
            typeof(GanttViewSettings).FullName;

        /// <summary>
        /// Same role as the Gantt key, for time-recording settings elements.
        /// </summary>
        private static readonly string timeRecordingInstanceSettingsSubType =
            typeof(TimeRecordingInstanceSettings).FullName;

        internal static GanttViewSettingsData CreateGanttSettings(
            RiaSession session,
            CustomizedViewType customizedViewType,
            User currentUser,
            string projectId)
        {
            if (customizedViewType == null)
            {
                return null;
            }

            var viewUuid = customizedViewType.Uuid.ToString();
            var ganttViewSettings = GetGanttViewSettings(session, currentUser, viewUuid);
            // When nothing is stored for this view, the caller still gets a non-null object, owned
            // by currentUser, with only OwnerEntityId and ViewUuid set.
            return ganttViewSettings == null
                ? new GanttViewSettingsData
                {
                    OwnerEntityId = EntityService.GetEntityId(session, currentUser),
                    ViewUuid = viewUuid
                }
            : ViewDataServiceFactory.QueryViewData<GanttViewSettingsData>(session, ganttViewSettings);
        }

        internal static TimeRecordingInstanceSettingsViewData CreateTimeRecordingSettings(
            RiaSession session,
            CustomizedViewType customizedViewType,
            User currentUser)
        {
            if (customizedViewType == null)
            {
                return null;
            }

            var viewUuid = customizedViewType.Uuid.ToString();
            var timeRecordingInstanceSettings = GetTimeRecordingInstanceSettings(session, currentUser, viewUuid);
            return timeRecordingInstanceSettings == null
              ? new TimeRecordingInstanceSettingsViewData
              {
                  OwnerEntityId = EntityService.GetEntityId(session, currentUser),
                  ViewUuid = viewUuid
              }
            : ViewDataServiceFactory.QueryViewData<TimeRecordingInstanceSettingsViewData>(session, timeRecordingInstanceSettings);
        }

        public static GanttViewSettings GetGanttViewSettings(RiaSession session, User user, string viewUuid)
        {
            // A null user or session yields null, which CreateGanttSettings handles like "nothing
            // stored" by returning a default.
            if (user == null || session == null)
            {
                return null;
            }

            // Finds the user's element of the Gantt subtype whose "ViewUuid" string property
            // equals viewUuid, and wraps it only when one is found.
            var domainElement = user.GetDomainElementInstanceWithStringPropertyFilter(
                session,
                ganttViewSettingsSubType,
                "ViewUuid",
                viewUuid);
            return domainElement == null ? null : new GanttViewSettings(session, domainElement);
        }

        public static TimeRecordingInstanceSettings GetTimeRecordingInstanceSettings(
          RiaSession session,
          User user,
          string viewUuid)
        {
            // As in GetGanttViewSettings, a null user or session gives null, and
            // CreateTimeRecordingSettings then builds a default.
            if (user == null || session == null)
            {
                return null;
            }

            var domainElement = user.GetDomainElementInstanceWithStringPropertyFilter(
                session,
                timeRecordingInstanceSettingsSubType,
                "ViewUuid",
                viewUuid);
            return domainElement == null ? null : new TimeRecordingInstanceSettings(session, domainElement);
        }

        internal static ScaledCostSettingsViewData CreateScaledCostSettings(
            RiaSession session,
            CustomizedViewType customizedViewType,
            User currentUser,
            long projectId)
        {
            if (customizedViewType == null)
            {
                return null;
            }

            var viewUuid = customizedViewType.Uuid.ToString();
            // Settings are owned per project membership, so the first ProjectUsers entry for
            // projectId is used; if the user is not in that project, null is returned instead of a
            // default.
            var projectUser = currentUser.ProjectUsers.Where(pu => pu.Project.Id == projectId).FirstOrDefault();
            if (projectUser == null)
            {
                return null;
            }

            // Among this membership's scaled cost settings, the first whose ViewUuid string equals
            // the view's uuid is chosen.
            var scaledCostViewSettings = projectUser.GetScaledCostViewSettings(session).FirstOrDefault(setting => setting.ViewUuid == viewUuid);
            // Unlike the other two Create methods, the default here is owned by the project user
            // rather than by currentUser.
            return scaledCostViewSettings == null
                ? new ScaledCostSettingsViewData
                {
                    OwnerEntityId = EntityService.GetEntityId(session, projectUser),
                    ViewUuid = viewUuid
                }
            : ViewDataServiceFactory.QueryViewData<ScaledCostSettingsViewData>(session, scaledCostViewSettings);
        }
    }
}
