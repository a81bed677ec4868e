/*
 * Builds the NHibernate criteria that scope a hierarchical query to its context, and turns the
 * query's result objects into row view data. If there is no dynamic context entity and the
 * execution kind is accepted, the query's valid, visible context elements can be returned as root
 * objects directly. Otherwise CreateQueryCriteria gathers one restriction per context into a list,
 * ORs them together, and adds the SubtypeName and stereotype filters alongside.
 * CurrentDatabaseUserCanViewContext uses Session and HierarchicalQueryElementContext, and it
 * decides visibility at every step. QueryRowViewDatas builds one row per accessible result and
 * then either loads its children eagerly or records only whether it has any.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices
{
    internal partial class HierarchicalQueryDataService
    {
        /// <summary>
        /// Returns true only when there is no dynamic context entity, the execution kind is
        /// accepted, every context element passes IsValidElement, and at least one element is left
        /// after the visibility filter. Only Project elements are checked for visibility; other
        /// kinds are added without that check.
        /// </summary>
        bool TryGetRootObjectsFromContextElements(HierarchicalQuery query, Type entityOrWrapperType, IStereoType contextStereoType, out List<object> rootObjects)
        {
            // Assigned first so that the early returns still hand back an empty list.
            rootObjects = new List<object>();

            if (DynamicQueryContextEntity != null)
                return false;

            if (!AcceptedRootObjectExecutionKinds.Contains(query.ExecutionKind))
                return false;

            foreach (HierarchicalQueryContextElement contextElement in query.ContextElements)
            {
                if (!IsValidElement(contextElement.ContextElement, entityOrWrapperType, contextStereoType))
                {
                    // A single invalid element rejects the whole set: elements collected so far
                    // are dropped, and the caller receives false with a null list.
                    rootObjects = null;
                    break;
                }

                //if current project or project release is queried, which the user can not view, don't add it to results
                if (contextElement.ContextElement is Project && !CurrentDatabaseUserCanViewContext(contextElement.ContextElement))
                    continue;

                rootObjects.Add(contextElement.ContextElement);
            }

            // False when an element was invalid, when there were no context elements, or when
            // every project was filtered out as hidden.
            return rootObjects != null && rootObjects.Any();
        }

        bool IsValidElement(object element, Type entityOrWrapperType, IStereoType contextStereoType)
        {
            // A null stereotype becomes a null name, so any instance of the type is accepted.
            return IsValidElement(element, entityOrWrapperType, contextStereoType?.Name);
        }

        /// <summary>
        /// The type check comes first. When a stereotype name is given, a wrapper is unwrapped and
        /// its underlying instance must be an IElement whose stereotype passes
        /// IsStereotypeOrSubStereotypeOf. Anything else is rejected.
        /// </summary>
        bool IsValidElement(object element, Type entityOrWrapperType, string contextStereoTypeName)
        {
            if (!entityOrWrapperType.IsInstanceOfType(element))
                return false;

            if (string.IsNullOrWhiteSpace(contextStereoTypeName))
                return true;

            var entity = element;
            if (element is IDomainEntityWrapper w)
                entity = w.GetInstance();

            if (entity is IElement queryContextElement)
            {
                var stereotype = queryContextElement.StereoType;
                if (stereotype != null && stereotype.IsStereotypeOrSubStereotypeOf(contextStereoTypeName))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when no context restriction could be built, or when scoped stereotype
        /// lookup finds nothing. Callers must treat null as "no query".
        /// queriedContextProjectsOrOrganizations collects the projects and organizations whose own
        /// stereotypes later limit the StereoType filter.
        /// </summary>
        ICriteria CreateQueryCriteria(HierarchicalQuery query, Type entityOrWrapperType, bool isEntityWrapperType, IStereoType contextStereoType)
        {
            var session = Session.GetNHibernateSession();

            // Wrapper types are queried through their stored instance type, and the SubtypeName
            // equality narrows those rows to the query's entity or derived type.
            var entityType = isEntityWrapperType ? GetEntityWrapperInstanceType(entityOrWrapperType) : entityOrWrapperType;
            var queryCriteria = session.CreateCriteria(entityType);
            if (isEntityWrapperType)
                queryCriteria.Add(Restrictions.Eq("SubtypeName", query.GetEntityOrDerivedTypeFullName()));

            var contextOrRestrictions = new List<ICriterion>();
            var queriedContextProjectsOrOrganizations = new List<IElement>();

            // With a dynamic context entity, the kind is derived from that entity rather than
            // taken straight from the query.
            var contextRestrictions = GetContextRestrictions(query, DynamicQueryContextEntity);

            // These two kinds scope rows by organizations and projects; the child kinds below
            // scope them by owner.
            if (contextRestrictions == ExecutionKind.ShowRoot || contextRestrictions == ExecutionKind.ShowAll)
            {
                var contextElementsForQuery = new List<IElement>();
                foreach (var contextElement in query.ContextElements)
                {
                    // Only organizations and projects count here; other context elements are
                    // ignored on this path.
                    if (contextElement.ContextElement is Organization || contextElement.ContextElement is Project)
                        contextElementsForQuery.Add(contextElement.ContextElement);
                }

                // With no organization or project among the context elements, the query's own
                // element context becomes the single scope.
                if (!contextElementsForQuery.Any())
                    contextElementsForQuery.Add(HierarchicalQueryElementContext);

                foreach (var contextElement in contextElementsForQuery)
                {
                    // A hidden context is dropped entirely for ShowRoot. For ShowAll a hidden
                    // organization is kept, because AddOrganizationContextRestrictions still adds
                    // its visible child projects. A hidden portfolio with value streams is also
                    // kept, because AddPortfolioContextRestrictions checks each project. Any other
                    // hidden project is dropped.
                    if (!CurrentDatabaseUserCanViewContext(contextElement))
                    {
                        if (contextRestrictions == ExecutionKind.ShowRoot)
                            continue;

                        var project = contextElement as Project;
                        if (project != null && !project.ContainedValueStreams.Any())
                            continue;
                    }

                    // Root packages and activities are the direct children of the context, matched
                    // through Owner equality.
                    if (contextRestrictions == ExecutionKind.ShowRoot && 
                        (typeof(IPackage).IsAssignableFrom(entityType) || typeof(Activity).IsAssignableFrom(entityType)))
                    {
                        contextOrRestrictions.Add(Restrictions.Eq("Owner", contextElement));
                    }
                    else if (contextRestrictions == ExecutionKind.ShowRoot && typeof(Project).IsAssignableFrom(entityType))
                    {
                        // Root projects are either the context project itself or the visible
                        // projects of the context organization, matched by Id.
                        if (contextElement is Project)
                        {
                            contextOrRestrictions.Add(Restrictions.Eq("Id", contextElement.Id));
                        }
                        else if (contextElement is Organization organization)
                        {
                            contextOrRestrictions.Add(Restrictions.In("Id", organization.Projects
                                                                                        .Where(p => CurrentDatabaseUserCanViewContext(p))
                                                                                        .Select(p => p.Id)
                                                                                        .ToArray()));
                        }
                    }
                    else if (contextElement is Organization organization)
                    {
                        // ShowRoot restricts the organization to its own level; ShowAll recurses
                        // into child organizations.
                        AddOrganizationContextRestrictions(organization, contextOrRestrictions, 
                                                            onlyForTopLevelOrganization: (contextRestrictions == ExecutionKind.ShowRoot), 
                                                            queriedContextProjectsOrOrganizations: queriedContextProjectsOrOrganizations);
                    }
                    else if (contextRestrictions == ExecutionKind.ShowAll && contextElement is Project portfolio && portfolio.ContainedValueStreams.Any())
                    {
                        // A portfolio with value streams also covers the projects reached through
                        // them, each checked for visibility.
                        AddPortfolioContextRestrictions(portfolio, contextOrRestrictions, queriedContextProjectsOrOrganizations);
                    }
                    else
                    {
                        // The pattern ends in "%", so a row whose HierarchicalOwnerId equals the
                        // context's own value also matches. The child kinds in
                        // AddContextRestrictions use "_%", which needs at least one more
                        // character.
                        contextOrRestrictions.Add(Restrictions.Like("HierarchicalOwnerId", contextElement.HierarchicalOwnerId + "%"));

                        // The context is recorded for stereotype scoping only when the query runs
                        // in an organization or has explicit context elements.
                        if (HierarchicalQueryElementContext is Organization || query.ContextElements.Any())
                            queriedContextProjectsOrOrganizations.Add(contextElement);
                    }
                }
            }
            else if (DynamicQueryContextEntity != null)
            {
                // The dynamic context entity replaces the query's context elements entirely on
                // this path.
                AddContextRestrictions(contextRestrictions, DynamicQueryContextEntity, contextOrRestrictions);
            }
            else
            {
                // Each context element adds at most one restriction; kinds not handled in
                // AddContextRestrictions add nothing.
                foreach (HierarchicalQueryContextElement contextElement in query.ContextElements)
                {
                    AddContextRestrictions(contextRestrictions, contextElement.ContextElement, contextOrRestrictions);
                }
            }

            // Returning null keeps the query from running without any context restriction.
            if (!contextOrRestrictions.Any())
                return null;

            //add context stereotypes
            if (!isEntityWrapperType && contextStereoType != null)
            {
                // Global stereotypes, or a query with no scoped contexts, are expanded once from
                // the query's element context. Otherwise the stereotype is looked up by name in
                // every scoped project or organization.
                if (!queriedContextProjectsOrOrganizations.Any() || 
                    contextStereoType.ContextKind == StereoTypeContextKind.Global || 
                    contextStereoType.ContextKind == StereoTypeContextKind.GlobalForOrganization || 
                    contextStereoType.ContextKind == StereoTypeContextKind.GlobalForProject)
                {
                    queryCriteria.Add(Restrictions.In("StereoType",
                        contextStereoType.GetStereoTypeWithAllSubStereoTypes(Session, HierarchicalQueryElementContext).ToArray()));
                }
                else
                {
                    var allContextStereoTypes = GetAllContextStereoTypes(contextStereoType, queriedContextProjectsOrOrganizations);

                    // The stereotype exists in none of the scoped contexts, so no row could match.
                    if (!allContextStereoTypes.Any())
                        return null;

                    queryCriteria.Add(Restrictions.In("StereoType", allContextStereoTypes.ToArray()));
                }
            }

            //all restrictions have to be combined in a disjunction so hibernate returns results where any of the restrictions are true
            var disjunction = Restrictions.Disjunction();
            foreach (var singleRestriction in contextOrRestrictions)
            {
                disjunction.Add(singleRestriction);
            }
            // The SubtypeName and StereoType criteria were added as separate criteria, so they
            // combine with this disjunction by AND.
            queryCriteria.Add(disjunction);

            return queryCriteria;
        }

        /// <summary>
        /// Child kinds match direct children through Owner equality. All-children kinds match by
        /// HierarchicalOwnerId prefix with at least one further character. Any other kind, or a
        /// null context, adds nothing.
        /// </summary>
        private static void AddContextRestrictions(ExecutionKind executionKind, IElement contextElement, List<ICriterion> contextOrRestrictions)
        {
            if (contextElement == null)
                return;

            switch (executionKind)
            {
                case ExecutionKind.ShowPackageChildren:
                case ExecutionKind.ShowActivityChildren:
                case ExecutionKind.ShowArtifactChildren:
                    contextOrRestrictions.Add(Restrictions.Eq("Owner", contextElement));
                    break;

                case ExecutionKind.ShowAllPackageChildren:
                case ExecutionKind.ShowAllActivityChildren:
                case ExecutionKind.ShowAllArtifactChildren:
                    contextOrRestrictions.Add(Restrictions.Like("HierarchicalOwnerId", contextElement.HierarchicalOwnerId + "_%"));
                    break;
            }
        }

        /// <summary>
        /// Without a dynamic context the query's kind is used unchanged, and explicit child kinds
        /// are always kept. Otherwise the kind comes from the element's type: a package gives
        /// ShowAllPackageChildren, an activity gives ShowAllActivityChildren and an artifact gives
        /// ShowAllArtifactChildren. IPackage is tested first, and any other type throws.
        /// </summary>
        private static ExecutionKind GetContextRestrictions(HierarchicalQuery query, IElement dynamicQueryContextElement)
        {
            if (dynamicQueryContextElement == null)
                return query.ExecutionKind;

            if (query.ExecutionKind == ExecutionKind.ShowPackageChildren ||
                query.ExecutionKind == ExecutionKind.ShowAllPackageChildren ||
                query.ExecutionKind == ExecutionKind.ShowActivityChildren ||
                query.ExecutionKind == ExecutionKind.ShowAllActivityChildren ||
                query.ExecutionKind == ExecutionKind.ShowArtifactChildren ||
                query.ExecutionKind == ExecutionKind.ShowAllArtifactChildren)
                return query.ExecutionKind;

            if (dynamicQueryContextElement is IPackage)
                return ExecutionKind.ShowAllPackageChildren;
            if (dynamicQueryContextElement is Activity)
                return ExecutionKind.ShowAllActivityChildren;
            if (dynamicQueryContextElement is Artifact)
                return ExecutionKind.ShowAllArtifactChildren;

            throw new Exception("Dynamic query context element is not valid");
        }

        /// <summary>
        /// Looks up the stereotype by name in each project or organization and adds it with its
        /// sub-stereotypes, expanded within that element. Contexts lacking the name contribute
        /// nothing, and Distinct drops stereotypes reached from several contexts.
        /// </summary>
        List<IStereoType> GetAllContextStereoTypes(IStereoType queryContextStereoType, List<IElement> queriedContextProjectsOrOrganizations)
        {
            var allContextStereoTypes = new List<IStereoType>();
            foreach (var objectElement in queriedContextProjectsOrOrganizations)
            {
                var project = objectElement as Project;
                var organization = objectElement as Organization;
                IStereoType foundContextStereoType = null;

                // && binds tighter than ||, so each branch pairs its type test with its own
                // lookup, and foundContextStereoType comes from whichever lookup succeeded.
                if (project != null && project.TryGetStereoTypeByName(Session, queryContextStereoType.Name, out foundContextStereoType)
                    || organization != null && organization.TryGetStereoTypeByName(Session, queryContextStereoType.Name, out foundContextStereoType))
                    allContextStereoTypes.AddRange(foundContextStereoType.GetStereoTypeWithAllSubStereoTypes(Session, objectElement));
            }

            return allContextStereoTypes.Distinct().ToList();
        }

        /// <summary>
        /// A visible organization adds one conjunction: its prefix, minus the prefix of each child
        /// organization, minus each child project that is hidden or outside a top-level-only scope.
        /// Example: with visible project P, hidden project Q and ShowAll, rows must match the
        /// organization's prefix and not Q's; P is then recorded for stereotype scoping. A hidden
        /// organization adds only its visible child projects, and adds nothing when only the top
        /// level is wanted.
        /// </summary>
        void AddOrganizationContextRestrictions(Organization organization, List<ICriterion> contextOrRestrictions, bool onlyForTopLevelOrganization, List<IElement> queriedContextProjectsOrOrganizations)
        {
            if (CurrentDatabaseUserCanViewContext(organization))
            {
                var ownerRestriction = Restrictions.Conjunction();

                ownerRestriction.Add(Restrictions.Like("HierarchicalOwnerId", organization.HierarchicalOwnerId + "%"));

                queriedContextProjectsOrOrganizations.Add(organization);

                foreach (var childProject in organization.Projects)
                {
                    if (onlyForTopLevelOrganization || !CurrentDatabaseUserCanViewContext(childProject))
                        ownerRestriction.Add(Restrictions.Not(Restrictions.Like("HierarchicalOwnerId", childProject.HierarchicalOwnerId + "%")));
                    else
                        queriedContextProjectsOrOrganizations.Add(childProject);
                }

                foreach (var childOrganization in organization.ChildOrganizations)
                {
                    // Child organizations are always cut out here; when recursion runs below, each
                    // one is added back with its own visibility check.
                    ownerRestriction.Add(Restrictions.Not(Restrictions.Like("HierarchicalOwnerId", childOrganization.HierarchicalOwnerId + "%")));
                }

                contextOrRestrictions.Add(ownerRestriction);
            }
            else
            {
                if (!onlyForTopLevelOrganization)
                {
                    foreach (var childProject in organization.Projects)
                    {
                        if (CurrentDatabaseUserCanViewContext(childProject))
                        {
                            contextOrRestrictions.Add(Restrictions.Like("HierarchicalOwnerId", childProject.HierarchicalOwnerId + "%"));
                            queriedContextProjectsOrOrganizations.Add(childProject);
                        }
                    }
                }
            }

            // Recursion follows the organization tree, so its depth equals that tree's depth.
            if (!onlyForTopLevelOrganization)
                foreach (var childOrganization in organization.ChildOrganizations)
                    AddOrganizationContextRestrictions(childOrganization, contextOrRestrictions, false, queriedContextProjectsOrOrganizations);
        }

        /// <summary>
        /// Adds a prefix restriction for the portfolio and for each project from
        /// GetRecursiveValueStreamProjects that the user can view. The portfolio is recorded for
        /// stereotype scoping even when it is hidden.
        /// </summary>
        void AddPortfolioContextRestrictions(Project portfolio, List<ICriterion> contextOrRestrictions, List<IElement> queriedContextProjectsOrOrganizations)
        {
            var contextProjects = portfolio.GetRecursiveValueStreamProjects();
            contextProjects.Add(portfolio);

            queriedContextProjectsOrOrganizations.Add(portfolio);

            foreach (var project in contextProjects)
            {
                if (CurrentDatabaseUserCanViewContext(project))
                {
                    contextOrRestrictions.Add(Restrictions.Like("HierarchicalOwnerId", project.HierarchicalOwnerId + "%"));
                    queriedContextProjectsOrOrganizations.Add(project);
                }
            }
        }

        /// <summary>
        /// A project is hidden when it is a plain project or archived and is not the query's
        /// context, or when the user cannot open it. Because &amp;&amp; binds before ||, the
        /// context project itself still needs CanOpenProject. Organizations follow the same rule
        /// for the environment kind. Other element types, and null, count as visible.
        /// </summary>
        bool CurrentDatabaseUserCanViewContext(IElement projectOrOrganization)
        {
            var project = projectOrOrganization as Project;
            if (project != null)
            {
                if ((project.ProjectKind == ProjectKind.Project || project.ProjectStatus == ProjectStatusKind.Archived) && project.Id != this.HierarchicalQueryElementContext.Id
                    || !Session.GetDatabaseUser().CanOpenProject(project))
                {
                    return false;
                }
            }
            else
            {
                var organization = projectOrOrganization as Organization;
                if (organization != null)
                {
                    //if query is started on the environment level, still filter for organization view rights of child organizations and projects. 
                    //however, if this element is the query's context element, include it
                    if ((
                            organization.OrganizationKind == OrganizationKind.Environment && this.HierarchicalQueryElementContext.Id != organization.Id) || !Session.GetDatabaseUser().CanOpenOrganization(organization))
                        return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Builds one OR-joined LIKE clause per id with a numbered parameter. For two ids the text
        /// reads " HierarchicalOwnerId like :hid0 OR  HierarchicalOwnerId like :hid1". Each
        /// parameter gets the id plus "_%", so only strictly longer owner ids of Pattern rows
        /// match.
        /// </summary>
        List<string> GetPatternHierarchicalIds(List<string> rootElementContextHierarchicalOwnerIdList)
        {
            var hierarchicalOwnerIdFilterString = string.Join(" OR ", rootElementContextHierarchicalOwnerIdList.Select
                (
                    (hid, index) => string.Format(" HierarchicalOwnerId like :hid{0}", index)
                ));
            var patternQuery = string.Format("Select HierarchicalOwnerId from IElement where EntityTypeName = 'Pattern' and ({0})", hierarchicalOwnerIdFilterString);
            var sqlQuery = Session.GetNHibernateSession().CreateSQLQuery(patternQuery);
            // Values are bound as parameters rather than spliced into the SQL, and each index
            // matches its placeholder.
            for (var index = 0; index < rootElementContextHierarchicalOwnerIdList.Count; index++)
                sqlQuery.SetString("hid" + index, rootElementContextHierarchicalOwnerIdList[index] + "_%");
            // AliasToEntityMapResultTransformer returns each row as a Hashtable keyed by column
            // alias, and the id is read from that table.
            return sqlQuery.SetResultTransformer(new AliasToEntityMapResultTransformer()).List()
                       .Cast<Hashtable>().Select(result => (string)result["HierarchicalOwnerId"]).ToList();
        }

        /// <summary>
        /// Adds each result's owner id to the caller's observedContextEntityIds set. Rows are
        /// filled eagerly or lazily as the condition below decides. Calculated columns are set in
        /// one pass after all rows exist, using the row-to-object map.
        /// </summary>
        List<HierarchicalQueryRowViewData> QueryRowViewDatas(List<object> resultObjects, HierarchicalQueryNavigationInfo parentNavigationInfo,
            HashSet<EntityId> observedContextEntityIds, bool isMultiProjectQuery, bool loadChildrenForSingleRootObject, SubTreeRequest parentSubTreeRequest = null, int depth = 0)
        {
            var queryRowViewDataToResultObject = new Dictionary<HierarchicalQueryRowViewData, object>();
            var resultQueryRowViewDataList = new List<HierarchicalQueryRowViewData>();
            foreach (var resultObject in resultObjects)
            {
                var entityId = Session.GetEntityId(resultObject);

                // Objects without list access produce no row, but resultObjects.Count in the
                // single-root test below still counts them.
                if (!entityId.HasListAccessKind())
                    continue;

                IElement resultElement;
                if (resultObject.TryCastToIElement(out resultElement) && resultElement.Owner != null)
                    observedContextEntityIds.Add(resultElement.Owner.GetEntityId(Session));

                var childQueryRowViewData = CreateResultRow(HierarchicalQuery, resultObject, entityId, parentNavigationInfo, isMultiProjectQuery);

                var childSubTreeRequest = GetChildSubTreeRequest(parentSubTreeRequest, entityId);
                //load children eagerly while
                //(1) there is a subtree request for the current element that asks for its children
                //(2) there is only one root element and children of a single root element should be loaded (param)
                //(3) the current element is below the requested depth (depth > 0)
                if (childSubTreeRequest != null && childSubTreeRequest.AreLazyChildrenLoaded ||
                    (resultObjects.Count == 1 && loadChildrenForSingleRootObject || depth > 0))
                {
                    childQueryRowViewData.AreLazyChildrenLoaded = true;
                    // Starts as an empty collection, and LoadSubQueryData fills it.
                    childQueryRowViewData.Rows = new LazyViewDataCollection<HierarchicalQueryRowViewData>(new List<HierarchicalQueryRowViewData>());
                    //without a subtree request, the row is shown expanded
                    if (childSubTreeRequest == null)
                        childQueryRowViewData.SetIsExpanded = true;

                    // Depth is reduced by one at each eager level, so the depth > 0 condition
                    // eventually stops the eager loading.
                    LoadSubQueryData(HierarchicalQuery, resultObject, childQueryRowViewData, isMultiProjectQuery,
                        new Stack<Tuple<EntityId, EntityId>>(), 
                        parentSubTreeRequest: childSubTreeRequest,
                        depth: depth - 1);
                }
                else
                {
                    childQueryRowViewData.AreLazyChildrenLoaded = false;
                    // A count of 1 or 0 only tells the client whether the row can be expanded; the
                    // real children load later.
                    childQueryRowViewData.Rows = new LazyViewDataCollection<HierarchicalQueryRowViewData>(HasChildRows(HierarchicalQuery, resultObject, new HashSet<string>()) ? 1 : 0);
                }

                queryRowViewDataToResultObject.Add(childQueryRowViewData, resultObject);

                resultQueryRowViewDataList.Add(childQueryRowViewData);
            }

            // Runs after every row exists, so calculated values are set over the whole result set
            // at once.
            SetCalculatedColumnPropertyValues(HierarchicalQuery, queryRowViewDataToResultObject);

            return resultQueryRowViewDataList;
        }

        /// <summary>
        /// Returns the first sub-request whose entity id matches the child's while ignoring
        /// version, or null when there is no parent request or no match.
        /// </summary>
        SubTreeRequest GetChildSubTreeRequest(SubTreeRequest parentSubTreeRequest, EntityId childEntityid)
        {
            if (parentSubTreeRequest == null)
                return null;

            return parentSubTreeRequest.SubTreeSubRequests.FirstOrDefault(r => r.ViewDataId.EntityId != null && r.ViewDataId.EntityId.EqualsIgnoreVersion(childEntityid));
        }
    }
}
