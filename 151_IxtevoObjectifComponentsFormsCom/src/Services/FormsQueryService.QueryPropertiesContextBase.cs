using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using static Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers.MemberInfoHelper;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    internal partial class QueryPropertiesContextBase
    {
        private bool TryGetPropertyValue(string propertyName, EntityObjectBase contextEntity, out object currentContextElement,
            ref ICollection<QueryPropertyViewData> queryProperties,
            ref ICollection<QueryEnumPropertyViewData> queryEnumProperties,
            ref ICollection<QueryRelationshipPropertyViewData> queryRelationshipProperties,
            StereoTypeObject originalContextStereoType,
            RelationshipPropertyKind relationshipProperty = RelationshipPropertyKind.None,
            bool? contextIsSource = null,
            EntityId queryInstanceId = null,
            IEnumerable<string> requestedAdditionalProperties = null,
            StereoTypeObject requestedPropsContextStereoType = null,
            bool? disableAvailableInStereotypeSearch = null)
        {
            // Optional arguments left null fall back to the request-wide settings. Both are
            // dereferenced later (.Value, HierarchicalSuperStereotypeId), so they must resolve to
            // non-null values here.
            if (disableAvailableInStereotypeSearch == null)
            {
                disableAvailableInStereotypeSearch = _requestedProperties.DisableAvailableInStereotypeSearch;
            }

            if (requestedPropsContextStereoType == null)
            {
                requestedPropsContextStereoType = _requestedPropsContextStereoType;
            }

            // The out parameter is set before the null check so that every return path, including
            // the throw, leaves it assigned.
            currentContextElement = null;

            if (contextEntity == null)
                throw new ArgumentNullException(nameof(contextEntity));

            ElementObject contextEntityAsElement = contextEntity.ToElement();
            EntityId contextEntityId = contextEntity.GetEntityId();
            StereoTypeObject contextStereoTypeObject = contextEntityAsElement?.GetStereoType(_service);
            Type contextElementType = contextEntity.InstanceType;

            object calculatedPropertyValue = null;
            object collectionPropertyValue = null;
            bool isReadOnly = false;

            var contextEntityPropertyInfo = (MemberInfo)null;

            // Calculated properties take precedence over a regular member of the same name. They
            // are only looked up for RelationshipPropertyKind.None.
            ICalculatedQueryProperty calcProp = GetCalculatedProperty(relationshipProperty, propertyName, contextEntity, contextElementType,
                ref isReadOnly, out calculatedPropertyValue);
            ICollectionQueryProperty collectionProp = null;
            if (calcProp == null)
            {
                // The lookup matches the exact, case-sensitive name and takes the first public
                // property. A member that the query ignores is treated as missing, so resolution
                // then moves on to the extension and collection lookups.
                contextEntityPropertyInfo = contextElementType.GetProperties().FirstOrDefault(pi => pi.Name == propertyName);
                // check, whether the regular property is not ignored or whether a regular "property"/method is not found
                if (contextEntityPropertyInfo == null || PropertyInfoHelper.IgnorePropertyByQuery(contextEntityPropertyInfo as PropertyInfo))
                {
                    // get general EntityWrapperProperty in which the provided Extension is defined 
                    contextEntityPropertyInfo = TypeHelper.TryFindEntityWrapperExtension(contextElementType, propertyName);

                    // check, whether no EntityWrapper extension property was found and the context element is a domainwrapper
                    if (contextEntityPropertyInfo == null)
                    {
                        // case for the domain wrapper instance - check tool extensions
                        if (contextEntity is DomainWrapperObject)
                        {
                            // A domain wrapper with no matching member or wrapper extension is
                            // retried on its element. If ToElement returns null, the recursive
                            // call throws ArgumentNullException at the null check. This call does
                            // not pass disableAvailableInStereotypeSearch, so the nested call
                            // reads it again from _requestedProperties.
                            return TryGetPropertyValue(propertyName, contextEntityAsElement, out currentContextElement, ref queryProperties, ref queryEnumProperties, ref queryRelationshipProperties,
                              originalContextStereoType, relationshipProperty, contextIsSource, queryInstanceId, requestedAdditionalProperties, requestedPropsContextStereoType);

                        }

                        // not a regular property/method - check for a collection name instead
                        collectionProp = GetCollectionProperty(relationshipProperty, propertyName, contextEntity, contextElementType, originalContextStereoType
                          ,ref isReadOnly, out collectionPropertyValue);

                        // None of the four sources (calculated, member, wrapper extension,
                        // relationship collection) matched the name. The caller gets false and
                        // nothing is added to any output list.
                        if (collectionProp == null)
                        {
                            return false;
                        }
                    }
                }
            }

            // specific member read-only (then ignore security policy) or given property name is calculated, i.e. no setter and should be read-only
            isReadOnly = isReadOnly || GetPropertyIsReadOnly(contextEntity, contextEntityPropertyInfo, _checkFormAccessRestriction);

            object contextInstance = contextEntity?.Instance;

            // The value comes from the source that matched, in the same priority order used above:
            // calculated, then collection, then the member read from the instance.
            var contextEntityValue = calcProp != null ? calculatedPropertyValue : collectionProp != null ? collectionPropertyValue : GetContextEntityValue(contextInstance, contextEntityPropertyInfo);

            // property is a member of type UnitInSpecificScale
            if (CreatePropertyWithUnitType(propertyName, contextEntity, contextEntityPropertyInfo,
                contextEntityValue, ref queryProperties, isReadOnly))
                return true;

            // This wraps the raw value so stereotypes and states can be recognised by type. Branch
            // order matters: stereotype and state values are handled before the relationship kinds
            // are considered.
            currentContextElement = EntityObjectProvider.GetEntityObject(_service, contextEntityValue);

            if (currentContextElement is StereoTypeObject)
            {
                // A stereotype value only makes sense on an element. Domain wrappers are retried
                // on their element, and any other context yields false.
                if (!(contextEntity is ElementObject))
                {
                    if (contextEntity is DomainWrapperObject)
                    {
                        // case for the domain wrapper instance - check tool extensions
                        return TryGetPropertyValue(propertyName, contextEntity.ToElement(), out currentContextElement, ref queryProperties, ref queryEnumProperties, ref queryRelationshipProperties,
                                originalContextStereoType, relationshipProperty, contextIsSource, queryInstanceId, requestedAdditionalProperties, requestedPropsContextStereoType);
                    }
                    return false;
                }
                QueryEnumPropertyViewData stereoTypeProperty = GetStereoTypePropertyValue(propertyName, contextEntity, (StereoTypeObject)currentContextElement, requestedPropsContextStereoType, disableAvailableInStereotypeSearch.Value, isReadOnly);
                queryEnumProperties.Add(stereoTypeProperty);
            }
            else if (currentContextElement is StateObject || propertyName == nameof(IElement.CurrentState))
            {
                GetStatePropertyValue(propertyName, currentContextElement as StateObject, contextEntity, originalContextStereoType,
                  requestedPropsContextStereoType, isReadOnly, disableAvailableInStereotypeSearch.Value, ref queryEnumProperties);
            }

            else if (contextEntityPropertyInfo is PropertyInfo && relationshipProperty == RelationshipPropertyKind.Single)
            {
                return GetSimpleReferenceProperty(propertyName, contextEntity, contextEntityPropertyInfo, contextEntityValue, contextIsSource,
                    ref queryRelationshipProperties, queryInstanceId, requestedAdditionalProperties);
            }

            else if (relationshipProperty == RelationshipPropertyKind.Multiple)
            {
                return GetCollectionReferenceProperty(propertyName, contextInstance, contextElementType, contextEntity, contextEntityPropertyInfo, 
                  contextEntityValue, contextIsSource, ref queryRelationshipProperties, queryInstanceId, requestedAdditionalProperties);
            }
            else if (contextEntityValue is Enum)
            {
                QueryEnumPropertyViewData result = GetBuiltInEnumProperty(contextEntityPropertyInfo, contextEntityAsElement, contextStereoTypeObject, contextEntityValue, propertyName, false);
                // A null result means the enum has no representation for this context, so the
                // property is reported as not found.
                if(result == null)
                {
                    return false;
                }
                queryEnumProperties.Add(result);
            }
            else
            {
                QueryPropertyViewData queryProperty = new QueryPropertyViewData
                {
                    Key = propertyName,
                    ContextEntityId = contextEntityId,
                    ContextStereoTypeId = contextStereoTypeObject?.EntityId,
                    ContextStereoTypeHierarchy = contextStereoTypeObject?.HierarchicalSuperStereotypeId,
                    IsReadOnly = isReadOnly
                };
                if (calcProp != null)
                {
                    queryProperty.PropertySource = QueryPropertySourceKind.Calculated;
                    // Calculated DateTime values, including nullable ones, are flagged as UTC so
                    // the client can convert them for display.
                    if (calcProp.PropertyType == typeof(DateTime) || calcProp.PropertyType == typeof(DateTime?))
                    {
                        queryProperty.IsUtc = true;
                    }
                }
                else if (contextEntity is DomainWrapperObject)
                {
                    if (contextEntityPropertyInfo != null)
                    {
                        var domainElementInstanceProperty = contextEntityPropertyInfo.GetCustomAttribute<DomainElementInstancePropertyAttribute>();
                        // On a domain wrapper, members marked with
                        // DomainElementInstancePropertyAttribute are reported as instance
                        // extensions. All other members, and the case where no member info exists,
                        // count as object builder extensions.
                        queryProperty.PropertySource = domainElementInstanceProperty != null ? QueryPropertySourceKind.InstanceExtension : QueryPropertySourceKind.ObjectBuilderExtension;
                    }
                    else
                    {
                        queryProperty.PropertySource = QueryPropertySourceKind.ObjectBuilderExtension;
                    }
                }
                else if (contextEntity is ElementObject)
                { 
                    queryProperty.PropertySource = QueryPropertySourceKind.InstanceExtension;
                }
                queryProperty.SetValueAndPropertyTypeKind(contextEntityValue);
                if (contextEntity is StateObject || contextEntity is StereoTypeObject)
                {
                    // On states and stereotypes the flag is left as null (unknown) rather than
                    // computed from the value.
                    queryProperty.InitiallyEmptyOrDefault = null;
                }
                else
                {
                    // An empty string and null both count as initially empty. A value of 0 or
                    // false counts as not empty.
                    queryProperty.InitiallyEmptyOrDefault = queryProperty.Value == null || queryProperty.Value.ToString() == string.Empty;
                }
                queryProperties.Add(queryProperty);

                if (contextEntity is StateObject)
                {
                    IState state = ((StateObject)contextEntity).Instance as IState;
                    if (state != null)
                    {
                        // requestedPropsContextStereoType is dereferenced here. It is only null if
                        // both the argument and _requestedPropsContextStereoType are null, which
                        // throws. Ids are joined with ';', for example two ids "a" and "b" give
                        // "a;b".
                        IEnumerable<string> availableInStereoTypeIds = state.StateMachine.GetDefaultStereoTypeBehaviorStereoTypeIds(requestedPropsContextStereoType.HierarchicalSuperStereotypeId);
                        if (availableInStereoTypeIds.Any())
                        {
                            queryProperty.AvailableInStereoTypeId = String.Join(";", availableInStereoTypeIds); ;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if the session service contains a query service for revisions - then query property is readonly
        /// </summary>
        protected bool GetPropertyIsReadOnly()
        {
            // check if it is a revision query
            return _service.IsRevisionQuery;
        }

        /// <summary>
        /// Checks wether the property should be read-only or not
        /// If it is a revision query, then every property will be readonly
        /// </summary>
        protected bool GetPropertyIsReadOnly(EntityObjectBase contextEntity, AccessKind rightToCheck = AccessKind.Write)
        {
            // check if it is a revision query
            if (GetPropertyIsReadOnly())
            {
                // A revision query forces every property to read-only, before any per-entity check
                // runs.
                return true;
            }
            // check if entity being queried is a revision... then return early
            if (contextEntity != null && contextEntity.IsRevision)
            {
                return true;
            }
            // check if the entity being queried is a stereotype - in this case ignore the ElementAccessKind of the stereotype itself since it is ignored in policy enforcement anyway
            else if (contextEntity != null && contextEntity is StereoTypeObject || contextEntity is StateObject)
            {
                return true;
            }
            else if (contextEntity?.EntityId != null && contextEntity.EntityId.Version != 0 && !contextEntity.EntityId.ElementAccessKind.HasFlag(rightToCheck) && contextEntity.EntityId.ElementAccessKind != AccessKind.None)
            {
                return true;
            }
            return false;
        }

        protected bool GetPropertyIsReadOnly(EntityObjectBase contextEntity, MemberInfo memberInfo, bool checkFormAccessRestriction)
        {
            AccessKind rightToCheck = AccessKind.Write;
            // CurrentState needs only the Execute right, so a user without Edit can still change
            // state.
            if(memberInfo != null && memberInfo.Name == nameof(IElement.CurrentState))
            {
                // only execute right is necessary to obtain the current state property
                rightToCheck = AccessKind.Read;
            }
            // The result is read-only if either the entity-level check or the member-level check
            // says so.
            return GetPropertyIsReadOnly(contextEntity, rightToCheck) || (memberInfo != null && memberInfo.IsReadOnlyProperty(checkFormAccessRestriction));
        }

        private ICalculatedQueryProperty GetCalculatedProperty(
          RelationshipPropertyKind relationshipProperty, string propertyName, EntityObjectBase contextEntityAsElement, Type contextElementType,
            ref bool isReadOnly, out object calculatedPropertyValue)
        {
            calculatedPropertyValue = null;
            // Relationship and reference queries never resolve to calculated properties.
            if (relationshipProperty != RelationshipPropertyKind.None)
            {
                return null;
            }
            
            var collectionType = contextElementType;

            // In a revision query the calculated properties are registered on the revisioned
            // entity type, not on the revision type. If no mapping exists, nothing is calculated.
            if (_service.IsRevisionQuery)
            {
                collectionType = GetRevisionCollectionType(contextElementType);
                if (collectionType == null)
                {
                    return null;
                }
            }

            var calcProp = CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(collectionType).FirstOrDefault(prop => prop.PropertyName == propertyName);

            if (calcProp == null)
                return null;

            // This is set only once a calculated property has matched. Failed lookups leave the
            // caller's flag unchanged.
            isReadOnly = true; // the calculated properties are per se read only...

            Hashtable propertyValues;
            // The key uses the invariant culture so it matches the keys the calculated property
            // writes into the result table.
            string key = contextEntityAsElement.Id.ToString(CultureInfo.InvariantCulture);
            if (_service.IsRevisionQuery)
            {

                Hashtable dummyIns, dummyEmpty;
                // Only the property values table is used. The other out tables are discarded.
                calcProp.GetPropertyValuesByKey(_service.Session.GetNHibernateSession(),
                    _service.ContextRevisionPointId, new List<Hashtable>(), null, null, new List<string>{key},
                    out dummyEmpty, out propertyValues, out dummyIns);
            }
            else
            {
                Hashtable dummyIns, dummyEmpty;
                calcProp.GetPropertyValuesByKey(_service.Session.GetNHibernateSession(), new List<Hashtable>(), null, null, new List<string> {key},
                    out dummyEmpty, out propertyValues, out dummyIns);
            }
            // A key absent from the result means no value for this entity, so null is used instead
            // of an exception.
            calculatedPropertyValue = propertyValues.ContainsKey(key) ? propertyValues[key] : null;

            return calcProp;
        }

        private ICollectionQueryProperty GetCollectionProperty(RelationshipPropertyKind relationshipProperty, string propertyName,
          EntityObjectBase contextEntityAsElement, Type contextElementType, StereoTypeObject contextStereoTypeObject
          ,ref bool isReadOnly, out object collectionPropertyValue)
        {
            // This is set to true before any early return. The caller only reaches this method
            // when nothing else matched, and it returns false whenever this method returns null.
            isReadOnly = true; // the collections are per se read only...
            collectionPropertyValue = null;

            // only on element level possible
            if (relationshipProperty != RelationshipPropertyKind.None)
            {
                return null;
            }

            // no collections on revisions without a revisioned entity type
            if (_service.IsRevisionQuery && GetRevisionCollectionType(contextElementType) == null)
            {
                return null;
            }

            // Collections are defined by relationship stereotypes, so a context without a
            // stereotype has none.
            if (contextStereoTypeObject == null)
            {
                return null;
            }

            // first try targetstereotypes (rship from this stereotype to another)
            var targetStereoType = contextStereoTypeObject.GetRshipTargetStereotypes(_service).FirstOrDefault(s => s.Name == propertyName);
            // A name found among the target stereotypes makes this entity the relationship source.
            // If the name only matches a source stereotype, it is the target. Targets win when
            // both match.
            var isCollectionSource = targetStereoType != null;

            // if not found try sourcestereotypes (rship from another stereotype to this one)
            if (targetStereoType == null)
                targetStereoType = contextStereoTypeObject.GetRshipSourceStereoTypes(_service).FirstOrDefault(s => s.Name == propertyName);

            if (targetStereoType == null)
                return null;

            IStereoType contextStereoType = contextStereoTypeObject.Instance as IStereoType;
            IStereoType rshipStereoType = targetStereoType.Instance as IStereoType;

            // Revision stereotypes are mapped back to their live stereotypes. If the mapping is
            // not possible, no collection is produced.
            if (_service.IsRevisionQuery)
            {
                var contextStereoTypeRevision = contextStereoTypeObject.Instance as IStereoTypeRevision;
                var rshipStereoTypeRevision = targetStereoType.Instance as IStereoTypeRevision;

                if (contextStereoTypeRevision == null || rshipStereoTypeRevision == null)
                {
                    return null;
                }

                contextStereoType = contextStereoTypeRevision.GetStereoType(_service.Session);
                rshipStereoType = rshipStereoTypeRevision.GetStereoType(_service.Session);
            }

            if (contextStereoType == null || rshipStereoType == null)
                return null;

            var collection = new CollectionQueryProperty()
            {
                CollectionName = targetStereoType.Name,
                ContextStereoType = contextStereoType,
                ContextType = contextElementType,
                RshipStereoType = rshipStereoType,
                RshipType = typeof(ArtifactRelationship),
                IsSourceOfRship = isCollectionSource
            };

            Hashtable propertyValues;
            string key = contextEntityAsElement.Id.ToString(CultureInfo.InvariantCulture);
            if (_service.IsRevisionQuery)
            {
                Hashtable dummyIns, dummyEmpty;
                collection.GetPropertyValuesByKey(_service.Session,
                    _service.ContextRevisionPointId, new List<Hashtable>(), new List<string> {key},
                    out dummyEmpty, out propertyValues, out dummyIns);
            }
            else
            {
                Hashtable dummyIns, dummyEmpty;
                collection.GetPropertyValuesByKey(_service.Session, new List<Hashtable>(), new List<string> {key},
                    out dummyIns, out propertyValues, out dummyEmpty);
            }
            // A missing key gives a null collection value rather than an empty collection.
            collectionPropertyValue = propertyValues.ContainsKey(key) ? propertyValues[key] : null;

            return collection;
        }

        private Type GetRevisionCollectionType(Type contextElementType)
        {
            // The wrapper revision check must come before the general IRevision check. Otherwise a
            // wrapper revision that also implements IRevision would be resolved through the wrong
            // attribute.
            if (typeof(AbstractDomainEntityWrapperRevision).IsAssignableFrom(contextElementType))
            {
                return RevisionOfDomainEntityWrapper.GetFromType(contextElementType)?.EntityType;
            }
            if (typeof(IRevision).IsAssignableFrom(contextElementType))
            {
                return RevisionedEntityTypeAttribute.GetFromType(contextElementType)?.EntityType;
            }

            return null;
        }

        private QueryEnumPropertyViewData GetStereoTypePropertyValue(
          string propertyName, EntityObjectBase contextEntity, StereoTypeObject stereoType, StereoTypeObject requestedPropsContextStereoType, bool disableAvailableInStereotypeSearch, bool isReadOnly)
        {
            var contextEntityAsElement = contextEntity?.ToElement();
            var contextStereoTypeObject = contextEntityAsElement?.GetStereoType(_service);

            var stProperty = new QueryEnumPropertyViewData
            {
                Key = propertyName,
                EntityId = stereoType.GetEntityId(),
                ContextEntityId = contextEntity?.GetEntityId(),
                ContextStereoTypeId = contextStereoTypeObject?.EntityId,
                ContextStereoTypeHierarchy = contextStereoTypeObject?.HierarchicalSuperStereotypeId,
                TypeName = typeof(IStereoType).FullName,
                IsReadOnly = isReadOnly,
                SelectedValue = new QueryEnumPropertyValueViewData
                {
                    Key = stereoType.HierarchicalSuperStereotypeId,
                    EntityId = stereoType.GetEntityId(),
                    Value = stereoType.Name
                },
                AvailableValues = new ViewDataCollection<QueryEnumPropertyValueViewData>(),
                InitiallyEmptyOrDefault = null, // stereotype cannot be empty or null
                PropertySource = QueryPropertySourceKind.InstanceExtension
            };

            // When the search is disabled or the entity is read-only, only the current stereotype
            // is offered, and only if it is available. Otherwise every sub-stereotype of the
            // requested context stereotype is checked against the prohibited ids.
            if (disableAvailableInStereotypeSearch || GetPropertyIsReadOnly(contextEntity))
            {
                if (GetStereoTypeIsAvailableInContext(stereoType, stereoType, contextStereoTypeObject == null))
                {
                    InitAvailableStereoType(stProperty.AvailableValues, stereoType);
                }
            }
            else
            {
                // Prohibited ids are computed once so that each candidate is checked with a set
                // lookup instead of a full rights query.
                var prohibitedStereoTypeIds = GetInsufficientRightsStereoTypeIds(stereoType, contextStereoTypeObject == null);

                // requestedPropsContextStereoType must be non-null here.
                var stereoTypesWithAllSubStereoTypes = requestedPropsContextStereoType.GetStereoTypeWithAllSubStereoTypes(_service);
                foreach (var st in stereoTypesWithAllSubStereoTypes)
                {
                    if (GetStereoTypeIsAvailableInContext(st, stereoType, prohibitedStereoTypeIds))
                    {
                        InitAvailableStereoType(stProperty.AvailableValues, st);
                    }
                }
            }

            // check if selected value is available in context
            if (stProperty.AvailableValues.Items.All(item => item.Key != stProperty.SelectedValue.Key))
            {
                // it is not - so set the first available stereotype value as selected value 
                stProperty.SelectedValue = stProperty.AvailableValues.Items.FirstOrDefault();
            }

            return stProperty;
        }

        protected void InitAvailableStereoType(ViewDataCollection<QueryEnumPropertyValueViewData> availableValues, StereoTypeObject stereoType)
        {
            availableValues.Add(new QueryEnumPropertyValueViewData
            {
                Key = stereoType.HierarchicalSuperStereotypeId,
                EntityId = stereoType.GetEntityId(),
                Value = stereoType.Name
            });
        }

        /// <summary>
        /// Checks, if stereotype is available in the context of the current stereotype.
        /// In this case, the stereotypes instance must exist in the current stereotype's profile (which must correspond to the context's profile)
        /// and have the same parent stereotype.
        /// Furthermore, the list of focused functional scopes is checked...
        /// </summary>
        protected virtual bool GetStereoTypeIsAvailableInContext(StereoTypeObject stereoType, StereoTypeObject currentStereoType, bool queryStereoTypesForCreateOfEntity)
        {
            // check if revision stereo type - then stereotype is generally available 
            if (currentStereoType.IsRevision)
            {
                // The revision test is made on the current stereotype. The next overload tests the
                // candidate itself.
                return true;
            }
            return GetStereoTypeIsAvailableInContext(stereoType, queryStereoTypesForCreateOfEntity);
        }

        /// <summary>
        /// Checks, if stereotype is available in the context of the current stereotype.
        /// In this case, the stereotypes instance must exist in the current stereotype's profile (which must correspond to the context's profile)
        /// and have the same parent stereotype.
        /// Furthermore, the list of focused functional scopes is checked...
        ///
        /// Performance optimized version
        /// </summary>
        protected virtual bool GetStereoTypeIsAvailableInContext(StereoTypeObject stereoType, StereoTypeObject currentStereoType, HashSet<long> prohibitedStereoTypeIds)
        {
            // check if revision stereo type - then stereotype is generally available 
            if (currentStereoType.IsRevision)
            {
                return true;
            }
            return GetStereoTypeIsAvailableInContext(stereoType, prohibitedStereoTypeIds);
        }

        /// <summary>
        /// Checks, if stereotype is available in the context of the current stereotype.
        /// In this case, the stereotypes instance must exist in the current stereotype's profile (which must correspond to the context's profile)
        /// and have the same parent stereotype.
        /// Furthermore, the list of focused functional scopes is checked...
        /// </summary>
        protected virtual bool GetStereoTypeIsAvailableInContext(StereoTypeObject stereoType, bool queryStereoTypesForCreateOfEntity)
        {
            // check if revision stereo type - then stereotype is generally available 
            if (stereoType.IsRevision)
            {
                return true;
            }
            // Both the profile check and the functional-scope check must pass. The scope check is
            // skipped when the profile check fails.
            return IsStereoTypeAvailableInCurrentProfile(stereoType)
                && IsStereoTypeAvailableInFunctionalScopes(stereoType, queryStereoTypesForCreateOfEntity);
        }

        /// <summary>
        /// Checks, if stereotype is available in the context of the current stereotype.
        /// In this case, the stereotypes instance must exist in the current stereotype's profile (which must correspond to the context's profile)
        /// and have the same parent stereotype.
        /// Furthermore, the list of prohibited stereotypes is checked...
        /// 
        /// Performance optimized version
        /// </summary>
        protected virtual bool GetStereoTypeIsAvailableInContext(StereoTypeObject stereoType, HashSet<long> prohibitedStereoTypeIds)
        {
            // check if revision stereo type - then stereotype is generally available 
            if (stereoType.IsRevision)
            {
                return true;
            }
            // A candidate is available when it is in the current profile and its Id is not in the
            // prohibited set.
            return IsStereoTypeAvailableInCurrentProfile(stereoType)
                && !prohibitedStereoTypeIds.Contains(stereoType.Id);
        }
    }
}
