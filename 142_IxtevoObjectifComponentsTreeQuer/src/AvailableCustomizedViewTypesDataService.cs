/*
 * Builds the list of views available for one context element. Customized view types attached
 * directly to the element are merged with the root view types reached through
 * CustomizedViewTypeContext records that point at it. For packages, activities and artifacts, it
 * also gathers the query instances linked to the element whose element context matches the
 * session's current context. Both lists are then turned into child view data collections through
 * ViewDataServiceFactory. A source that is not an IElement yields two empty collections.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using NHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

    public class AvailableCustomizedViewTypesDataService : EntityViewDataServiceBase<AvailableCustomizedViewTypesData, 
        Object>
    {
        protected override void CopyFromEntity(RiaSession session,
            AvailableCustomizedViewTypesData resultViewData,
            Object parentEntity,
            Object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            // The empty lists are defaults, so a non-IElement source still passes empty, non-null
            // sequences to the factory calls at the end.
            IEnumerable<CustomizedViewType> customizedViewTypes = new List<CustomizedViewType>();
            IEnumerable<QueryInstance> queryInstances = new List<QueryInstance>();

            if (sourceEntity is IElement contextElement)
            {
                resultViewData.ContextElementId = session.GetEntityId(contextElement);
                resultViewData.ContextElementName = contextElement.Name;

                var nhSession = session.GetNHibernateSession();
                // This loads every view type whose ContextElement is this element. The
                // distinct-root transformer drops duplicate root rows from joined results. ToList
                // makes the result a List so the root types found through contexts can be appended
                // to it.
                var viewCriteria =
                    nhSession.CreateCriteria<CustomizedViewType>()
                        .Add(NHibernate.Criterion.Restrictions.Eq("ContextElement", contextElement))
                        .SetResultTransformer(new NHibernate.Transform.DistinctRootEntityResultTransformer())
                        .List<CustomizedViewType>()
                        .ToList();
                // This second query finds the context records whose ServerElement is the element,
                // meaning view types used on this element without being attached to it.
                var contextCriteria =
                    nhSession.CreateCriteria<CustomizedViewTypeContext>()
                        .Add(NHibernate.Criterion.Restrictions.Eq("ServerElement", contextElement))
                        .SetResultTransformer(new NHibernate.Transform.DistinctRootEntityResultTransformer());
                IEnumerable<CustomizedViewTypeContext> contexts = contextCriteria.List<CustomizedViewTypeContext>();
                // Each context's view type is replaced by the top of its composition chain, so a
                // nested view type is listed as the root that contains it. Nothing removes a type
                // found by both queries or by two contexts.
                viewCriteria.AddRange(contexts.Select(context => GetRootCustomizedViewType(context.CustomizedViewType)));
                customizedViewTypes = viewCriteria;

                // Only these three element kinds get query instances. Any other element keeps the
                // empty default list.
                if (contextElement is IPackage || contextElement is Activity || contextElement is Artifact)
                {
                    var queryInstanceByContextElementCriteria =
                        nhSession.CreateCriteria<QueryInstanceContextElement>()
                            .Add(NHibernate.Criterion.Restrictions.Eq("Element", contextElement))
                            .SetResultTransformer(new NHibernate.Transform.DistinctRootEntityResultTransformer());
                    var queryInstanceList = new List<QueryInstance>();
                    IList<QueryInstanceContextElement> queryInstanceContextElements =
                        queryInstanceByContextElementCriteria.List<QueryInstanceContextElement>();
                    foreach (QueryInstanceContextElement queryInstanceContextElement in queryInstanceContextElements)
                    {
                        // A link is kept only when its query instance's element context is the
                        // session's current (or default) context. Instances from other contexts
                        // are skipped even if they are linked to this element.
                        if (queryInstanceContextElement.QueryInstance.GetElementContext() ==
                            session.GetContextOrDefault())
                        {
                            queryInstanceList.Add(queryInstanceContextElement.QueryInstance);
                        }
                    }

                    queryInstances = queryInstanceList;
                }
            }

            // Both child collections receive the depth and filter exactly as this method received
            // them.
            resultViewData.AvailableCustomizedViewTypes =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableCustomizedViewTypeData>(session,
                    customizedViewTypes, depth, filter);
            resultViewData.AvailableQueryInstances =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableQueryInstanceData>(session, queryInstances,
                    depth,
                    filter);
        }

        /// <summary>
        /// Walks upward from a view type. As long as it has an owner and a parent composition with
        /// a ParentCustomizedViewType, it recurses to that parent. Example: C is composed inside B,
        /// and B inside A, where A has no owner or no parent composition; the result is A. A null
        /// input returns null.
        /// </summary>
        private CustomizedViewType GetRootCustomizedViewType(CustomizedViewType customizedViewType)
        {
            if (customizedViewType == null || customizedViewType.Owner == null)
            {
                return customizedViewType;
            }

            CustomizedViewTypeComposition parentAsCustomizedViewTypeComposition =
                customizedViewType.ParentAsCustomizedViewTypeComposition;
            if (parentAsCustomizedViewTypeComposition == null ||
                parentAsCustomizedViewTypeComposition.ParentCustomizedViewType == null)
            {
                return customizedViewType;
            }

            return GetRootCustomizedViewType(parentAsCustomizedViewTypeComposition.ParentCustomizedViewType);
        }
    }
}
