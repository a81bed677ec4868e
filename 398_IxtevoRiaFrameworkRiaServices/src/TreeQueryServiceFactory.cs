namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    using log4net;

    /// <summary>
    /// Finds the tree query service of a view data type: every public <see cref="ITreeQueryService"/>
    /// with a parameterless constructor is registered for the full name of its ViewDataType. Each
    /// call hands out a new instance, as the services keep per-query state (context view data,
    /// ignored where condition). A query id names the view type or customized view type the view
    /// datas are read by.
    /// </summary>
    public static class TreeQueryServiceFactory
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(TreeQueryServiceFactory));

        private static readonly Lazy<Dictionary<string, Type>> _serviceTypes = new Lazy<Dictionary<string, Type>>(ReadServiceTypes);

        public static bool TryGetTreeQueryService(RiaSession session, string viewDataTypeFullName, out ITreeQueryService treeQueryService)
        {
            Type serviceType;
            treeQueryService = viewDataTypeFullName != null && _serviceTypes.Value.TryGetValue(viewDataTypeFullName, out serviceType)
                ? (ITreeQueryService)Activator.CreateInstance(serviceType)
                : null;
            return treeQueryService != null;
        }

        public static ITreeQueryService GetTreeQueryService(RiaSession session, string viewDataTypeFullName)
        {
            ITreeQueryService treeQueryService;
            if (!TryGetTreeQueryService(session, viewDataTypeFullName, out treeQueryService))
            {
                throw new InvalidOperationException(string.Format("No tree query service for {0}.", viewDataTypeFullName ?? "<null>"));
            }
            return treeQueryService;
        }

        public static ViewData QueryViewData(RiaSession session, ViewDataId viewDataId, EntityId queryId, int depth)
        {
            return QueryViewData(session, viewDataId, queryId, depth, null, null, 0);
        }

        public static ViewData QueryViewData(RiaSession session, ViewDataId viewDataId, EntityId queryId, int depth, IEnumerable<Filter> filter)
        {
            return QueryViewData(session, viewDataId, queryId, depth, filter, null, 0);
        }

        public static ViewData QueryViewData(RiaSession session, ViewDataId viewDataId, EntityId queryId, int depth, IEnumerable<Filter> filter, ViewData contextViewData)
        {
            return QueryViewData(session, viewDataId, queryId, depth, filter, contextViewData, 0);
        }

        /// <summary>
        /// A view data id without an entity id asks for the whole query result at the revision
        /// point; one with an entity id for that view data, read again at the depth given (its
        /// revision point comes from its entity id).
        /// </summary>
        public static ViewData QueryViewData(RiaSession session, ViewDataId viewDataId, EntityId queryId, int depth, IEnumerable<Filter> filter, ViewData contextViewData, long revisionPointId)
        {
            var service = GetTreeQueryService(session, viewDataId.ViewDataTypeId);
            service.ContextViewData = contextViewData;
            object contextEntity = EntityService.QueryEntity(session, queryId);
            if (viewDataId.EntityId == null)
            {
                return service.QueryTreeGrid(session, contextEntity, revisionPointId, contextViewData, filter);
            }
            return service.Refresh(session, contextEntity, viewDataId, depth, contextViewData, filter);
        }

        /// <summary>
        /// Every view data of the type that the query gives and the filter lets through.
        /// </summary>
        public static IEnumerable<ViewData> QueryViewData(RiaSession session, string viewDataTypeFullName, EntityId queryId, int depth, IEnumerable<Filter> filter)
        {
            var service = GetTreeQueryService(session, viewDataTypeFullName);
            return service.QueryViewData(session, EntityService.QueryEntity(session, queryId), new List<ViewDataId>(), depth, filter);
        }

        public static IEnumerable<ViewData> QueryViewData(RiaSession session, IEnumerable<ViewDataId> viewDataIds, EntityId queryId)
        {
            return QueryViewData(session, viewDataIds, queryId, 0, null);
        }

        /// <summary>
        /// The view datas the ids name (all of one view data type), read by the query; no ids give
        /// no view datas.
        /// </summary>
        public static IEnumerable<ViewData> QueryViewData(RiaSession session, IEnumerable<ViewDataId> viewDataIds, EntityId queryId, int depth, IEnumerable<Filter> filter)
        {
            var ids = viewDataIds.ToList();
            if (ids.Count == 0)
            {
                return new List<ViewData>();
            }
            var service = GetTreeQueryService(session, ids[0].ViewDataTypeId);
            return service.QueryViewData(session, EntityService.QueryEntity(session, queryId), ids, depth, filter);
        }

        private static Dictionary<string, Type> ReadServiceTypes()
        {
            var serviceTypes = new Dictionary<string, Type>();
            foreach (var type in KnownTypes.GetImplementations(typeof(ITreeQueryService)).Where(t => t.GetConstructor(Type.EmptyTypes) != null))
            {
                Type viewDataType;
                try
                {
                    viewDataType = ((ITreeQueryService)Activator.CreateInstance(type)).ViewDataType;
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Tree query service {0} not created.", type.FullName), e);
                    continue;
                }
                if (viewDataType == null)
                {
                    continue;
                }
                if (serviceTypes.ContainsKey(viewDataType.FullName))
                {
                    _logger.WarnFormat("{0} and {1} both serve {2}; the first is used.", serviceTypes[viewDataType.FullName].FullName, type.FullName, viewDataType.FullName);
                    continue;
                }
                serviceTypes.Add(viewDataType.FullName, type);
            }
            return serviceTypes;
        }
    }
}
