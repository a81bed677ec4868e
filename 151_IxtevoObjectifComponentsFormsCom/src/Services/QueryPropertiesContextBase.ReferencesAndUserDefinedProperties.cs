using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using FormStereoTypeFilters=Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants.FormStereoTypeFilters;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using System.Reflection;
using System.Xml.XPath;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using System.ComponentModel;
using System.Runtime.InteropServices.ComTypes;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Constants;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using log4net;
using NHibernate.Linq;
using System.Globalization;
using NHibernate.Cfg.MappingSchema;
using System.Collections;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    internal partial class QueryPropertiesContextBase
    {
        /// <summary>
        /// Tries to find a property which describes references and query the connected element(s).
        /// </summary>
        /// <param name="propertyName">The name of the property to be examined.</param>
        /// <param name="contextEntity">The context entity the source or target elements are related to.</param>
        /// <param name="collection">The collection to retrieve the connected elements from.</param>
        /// <param name="memberInfo">The related member information.</param>
        /// <param name="contextIsSource">A function which expects a (part of a) property name and returns whether the search is for the target from source to target.</param>
        /// <param name="expectedContextIsSource">The value is true, if the search is for the target (context is source), false, if the search is for the source (context is target). If the value null is entered, then no accurate filtering is performed.</param>
        /// <param name="isReadOnly">If the value is true then any changes made to relationship property are not saved to the database.</param>
        /// <param name="queryRelationshipProperties">List of queried relationship properties.</param>
        /// <returns>Returns whether the property was recognized as a relationship property and could be initialized.</returns>
        private bool TryGetReferences(string propertyName,
                                      EntityObjectBase contextEntity,
                                      IEnumerable<object> collection,
                                      MemberInfo memberInfo,
                                      Func<string, bool> contextIsSource,
                                      bool? expectedContextIsSource,
                                      bool isReadOnly,
                                      ref ICollection<QueryRelationshipPropertyViewData> queryRelationshipProperties,
                                      EntityId queryInstanceId,
                                      IEnumerable<string> requestedAdditionalProperties)
        {
            //try to resolve the given type as a collection
            if (collection == null)
                return false;

            // Each guard from here to the artifact check returns false before anything is added to
            // queryRelationshipProperties, so a member that is not recognised as a relationship
            // leaves the result collection untouched.
            Type collectionEntriesType;
            if (!MemberInfoHelper.TryGetCollectionEntriesType(memberInfo, collection, out collectionEntriesType))
                return false;
            
            //try to retrieve subset information
            string subsetProperty;
            // subsetProperty is compared below against names such as Owner or OwnedElements, and
            // subsetCollectionProperty, when not empty, is used as a type full name that replaces
            // the entry type as the partner type and as the stereotype lookup name.
            string subsetCollectionProperty;
            if (!MemberInfoHelper.TryGetCollectionSubsetsInfo(memberInfo, collectionEntriesType, out subsetProperty,
                                                              out subsetCollectionProperty))
                return false;


            // isContextSource steers the rest of the method: it decides whether partners are
            // stored as Targets or Sources, and when true it keeps every resolved partner
            // regardless of access rights.
            bool isContextSource;

            // try to retrieve the context direction to understand which element should be referenced (source or target)
            if (!MemberInfoHelper.TryQueryIsContextSource(
                memberInfo, collectionEntriesType, expectedContextIsSource, subsetProperty, contextIsSource,
                out isContextSource))
                return false;
           
            //case: get source/target elements directly -- Type<->Type
            Type partnerType = !String.IsNullOrEmpty(subsetCollectionProperty)? TypeHelper.GetElementType(subsetCollectionProperty) : collectionEntriesType;
            // When a subset collection name is given, the partner type is resolved from that name
            // instead of the entry type; an unresolvable name ends the attempt with false.
            if(partnerType == null)
                return false;

            //Prepare the list to get the general properties later on
            IList<PropertyInfo> relationshipTargetPropertyInfos = new List<PropertyInfo>();
            // Both lists start empty and are replaced by the first two stereotype branches; in the
            // third branch relationshipTargetPropertyInfos stays empty, which later makes each
            // partner element itself the displayed instance.
            IList<StereoTypeObject> relationshipTargetStereoTypes = new List<StereoTypeObject>();

            // GetProperty returns null when the partner type has no public property named
            // Instance; the value is only used in the domain-dependency test below.
            PropertyInfo collectionEntriesTypeInstancePropertyInfo = partnerType.GetProperty("Instance");
            QueryPropertySourceKind sourceKind = QueryPropertySourceKind.Unknown;
            
            // A domain wrapper counts as the context entity only when the member carries
            // DomainElementInstancePropertyAttribute, otherwise its values come from a related
            // domain; element objects are the context entity, and any other entity keeps Unknown.
            // The wrapper test runs first, so it decides for an object matching both.
            if (contextEntity is DomainWrapperObject)
            {
                if (memberInfo.GetCustomAttribute<DomainElementInstancePropertyAttribute>() != null)
                    sourceKind = QueryPropertySourceKind.ContextEntity;

                else sourceKind = QueryPropertySourceKind.RelatedDomain;
            }
            else if (contextEntity is ElementObject)
            {
                sourceKind = QueryPropertySourceKind.ContextEntity;

            }

            // Domain dependencies and depends relationships that are filtered by a subset go
            // through the relationship-aware lookup using the resolved direction.
            if (!String.IsNullOrEmpty(subsetProperty)
                && (TypeHelper.IsDomainDependency(partnerType)
                    || TypeHelper.IsPropertyTypeDomainDependency(collectionEntriesTypeInstancePropertyInfo)
                    || TypeHelper.IsDependsRelationship(partnerType)))
            {
                // all is false only for the subsets Owner, ServerElement, ClientElement and
                // ReferencedElement, and true for any other subset name; it is passed on to the
                // stereotype lookup.
                var all = subsetProperty != "Owner" &&
                          subsetProperty != "ServerElement" &&
                          subsetProperty != "ClientElement" &&
                          subsetProperty != "ReferencedElement";

                // propertyName and the context's instance type narrow the lookup;
                // relationshipTargetPropertyInfos receives the properties through which each
                // partner's displayed element is read in the loop.
                relationshipTargetStereoTypes = TypeHelper.GetRelationshipTargetStereoTypes(
                    partnerType, contextEntity.InstanceType, _service, propertyName, isContextSource, all,
                    out relationshipTargetPropertyInfos);

            }
            else if ((String.IsNullOrEmpty(subsetProperty) || subsetProperty == "OwnedElements")
                     && FormStereoTypeFilters.SupportedRelationshipTypeFullNames.Contains(partnerType.FullName))
            {
                // Unlike the first branch, this passes the nullable expectedContextIsSource rather
                // than the resolved isContextSource and always requests all stereotypes; it
                // applies to unfiltered or OwnedElements collections whose partner type is in the
                // supported relationship type list.
                relationshipTargetStereoTypes = TypeHelper.GetRelationshipTargetStereoTypes(
                    partnerType, contextEntity.InstanceType, _service, propertyName, expectedContextIsSource,
                    true, out relationshipTargetPropertyInfos);
            }
            else
            {
                // Fallback: look up one global stereotype by the subset collection name or, if
                // that is empty, the entry type's full name; if none exists the list stays empty
                // and the view data is built without a target stereotype.
                StereoTypeObject explicitStereoType = _service.GetGlobalStereoTypeByFullName((!String.IsNullOrEmpty(subsetCollectionProperty) ? subsetCollectionProperty : collectionEntriesType.FullName));
                if (explicitStereoType != null)
                {
                    relationshipTargetStereoTypes.Add(explicitStereoType);
                }
            }

            // The view data is created before the partners are read, so its RelationshipType is
            // available to every target built in the loop.
            var queryRelationshipProperty = InitReferencesRelationshipPropertyViewData(contextEntity, propertyName,
                                                                                       relationshipTargetStereoTypes,
                                                                                       isContextSource, isReadOnly,
                                                                                       sourceKind);

            // contextElement and its stereotype may both be null through the null-conditional
            // calls; they feed the specific properties set next and the artifact lookup below.
            ElementObject contextElement = contextEntity?.ToElement();
            var stereoTypeObject = contextElement?.GetStereoType(_service);

            SetQueryRelationshipPropertyViewDataSpecificProperties(queryRelationshipProperty, contextElement,
                                                                   stereoTypeObject, subsetCollectionProperty,
                                                                   collectionEntriesType);

            // Some relationship properties are effectively instances of Ixtevo.ObjectIF.Relationship,
            // and we should use the general type name (copied from QueryRelationshipTargetsAndSources).
            // This also applies to ArtifactReference or ArtifactExtension relationship properties (artifact to artifact
            // relationship property; see ticket #9498).
            if (contextEntity is ArtifactRelationshipObject)
            {
                // For artifact relationships the type name is replaced by the one of the
                // relationship target stereotype found under propertyName; if none is found the
                // method returns false, and since the property has not been added yet the result
                // collection stays unchanged.
                StereoTypeObject relationshipTargetStereoType;
                if (!stereoTypeObject.TryGetRelationshipTargetStereoType(_service, propertyName,
                                                                         out relationshipTargetStereoType))
                    return false;

                queryRelationshipProperty.TypeName = relationshipTargetStereoType.GetObjectifType();
            }

            //add property to query result
            queryRelationshipProperties.Add(queryRelationshipProperty);


            //query referencing/referenced elements (not only actual context direction, open dropdown symmetrically)
            ViewDataCollection<QueryRelationshipTargetViewData> queryRelationshipTargetViewDataCollection
                = new ViewDataCollection<QueryRelationshipTargetViewData>();

            // When exactly one target stereotype is known it is reused for every partner; with
            // zero or several, each partner's own stereotype is looked up in the loop.
            var unifyingStereoType = relationshipTargetStereoTypes.Count == 1 ? relationshipTargetStereoTypes.First() : null;

            // A null user makes the admin check below unnecessary: every resolved partner is then
            // kept.
            var contextUser = _service.Session.GetDatabaseUserOrDefault();
            
            foreach (object partnerInstance in collection)
            {
                // paranoia --- before the big refactoring, the partnerInstance output parameter
                // could also be null, although that seemed to be no use-case. but just in case,
                // we'll keep that.
                if (partnerInstance == null)
                    continue;

                var partnerElement =
                    ElementObjectProvider.GetElement(_service, partnerInstance);

                // With relationship target properties, the displayed instance is the element read
                // from the entry through those properties and instanceEntityId carries the entry
                // element's own id; otherwise the entry element is displayed directly and no
                // separate id is passed.
                EntityObjectBase instanceObject = relationshipTargetPropertyInfos.Any()
                                         ? GetRelationshipTargetElement(
                                             partnerInstance, relationshipTargetPropertyInfos)
                                         : partnerElement;

                var instanceEntityId = relationshipTargetPropertyInfos.Any()
                                           ? partnerElement.GetEntityId()
                                           : null;

                // In the target direction every resolved instance is kept; in the source direction
                // an instance is kept only if it has no entity id, its access kind passes one of
                // the two flag tests, there is no database user, or that user is admin for the
                // instance's element. Null instances, e.g. when no target property holds a value,
                // are dropped.
                if (instanceObject != null
                    &&
                    (isContextSource ||
                     instanceObject.EntityId == null || instanceObject.EntityId.ElementAccessKind.HasFlag(AccessKind.None) ||
                     instanceObject.EntityId.ElementAccessKind == AccessKind.All ||
                     contextUser == null ||
                     contextUser.IsAdminInContextOfElement(_service.Session, instanceObject.ToElement().Instance as IElement)
                     ))
                {
                    // Set before the target view data is built: TryFindUserDefinedProperty reads
                    // this field as a fallback stereotype when the context stereotype lacks a
                    // property, and after the loop it still holds the value of the last kept
                    // partner.
                    _requestedPropsContextStereoType = unifyingStereoType ?? partnerElement.GetStereoType(_service);

                    QueryRelationshipTargetViewData queryRelationshipTargetViewData
                        = InitQueryRelationshipTargetViewDataWithProperties(instanceObject, queryRelationshipProperty.RelationshipType, instanceEntityId, partnerElement, queryInstanceId, requestedAdditionalProperties);


                    queryRelationshipTargetViewDataCollection.Add(queryRelationshipTargetViewData);
                   
                }
            }

            // The collection is stored under Targets or Sources depending on direction; the other
            // list is not assigned here.
            if (isContextSource)
                queryRelationshipProperty.Targets = queryRelationshipTargetViewDataCollection;
            else
                queryRelationshipProperty.Sources = queryRelationshipTargetViewDataCollection;

            // Set last, once the partner collection is attached to the view data.
            queryRelationshipProperty.InitiallyEmptyOrDefault = QueryPropertyViewDataExtensions.InitiallyEmptyOrDefault(queryRelationshipProperty);

            return true;
        }
        
        /// <summary>
        /// Returns the entity for the first target property whose value on item is not null, trying
        /// properties in list order; e.g. with properties Source and Target where Source yields
        /// null, the Target value is converted. A null item, a null or empty list, or all-null
        /// values give null.
        /// </summary>
        private EntityObjectBase GetRelationshipTargetElement(object item, IList<PropertyInfo> relationshipTargetPropertyInfos)
        {
            if (item == null || relationshipTargetPropertyInfos == null)
                return null;
            if (relationshipTargetPropertyInfos.Count == 0)
                return null;

            foreach (var target in relationshipTargetPropertyInfos)
            {

                var partnerInstanceSourceOrTargetInstance = target.GetValue(item, null);

                if (partnerInstanceSourceOrTargetInstance != null)
                {
                    return EntityObjectProvider.GetEntityObject(_service,
                                                                partnerInstanceSourceOrTargetInstance);
                }
            }
            return null;
        }
        
        /// <summary>
        /// Gets the filtered relationship owner types, use caching for performance improvement
        /// </summary>
        private void GetRelationshipOwnerTypes(Type collectionEntriesType, QueryRelationshipPropertyViewData queryRelationshipProperty, PropertyInfo targetPropertyInfo, StereoTypeObject stereoTypeObject)
        {
            // Revision queries get no owner types; the method returns before touching the cache.
            if (_service.IsRevisionQuery)
                return;

            //Calculate owner types
            //Stereo type of targetPropertyInfo get the relationship for all stereotypes
            var stereoType = stereoTypeObject?.Instance as IStereoType;
            // Only an IStereoType instance can supply the type name and hierarchical id used
            // below.
            if (stereoType == null)
                return;

            var fullTypeName = stereoType?.GetObjectifType();

            if (fullTypeName == null)
            {
                return;
            }

            //artifact type
            Type entityOrWrapperType;
            // Type names that cannot be mapped or are rejected for add-with-create stop here;
            // rejections are remembered by TryGetValidTypeForAddWithCreate.
            if (!TryGetValidTypeForAddWithCreate(fullTypeName, out entityOrWrapperType))
                return;

            var isArtifactType = typeof(Artifact).IsAssignableFrom(entityOrWrapperType);

            // Artifact parent types are computed with the stereotype, so their cache key adds its
            // hierarchical id: type T with id abc gives "T|abc", while non-artifact types are
            // cached by name alone.
            string cacheKey = isArtifactType ? $"{fullTypeName}|{stereoType.HierarchicalSuperStereotypeId}" : fullTypeName;
            IList<AvailableParentInfo> availableParentTypes;

            // A cache hit reuses the stored list without querying the session again.
            if (AvailableParentTypesForEntityType.TryGetValue(cacheKey, out availableParentTypes))
            {
                InitRelationshipAvailableParentTypes(queryRelationshipProperty, fullTypeName, availableParentTypes);
                return;
            }

            // Artifacts are resolved against the session, stereotype and context project or
            // organization; other types against the session only.
            availableParentTypes = isArtifactType
                                       ? TypeHelper.GetAvailableArtifactParentTypes(
                                           entityOrWrapperType, _service.Session, stereoType,
                                           _service.ContextProjectOrOrganization)
                                       : TypeHelper.GetAvailableParentTypes(entityOrWrapperType, _service.Session);

            // The computed list is stored under the key before use, so later calls with the same
            // key take the cache path above.
            AvailableParentTypesForEntityType.Add(cacheKey, availableParentTypes);
            InitRelationshipAvailableParentTypes(queryRelationshipProperty, fullTypeName, availableParentTypes);
            
        }

        /// <summary>
        /// Builds one available-parent view-data object per entry, copying the type name and both
        /// context stereotype lists; an empty list produces none.
        /// </summary>
        private void InitRelationshipAvailableParentTypes(QueryRelationshipPropertyViewData queryRelationshipProperty, string fullTypeName, IList<AvailableParentInfo> availableParentTypes)
        {
            foreach (var availableParentInfo in availableParentTypes)
            {
                var availableParentType = new QueryRelationshipPropertyAvailableParentTypeViewData();
                availableParentType.FullTypeName = availableParentInfo.FullTypeName;
                availableParentType.ContextStereoTypeHierarchies = availableParentInfo.ContextStereoTypeHierarchies;
                availableParentType.ContextHierarchicalSuperStereotypeIds = availableParentInfo.ContextHierarchicalSuperStereotypeIds;
            }
            
        }

        /// <summary>
        /// Returns false for a null name or one already rejected. A lookup failure with no type, or
        /// with a type that carries IsReferenceOfElementAttribute, adds the name to
        /// BlacklistEntityTypesForAddWithCreate so later calls stop at the first check. The
        /// attribute is tested only when the lookup returns false; every other case returns true.
        /// </summary>
        private bool TryGetValidTypeForAddWithCreate(string fullTypeName, out Type entityOrWrapperType)
        {
            entityOrWrapperType = null;
            if (fullTypeName == null || BlacklistEntityTypesForAddWithCreate.Contains(fullTypeName))
                return false;

            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(fullTypeName, out entityOrWrapperType))
            {
                if (entityOrWrapperType == null)
                {
                    BlacklistEntityTypesForAddWithCreate.Add(fullTypeName);
                    return false;
                }

                //Check if it is a reference of element. Those types can't be added
                if (IsReferenceOfElementAttribute.GetFromType(entityOrWrapperType) != null)
                {
                    BlacklistEntityTypesForAddWithCreate.Add(fullTypeName);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fetches extra properties for a referenced element by running a nested
        /// QueryPropertiesContextForEdit query on it and returns the results marked read-only.
        /// </summary>
        private void GetAdditionalPropertiesForReference(ElementObjectBase targetElement,
                                                         ElementObjectBase relationshipElement,
                                                         EntityId queryInstanceId,
                                                         IEnumerable<string> requestedAdditionalProperties,
                                                     out IEnumerable<QueryPropertyViewData> additionalProperties,
                                                     out IEnumerable<QueryEnumPropertyViewData> additionalEnumProperties,
                                                     out IEnumerable<QueryRelationshipPropertyViewData> additionalRelationships)
        {
            var targetModelElement = targetElement?.ToElement();
            var relationshipModelElement = relationshipElement?.ToElement();

            // Outputs are nulled before the target check, so the early return for a null
            // targetElement still leaves all three defined.
            additionalProperties = null;
            additionalEnumProperties = null;
            additionalRelationships = null;

            if (targetElement == null)
                return;

            ElementObjectBase queryElement = null;
            ElementObject queryModelElement = null;

            List<RequestedPropertyViewData> requestedProperties = new List<RequestedPropertyViewData>();

            // Every requested name gets the same options: no fixed direction or relationship kind,
            // recursive search and all reachable states.
            void AddRequestedProperty(string propertyName)
            {
                requestedProperties.Add(new RequestedPropertyViewData()
                {
                    PropertyName = propertyName,
                    ContextIsSource = null,
                    RelationshipPropertyType = RelationshipPropertyKind.None,
                    RecursiveSearch = true,
                    GetAllReachableStates = true,
                    QueryInstanceId = null,                    
                });
            }

            // The query instance decides which element is queried: the relationship element when
            // the query's context element type matches it and its stereotype id starts with the
            // query's context stereotype id, or else the target when its stereotype matches; with
            // no query instance or no match, queryElement stays null and the target is used later.
            var queryInstance = queryInstanceId != null ? _service.GetQueryInstance(queryInstanceId) : null;
            var queryInstanceProperties = _service.GetQueryInstanceProperties((queryInstanceId));
            if (queryInstance != null)
            {
                var queryInstanceContextStereoType = queryInstance.GetContextStereoType(_service);

                if (relationshipModelElement != null && queryInstance.ContextElementFullName == relationshipElement.InstanceType.FullName
                    && (queryInstanceContextStereoType == null || relationshipModelElement.GetStereoType(_service).HierarchicalSuperStereotypeId.StartsWith(queryInstanceContextStereoType.HierarchicalSuperStereotypeId)))
                {
                    queryElement = relationshipElement;
                    queryModelElement = relationshipModelElement;

                    // A matching relationship element is still swapped for the target when the
                    // query instance defines no properties.
                    if (queryInstanceProperties == null || !queryInstanceProperties.Any()) // Fallback: use the target
                    {
                        queryElement =  targetElement;
                        queryModelElement = targetModelElement;
                    }
                }
                else
                {
                    if (queryInstanceContextStereoType == null || targetModelElement.GetStereoType(_service).HierarchicalSuperStereotypeId.StartsWith(queryInstanceContextStereoType.HierarchicalSuperStereotypeId))
                    {
                        queryElement = targetElement;
                        queryModelElement = targetModelElement;
                    }
                }

                // An empty query instance, like a missing one, asks for CurrentState only;
                // otherwise each stored navigation property is requested.
                if (queryInstanceProperties.Count == 0)
                    AddRequestedProperty("CurrentState");

                foreach (var queryInstanceProperty in queryInstanceProperties)
                {
                    AddRequestedProperty(queryInstanceProperty.FullNavigationProperty);
                }
            }
            else
            {
                AddRequestedProperty("CurrentState");
            }

            // Caller-supplied names are appended after the query instance's names; duplicates are
            // passed on as they are.
            if (requestedAdditionalProperties != null)
            {
                foreach (var requestedAdditionalProperty in requestedAdditionalProperties)
                {
                    AddRequestedProperty(requestedAdditionalProperty);
                }
            }

            // requestedProperties is passed by reference, so the helper may change or replace the
            // list before it is copied below.
            QueryPropertyExtensions.AddRequestedEnumProperties("CurrentState", ref requestedProperties);

            // The context stereotype comes from the chosen query element or, if none was chosen,
            // the target; the same fallback picks the element handed to Query below.
            RequestedPropertiesViewData requestedPropertiesViewData = new RequestedPropertiesViewData()
            {
                ContextStereoTypeId = (queryModelElement ?? targetModelElement).GetStereoType(_service).GetEntityId(),
                DisableAvailableInStereotypeSearch = true, // Created query instance should not be available in services search.
                RequestedProperties = new ViewDataCollection<RequestedPropertyViewData>(),
                RequestedDataExtensions = new ViewDataCollection<RequestedDataExtensionData>(),
            };
                        
            foreach (var rp in requestedProperties)
            {
                requestedPropertiesViewData.RequestedProperties.Add(rp);
            }

            // Runs a separate edit context on the chosen element; its three result lists become
            // the outputs.
            var additionalProps = new QueryPropertiesContextForEdit(_service, requestedPropertiesViewData).Query(queryElement ?? targetElement, false);

            additionalProperties = additionalProps.Properties.Items;
            additionalEnumProperties = additionalProps.EnumProperties.Items;
            additionalRelationships = additionalProps.Relationships.Items;

            // Simple properties and relationships are all marked read-only, while enum properties
            // are locked selectively below.
            foreach (QueryPropertyViewData prop in additionalProperties)
            {
                prop.IsReadOnly = true;
            }

            // contextStateId stays null when the context element is not an IElement, in which case
            // no enum property is locked.
            long? contextStateId = null;
            if (_contextElement.TryCastToIElement(out var contextElement))
            {
                contextStateId = contextElement.Id;
            }

            // Only CurrentState enums, either the key itself or a path ending in .CurrentState,
            // are locked, and only when their context entity id equals the context element's id as
            // invariant text; e.g. a context element with Id 42 locks an entry whose
            // ContextEntityId.Id is "42".
            foreach (QueryEnumPropertyViewData prop in additionalEnumProperties)
            {
                if (prop.Key == "CurrentState" || prop.Key.EndsWith(".CurrentState"))
                {
                    if (contextStateId.HasValue && prop.ContextEntityId != null)
                        if (contextStateId.Value.ToString(CultureInfo.InvariantCulture) == prop.ContextEntityId.Id)
                    {
                        prop.IsReadOnly = true;
                    }
                }
            }

            foreach (QueryRelationshipPropertyViewData prop in additionalRelationships)
            {
                prop.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Writes into the instance result collections; the private overload takes them by
        /// reference.
        /// </summary>
        protected bool TryFindUserDefinedProperty(string propertyName, EntityId queryInstanceId = null, IEnumerable<string> requestedAdditionalProperties = null)
        {
            return TryFindUserDefinedProperty(propertyName, ref _queryProperties, ref _queryEnumProperties, ref _queryRelationshipProperties, queryInstanceId, requestedAdditionalProperties);
        }

        /// <summary>
        /// Returns true only when the context element's stereotype, or the fallback stereotype,
        /// defines a property type named propertyName and GetUserDefinedPropertyValue accepts it.
        /// </summary>
        private bool TryFindUserDefinedProperty(string propertyName, ref ICollection<QueryPropertyViewData> queryProperties, ref ICollection<QueryEnumPropertyViewData> queryEnumProperties, ref ICollection<QueryRelationshipPropertyViewData> queryRelationshipProperties,
                                                EntityId queryInstanceId = null, IEnumerable<string> requestedAdditionalProperties = null)
        {
            var userDefinedPropertyFound = false;

            // Only element objects that resolve to an element can carry user-defined properties;
            // anything else returns false with nothing added.
            var contextElementObject = _contextElement as ElementObjectBase;
            if (contextElementObject == null)
                return userDefinedPropertyFound;
            var contextElement = contextElementObject.ToElement();
            if (contextElement == null)
                return userDefinedPropertyFound;
            
            var stereoTypeObject = contextElement.GetStereoType(_service);
            var propertyTypeObject = stereoTypeObject.GetPropertyType(_service, propertyName);

            // Fallback: when the context's own stereotype has no such property type, the
            // stereotype stored by TryGetReferences is asked, but only if the context stereotype's
            // hierarchical id starts with that stereotype's id, e.g. "abc" against a stored "ab".
            if (propertyTypeObject == null && _requestedPropsContextStereoType != null
                && stereoTypeObject != null
                && stereoTypeObject.HierarchicalSuperStereotypeId.StartsWith(_requestedPropsContextStereoType.HierarchicalSuperStereotypeId))
            {
                propertyTypeObject = _requestedPropsContextStereoType.GetPropertyType(_service, propertyName);
            }

            if (propertyTypeObject == null)
                return userDefinedPropertyFound;

            // The stored property is read only when the context stereotype's id starts with the id
            // of the stereotype owning the property type; otherwise property stays null and a
            // simple value falls back to its default in GetUserDefinedPropertyValue.
            PropertyObject propertyObject =
                stereoTypeObject.HierarchicalSuperStereotypeId.StartsWith(propertyTypeObject.GetParent(_service).HierarchicalSuperStereotypeId)? 
            contextElement.GetProperty(_service, propertyName) : null;

            userDefinedPropertyFound = GetUserDefinedPropertyValue(propertyName, contextElement, propertyObject, propertyTypeObject, false, ref queryProperties, ref queryEnumProperties, ref queryRelationshipProperties, queryInstanceId, requestedAdditionalProperties);

            // Keys are rewritten with the original navigation path on all three collections,
            // whether or not the property was found.
            UpdateQueryPropertyKeys(queryProperties, _originalPropertyNavigationPath);
            UpdateQueryEnumPropertyKeys(queryEnumProperties, _originalPropertyNavigationPath);
            UpdateQueryRelationshipPropertyKeys(queryRelationshipProperties, _originalPropertyNavigationPath);

            return userDefinedPropertyFound;
        }

        /// <summary>
        /// Writes into the instance result collections.
        /// </summary>
        protected bool GetUserDefinedPropertyValue(string propertyName, ElementObject contextElement, PropertyObject property, PropertyTypeObject propertyType, bool setDefaultValueAsValue, EntityId queryInstanceId = null, IEnumerable<string> requestedAdditionalProperties = null)
        {
            return GetUserDefinedPropertyValue(propertyName, contextElement, property, propertyType, setDefaultValueAsValue, ref _queryProperties, ref _queryEnumProperties, ref _queryRelationshipProperties, queryInstanceId, requestedAdditionalProperties);
        }

        protected bool GetUserDefinedPropertyValue(string propertyName, ElementObject contextElement, PropertyObject property, PropertyTypeObject propertyType, bool setDefaultValueAsValue,
                                                   ref ICollection<QueryPropertyViewData> queryProperties,
                                                   ref ICollection<QueryEnumPropertyViewData> queryEnumProperties,
                                                   ref ICollection<QueryRelationshipPropertyViewData> queryRelationshipProperties,
                                                   EntityId queryInstanceId = null, IEnumerable<string> requestedAdditionalProperties = null)
        {
            var contextElementEntityId = contextElement?.GetEntityId();

            // With access checks on, reading a context element whose id has a nonzero Version and
            // neither the Read flag nor full access throws instead of returning false.
            if (_checkAccessRights)
            {
                if (contextElementEntityId != null && contextElementEntityId.Version != 0 &&
                    !contextElementEntityId.ElementAccessKind.HasFlag(AccessKind.Read) &&
                    contextElementEntityId.ElementAccessKind != AccessKind.All)
                    throw new InsufficientAccessRightsException(
                        AccessKind.Read, contextElementEntityId.ElementAccessKind);
            }

            // A missing property type is taken from the stored property; with neither available
            // the method returns false and adds nothing.
            if (property != null )
            {
                if (propertyType == null)
                {
                    propertyType = property.GetPropertyType(_service);
                }
            }

            if (propertyType == null)
                return false;

            // contextStereoType is the owner of the property type, not necessarily the context
            // element's stereotype; propertyParent is null when no property is stored.
            StereoTypeObject contextStereoType = propertyType.GetParent(_service);
            ElementObjectBase propertyParent = property?.GetParent(_service);

            // The type checks run in the order simple, enum, reference, and the first match adds
            // exactly one entry to its collection and returns true.
            if (propertyType.Type.IsSimpleProperty())
            {
                QueryPropertyViewData queryPropertyViewData = InitQueryPropertyViewDataForSimpleUserProperty(propertyName, contextElement,
                                                                                                             contextStereoType,
                                                                                                             propertyType,
                                                                                                             property);
                // setDefaultValueAsValue forces the default; otherwise the stored value is kept
                // only if the property has a parent, else the default is shown.
                if (setDefaultValueAsValue)
                {
                    queryPropertyViewData.Value = queryPropertyViewData.DefaultValue;
                }
                else
                {
                    queryPropertyViewData.Value = propertyParent != null ? queryPropertyViewData.Value : queryPropertyViewData.DefaultValue;
                }

                // additional info for client usability
                queryPropertyViewData.InitiallyEmptyOrDefault = queryPropertyViewData.Value == null ||
                                                                queryPropertyViewData.Value.ToString() ==
                                                                string.Empty ||
                                                                (queryPropertyViewData.DefaultValue != null &&
                                                                 queryPropertyViewData.Value.Equals(
                                                                     queryPropertyViewData.DefaultValue));

                // The flag above is true for a null or empty value or one equal to the default:
                // with default 5, a value 5 gives true and 7 gives false.
                queryProperties.Add(queryPropertyViewData);
                return true;
            }

            // The enum branch needs both the enum type flag and an EnumPropertyTypeObject
            // instance; a type flagged enum but of another class falls through to the reference
            // check.
            var enumPropertyType = propertyType as EnumPropertyTypeObject;
            if (propertyType.Type.IsEnumProperty() && enumPropertyType != null)
            {
                QueryEnumPropertyViewData queryEnumPropertyViewData = GetUserDefinedEnumProperty(contextElement,
                                                                                                contextStereoType,
                                                                                                property,
                                                                                                propertyName,
                                                                                                enumPropertyType,
                                                                                                setDefaultValueAsValue);
                queryEnumProperties.Add(queryEnumPropertyViewData);
                return true;
            }

            if (propertyType.Type.IsReferenceProperty())
            {
                var queryRelationshipPropertyViewData = GetUserDefinedReferenceProperty(contextElement,
                                                                                       contextStereoType,
                                                                                       property,
                                                                                       propertyName,
                                                                                       propertyType,
                                                                                       queryInstanceId,
                                                                                       requestedAdditionalProperties
                                                                                       );

                // Relationship properties use the shared helper for the empty-or-default flag
                // instead of the value comparison used for simple properties.
                queryRelationshipPropertyViewData.InitiallyEmptyOrDefault = QueryPropertyViewDataExtensions.InitiallyEmptyOrDefault(queryRelationshipPropertyViewData);

                queryRelationshipProperties.Add(queryRelationshipPropertyViewData);
                return true;
            }

            // Any other property type, including an enum not backed by EnumPropertyTypeObject that
            // is not a reference, adds nothing and returns false.
            return false;
        }
    }
}
