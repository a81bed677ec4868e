using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{

    /// <summary>
    /// Caches calendar view data per entity id for the lifetime of one reader, so repeated lookups
    /// for the same project, user or project member cost one query each. Entries are never
    /// refreshed, so a reader should not outlive the changes it must see.
    /// </summary>
    public class CalendarDataReader
    {
        /// <summary>
        /// Keyed by the view data type's full name; each calendar type resolves its view type from
        /// the session only once.
        /// </summary>
        private Dictionary<string, ViewType> _viewTypesByViewDataTypeId;
        private Dictionary<string, ProjectCalendarViewData> _projectCalendarsById;
        private Dictionary<string, ProjectUserCalendarViewData> _projectUserCalendarsById;
        private Dictionary<string, UserCalendarViewData> _userCalendarsById;

        private RiaSession _session;

        public CalendarDataReader(RiaSession session)
        {
            _session = session;
            _viewTypesByViewDataTypeId = new Dictionary<string, ViewType>();
            _projectCalendarsById = new Dictionary<string, ProjectCalendarViewData>();
            _projectUserCalendarsById = new Dictionary<string, ProjectUserCalendarViewData>();
            _userCalendarsById = new Dictionary<string, UserCalendarViewData>();
        }

        public ProjectUserCalendarViewData GetProjectUserCalendarData(EntityId projectUserEntityId)
        {
            ProjectUserCalendarViewData calendarData;
            if (!_projectUserCalendarsById.TryGetValue(projectUserEntityId.Id, out calendarData))
            {
                calendarData = QueryTreeViewData<ProjectUserCalendarViewData>(projectUserEntityId);
                // Add rather than indexer assignment: the TryGetValue miss above guarantees the
                // key is absent. A null query result is cached too and returned on later calls.
                _projectUserCalendarsById.Add(projectUserEntityId.Id, calendarData);
            }

            return calendarData;
        }

        public UserCalendarViewData GetUserCalendarData(EntityId userEntityId)
        {
            UserCalendarViewData calendarData;
            if (!_userCalendarsById.TryGetValue(userEntityId.Id, out calendarData))
            {
                calendarData = QueryTreeViewData<UserCalendarViewData>(userEntityId);
                _userCalendarsById.Add(userEntityId.Id, calendarData);
            }

            return calendarData;
        }

        public ProjectCalendarViewData GetProjectCalendarData(EntityId projectEntityId)
        {
            ProjectCalendarViewData calendarData;
            if (!_projectCalendarsById.TryGetValue(projectEntityId.Id, out calendarData))
            {
                calendarData = QueryTreeViewData<ProjectCalendarViewData>(projectEntityId);
                _projectCalendarsById.Add(projectEntityId.Id, calendarData);
            }

            return calendarData;
        }

        /// <summary>
        /// Shared loader for the three cached getters. The view type is cached separately from the
        /// calendar data because it depends only on T, not on the entity.
        /// </summary>
        private T QueryTreeViewData<T>(EntityId entityId) where T : ViewData
        {
            var viewDataId = new ViewDataId(typeof(T), entityId);
            ViewType viewType;
            if (!_viewTypesByViewDataTypeId.TryGetValue(typeof(T).FullName, out viewType))
            {
                viewType = _session.GetViewType<T>();
                _viewTypesByViewDataTypeId.Add(typeof(T).FullName, viewType);
            }

            // int.MaxValue, the two nulls and 0 are passed unchanged to the tree query service;
            // the cast fails if the returned view data is not a T.
            return (T)TreeQueryServiceFactory.QueryViewData(_session, viewDataId, EntityService.GetEntityId(_session, viewType), int.MaxValue, null, null, 0);
        }

        /// <summary>
        /// The static variants bypass every cache and resolve the view type on each call, so each
        /// call costs a full query.
        /// </summary>
        [Obsolete("use non static methods")]
        public static ProjectUserCalendarViewData QueryProjectUserCalendar(RiaSession session, EntityId projectUserEntityId)
        {
            return QueryTreeViewData<ProjectUserCalendarViewData>(session, projectUserEntityId);
        }

        [Obsolete("use non static methods")]
        public static UserCalendarViewData QueryUserCalendar(RiaSession session, EntityId userEntityId)
        {
            return QueryTreeViewData<UserCalendarViewData>(session, userEntityId);
        }

        [Obsolete("use non static methods")]
        public static ProjectCalendarViewData QueryProjectCalendar(RiaSession session, EntityId projectEntityId)
        {
            return QueryTreeViewData<ProjectCalendarViewData>(session, projectEntityId);
        }

        /// <summary>
        /// Same query as the instance loader, but the session is passed in and nothing is stored
        /// between calls.
        /// </summary>
        [Obsolete("use non static methods")]
        private static T QueryTreeViewData<T>(RiaSession session, EntityId entityId) where T : ViewData
        {
            var viewDataId = new ViewDataId(typeof(T), entityId);
            return (T)TreeQueryServiceFactory.QueryViewData(session, viewDataId, EntityService.GetEntityId(session, session.GetViewType<T>()), int.MaxValue, null, null, 0);
        }
    }
}
