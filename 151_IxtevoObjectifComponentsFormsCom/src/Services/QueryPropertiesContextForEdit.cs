/*
 * Builds the edit-mode answer to a form's request for one element's properties. Query checks the
 * context entity and its read rights, stores the context stereotype, a fresh navigation cache and
 * the rights flag in fields, and only then runs ExecuteQuery. ExecuteQuery resets the shared
 * per-property fields for each requested name. For dotted names, TraverseNavigationPath moves the
 * context element and stereotype along the path. The name is then tried as a built-in property,
 * then a user-defined property, then an artifact relationship. Found results are re-keyed to the
 * original path and merged, and requested data extensions are added afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    /// <summary>
    /// The context context query properties service for edit purpose
    /// </summary>
    internal class QueryPropertiesContextForEdit : QueryPropertiesContextBase
    {
        #region Constructors

        public QueryPropertiesContextForEdit(QueryPropertiesService queryPropertiesService, RequestedPropertiesViewData requestedProperties)
            : base(queryPropertiesService, requestedProperties)
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Entry point for edit forms. It fails on a null entity, on an entity that cannot be
        /// resolved to an element, and on one that lacks read rights. When write rights are
        /// missing, the whole result comes back read-only instead of failing.
        /// </summary>
        public QueryPropertiesViewData Query(object contextEntity, bool checkAccessRights = true)
        {
            if (contextEntity == null)
                throw new ArgumentNullException("contextEntity");
            // An ElementObjectBase is used as it is; any other object is resolved through
            // ElementObjectProvider, and a null from it is rejected just below.
            ElementObjectBase element = contextEntity as ElementObjectBase ?? ElementObjectProvider.GetElement(_service, contextEntity);
            if (element == null)
                throw new ArgumentException("The contextEntity must be an IElement or an EntityWrapper.", "contextEntity");

            // An AccessKind.None entity is exempt from the check. For example, a kind that carries
            // Write but not Read throws, while None passes through.
            if (checkAccessRights && element != null && element.EntityId != null &&
                !element.EntityId.ElementAccessKind.HasFlag(AccessKind.Read) &&
                element.EntityId.ElementAccessKind != AccessKind.None)
            {
                throw new InsufficientAccessRightsException(AccessKind.Read, element.EntityId.ElementAccessKind);
            }

            // These three fields must be set before ExecuteQuery runs, because it reads the
            // stereotype and the cache. A new cache per call keeps navigated contexts from one
            // Query out of the next.
            _contextEntityStereoType = element.ToElement().GetStereoType(_service);
            _navigationContextCache = new Dictionary<string, object>();
            _checkAccessRights = checkAccessRights;
            var queryPropertiesViewData = ExecuteQuery(element);

            // Same exemption for AccessKind.None as above. An entity readable but not writable
            // still gets its data, with every nested result flagged read-only.
            if (checkAccessRights && element != null && element.EntityId != null &&
                !element.EntityId.ElementAccessKind.HasFlag(AccessKind.Write) &&
                element.EntityId.ElementAccessKind != AccessKind.None)
            {
                queryPropertiesViewData.SetIsReadOnlyRecursive(true);
            }

            return queryPropertiesViewData;
        }

        /// <summary>
        /// Relies on Query having set _contextEntityStereoType, _navigationContextCache and
        /// _checkAccessRights; calling it alone would read stale or null state.
        /// </summary>
        protected QueryPropertiesViewData ExecuteQuery(object contextEntity)
        {
            var result = new QueryPropertiesViewData
            {
                ContextStereoTypeId = _requestedProperties.ContextStereoTypeId,
                CurrentStereoTypeId = _contextEntityStereoType.GetEntityId(),
                Properties = new ViewDataCollection<QueryPropertyViewData>(),
                EnumProperties = new ViewDataCollection<QueryEnumPropertyViewData>(),
                Relationships = new ViewDataCollection<QueryRelationshipPropertyViewData>(),
                DataExtensions = new ViewDataCollection<QueryDataExtensionData>()
            };

            ElementObjectBase element = contextEntity as ElementObjectBase;

            IDictionary<string, ElementObjectBase> parentOwners = null;

            // Only an element whose instance casts to IElement gets an EntityId and an owner map.
            // Otherwise EntityId stays null, which later turns off the owner-relationship handling
            // in AddResultRelationships.
            if (element?.Instance != null && (element.Instance).TryCastToIElement(out IElement iElement))
            {
                result.EntityId = EntityService.GetEntityId(iElement);

                var ownerEntity = ElementObjectProvider.GetElement(_service, iElement.Owner);

                // The owner type comes from the requested context stereotype when one is given;
                // without it every IElement owner counts.
                var requestedStereoType = _requestedProperties.ContextStereoTypeId != null
                    ? StereoTypeObject.GetStereoTypeObject(_service, _requestedProperties.ContextStereoTypeId)
                    : null;
                var ownerType = requestedStereoType != null
                    ? TypeHelper.GetElementType(requestedStereoType.GetObjectifType())
                    : typeof(IElement);

                parentOwners = GetOwnersForContext(ownerEntity, ownerType);
            }

            // Each requested property is resolved independently; the fields below carry one
            // property's state and are reset at the start of each pass.
            foreach (RequestedPropertyViewData requestedProperty in _requestedProperties.RequestedProperties.Items)
            {
                // The form access restriction is checked only for single-segment names; navigation
                // paths keep it false.
                _checkFormAccessRestriction = false;
                _logger.DebugFormat("Executing query for property {0} on entity or revision", requestedProperty.PropertyName);

                // Fresh lists per property so a later property never picks up results from an
                // earlier one.
                _queryProperties = new List<QueryPropertyViewData>();
                _queryEnumProperties = new List<QueryEnumPropertyViewData>();
                _queryRelationshipProperties = new List<QueryRelationshipPropertyViewData>();

                // Navigation always starts from the root entity and stereotype, because
                // TraverseNavigationPath overwrites these fields for the previous property.
                _contextElement = contextEntity;
                _contextStereoType = _contextEntityStereoType;
                _originalPropertyNavigationPath = requestedProperty.PropertyName;
                _propertyNavigationPath = _originalPropertyNavigationPath;
                _requestedPropsContextStereoType = _rootRequestedPropsContextStereoType;

                bool foundProperty = false;
                // A name such as "Name" is looked up directly on the context entity, while
                // "StereoType.Name" goes through TraverseNavigationPath.
                if (!_propertyNavigationPath.Contains("."))
                {
                    // Only allow ArtifactParent on first level navigation, form restriction for navigation paths are handled in the FormViewModel!
                    _checkFormAccessRestriction = true;
                    _propertyNavigationPath = _propertyNavigationPath.ConvertArtifactParentWithoutAnnotation(); // Without annotation only possible to query Parent Ids, no Parent object (not allow to navigate on target element)
                }

                // Determine the entity which contains the property
                else
                {
                    // On return, _contextElement and _contextStereoType point at the element
                    // reached before the last segment, and _propertyNavigationPath holds only that
                    // last segment. Some steps may already have written properties straight into
                    // result.
                    TraverseNavigationPath(requestedProperty, ref result);
                }

                object builtInProperty;
                // Lookup order is built-in, then user-defined, then artifact relationship; each
                // later attempt runs only while nothing has been found.
                foundProperty = TryGetBuiltInProperty(
                    _propertyNavigationPath,
                    out builtInProperty,
                    requestedProperty.RelationshipPropertyType,
                    requestedProperty.ContextIsSource,
                    requestedProperty.QueryInstanceId);

                // A converted ArtifactParent is kept only if its parent's stereotype matches the
                // ContextStereoType annotation on the original last segment, when such an
                // annotation exists.
                if (_propertyNavigationPath == "ArtifactParent")
                {
                    var navigationParts = _originalPropertyNavigationPath.Split('.');
                    // Only check for artifact parent without annotation due to second condition, otherwise condition is falsified because list is empty!
                    _service.GetNavigationAnnotationWithConvertedArtifactParent(navigationParts.Last(), out IDictionary<string, string> navigationPropertyAnnotation);
                    // Only a relationship with exactly one source is checked; with zero or several
                    // sources the property is added without this filter.
                    var convArtifactParent = _queryRelationshipProperties.FirstOrDefault(rship => rship.Key == _propertyNavigationPath && rship.Sources.Items.Count == 1);
                    if (foundProperty && convArtifactParent != null && navigationPropertyAnnotation.TryGetValue("ContextStereoType", out string contextStereoType))
                    {
                        var parentEntity = EntityService.QueryEntity(_service.Session, convArtifactParent.Sources.Items.Single().TargetEntityId) as IElement;
                        var parentStereoType = parentEntity?.StereoType;
                        if (parentStereoType != null && !parentStereoType.HierarchicalSuperStereotypeId.Contains(contextStereoType))
                        {
                            // The continue skips key updates and merging, so neither the property
                            // nor its relationship appears in the result for this request.
                            continue; // Do not add property and relationship since contextStereoType does not match with query result from artifact parent
                        }
                    }
                }

                if (!foundProperty)
                {
                    // See if it is a user defined property
                    foundProperty = TryFindUserDefinedProperty(
                        _propertyNavigationPath,
                        requestedProperty.QueryInstanceId,
                        requestedProperty.RequestedAdditionalProperties);
                }

                if (!foundProperty)
                {
                    // See if it is an artifact relationship
                    foundProperty = TryFindArtifactRelationshipProperty(requestedProperty);
                }

                // Append the query result (after correct key for possible navigation was set)
                UpdateQueryPropertyKeys(_queryProperties, _originalPropertyNavigationPath);
                // Keys of the enum and relationship results, like the plain properties above, are
                // rewritten from the full original path rather than the shortened last segment.
                UpdateQueryEnumPropertyKeys(_queryEnumProperties, _originalPropertyNavigationPath);
                UpdateQueryRelationshipPropertyKeys(_queryRelationshipProperties, _originalPropertyNavigationPath);

                // A read-only binding marks every result of this property read-only, whatever the
                // entity's own rights.
                if (requestedProperty.IsReadOnlyBinding)
                {
                    _queryProperties.ForEach(queryProperty => queryProperty.IsReadOnly = true);
                    _queryEnumProperties.ForEach(queryProperty => queryProperty.IsReadOnly = true);
                    _queryRelationshipProperties.ForEach(queryProperty => queryProperty.IsReadOnly = true);
                }

                // Results of a property that was not found are discarded even though their keys
                // were updated.
                if (foundProperty)
                {
                    result.Properties.Items.AddRange(_queryProperties);
                    result.EnumProperties.Items.AddRange(_queryEnumProperties);
                    // Relationships go through AddResultRelationships so owner and contextual
                    // links can be locked down; plain properties are added as they are.
                    AddResultRelationships(_queryRelationshipProperties, result, _originalPropertyNavigationPath);
                }
            }

            // Set is owner flag
            SetIsOwnerPropertyFlags(result, parentOwners, false);

            // Data extensions are queried against the wrapped instance, not the wrapper object.
            if (contextEntity is EntityObjectBase entityWrapper)
                contextEntity = entityWrapper.Instance;

            // A plain IElement that is not a wrapper is replaced by a fresh load using its entity
            // id.
            if (!(contextEntity is DomainWrapperObject || contextEntity is EntityObjectBase) &&
                contextEntity is IElement)
            {
                contextEntity = EntityService.QueryEntity(_service.Session, ((IElement)contextEntity).GetEntityId(_service.Session)); // Get rid of "hot" domain object without changes
            }

            // Each extension is queried on its own; a failing one is logged and left out of
            // result.DataExtensions while the others are still added.
            foreach (RequestedDataExtensionData requestedDataExtension in _requestedProperties.RequestedDataExtensions.Items)
            {
                try
                {
                    // Queried from index 0 with an empty filter list and new GrandChildCounts.
                    result.DataExtensions.Add(new QueryDataExtensionData()
                    {
                        Key = requestedDataExtension.Key,
                        ViewDataTypeFullName = requestedDataExtension.ViewDataTypeFullName,
                        Data = ViewDataServiceFactory.QueryViewData(_service.Session, requestedDataExtension.ViewDataTypeFullName, contextEntity, 0, new List<Ixtevo.RiaFramework.RiaFilter.Filter>(), new GrandChildCounts())
                    });
                }
                catch (Exception ex)
                {
                    _logger.Warn($"Could not query the form data extension {requestedDataExtension.ViewDataTypeFullName}", ex);
                }
            }

            _logger.DebugFormat("Finished executing query on entity or revision");
            return result;
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Adds each non-null relationship to the result. For single-segment paths it also finds
        /// the Owner or Contextual link that points back at the queried entity and locks that link
        /// down.
        /// </summary>
        private void AddResultRelationships(ICollection<QueryRelationshipPropertyViewData> relationshipsToAdd, QueryPropertiesViewData queryPropertiesViewData, string originalPropertyNavigationPath)
        {
            foreach (var queryRelationship in relationshipsToAdd)
            {
                if (queryRelationship == null)
                    continue;

                queryPropertiesViewData.Relationships.Items.Add(queryRelationship);

                // Determine owner relationship flag - target navigation is not allowed for edit forms
                // Set to true if entity is read / create (otherwise it would've been set to readonly) and if the owner relationship is to the target
                if (queryPropertiesViewData.EntityId != null && !queryRelationship.IsReadOnly && 
                        (queryRelationship.RelationshipType == RelationshipType.Contextual || queryRelationship.RelationshipType == RelationshipType.Owner))
                {
                    // If there is only one parent navigated, set owner relationship and ElementAccess for properties - otherwise complex paths (more than one navigation: ReqNS1.ParentReq.Name) will fail due to prohibited change access on ParentReq
                    if (originalPropertyNavigationPath.Contains("."))
                        continue;
                    // The far side of the relationship is Targets when the context is the source,
                    // otherwise Sources.
                    var relationshipTarget = queryRelationship.ContextIsSource ? queryRelationship.Targets : queryRelationship.Sources;
                    foreach (var relationshipTargetItem in relationshipTarget.Items)
                    {
                        // Only the item whose relationship entity id equals the queried entity's
                        // id is changed; the break stops at the first match.
                        if (relationshipTargetItem.RelationshipEntityId.Id != queryPropertiesViewData.EntityId.Id)
                            continue; // Not the relationship property we are looking for

                        relationshipTargetItem.IsReadOnlyContextRelationship = true;
                        // Downgrading access to Read keeps an edit form from changing or removing
                        // the owner link of the entity being edited.
                        relationshipTargetItem.RelationshipEntityId.ElementAccessKind = AccessKind.Read;
                        if (relationshipTargetItem.TargetEntityId != null)
                            relationshipTargetItem.TargetEntityId.ElementAccessKind = AccessKind.Read;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Walks every segment except the last, moving the shared context fields from one element
        /// to the next. Results of intermediate lookups are thrown away at the end, and the path is
        /// cut down to its last segment.
        /// </summary>
        private void TraverseNavigationPath(RequestedPropertyViewData requestedProperty, ref QueryPropertiesViewData result)
        {
            string[] navigationParts = _propertyNavigationPath.Split('.');

            // Throws before any lookup when the path is too short or too deep for the
            // RecursiveSearch flag.
            AssertNavigationPath(navigationParts, _propertyNavigationPath, requestedProperty.RecursiveSearch);

            // Replace coonverted ArtifactParent without annotation with real one (it is not part of the conv map, so go through all values and replace the non annotated and RiaNavigable with the real one)
            for (int attributeCounter = 0; attributeCounter < navigationParts.Length; attributeCounter++)
            {
                // Each segment is converted on its own, so annotated ArtifactParent parts anywhere
                // in the path are restored before the loop uses them.
                navigationParts[attributeCounter] = _service.ConvertArtifactParentAnnotation(navigationParts[attributeCounter]);
            }


            // For "A.B.C" this runs steps 0 and 1 and never looks up "C" itself; the cache keys
            // built below are "A" and then "A.B".
            for (var step = 0; step < navigationParts.Length - 1; step++)
            {
                // Captured before this step changes _contextStereoType, so the built-in lookup
                // sees the stereotype of the element being navigated from.
                var currentStereotype = _contextStereoType;
                var currentNavigationPath = navigationParts[0];
                for (var i = 1; i <= step; i++)
                {
                    currentNavigationPath += "." + navigationParts[i];
                }

                IDictionary<string, string> nextNavigationPropertyAnnotation;
                // Segment names are looked up without their annotations; the current segment's
                // annotations are kept for the stereotype check further down.
                var currentNavigationPropertyWithoutAnnotations = navigationParts[step].GetNavigationAnnotation(out IDictionary<string, string> currentNavigationPropertyAnnotation);
                var nextNavigationPropertyWithoutAnnotations = navigationParts[step + 1].GetNavigationAnnotation(out nextNavigationPropertyAnnotation);

                // Possibly load the entity from cache
                object cachedContext;
                object navigatedContext;
                bool isBuiltIn;
                // A cached path is treated as a successful built-in lookup, so it is neither
                // queried again nor cached twice.
                if (_navigationContextCache.TryGetValue(currentNavigationPath, out cachedContext))
                {
                    isBuiltIn = true;
                    navigatedContext = cachedContext;
                }

                else
                {
                    isBuiltIn = TryGetBuiltInProperty(
                        currentNavigationPropertyWithoutAnnotations,
                        out navigatedContext,
                        RelationshipPropertyKind.Target,
                        originalContextStereoType: currentStereotype);
                }

                // If built-in lookup fails, a user-defined property is tried. It yields a
                // navigable context only when it produces exactly one user-defined reference
                // relationship with exactly one target; that target entity then becomes the next
                // context.
                if (!isBuiltIn)
                {
                    // cannot get a builtin property in this context -> try get a user defined property
                    isBuiltIn = TryFindUserDefinedProperty(
                        currentNavigationPropertyWithoutAnnotations,
                        requestedProperty.QueryInstanceId,
                        requestedProperty.RequestedAdditionalProperties);
                    if (_queryRelationshipProperties.Count == 1)
                    {
                        var relationshipProperty = _queryRelationshipProperties.First();
                        if (relationshipProperty.RelationshipType == RelationshipType.UserDefinedReference &&
                            relationshipProperty.Targets != null &&
                            relationshipProperty.Targets.Items.Count == 1)
                        {
                            var targetEntityId = relationshipProperty.Targets.Items[0].TargetEntityId;
                            if (targetEntityId != null)
                            {
                                navigatedContext = EntityObjectProvider.GetEntityObject(_service, EntityService.QueryEntity(_service.Session, targetEntityId));
                            }
                        }
                    }
                }

                // The next stereotype comes from the element's own stereotype, whether it is a
                // domain wrapper or a plain ElementObject.
                _contextElement = navigatedContext;
                if (_contextElement is DomainWrapperObject wrapper)
                {
                    _contextStereoType = wrapper.ToElement().GetStereoType(_service);

                }
                else if (_contextElement is ElementObject element)
                {
                    _contextStereoType = element.GetStereoType(_service);
                }
                else if ((_contextElement == null && _queryRelationshipProperties.Count == 1) &&
                            _queryRelationshipProperties.First() is QueryRelationshipPropertyViewData
                            relationshipProperty2)
                {
                    // When navigation gives no element but exactly one relationship, the next
                    // segment is queried in init mode against that relationship's stereotype
                    // instead.
                    var requestedNextStep = new RequestedPropertiesViewData()
                    {
                        ContextStereoTypeId = relationshipProperty2.StereoTypeEntityId,
                        RequestedProperties = new ViewDataCollection<RequestedPropertyViewData>(new List<RequestedPropertyViewData>()
                        {
                            new RequestedPropertyViewData()
                            {
                                PropertyName = nextNavigationPropertyWithoutAnnotations
                            }
                        }),
                        RequestedDataExtensions = new ViewDataCollection<RequestedDataExtensionData>()
                    };

                    // This init query is skipped for revision queries, which leaves elementByQuery
                    // null.
                    var elementByQuery = _service.IsRevisionQuery ? null : new QueryPropertiesContextForInit(_service, requestedNextStep).QueryInit();
                    if (elementByQuery != null)
                    {
                        // update the keys
                        elementByQuery.Properties.UpdateKeysAndAddPropertiesToResult(result.Properties, currentNavigationPropertyWithoutAnnotations);
                        // As for plain properties, enum and relationship keys are prefixed with
                        // the current segment name and added directly to the final result.
                        elementByQuery.EnumProperties.UpdateKeysAndAddPropertiesToResult(result.EnumProperties, currentNavigationPropertyWithoutAnnotations);
                        elementByQuery.Relationships.UpdateKeysAndAddPropertiesToResult(result.Relationships, currentNavigationPropertyWithoutAnnotations);
                    }
                    // The continue skips the stereotype check and caching, so the next step starts
                    // from a null context.
                    continue;

                }

                // When the segment's ContextStereoType annotation is not in the reached element's
                // stereotype hierarchy, the context is cleared and left uncached.
                if (isBuiltIn && _contextElement != null && _contextStereoType != null &&
                    currentNavigationPropertyAnnotation.TryGetValue("ContextStereoType", out string requiredStereoTypeId) && !_contextStereoType.HierarchicalSuperStereotypeId.Contains(requiredStereoTypeId))
                {
                    // No Stereotype found for propertyData in annotation
                    isBuiltIn = false;
                    // update the context element
                    _contextElement = null;
                    // With both fields null, later steps and the final lookup of the last segment
                    // run against an empty context.
                    _contextStereoType = null;
                }

                // add property to cache
                if (isBuiltIn && !_navigationContextCache.ContainsKey(currentNavigationPath))
                {
                    // The element reached is stored under the joined path, so later requested
                    // properties sharing a prefix such as "A.B" reuse it.
                    _navigationContextCache.Add(currentNavigationPath, _contextElement);
                }
            }

            // Only the context fields survive traversal; the per-property lists must be empty
            // before the last segment is looked up in ExecuteQuery.
            _queryProperties.Clear(); // don't keep the results from intermediate query properties
            _queryEnumProperties.Clear();
            _queryRelationshipProperties.Clear();

            // ExecuteQuery then resolves just this last segment against the navigated context.
            _propertyNavigationPath = navigationParts.Last();
        }

        /// <inheritdoc />
        protected override bool GetStereoTypeIsAvailableInContext(StereoTypeObject stereoType, StereoTypeObject currentStereoType, bool queryStereoTypesForCreateOfEntity)
        {
            // An exact stereotype match, ignoring version, is accepted at once; only on a mismatch
            // is the base class's hierarchy check consulted.
            bool availableInContext = stereoType.EntityId.EqualsIgnoreVersion(currentStereoType.EntityId);

            if (!availableInContext)
            {
                // check the stereotype hierarchy for matches
                availableInContext = base.GetStereoTypeIsAvailableInContext(stereoType, currentStereoType, queryStereoTypesForCreateOfEntity);
            }
            return availableInContext;
        }

        /// <inheritdoc />
        protected override bool GetStereoTypeIsAvailableInContext(StereoTypeObject stereoType, StereoTypeObject currentStereoType, HashSet<long> prohibitedStereoTypeIds)
        {
            // Same shortcut as above for the variant that takes prohibited stereotype ids; those
            // ids are applied only in the base check, not to an exact match.
            bool availableInContext = stereoType.EntityId.EqualsIgnoreVersion(currentStereoType.EntityId);

            if (!availableInContext)
            {
                // check the stereotype hierarchy for matches
                availableInContext = base.GetStereoTypeIsAvailableInContext(stereoType, currentStereoType, prohibitedStereoTypeIds);
            }
            return availableInContext;
        }

        /// <summary>
        /// Enforces depth rules. A path such as "StereoType.Name" (two parts) always passes.
        /// "A.B.C" passes only with recursiveSearch set, and a single part is always rejected.
        /// </summary>
        private void AssertNavigationPath(string[] navigationParts, string propertyNavigationPath, bool recursiveSearch)
        {
            if (navigationParts.Length < 2)
            {
                throw new ArgumentException("Property name is not valid.");
            }
            if (navigationParts.Length != 2 && !recursiveSearch)
            {
                throw new ArgumentException($"Property navigation is allowed to a depth of 1 only (e.g. StereoType.Name). For a full search the flag RecursiveSearch has to be set!{System.Environment.NewLine}Invalid property path: {propertyNavigationPath}");
            }
        }

        #endregion
    }
}
