/*
 * Static wrappers that load ViewData objects for entities through TreeQueryServiceFactory. Each
 * query builds ViewDataId keys from the ViewData type T and the given entity ids. It then resolves
 * a view type id through EntityService, either from the session's view type for T or from a
 * supplied CustomizedViewType, and casts every returned object to T. All list overloads that take
 * entity ids funnel into the four-argument one and pass null for what they omit. Small helpers
 * build plain or revision entity ids and find a child customized view type inside a parent one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon {
    public class TreeQueryDataReader {
        
        /// <summary>
        /// Stores the numeric id as its string form under type T, with the third argument fixed at
        /// 0.
        /// </summary>
        public static EntityId GetEntityId<T>(long entityId) {
            return new EntityId(typeof(T), entityId.ToString(), 0);
        }
        
        /// <summary>
        /// Revision variant: the id string is passed twice, once as key and again after the
        /// revision point, with the final flag false.
        /// </summary>
        public static EntityId GetEntityId<T>(long entityId, long revisionPointId) {
            return new RevisionEntityId(typeof(T), entityId.ToString(), 0, revisionPointId, entityId.ToString(), false);
        }

        /// <summary>
        /// A direct cast: a null result stays null, and a result of another type throws
        /// InvalidCastException.
        /// </summary>
        public static T QueryTreeViewData<T>(RiaSession session, EntityId entityId) where T : ViewData {
            var viewDataId = new ViewDataId(typeof(T), entityId);
            var viewData = TreeQueryServiceFactory.QueryViewData(session, viewDataId,
                EntityService.GetEntityId(session, session.GetViewType<T>()), int.MaxValue);
            return (T)viewData;
        }

        public static T QueryTreeViewData<T>(RiaSession session, EntityId entityId, IEnumerable<Filter> filter)
            where T : ViewData {
            var viewDataId = new ViewDataId(typeof(T), entityId);
            var viewData = TreeQueryServiceFactory.QueryViewData(session, viewDataId,
                EntityService.GetEntityId(session, session.GetViewType<T>()), int.MaxValue, filter);
            return (T)viewData;
        }

        /// <summary>
        /// Queries by the full type name instead of by ids, so the result is whatever the service
        /// returns for T under the filter. Select is deferred, so each element is cast when ToList
        /// runs.
        /// </summary>
        public static List<T> QueryTreeViewData<T>(RiaSession session, IEnumerable<Filter> filter) where T : ViewData {
            var viewDatas =
                TreeQueryServiceFactory.QueryViewData(session, typeof(T).FullName,
                    EntityService.GetEntityId(session, session.GetViewType<T>()), int.MaxValue, filter)
                    .Select(viewData => (T)viewData);
            return viewDatas.ToList();
        }

        public static List<T> QueryTreeViewData<T>(RiaSession session, List<EntityId> entityIds) where T : ViewData {
            // Passes null for both filter and view type; the null view type makes the core
            // overload use the session's view type for T.
            return QueryTreeViewData<T>(session, entityIds, null, null);
        }

        public static List<T> QueryTreeViewData<T>(RiaSession session, List<EntityId> entityIds,
            IEnumerable<Filter> filter) where T : ViewData {
            return QueryTreeViewData<T>(session, entityIds, filter, null);
        }

        public static List<T> QueryTreeViewData<T>(RiaSession session, List<EntityId> entityIds,
            CustomizedViewType customizedViewType) where T : ViewData {
            return QueryTreeViewData<T>(session, entityIds, null, customizedViewType);
        }

        public static List<T> QueryTreeViewData<T>(RiaSession session, List<EntityId> entityIds,
            IEnumerable<Filter> filter, CustomizedViewType customizedViewType) where T : ViewData {
            // One ViewDataId per entity id, in input order; an empty list hands an empty id list
            // to the service.
            var viewDataIds = new List<ViewDataId>();
            foreach (var entityId in entityIds) {
                var viewDataId = new ViewDataId(typeof(T), entityId);
                viewDataIds.Add(viewDataId);
            }

            EntityId viewTypeId;
            // A customized view type takes the place of the session's default view type for T.
            if (customizedViewType == null) {
                viewTypeId = EntityService.GetEntityId(session, session.GetViewType<T>());
            } else {
                viewTypeId = EntityService.GetEntityId(session, customizedViewType);
            }
            var viewDatas =
                TreeQueryServiceFactory.QueryViewData(session, viewDataIds, viewTypeId,
                    int.MaxValue, filter)
                    .Select(viewData => (T)viewData);

            // ToList forces the deferred casts, so an item of the wrong type fails here and not
            // later in the caller.
            return viewDatas.ToList();
        }

        public static CustomizedViewType GetChildCustomizedViewType(RiaSession session,
            CustomizedViewType parentCustomizedViewType, Type childViewDataType) {
            // Matches on the ViewUuid of the session's view type for the child ViewData type.
            // Returns the first matching child's customized view type, or null when no composition
            // matches.
            var viewType = session.GetViewType(childViewDataType);
            foreach (var compoundChildViewTypeComposition in parentCustomizedViewType
                .ChildCustomizedViewTypeCompositions) {
                if (compoundChildViewTypeComposition.ChildCustomizedViewType.ViewUuid == viewType.ViewUuid) {
                    return compoundChildViewTypeComposition.ChildCustomizedViewType;
                }
            }
            return null;
        }
    }
}
