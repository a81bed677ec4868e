/*
 * Serves the dialog for creating and editing QueryType entities: ExecuteCommand maps an operation
 * id to one of six handlers, which either build dialog data for the client or write edited dialog
 * data back. Loading builds a tree of RelationViewData by reflecting over the single-valued
 * navigable properties of the context type. Nodes that match existing QueryJoins are checked and
 * expanded; every other node carries only a child count, and the client asks for its children
 * later through LoadAvailableRelations. Saving walks the checked nodes of that tree, reuses or
 * creates QueryJoins level by level, removes persisted joins that were unchecked, and checks the
 * chosen detail query against the collection properties and extension methods reachable from the
 * context type. GetAvailableDetailQueryTypes uses the same reachability map, plus an HQL lookup of
 * query types under the current Project or Organization, to list candidate detail queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
    /// <summary>
    /// Holds no instance state; each call works only on the session, the context entity and the
    /// view data passed in, so calls are independent apart from what they persist through the
    /// session.
    /// </summary>
    public class QueryTypeService : IModelService
    {

        /// <summary>
        /// Prepares the empty dialog for a new query type, which is owned by the package the user
        /// started from.
        /// </summary>
        public ViewData QueryNew(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context entity must be a package. Anything else, including null, is reported as
            // a deleted entity so that the client treats it as a multi-user conflict.
            var owningPackage = contextEntity as IPackage;
            if (owningPackage == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // No context type is chosen yet, so the full list of available entity types is
            // offered, without the name filter that QueryExisting passes.
            var entityTypeInfos = EntityTypeService.GetAvailableEntityTypes(session);
            // OwnerEntityId is carried through the client and comes back in SaveNew, which uses it
            // to reload the owning package. The service id is fixed for every new query type.
            var queryTypeDialogData = new QueryTypeDialogData
            {
                OwnerEntityId = EntityService.GetEntityId(session, owningPackage),
                QueryServiceId = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService",
                AvailableEntityTypes = entityTypeInfos
            };
            return queryTypeDialogData;
        }

        /// <summary>
        /// Builds the dialog data for an existing query type. It is reached from the type itself,
        /// from one of its instances, or from a reference to an instance.
        /// </summary>
        public ViewData QueryExisting(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The three type tests each resolve to the underlying QueryType; any other context
            // entity leaves it null and ends in the exception below.
            QueryType queryType = null;
            if (contextEntity is QueryType) queryType = (QueryType)contextEntity;
            else if (contextEntity is QueryInstance) queryType = ((QueryInstance)contextEntity).QueryType;
            else if (contextEntity is QueryInstanceReference) queryType = ((QueryInstanceReference)contextEntity).QueryInstance.QueryType;

            if (queryType == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }
            
            // The element context (project or organization) is needed later to resolve stereotypes
            // and parent-artifact candidates while the relation tree is built.
            var context = queryType.GetElementContext(session);
            string contextElementFullName = queryType.ContextElementFullName;
            
            // A context stereotype is encoded into the same string as "FullName|StereoTypeName".
            // UpdateQueryType, LoadAvailableRelations and GetAvailableDetailQueryTypes split it
            // again at the '|'. For example "X.Y.Artifact" with stereotype "Req" becomes
            // "X.Y.Artifact|Req".
            if (queryType.ContextStereoType != null)
            {
                contextElementFullName = string.Format("{0}|{1}", contextElementFullName, queryType.ContextStereoType.Name);
            }
            // EntityId lets later LoadAvailableRelations calls find this query type again and
            // reuse its joins.
            var queryTypeDialogData = new QueryTypeDialogData
            {
                EntityId = EntityService.GetEntityId(session, queryType),
                Name = queryType.Name,
                ContextElementFullName = contextElementFullName,
                QueryServiceId = queryType.QueryServiceId
            };
            // The detail fields are filled only when a detail query type exists, so the client
            // sees null detail values otherwise.
            if (queryType.DetailQueryType != null)
            {
                queryTypeDialogData.DetailQueryTypeId = EntityService.GetEntityId(session, queryType.DetailQueryType);
                queryTypeDialogData.DetailQueryTypeName = queryType.DetailQueryType.Name;
                queryTypeDialogData.ToDetailNavigationProperty = queryType.ToDetailNavigationProperty;
            }
            
            
            // The plain full name is passed here and below, not the '|'-encoded one built above.
            var availableEntityTypes = EntityTypeService.GetAvailableEntityTypes(session, queryType.ContextElementFullName);
            queryTypeDialogData.AvailableEntityTypes = availableEntityTypes;
            Type queryContextType;
            // The lookup result is not checked. If it leaves queryContextType null,
            // GetRelationViewDatas throws ArgumentNullException.
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryType.ContextElementFullName, out queryContextType);
            
            // Depth 1 with the type's existing joins: the first level is listed in full, and each
            // joined node is expanded recursively along its own sub-joins, so the saved join tree
            // comes back already checked.
            var relationViewDatas = GetRelationViewDatas(session, context, queryContextType,
                    queryType.ContextStereoType, queryType.QueryJoins.AsEnumerable(), queryType.ContextElementFullName, 1);
            queryTypeDialogData.AvailableRelations = new ViewDataCollection<RelationViewData>(relationViewDatas.Items);
            // Marks the first level as loaded so that the client does not ask for it again through
            // LoadAvailableRelations.
            queryTypeDialogData.AreLazyChildrenLoaded = true;

            return queryTypeDialogData;
        }

        /// <summary>
        /// Writes the dialog data back onto an existing query type. It returns null, so the client
        /// gets no refreshed data from this call.
        /// </summary>
        public ViewData SaveExisting(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is used, and it must be a QueryTypeDialogData.
            var queryTypeDialogData = inputViewDatas.FirstOrDefault() as QueryTypeDialogData;
            if (queryTypeDialogData == null)
            {
                throw new ArgumentException("No queryTypeDialogData found.");
            }

            // Only a QueryType or a QueryInstance is accepted here; a QueryInstanceReference
            // context, which QueryExisting does accept, ends in the EntityDeleted exception.
            QueryType queryType = null;
            var existingType = contextEntity as QueryType;
            if (existingType != null)
            {
                queryType = existingType;
            }
            else
            {
                var instance = contextEntity as QueryInstance;
                if (instance != null)
                {
                    queryType = instance.QueryType;
                }
            }

            if (queryType == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }
            // All field and join changes, and the final SaveOrUpdate, happen inside
            // UpdateQueryType.
            UpdateQueryType(session, queryType, queryTypeDialogData);

            return null;
        }

        /// <summary>
        /// Creates a query type in the package whose id QueryNew placed in OwnerEntityId, and then
        /// applies the dialog data the same way as SaveExisting.
        /// </summary>
        public ViewData SaveNew(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var queryTypeDialogData = inputViewDatas.FirstOrDefault() as QueryTypeDialogData;
            if (queryTypeDialogData == null) throw new ArgumentException("No queryTypeDialogData found.");
            
            // The package is reloaded from the id sent back by the client, because this call
            // receives no context entity of its own for it.
            var owningPackage = EntityService.QueryEntity<IPackage>(session, queryTypeDialogData.OwnerEntityId);
            var queryType = new QueryType();
            queryType.Package = owningPackage;
            // Package and stereotype are set before UpdateQueryType runs, so the new entity is
            // complete when SaveOrUpdate is called at the end of that method.
            queryType.StereoType = session.GetGlobalStereoTypeByType(typeof(QueryType));
            UpdateQueryType(session, queryType, queryTypeDialogData);
            return null;
        }

        /// <summary>
        /// Copies the dialog fields onto the query type, syncs its join tree with the checked
        /// relations, validates the detail link and then saves. Nothing is persisted until the
        /// final SaveOrUpdate, so a validation exception thrown before that point leaves the save
        /// call unmade.
        /// </summary>
        private static void UpdateQueryType(RiaSession session, QueryType queryType, QueryTypeDialogData queryTypeDialogData)
        {
            // Starts empty. GetReachableDetailTypes fills it with the extension methods it finds,
            // and that method also reads it back.
            var foundRelationInfosFullNames = new Dictionary<string, EntityPropertyInfo>();
            IStereoType contextStereoType = null;
            string ctxElemFullName = queryTypeDialogData.ContextElementFullName;

            // A '|' means the client chose a stereotyped context. Exactly one separator is
            // allowed: "A.B|S" yields type "A.B" and stereotype "S", while "A|B|C" throws.
            if (ctxElemFullName.Contains('|'))
            {
                var parts = ctxElemFullName.Split(new[] { '|' });
                if (parts.Length != 2) throw new Exception("Dialog data is not valid.");
                ctxElemFullName = parts[0];
                string ctxStereoTypeFullName = parts[1];
                // The stereotype is looked up by name in the query type's element context, and
                // GetContextStereoType throws if no stereotype has that name.
                contextStereoType = GetContextStereoType(session, queryType.GetElementContext(session), ctxStereoTypeFullName);
            }

            // The plain type name, without the stereotype suffix, is stored in
            // ContextElementFullName, and the stereotype goes to its own property.
            queryType.Name = queryTypeDialogData.Name;
            queryType.ContextElementFullName = ctxElemFullName;
            queryType.ContextStereoType = contextStereoType;
            queryType.QueryServiceId = queryTypeDialogData.QueryServiceId;

            // Every newly created join, at any depth, gets this global QueryJoin stereotype.
            var queryJoinStereo = session.GetGlobalStereoTypeByType(typeof(QueryJoin));
            var foundQueryJoinIds = new List<long>();
            // Only checked nodes create or keep joins. An unchecked node is handled by the removal
            // pass that follows this loop.
            foreach (var relation in queryTypeDialogData.AvailableRelations.Items.Where(rvw => rvw.IsChecked))
            {
                var relationStereoType = relation.ContextStereoTypeId != null
                    ? EntityService.QueryEntity<IStereoType>(session, relation.ContextStereoTypeId)
                    : null;
                // A join is matched to a node by navigation property, target type name and
                // stereotype together, so the same property reached under two different
                // stereotypes gives two separate joins.
                var queryJoin = queryType.QueryJoins.FirstOrDefault(qj =>
                    qj.NavigationProperty == relation.NavigationProperty
                    && qj.TargetElementFullName == relation.TargetElementFullName
                    && qj.ContextStereoType == relationStereoType);
                // The new join is linked to its query type through its QueryType property; nothing
                // else adds it to the query type here.
                if (queryJoin == null)
                {
                    queryJoin = new QueryJoin();
                    queryJoin.QueryType = queryType;
                    queryJoin.StereoType = queryJoinStereo;
                    queryJoin.Name = relation.NavigationProperty;
                    queryJoin.NavigationProperty = relation.NavigationProperty;
                    queryJoin.TargetElementFullName = relation.TargetElementFullName;
                    queryJoin.ContextStereoType = relationStereoType;
                }
                else
                {
                    // Only matched, already existing joins are recorded. The removal pass that
                    // follows removes every join with a positive Id that is not in this list, so a
                    // join is removed only when its node was unchecked or missing. Removing a join
                    // also removes its children.
                    foundQueryJoinIds.Add(queryJoin.Id);
                }
                // Recursion into the node's children happens for new and for matched joins alike,
                // so a newly checked node can bring checked children of its own.
                UpdateQueryJoins(session, queryJoinStereo, queryJoin, relation);
            }

            // remove all remaining queryJoins (which are existing but unchecked)
            foreach (var remainingQueryJoin in queryType.QueryJoins.Where(qj => qj.Id > 0 && !foundQueryJoinIds.Contains(qj.Id)))
            {
                // remove the current queryJoin, all children will be deleted automatically
                remainingQueryJoin.Remove();
            }

            // check if detailQueryType is reachable (within this service)
            if (queryTypeDialogData.DetailQueryTypeId != null)
            {
                // The detail link is checked only when a detail query type was chosen; it must be
                // reachable from the plain context type through ToDetailNavigationProperty.
                Type queryContextType;
                EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(ctxElemFullName, out queryContextType);
                // Passing the local dictionary lets GetReachableDetailTypes add extension methods
                // to it as well as to its result, so a navigation property can also be an
                // extension method name.
                var reachableDetailTypes = GetReachableDetailTypes(session, queryContextType, foundRelationInfosFullNames);
                // Dictionary.ContainsKey throws ArgumentNullException if
                // ToDetailNavigationProperty is null while a detail id is set.
                if (!(reachableDetailTypes.ContainsKey(queryTypeDialogData.ToDetailNavigationProperty)))
                {
                    // The message uses the "_MESSAGE_|key|arg|arg" form, carrying a localization
                    // key and two arguments instead of plain text.
                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_ToDetailNavigationPropertyNotFound|{0}|{1}",
                        queryTypeDialogData.ToDetailNavigationProperty, ctxElemFullName));
                }
            }

            // This line runs even when DetailQueryTypeId is null, so DetailQueryType always
            // follows the dialog value.
            queryType.DetailQueryType = EntityService.QueryEntity<QueryType>(session,
                queryTypeDialogData.DetailQueryTypeId);
            queryType.ToDetailNavigationProperty = queryTypeDialogData.ToDetailNavigationProperty;

            // The single save point for the query type and the changes made to its joins above.
            session.SaveOrUpdate(queryType);
        }

        /// <summary>
        /// Repeats the create, reuse and remove logic of UpdateQueryType for the children of one
        /// join, recursing once per level of checked nodes.
        /// </summary>
        private static void UpdateQueryJoins(RiaSession session, IStereoType queryJoinStereo, QueryJoin queryJoin, RelationViewData relationViewData)
        {
            // Null Items means the client never loaded this node's children, so the existing
            // sub-joins under it are left as they are instead of being removed.
            if (relationViewData.AvailableRelations.Items == null)
            {
                return;
            }

            // The list is scoped to this one parent join, so the removal pass below touches only
            // this join's direct children.
            var foundQueryJoinIds = new List<long>();
            foreach (var relation in relationViewData.AvailableRelations.Items.Where(rvw => rvw.IsChecked))
            {
                var relationStereoType = relation.ContextStereoTypeId != null
                    ? EntityService.QueryEntity<IStereoType>(session, relation.ContextStereoTypeId)
                    : null;
                // A sub-join is matched by the same three keys used at the top level.
                var subQueryJoin = queryJoin.QueryJoins.FirstOrDefault(qj =>
                    qj.NavigationProperty == relation.NavigationProperty
                    && qj.TargetElementFullName == relation.TargetElementFullName
                    && qj.ContextStereoType == relationStereoType);
                if (subQueryJoin == null)
                {
                    subQueryJoin = new QueryJoin();
                    // Sub-joins are attached through Parent instead of QueryType, which is how
                    // they differ from the top-level joins.
                    subQueryJoin.Parent = queryJoin;
                    subQueryJoin.StereoType = queryJoinStereo;
                    subQueryJoin.Name = relation.NavigationProperty;
                    subQueryJoin.NavigationProperty = relation.NavigationProperty;
                    subQueryJoin.TargetElementFullName = relation.TargetElementFullName;
                    subQueryJoin.ContextStereoType = relationStereoType;
                }
                else
                {
                    foundQueryJoinIds.Add(subQueryJoin.Id);
                }
                // Recursion ends at nodes whose AvailableRelations.Items is null, or at nodes that
                // have no checked children.
                UpdateQueryJoins(session, queryJoinStereo, subQueryJoin, relation);
            }

            // remove all remaining queryJoins (which are existing but unchecked)
            foreach (var remainingQueryJoin in queryJoin.QueryJoins.Where(qj => qj.Id > 0 && !foundQueryJoinIds.Contains(qj.Id)))
            {
                // remove the current queryJoin, all children will be deleted automatically
                remainingQueryJoin.Remove();
            }
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive operation id. Every branch passes the same four
        /// arguments, and the result is null for both save operations.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "QueryNew")
            {
                result = QueryNew(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryExisting")
            {
                result = QueryExisting(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveExisting")
            {
                result = SaveExisting(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveNew")
            {
                result = SaveNew(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LoadAvailableRelations")
            {
                result = LoadAvailableRelations(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetAvailableDetailQueryTypes")
            {
                result = GetAvailableDetailQueryTypes(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any other id, including null, throws.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Convenience overload for a node that has no existing joins, so no node beneath it is
        /// checked.
        /// </summary>
        private static LazyViewDataCollection<RelationViewData> GetRelationViewDatas(RiaSession session, IElement elementContext, Type contextType,
            IStereoType contextStereoType, string parentNavigationPath, int depth)
        {
            return GetRelationViewDatas(session, elementContext, contextType, contextStereoType, new QueryJoin[0], parentNavigationPath, depth);
        }

        /// <summary>
        /// Fetches the forbidden entity type names once, and the result is then passed down the
        /// whole recursion.
        /// </summary>
        private static LazyViewDataCollection<RelationViewData> GetRelationViewDatas(RiaSession session, IElement elementContext, Type contextType,
            IStereoType contextStereoType, IEnumerable<QueryJoin> queryJoins, string parentNavigationPath, int depth)
        {
            var entityTypeInfos = EntityTypeService.GetForbiddenEntityTypes(session);
            return GetRelationViewDatas(session, elementContext, contextType, contextStereoType, queryJoins, parentNavigationPath, depth, entityTypeInfos);
        }

        /// <summary>
        /// Builds one level of the relation tree for contextType. When depth is non-zero it returns
        /// the eligible nodes sorted by navigation property. When depth is 0 it returns only their
        /// count, which the client uses to show an expandable node. Example: three eligible
        /// properties with one joined, at depth 1, give three nodes; the joined node holds its own
        /// children, and the other two hold only counts.
        /// </summary>
        private static LazyViewDataCollection<RelationViewData> GetRelationViewDatas(RiaSession session, IElement elementContext, Type contextType,
            IStereoType contextStereoType, IEnumerable<QueryJoin> queryJoins, string parentNavigationPath, int depth, IEnumerable<string> forbiddenEntityTypes)
        {
            if (contextType == null)
            {
                throw new ArgumentNullException("contextType");
            }
            // The trailing '|' is added so that child paths are built as this path, a '|' and then
            // the child's type name.
            if (!parentNavigationPath.EndsWith("|"))
            {
                parentNavigationPath += "|";
            }

            // The two outputs kept side by side: the node list is filled only when depth > 0,
            // while the counter is always maintained.
            var relationInfos = new List<RelationViewData>();
            long totalChildrenCount = 0;
            foreach (var wrapper in GetOneCardinalityNavigableProperties(session, elementContext, contextType, contextStereoType))
            {
                // Forbidden target types are hidden unless an existing join already uses them, so
                // a saved join stays visible and can still be unchecked.
                if ((queryJoins.FirstOrDefault(qj =>
                    qj.NavigationProperty == wrapper.PropertyInfo.Name
                    && qj.TargetElementFullName == wrapper.PropertyType.FullName
                    && qj.ContextStereoType == wrapper.ContextStereoType) == null)
                    && forbiddenEntityTypes.Contains(wrapper.PropertyType.FullName))
                {
                    continue;
                }

                // Branch for NHibernate entity types. The test uses the declared property type,
                // not the stereotype-resolved PropertyType.
                if (typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(wrapper.PropertyInfo.PropertyType))
                {
                    // On a wrapper context, an entity-typed property is kept only if its Subsets
                    // attribute names some other property, or, when it has no Subsets attribute,
                    // if it is a domain element reference property.
                    if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(contextType))
                    {
                        var subsetsAttribute = SubsetsAttribute.GetFromType(wrapper.PropertyInfo);
                        if (subsetsAttribute != null)
                        {
                            if (subsetsAttribute.PropertyName == wrapper.PropertyInfo.Name)
                                continue;
                        }
                        else if (!wrapper.PropertyInfo.IsDomainElementReferenceProperty())
                        {
                            continue;
                        }
                    }
                        
                    // Counted whether or not the node is built, so depth 0 still reports how many
                    // children exist.
                    totalChildrenCount++;
                    // The node itself is built by GetRelationViewData, which decides from
                    // queryJoins whether the node is checked and how far to expand it.
                    if (depth > 0)
                    {
                        var relationInfo = GetRelationViewData(session, elementContext, wrapper, queryJoins,
                            parentNavigationPath, forbiddenEntityTypes);
                        relationInfos.Add(relationInfo);
                    }
                }
                else if (typeof(IDomainEntityWrapper).IsAssignableFrom(wrapper.PropertyInfo.PropertyType))
                {
                    // Wrapper-typed properties qualify only with a Subsets attribute or as domain
                    // element reference properties.
                    if (!wrapper.PropertyInfo.GetCustomAttributes(typeof(SubsetsAttribute), false).Any() &&
                        !wrapper.PropertyInfo.IsDomainElementReferenceProperty()) 
                        continue;
                    
                    // The bare IDomainEntityWrapper interface carries no wrapper attribute, so it
                    // goes straight to the subtype lookup below.
                    var queryPropertyWrapperAttribute = typeof(IDomainEntityWrapper) == wrapper.PropertyInfo.PropertyType ? null : RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute.GetFromType(wrapper.PropertyInfo.PropertyType);
                    if (queryPropertyWrapperAttribute == null)
                    {
                        // The concrete wrapper subtype comes first from the Subsets attribute and
                        // otherwise from the DomainElementProperty attribute; the latter needs
                        // both a ReferenceType and a non-empty SubTypeName.
                        string subTypeName = null;
                        var propertyAttribute = SubsetsAttribute.GetFromType(wrapper.PropertyInfo);
                        if (propertyAttribute != null)
                        {
                            subTypeName = propertyAttribute.SubTypeName;
                        }
                        else
                        {
                            var depAttribute = DomainElementPropertyAttribute.GetFromType(wrapper.PropertyInfo);
                            if (depAttribute != null && depAttribute.ReferenceType != null && !String.IsNullOrEmpty(depAttribute.SubTypeName))
                            {
                                subTypeName = depAttribute.SubTypeName;
                            }
                        }

                        if (string.IsNullOrEmpty(subTypeName))
                        {
                            continue;
                        }

                        // The subtype name must match the full name of a known wrapper type, and
                        // that type must carry its own wrapper attribute; otherwise the property
                        // is skipped.
                        var subType = EntityService.GetKnownEntityWrapperTypes().FirstOrDefault(t => t.FullName == subTypeName);
                        if (subType == null)
                        {
                            continue;
                        }

                        queryPropertyWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(subType);
                        if (queryPropertyWrapperAttribute == null)
                        {
                            continue;
                        }
                    }

                    // The wrapped entity type must be a domain element or a domain dependency for
                    // the property to count as a relation.
                    if (!typeof(IDomainElement).IsAssignableFrom(queryPropertyWrapperAttribute.EntityType)
                        && !typeof(IDomainDependency).IsAssignableFrom(queryPropertyWrapperAttribute.EntityType))
                    {
                        continue;
                    }

                    // Counting and building here mirror the entity branch above.
                    totalChildrenCount++;
                    if (depth > 0)
                    {
                        var relationInfo = GetRelationViewData(session, elementContext, wrapper, queryJoins,
                            parentNavigationPath, forbiddenEntityTypes);
                        relationInfos.Add(relationInfo);
                    }
                }
            }

            // Wrapper types also expose the relations of the entity they wrap. These are fetched
            // with no stereotype, and the overload used reloads the forbidden types instead of
            // reusing forbiddenEntityTypes.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {   
                DomainEntityWrapperAttribute attribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (attribute != null)
                {
                    // The same depth is passed, so the wrapped entity's relations are merged as
                    // full nodes or as a bare count, matching this call.
                    var wrapperBaseCollection = GetRelationViewDatas(session, elementContext, attribute.EntityType, null, queryJoins, parentNavigationPath, depth);
                    totalChildrenCount += wrapperBaseCollection.Count;
                    if(wrapperBaseCollection.Items != null)
                        relationInfos.AddRange(wrapperBaseCollection.Items);
                }
            }
            
            // Any non-zero depth lists the nodes; the sort makes the order independent of the
            // order reflection returns the properties in.
            if (depth != 0)
            {
                return new LazyViewDataCollection<RelationViewData>(relationInfos.OrderBy(r => r.NavigationProperty).ToList());
            }
            else
            {
                // Only a count is returned, so the client shows the node as expandable without
                // loading its children.
                return new LazyViewDataCollection<RelationViewData>(totalChildrenCount);
            }
        }

        /// <summary>
        /// One candidate relation: the reflected property, its effective target type and the
        /// stereotype that chose that type. The same PropertyInfo can appear several times with
        /// different stereotypes.
        /// </summary>
        private class PropertyInfoWrapper
        {
            public PropertyInfo PropertyInfo { get; set; }

            /// <summary>
            /// May differ from PropertyInfo.PropertyType when a stereotype redirects the property
            /// to a more specific type.
            /// </summary>
            public Type PropertyType { get; set; }

            public IStereoType ContextStereoType { get; set; }
        }

        /// <summary>
        /// returns a list of properties of the given type with their assigned contexts
        /// </summary>
        private static IList<PropertyInfoWrapper> GetOneCardinalityNavigableProperties(RiaSession session, IElement elementContext,
            Type contextType, IStereoType contextStereoType)
        {
            // Collects the candidate relations of contextType: public instance properties whose
            // type is not generic, so generic collections are left out. Each one is resolved to a
            // stereotype-specific target type where that applies.
            IList<PropertyInfoWrapper> wrappers = new List<PropertyInfoWrapper>();

            // Only artifact types get their ArtifactParent property back, once per possible parent
            // stereotype, further down.
            var IsArtifact = typeof(Artifact).IsAssignableFrom(contextType);

            //only public properties
            var properties = contextType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Where(pi => !pi.PropertyType.IsGenericType).ToList();

            // ArtifactParent is taken out of the general loop. On a type that is not an Artifact
            // it is dropped for good.
            var parentProperty = properties.FirstOrDefault(pi => pi.Name == "ArtifactParent");
            if (parentProperty != null)
            {
                //parent is not supported officially as a join
                properties.Remove(parentProperty);
            }
            
             // True only for a known type info whose restriction kind is ReadWrite. A type missing
             // from the cache yields false.
             bool HasNoAccessRestriction(EntityTypeInfo entityTypeInfoToCheck)
             {
                 if (entityTypeInfoToCheck == null) return false;
                 return entityTypeInfoToCheck.QueryAccessRestrictionKind == QueryAccessRestrictionKind.ReadWrite;
             }
            
            // Because the test below is negated, target types whose restriction kind is ReadWrite
            // are left out, and types with no cache entry are kept.
            foreach (var prop in properties)
            {
                //is the property artifact like (dependent on a catridge)
                IStereoType contextualStereoType = null;
                // The relationship ends get their stereotype from the context stereotype: parent
                // and client use its source side, server uses its target side. Every other
                // property has none.
                switch (prop.Name)
                {
                    case "ArtifactRshipParent":
                    case "ArtifactRshipClient":
                        contextualStereoType = contextStereoType == null ? null : contextStereoType.RshipSourceStereoType;
                        break;
                    case "ArtifactRshipServer":
                        contextualStereoType = contextStereoType == null ? null : contextStereoType.RshipTargetStereotype;
                        break;
                    default:
                        contextualStereoType = null;
                        break;
                }

                var returnType = prop.PropertyType;
                // With a stereotype, the target type is replaced by the type that the stereotype
                // maps to, so the relation points at the concrete artifact type.
                if (contextualStereoType != null) EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextualStereoType.GetObjectifType(), out returnType);

                EntityTypeCache.TryGetEntityTypeInfo(returnType.FullName, out var entityTypeInfo);
                if(!HasNoAccessRestriction(entityTypeInfo))
                    wrappers.Add(new PropertyInfoWrapper { PropertyInfo = prop, ContextStereoType = contextualStereoType, PropertyType = returnType});
            }
            
            // One wrapper is added per possible parent stereotype. These parent wrappers are added
            // without the access-restriction check used above.
            if (IsArtifact && parentProperty != null)
            {
                // The candidates depend on the context stereotype and the element context, so the
                // same artifact type can offer different parent joins in different projects.
                var possibleContexts = ArtifactExtension.GetAvailableParentArtifactStereoTypes(contextStereoType, session,elementContext);
                foreach (var ctx in possibleContexts)
                {
                    EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(ctx.GetObjectifType(), out var returnType);
                    wrappers.Add(new PropertyInfoWrapper() { PropertyInfo = parentProperty, ContextStereoType = ctx, PropertyType = returnType });
                }
                
            }            

            return wrappers;
        }

        /// <summary>
        /// Builds one tree node for a candidate property and fills in its children: with the
        /// existing sub-joins at depth 1 when the node matches a join, or as a count at depth 0
        /// otherwise.
        /// </summary>
        private static RelationViewData GetRelationViewData(RiaSession session, IElement elementContext, PropertyInfoWrapper propertyInfoWrapper,
            IEnumerable<QueryJoin> queryJoins, string parentNavigationPath, IEnumerable<string> forbiddenEntityTypes)
        {
            // The localization key is "DeclaringTypeFullName|PropertyName", built from the
            // property's declaring type, not from the context type.
            var newRelationViewData = new RelationViewData
            {
                NavigationProperty = propertyInfoWrapper.PropertyInfo.Name,
                LocalizationKey = string.Format("{0}|{1}", propertyInfoWrapper.PropertyInfo.DeclaringType.FullName, propertyInfoWrapper.PropertyInfo.Name)
            };
            var redirectedStereoType = propertyInfoWrapper.ContextStereoType;
            var propertyType = propertyInfoWrapper.PropertyType;
            
            // When the target is a wrapper without its own wrapper attribute, it is narrowed to
            // the subtype named by the Subsets or DomainElementProperty attribute; if no known
            // wrapper type has that name, the original type is kept.
            if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(propertyType))
            {
                var queryPropertyWrapperAttribute = typeof(IDomainEntityWrapper) == propertyType ? null : RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute.GetFromType(propertyType);
                if (queryPropertyWrapperAttribute == null)
                {
                    SubsetsAttribute subsetsAttribute = SubsetsAttribute.GetFromType(propertyInfoWrapper.PropertyInfo);
                    if (subsetsAttribute != null)
                    {
                        propertyType = EntityService.GetKnownEntityWrapperTypes().FirstOrDefault(t => t.FullName == subsetsAttribute.SubTypeName) ?? propertyType;
                    }
                    else
                    {
                        var depAttribute = DomainElementPropertyAttribute.GetFromType(propertyInfoWrapper.PropertyInfo);
                        if (depAttribute != null && depAttribute.ReferenceType != null && !String.IsNullOrEmpty(depAttribute.SubTypeName))
                        {
                            propertyType = EntityService.GetKnownEntityWrapperTypes().FirstOrDefault(t => t.FullName == depAttribute.SubTypeName) ?? propertyType;
                        }
                    }
                }
            }

            // The path grows by one type name per level, for example "A.Order|" followed by
            // "|A.Customer".
            newRelationViewData.ParentNavigationPath = string.Format("{0}|{1}", parentNavigationPath, propertyType.FullName);
            newRelationViewData.TargetElementFullName = propertyType.FullName;
            // The display name is chosen in order: the stereotype name, then the
            // SemanticEntityName attribute, then the text after the last '.', then the full name.
            // For example "A.B.Customer" without either gives "Customer".
            var semanticEntityNameAttribute = SemanticEntityNameAttribute.GetFromType(propertyType);
            if (redirectedStereoType != null)
            {
                newRelationViewData.TargetElementSemanticName = redirectedStereoType.Name;
                newRelationViewData.ContextStereoTypeId = EntityService.GetEntityId(session, redirectedStereoType);
            }
            else if (semanticEntityNameAttribute != null)
            {
                newRelationViewData.TargetElementSemanticName = semanticEntityNameAttribute.SemanticEntityName;
            }
            else if (!string.IsNullOrEmpty(newRelationViewData.TargetElementFullName) &&
                     newRelationViewData.TargetElementFullName.Contains('.'))
            {
                
                if (newRelationViewData.TargetElementFullName.Contains('.'))
                {
                    newRelationViewData.TargetElementSemanticName = newRelationViewData.TargetElementFullName
                        .Substring(newRelationViewData.TargetElementFullName.LastIndexOf('.') + 1);
                }
            }
            else
            {
                newRelationViewData.TargetElementSemanticName = newRelationViewData.TargetElementFullName;
            }

            // The match uses the possibly narrowed propertyType, the same name that is stored in
            // TargetElementFullName and later compared again by UpdateQueryType.
            var queryJoin = queryJoins.FirstOrDefault(qj =>
                                   qj.NavigationProperty == propertyInfoWrapper.PropertyInfo.Name
                                   && qj.TargetElementFullName == propertyType.FullName
                                   && qj.ContextStereoType == redirectedStereoType);
            
            // Nodes that match an existing join come back checked, which is what UpdateQueryType
            // reads when saving.
            newRelationViewData.IsChecked = queryJoin != null;

            // Only the matching join's own sub-joins are passed down, so checks at deeper levels
            // follow the saved join tree exactly.
            var relationships = queryJoin == null ? new QueryJoin[0].AsEnumerable() : queryJoin.QueryJoins.AsEnumerable();
            // The depth is 1 for joined nodes and 0 otherwise, so recursion goes on only along
            // existing joins, which are finite; every other node gets a count only.
            var count = queryJoin != null ? 1 : 0;
            newRelationViewData.AvailableRelations = GetRelationViewDatas(session, elementContext, propertyType, redirectedStereoType, relationships,
                newRelationViewData.ParentNavigationPath, count, forbiddenEntityTypes);
            // Unjoined nodes stay unloaded, so the client requests their children through
            // LoadAvailableRelations when they are expanded.
            newRelationViewData.AreLazyChildrenLoaded = count > 0;

            return newRelationViewData;
        }

        /// <summary>
        /// Loads children on demand, either for one tree node or for the whole first level after
        /// the context type changes, depending on the type of the first input view data.
        /// </summary>
        public ViewData LoadAvailableRelations(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var inputViewData = inputViewDatas.FirstOrDefault();
            if (inputViewData == null)
            {
                throw new ArgumentException("No inputViewData found.");
            }
            
            var relationViewData = inputViewData as RelationViewData;
            if (relationViewData != null)
            {
                return LoadAvailableRelations(session, relationViewData);
            }
            
            var queryTypeDialogData = inputViewData as QueryTypeDialogData;
            if (queryTypeDialogData != null)
            {
                return LoadAvailableRelations(session, queryTypeDialogData);
            }
            
            throw new ArgumentException("InputViewData must be of type [RelationViewData] or [QueryTypeDialogData].");
        }

        /// <summary>
        /// Expands a single node. No joins are passed, so the returned children are all unchecked
        /// even when the query type already has matching sub-joins.
        /// </summary>
        private RelationViewData LoadAvailableRelations(RiaSession session, RelationViewData relationViewData)
        {
            var elementContext = session.GetContext();
            Type contextType;
            // The node's target type name and stereotype id identify the type whose relations are
            // listed.
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(relationViewData.TargetElementFullName, out contextType);
            var redirectedStereoType = relationViewData.ContextStereoTypeId != null
                ? EntityService.QueryEntity<IStereoType>(session, relationViewData.ContextStereoTypeId)
                : null;
            // The node's own path is passed on, so grandchild paths continue from it.
            var rvd = GetRelationViewDatas(session, elementContext, contextType, redirectedStereoType,
                relationViewData.ParentNavigationPath, 1);
            // The loaded children replace whatever the node held before, including an earlier
            // count.
            relationViewData.AvailableRelations = new LazyViewDataCollection<RelationViewData>(rvd.Items);
            relationViewData.AreLazyChildrenLoaded = true;

            return relationViewData;
        }

        /// <summary>
        /// Rebuilds the first level of the relation tree for the context type currently selected in
        /// the dialog.
        /// </summary>
        private QueryTypeDialogData LoadAvailableRelations(RiaSession session, QueryTypeDialogData queryTypeDialogData)
        {
            var elementContext = session.GetContext();
            string contextTypeFullName = queryTypeDialogData.ContextElementFullName;
            IStereoType contextStereoType = null;
            // Unlike UpdateQueryType, the part count is not checked here; only the first two
            // '|'-separated parts are used.
            if (contextTypeFullName.Contains('|'))
            {
                var parts = contextTypeFullName.Split(new[] { '|' });
                contextTypeFullName = parts[0];
                contextStereoType = GetContextStereoType(session, elementContext, parts[1]);
            }

            // EntityId is empty for a dialog opened through QueryNew, and then no existing joins
            // are shown.
            var queryType =
                EntityService.QueryEntity(session, queryTypeDialogData.EntityId) as QueryType;
            // Saved joins are shown as checked only when the selected type name equals the stored
            // one. After the context type changes, every relation starts unchecked.
            var queryJoins = queryType != null && contextTypeFullName == queryType.ContextElementFullName
                ? queryType.QueryJoins.AsEnumerable()
                : new QueryJoin[0].AsEnumerable();

            Type contextType;
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextTypeFullName, out contextType);
            // Here the path starts from the type name alone, without the stereotype suffix.
            var relations = GetRelationViewDatas(session, elementContext, contextType, contextStereoType,
                queryJoins, contextTypeFullName, 1);
            queryTypeDialogData.AvailableRelations = new ViewDataCollection<RelationViewData>(relations.Items);
            queryTypeDialogData.AreLazyChildrenLoaded = true;

            return queryTypeDialogData;
        }

        /// <summary>
        /// Lists the query types that can serve as detail of the dialog's context type: one entry
        /// per pair of candidate query type and navigation property that reaches the candidate's
        /// context type.
        /// </summary>
        public ViewData GetAvailableDetailQueryTypes(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Filled as a side effect by GetReachableDetailTypes with the extension methods of the
            // context type.
            var entityTypeToExtensionMethods = new Dictionary<string, EntityPropertyInfo>();

            var queryTypeDialogData = inputViewDatas.FirstOrDefault() as QueryTypeDialogData;
            if (queryTypeDialogData == null) throw new ArgumentException("No QueryTypeDialog found as input.");

            var contextQueryType = contextEntity as QueryType;
            var context = session.GetContext();
            var resultDialogData = new QueryTypeSelectionDialogData
            {
                ContextElementName = queryTypeDialogData.ContextElementFullName,
                AvailableDetailQueryTypes = new ViewDataCollection<DetailQueryTypeViewData>()
            };
            var contextElementFullName = queryTypeDialogData.ContextElementFullName;
            
            
            // With no context type chosen yet, the selection dialog comes back empty.
            if (String.IsNullOrEmpty(contextElementFullName)) return resultDialogData;

            IStereoType stereoType = null;
            if (contextElementFullName.Contains('|'))
            {
                var parts = contextElementFullName.Split(new[] { '|' });
                contextElementFullName = parts[0];
                stereoType = GetContextStereoType(session, context, parts[1]);
            }

            Type queryContextType;
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextElementFullName, out queryContextType);
            // The type's global stereotype is the fallback whenever the dialog names no specific
            // stereotype.
            var contextStereoType = session.GetGlobalStereoTypeByType(queryContextType);
            
            // Artifact and artifact-relationship contexts get the stereotypes available for their
            // own stereotype. Any other context gets all available artifact stereotypes, computed
            // from its global stereotype.
            var availableArtifactsStereoTypes = (typeof(Artifact).IsAssignableFrom(queryContextType) || typeof(ArtifactRelationship).IsAssignableFrom(queryContextType))
                ? ArtifactExtension.GetAvailableArtifactsStereoTypes(stereoType ?? contextStereoType, session, context)
                : ArtifactExtension.GetAllAvailableArtifactsStereoTypes(contextStereoType, session, context);
            var availableClientRelationshipsStereoTypes = ArtifactExtension.GetClientArtifactRelationshipStereoTypes(stereoType ?? contextStereoType, session, context);
            var availableServerRelationshipsStereoTypes = ArtifactExtension.GetServerArtifactRelationshipStereoTypes(stereoType ?? contextStereoType, session, context);

            // Keys are navigation property or extension method names, and values carry the target
            // type name. An empty map means no detail query is possible.
            var reachableDetailTypes = GetReachableDetailTypes(session, queryContextType, entityTypeToExtensionMethods);

            // no detail types reachable
            if (reachableDetailTypes.Count <= 0)
            {
                return resultDialogData;
            }
            
            // start only with query types of this context, which have a reachable detail type as ctx
            var availableQueryTypes = GetAllContextQueryTypes(session, context).Where(qt => qt != contextQueryType && reachableDetailTypes.Values.Any(kvp => kvp.DetailTypeFullName == qt.ContextElementFullName));
            // The candidates are every query type in the project or organization, except the one
            // being edited, whose context type is the target of at least one reachable property.
            foreach (var availableQueryType in availableQueryTypes)
            {
                // A candidate can pair with several navigation properties that reach the same
                // type, and each pair becomes its own entry.
                var contextTypeFullName = availableQueryType.ContextElementFullName;

                // only for a specific context type - remove all possible queries, ctx type doesn't match
                foreach (var reachableDetailType in reachableDetailTypes.Where(kv => kv.Value.DetailTypeFullName == contextTypeFullName))
                {
                    // skip artifact query types which are not assignable to the type defined by the target's metamodel
                    switch (reachableDetailType.Key)
                    {
                        // For the artifact collections, a candidate qualifies only if it has a
                        // stereotype whose hierarchical id starts with that of an available
                        // stereotype; the 'continue' moves on to the next navigation property. Any
                        // key not named in this switch passes without a check.
                        case "Artifacts":
                            if (availableQueryType.ContextStereoType == null || !availableArtifactsStereoTypes.Any(avs => availableQueryType.ContextStereoType.HierarchicalSuperStereotypeId.StartsWith(avs.HierarchicalSuperStereotypeId)))
                                continue;
                            break;
                        // Client relationships are checked against the client relationship
                        // stereotypes.
                        case "ClientArtifactRelationships":
                            if (availableQueryType.ContextStereoType == null || !availableClientRelationshipsStereoTypes.Any(avs => availableQueryType.ContextStereoType.HierarchicalSuperStereotypeId.StartsWith(avs.HierarchicalSuperStereotypeId)))
                                continue;
                            break;
                        // Both keys are checked against the server relationship stereotypes.
                        case "ArtifactRelationships":
                        case "ServerArtifactRelationships":
                            if (availableQueryType.ContextStereoType == null || !availableServerRelationshipsStereoTypes.Any(avs => availableQueryType.ContextStereoType.HierarchicalSuperStereotypeId.StartsWith(avs.HierarchicalSuperStereotypeId)))
                                continue;
                            break;
                    }

                    string navigationProperty = reachableDetailType.Key;
                    // Extension methods are shown under their property-like name for localization,
                    // for example "GetLinkedItems" becomes "LinkedItems". NavigationProperty keeps
                    // the full key, since that is what UpdateQueryType checks.
                    if (reachableDetailType.Value.IsExtensionMethod && navigationProperty.StartsWith("Get"))
                    {
                        navigationProperty = navigationProperty.Substring(3).Trim();
                    }

                    var detailQueryTypeViewData = new DetailQueryTypeViewData
                    {
                        QueryTypeId = EntityService.GetEntityId(session, availableQueryType),
                        Name = availableQueryType.Name,
                        NavigationProperty = reachableDetailType.Key,
                        LocalizationKey = string.Format("{0}|{1}", reachableDetailType.Value.DeclaringTypeFullName, navigationProperty)
                    };
                    resultDialogData.AvailableDetailQueryTypes.Add(detailQueryTypeViewData);
                }

            }
            return resultDialogData;
        }

        /// <summary>
        /// Returns every QueryType whose hierarchical owner id lies under the given project or
        /// organization. For an organization, query types that lie under a nested project or
        /// organization are left out.
        /// </summary>
        private static IEnumerable<QueryType> GetAllContextQueryTypes(RiaSession session, IElement context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Only these two context kinds have hierarchical owner ids that the query below can
            // filter on.
            if (!(context is Project) && !(context is Organization))
            {
                throw new Exception(string.Format("Unknown context type {0}", context.GetType().FullName));
            }
            // The query text is built as HQL and runs through the session's NHibernate session.
            var nSession = session.GetNHibernateSession();
            var query = new StringBuilder();
            // LIKE with a trailing '%' selects by prefix, so each query type whose
            // HierarchicalOwnerId starts with the context's id is included.
            query.AppendLine(" Select queryType from QueryType as queryType ");
            query.AppendLine(" Where queryType.HierarchicalOwnerId like :ownerIdPattern ");
            // The Not Exists clause drops a query type when some Project or Organization element
            // has an owner id that extends the context's id and is itself a prefix of the query
            // type's owner id.
            if (context is Organization)
            {
                query.AppendLine(" And Not Exists ");
                query.AppendLine(" (Select 1 from IElement subProjectOrOrganization ");
                query.AppendLine("  Where subProjectOrOrganization.EntityTypeName in ('Project', 'Organization') ");
                query.AppendLine("And subProjectOrOrganization.HierarchicalOwnerId like :subOwnerIdPattern ");
                query.AppendLine("    And queryType.HierarchicalOwnerId like subProjectOrOrganization.HierarchicalOwnerId +'%') ");
            }

            // Values are bound as parameters rather than concatenated into the query text.
            var hqlQuery = nSession.CreateQuery(query.ToString());
            hqlQuery.SetParameter("ownerIdPattern", context.HierarchicalOwnerId + "%");
            if (context is Organization)
            {
                // In LIKE, '_' matches exactly one character, so "_%" requires at least one
                // character after the context's id. For id "01" the pattern "01_%" matches "0102"
                // but not "01", so the organization never excludes its own query types.
                hqlQuery.SetParameter("subOwnerIdPattern", context.HierarchicalOwnerId + "_%");
            }

            return hqlQuery.List<QueryType>();
        }

        /// <summary>
        /// Immutable description of one way to reach a detail type: where it is declared, the
        /// element type it yields, the member name, and whether that member is an extension method.
        /// </summary>
        private class ReachableDetailType
        {
            public ReachableDetailType(string declaringTypeFullName, string detailTypeFullName, string navigationProperty, bool isExtensionMethod = false)
            {
                DeclaringTypeFullName = declaringTypeFullName;
                DetailTypeFullName = detailTypeFullName;
                NavigationProperty = navigationProperty;
                IsExtensionMethod = isExtensionMethod;
            }

            public string DeclaringTypeFullName { get; private set; }
            public string DetailTypeFullName { get; private set; }
            public string NavigationProperty { get; private set; }
            public bool IsExtensionMethod { get; private set; }
        }

        /// <summary>
        /// Maps member names to the element types reachable from contextType through collection
        /// properties and, if entityTypeToExtensionMethods is not null, through extension methods.
        /// The dictionary is filled with extension methods along the way and is shared with the
        /// caller.
        /// </summary>
        private static Dictionary<string, ReachableDetailType> GetReachableDetailTypes(RiaSession session, Type contextType, Dictionary<string, EntityPropertyInfo> entityTypeToExtensionMethods)
        {
            var result = new Dictionary<string, ReachableDetailType>();
            // A null type, for example from a failed name lookup, simply yields an empty map.
            if (contextType == null)
            {
                return result;
            }

            foreach (var propertyInfo in contextType.GetProperties())
            {
                // Only enumerable properties count. The next check also needs exactly one generic
                // argument, so a string, which is enumerable but not generic, is skipped.
                if (!typeof(System.Collections.IEnumerable).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    continue;
                }

                var genericArguments = propertyInfo.PropertyType.GetGenericArguments();
                if (genericArguments.Length != 1)
                {
                    continue;
                }

                // The element type must be a domain wrapper or an NHibernate entity.
                var isDomainWrapper = typeof(IDomainEntityWrapper).IsAssignableFrom(genericArguments[0]);
                if (!isDomainWrapper && !typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(genericArguments[0]))
                {
                    continue;
                }
                
                // Dictionary.Add would throw on a repeated name, so the first property seen under
                // a name is kept.
                if (result.ContainsKey(propertyInfo.Name)) continue; //to not the override the inherited type with the more generalized 
                
                // The element type name can be narrowed by the Subsets attribute, or for wrappers
                // by the InverseDomainElementProperty attribute, whenever they name a subtype.
                string detailTypeFullName = genericArguments[0].FullName;
                // first check for the subset attribute
                SubsetsAttribute attribute = SubsetsAttribute.GetFromType(propertyInfo);
                if (attribute != null)
                {
                    if (!string.IsNullOrEmpty(attribute.SubTypeName))
                    {
                        detailTypeFullName = attribute.SubTypeName;
                    }
                }
                else if (isDomainWrapper)
                {
                    // then for the InverseDomainElementReference attribute
                    InverseDomainElementPropertyAttribute depAttribute = InverseDomainElementPropertyAttribute.GetFromType(propertyInfo);
                    if (depAttribute != null &&  !string.IsNullOrEmpty(depAttribute.SubTypeName))
                    {
                        detailTypeFullName = depAttribute.SubTypeName;
                    }
                }

                // The declaring type is recorded so that the localization key in
                // GetAvailableDetailQueryTypes names the type that actually defines the property.
                var reachableDetail = new ReachableDetailType(propertyInfo.DeclaringType.FullName, detailTypeFullName, propertyInfo.Name);
                result.Add(reachableDetail.NavigationProperty, reachableDetail);
            }

            // in case this is a domain element wrapper we add all properties of the corresponding entity type.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                // add the properties of the entity type
                Type entityType = DomainEntityWrapperAttribute.GetFromType(contextType).EntityType;

                // The wrapped entity's collections are merged in. The recursive call gets null, so
                // it collects no extension methods itself, and names already found on the wrapper
                // win.
                var entityPropertiesOfWrappedType =
                    GetReachableDetailTypes(session, entityType, null);

                foreach (var potentialDomainElementProperty in entityPropertiesOfWrappedType)
                {
                    if (!result.ContainsKey(potentialDomainElementProperty.Key))
                    {
                        result.Add(potentialDomainElementProperty.Key, potentialDomainElementProperty.Value);
                    }
                }
                
                // Extension methods of both the wrapper and the wrapped entity go into the shared
                // dictionary.
                contextType.InternalCollectWrapperOrEntityExtensions(session, entityTypeToExtensionMethods);
                entityType.InternalCollectWrapperOrEntityExtensions(session, entityTypeToExtensionMethods);
            }
            else {
                // retrieve all extension methods for the context type
                contextType.InternalCollectWrapperOrEntityExtensions(session, entityTypeToExtensionMethods);
            }
            

            // add extension methods to the detail types list
            if (entityTypeToExtensionMethods != null)
            {
                // Each entry gives at most one detail: it needs a method, a first parameter of
                // wrapper or IElement type, and a name not already taken by a property.
                foreach (var extensionMethod in entityTypeToExtensionMethods)
                {
                    var methodInfo = extensionMethod.Value.ContextExtensionMethodInfo;
                    if (methodInfo == null || result.ContainsKey(methodInfo.Name)) continue;
                    var paramInfo = methodInfo.GetParameters().FirstOrDefault();
                    if (paramInfo == null) continue;
                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(paramInfo.ParameterType) ||
                        typeof(IElement).IsAssignableFrom(paramInfo.ParameterType))
                    {
                        // The detail type is the first generic argument of the return type. A
                        // return type without generic arguments would throw
                        // IndexOutOfRangeException here.
                        var reachableDetail = new ReachableDetailType(paramInfo.ParameterType.FullName,
                            methodInfo.ReturnType.GetGenericArguments()[0].FullName, methodInfo.Name, true);
                        result.Add(reachableDetail.NavigationProperty, reachableDetail);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a stereotype by name in a project or organization. It throws if the context is
        /// neither, or if no stereotype has that name, so callers never receive null.
        /// </summary>
        private static IStereoType GetContextStereoType(RiaSession session, IElement elementContext, string contextStereoTypeName)
        {
            IStereoType result = null;

            // The two branches are separate type tests; a context that matches neither leaves
            // result null, and the exception below follows.
            if (elementContext is Project)
            {
                result = ((Project)elementContext).GetStereoTypeByName(session, contextStereoTypeName);
            }
            if (elementContext is Organization)
            {
                result = ((Organization)elementContext).GetStereoTypeByName(session, contextStereoTypeName);
            }
            
            if (result == null)
            {
                throw new Exception(string.Format("StereoType {0} does not exist.", contextStereoTypeName));
            }

            return result;
        }
    }
}
