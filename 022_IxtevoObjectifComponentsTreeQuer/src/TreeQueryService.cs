/*
 * Answers named tree-view operations: it turns a customized view type into its view data, and
 * lists the customized view types that apply to an element as source, target or either.
 * ExecuteCommand sends an operation id to one of the public query methods. The availability
 * queries collect the element's owner chain and load the CustomizedViewTypeContext rows whose
 * ServerElement lies in that chain through NHibernate criteria. They then filter those rows in
 * memory by a direct match or by IsValidSource/IsValidTarget, and map each row to its root
 * customized view type. Finally they deduplicate the types, sort them by name and wrap them as
 * view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices
{
    /// <summary>
    /// Declares no fields, so every call works only from its arguments and the session it is given.
    /// </summary>
    public class TreeQueryService : IModelService
    {
        #region IModelService Members
        public ViewData QueryCustomizedViewType(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context must be a CustomizedViewType; null or any other type ends the call with
            // an ArgumentException.
            var customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType == null) { throw new ArgumentException("contextEntity"); }

            // The fully qualified name of the resolved view type identifies which view data to
            // load.
            string viewTypeUri = customizedViewType.GetViewType(session).FullyQualifiedName;

            // A null or empty view type name makes the method return null without loading
            // anything.
            if (!string.IsNullOrEmpty(viewTypeUri))
            {
                var viewDataId = new ViewDataId(viewTypeUri);

                // Loads the view data for the context entity's id; the remaining arguments are
                // passed as zero or null.
                ViewData viewData = TreeQueryServiceFactory.QueryViewData(session,
                                                                          viewDataId,
                                                                          session.GetEntityId(
                                                                              contextEntity), 0,
                                                                          null, null, 0);

                // These four plan view types get further processing: the loaded view data becomes
                // the single input of GanttChartService's QueryActiveActivitiesForGanttChart,
                // together with the same context and filter, and the command's result replaces it.
                if (viewTypeUri == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData"
                    || viewTypeUri == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData"
                    || viewTypeUri == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanWithWorkloadChartViewData"
                    || viewTypeUri == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectPlanViewData")
                {
                    viewData =
                        ModelServiceFactory.ExecuteCommand(session,
                                                           "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.GanttChartService",
                                                           "QueryActiveActivitiesForGanttChart",
                                                           contextEntity, new[] { viewData }, filter);
                }

                // Only the first input view data is consulted; any others are ignored.
                ViewData inputViewData = inputViewDatas.FirstOrDefault();

                // GetType equality is exact, so an input of a subclass or base class does not
                // match. On a match the caller's InstanceId is carried over to the freshly built
                // result.
                if (inputViewData != null && inputViewData.GetType() == viewData.GetType())
                {
                    viewData.InstanceId = inputViewData.InstanceId;
                }
                return viewData;
            }
            return null;
        }

        /// <summary>
        /// Operation ids are compared as exact, case-sensitive strings, and each branch forwards
        /// all arguments unchanged to the method of the same name.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
                                       IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;

            if (operationId == "QueryCustomizedViewType")
            {
                // Must provide parameters: a contextEntity (CustomizedViewType)
                outputViewData = QueryCustomizedViewType(session, contextEntity, inputViewDatas,
                                                         filter);
            }
            else if (operationId == "QueryAvailableViewsForContext")
            {
                // Takes its context elements from the input view datas, not from contextEntity.
                outputViewData = QueryAvailableViewsForContext(session, contextEntity, inputViewDatas,
                                                               filter);
            }
            else if (operationId == "QueryAvailableViewsWhereContextIsSource")
            {
                // Must provide parameters:
                // ContextEntity IElement
                outputViewData = QueryAvailableViewsWhereContextIsSource(session, contextEntity,
                                                                         inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableViewsWhereContextIsTarget")
            {
                // Must provide parameters:
                // ContextEntity IElement
                outputViewData = QueryAvailableViewsWhereContextIsTarget(session, contextEntity,
                                                                         inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableViewsWhereContextIsSourceOrTarget")
            {
                //Must provide parameters:
                // ContextEntity IElement
                outputViewData = QueryAvailableViewsWhereContextIsSourceOrTarget(session,
                                                                                 contextEntity,
                                                                                 inputViewDatas, filter);
            }
            else
            {
                // An unrecognised id raises a plain Exception rather than returning null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return outputViewData;
        }

        /// <summary>
        /// Climbs through compositions to the outermost view type. It stops and returns the current
        /// type when that type is null, has no Owner, or has no composition parent with a
        /// ParentCustomizedViewType. Example: if X sits in a composition whose
        /// ParentCustomizedViewType is Y, and Y has no Owner, the result is Y.
        /// </summary>
        public static CustomizedViewType GetRootCustomizedViewType(CustomizedViewType customizedViewType)
        {
            if (customizedViewType == null || customizedViewType.Owner == null) { return customizedViewType; }

            var customizedViewTypeComposition = customizedViewType.ParentAsCustomizedViewTypeComposition;

            if (customizedViewTypeComposition == null
                || customizedViewTypeComposition.ParentCustomizedViewType == null) { return customizedViewType; }

            return GetRootCustomizedViewType(customizedViewTypeComposition.ParentCustomizedViewType);
        }
        #endregion

        /// <summary>
        /// Each QueryCurrentElementStateViewData input with a non-null EntityId is loaded as an
        /// IElement, and all of them are handed on to build one AvailableCustomizedViewTypesData
        /// per element. Inputs of other types are skipped.
        /// </summary>
        public ViewData QueryAvailableViewsForContext(RiaSession session, object contextEntity,
                                                      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var data = new QueryAvailableViewsResultData();

            // The Select is lazy, so the entities are loaded only when QueryViewDataCollection
            // enumerates the sequence.
            IEnumerable<IElement> contextElements =
                inputViewDatas.OfType<QueryCurrentElementStateViewData>().Where(
                    vd => vd.EntityId != null).Select(
                        vd => EntityService.QueryEntity<IElement>(session, vd.EntityId));
            data.EntitiesWithViews =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableCustomizedViewTypesData>(session,
                                                                                                contextElements, 0, filter);
            return data;
        }

        public ViewData QueryAvailableViewsWhereContextIsSource(RiaSession session, object contextEntity,
                                                                IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Fills only the source-side list; the query-instance list is left empty.
            var data = new AvailableCustomizedViewTypesData();
            var contextElement = contextEntity as IElement;

            IEnumerable<CustomizedViewType> customizedViewTypes =
                QueryAvailableViewsWhereContextIsSource(session.GetNHibernateSession(), contextElement);
            // Several contexts can map to the same root view type, so Distinct collapses
            // duplicates before ordering by Name. The ordered sequence is then turned into one
            // AvailableCustomizedViewTypeData per type.
            data.AvailableCustomizedViewTypes =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableCustomizedViewTypeData>(session,
                                                                                                customizedViewTypes.Distinct().OrderBy(
                                                                                                                cvt =>
                                                                                                                cvt.Name), 0, filter);

            // Set to an empty collection so the caller receives a non-null list.
            data.AvailableQueryInstances = new ViewDataCollection<AvailableQueryInstanceData>();
            return data;
        }

        /// <summary>
        /// Static overload that works on a raw NHibernate session, so it can be called without a
        /// RiaSession.
        /// </summary>
        public static IEnumerable<CustomizedViewType>
            QueryAvailableViewsWhereContextIsSource(ISession nHibernateSession,
                                                    IElement contextElement)
        {
            // The owner chain is used below to match contexts defined on the element or on any of
            // its owners.
            IEnumerable<IElement> ownerElementHierarchy =
                GetOwnerHierarchyAsCollection(contextElement);
            ICriteria criteria = nHibernateSession.CreateCriteria<CustomizedViewTypeContext>();
            // Restrictions.In needs a concrete list, hence ToList on the lazily built chain.
            criteria.Add(Restrictions.In("ServerElement", ownerElementHierarchy.ToList()));
            // Only contexts flagged as source contexts are fetched.
            criteria.Add(Restrictions.Eq("IsSource", true));

            // DistinctRootEntityResultTransformer keeps each CustomizedViewTypeContext once even
            // if the query's joins repeat it. Because && binds tighter than ||, a context passes
            // when it is non-hierarchical and its ContextElement is exactly this element, or when
            // IsValidSource accepts it.
            return
                criteria.SetResultTransformer(
                        new DistinctRootEntityResultTransformer())
                    .List<CustomizedViewTypeContext>()
                    .Where(
                        ctx =>
                        !ctx.Hierarchical && ctx.ContextElement == contextElement ||
                        IsValidSource(ctx, contextElement)).Select(
                            context => GetRootCustomizedViewType(context.CustomizedViewType));
           
        }

        public ViewData QueryAvailableViewsWhereContextIsTarget(RiaSession session, object contextEntity,
                                                                IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Mirrors the source variant, but fills the list from target contexts.
            var data = new AvailableCustomizedViewTypesData();
            var contextElement = contextEntity as IElement;

            IEnumerable<CustomizedViewType> customizedViewTypes =
                QueryAvailableViewsWhereContextIsTarget(session.GetNHibernateSession(), contextElement);
            data.AvailableCustomizedViewTypes =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableCustomizedViewTypeData>(session,
                                                                                                customizedViewTypes.Distinct().OrderBy(
                                                                                                                cvt =>
                                                                                                                cvt.Name), 0, filter);

            data.AvailableQueryInstances = new ViewDataCollection<AvailableQueryInstanceData>();
            return data;
        }

        /// <summary>
        /// Mirrors the source query with IsSource false and IsValidTarget as the second test.
        /// </summary>
        public static IEnumerable<CustomizedViewType>
            QueryAvailableViewsWhereContextIsTarget(ISession nHibernateSession,
                                                    IElement contextElement)
        {

            IEnumerable<IElement> ownerElementHierarchy =
                GetOwnerHierarchyAsCollection(contextElement);
            ICriteria criteria = nHibernateSession.CreateCriteria<CustomizedViewTypeContext>();
            criteria.Add(Restrictions.In("ServerElement", ownerElementHierarchy.ToList()));
            // Contexts with IsSource false are treated as target contexts.
            criteria.Add(Restrictions.Eq("IsSource", false));

            return
                criteria.SetResultTransformer(
                        new DistinctRootEntityResultTransformer())
                    .List<CustomizedViewTypeContext>()
                    .Where(
                        ctx =>
                        !ctx.Hierarchical && ctx.ContextElement == contextElement ||
                        IsValidTarget(ctx, contextElement)).Select(
                            context => GetRootCustomizedViewType(context.CustomizedViewType));

        }

        /// <summary>
        /// Fetches contexts of both kinds, with no IsSource restriction, and keeps a context if it
        /// passes the direct match, the source test or the target test.
        /// </summary>
        public ViewData QueryAvailableViewsWhereContextIsSourceOrTarget(RiaSession session,
                                                                        object contextEntity,
                                                                        IEnumerable<ViewData> inputViewDatas,
                                                                        IEnumerable<Filter> filter)
        {
            var data = new AvailableCustomizedViewTypesData();
            var contextElement = contextEntity as IElement;

            IEnumerable<IElement> ownerElementHierarchy =
                GetOwnerHierarchyAsCollection(contextElement);
            ICriteria criteria = session.GetNHibernateSession().CreateCriteria<CustomizedViewTypeContext>();
            criteria.Add(Restrictions.In("ServerElement", ownerElementHierarchy.ToList()));

            // IsValidSource rejects every target context and IsValidTarget rejects every source
            // context, so each row is judged only by the rules of its own kind.
            IEnumerable<CustomizedViewType> customizedViewTypes =
                criteria.SetResultTransformer(
                        new DistinctRootEntityResultTransformer())
                    .List<CustomizedViewTypeContext>()
                    .Where(
                        ctx =>
                        !ctx.Hierarchical && ctx.ContextElement == contextElement ||
                        IsValidSource(ctx, contextElement) ||
                        IsValidTarget(ctx, contextElement)).Select(
                            context => GetRootCustomizedViewType(context.CustomizedViewType));

            // As in the other variants, duplicates from several contexts sharing one root are
            // removed before sorting by Name.
            data.AvailableCustomizedViewTypes =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableCustomizedViewTypeData>(session,
                                                                                                customizedViewTypes.Distinct().OrderBy(
                                                                                                                cvt =>
                                                                                                                cvt.Name),0,filter);

            data.AvailableQueryInstances = new ViewDataCollection<AvailableQueryInstanceData>();
            return data;
        }

        /// <summary>
        /// A source context accepts the element only when three conditions hold. It must be a
        /// source context. If it is non-hierarchical, its ServerElement must be the element itself.
        /// If the root view type names a source stereotype, the element's stereotype must equal it
        /// or derive from it. A hierarchical context applies to elements under its ServerElement,
        /// because the query only fetched contexts attached to the owner chain.
        /// </summary>
        private static bool IsValidSource(CustomizedViewTypeContext customizedViewTypeContext,
                                          IElement element)
        {
            if(!customizedViewTypeContext.IsSource) { return false; }
            CustomizedViewType rootCustomizedViewType =
                GetRootCustomizedViewType(customizedViewTypeContext.CustomizedViewType);
            if (!customizedViewTypeContext.Hierarchical &&
                customizedViewTypeContext.ServerElement != element) { return false; }
            // A root view type with no source stereotype accepts elements of any stereotype.
            if (rootCustomizedViewType.SourceContextElementStereoType == null) { return true; }
            return element.StereoType.IsStereotypeOrSubStereotypeOf(
                rootCustomizedViewType.SourceContextElementStereoType);
        }

        /// <summary>
        /// Same rules as IsValidSource, applied to target contexts and to the root's target
        /// stereotype.
        /// </summary>
        private static bool IsValidTarget(CustomizedViewTypeContext customizedViewTypeContext,
                                          IElement element)
        {
            if(customizedViewTypeContext.IsSource) { return false; }
            CustomizedViewType rootCustomizedViewType =
                GetRootCustomizedViewType(customizedViewTypeContext.CustomizedViewType);
            if (!customizedViewTypeContext.Hierarchical &&
                customizedViewTypeContext.ServerElement != element) { return false; }
            // A root view type with no target stereotype accepts elements of any stereotype.
            if (rootCustomizedViewType.TargetContextElementStereoType == null) { return true; }
            return element.StereoType.IsStereotypeOrSubStereotypeOf(
                rootCustomizedViewType.TargetContextElementStereoType);
        }

        /// <summary>
        /// Builds the element's owner chain using WithParents with a parent selector. The selector
        /// returns null once the owner is a Project or an Organization, which ends the chain below
        /// those owners. Example: for element E owned by F, which is owned by Project P, E yields
        /// F, while F yields null, so P is never reached.
        /// </summary>
        private static IEnumerable<IElement> GetOwnerHierarchyAsCollection(IElement element)
        {
            return element.WithParents(elem =>
                                           {
                                               if(!(elem.Owner is Project || (elem.Owner is Organization)))
                                                   return elem.Owner;
                                               return null;
                                           });
        }

    }
}
