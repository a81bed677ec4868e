/*
 * Extension methods that let QueryPropertiesService answer stereotype, state machine and property
 * questions against either live entities or revision snapshots. Most methods branch on
 * service.IsRevisionQuery. The live path casts the wrapper's Instance to IStereoType or IElement
 * and scopes lookups with ContextProjectOrOrganization. The revision path casts to the revision
 * interfaces and scopes with ContextRevisionPointId or ContextProjectOrOrganizationRevision.
 * Entities found are wrapped through EntityObjectProvider using service.Session. Several methods
 * have no revision path and throw NotImplementedException when the service is in revision mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using IElementRevisionExtension = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions.IElementRevisionExtension;
using IStereoTypeRevisionExtension = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions.IStereoTypeRevisionExtension;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    internal static class QueryPropertiesServiceExtension
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(QueryPropertiesServiceExtension));

        /// <summary>
        /// Resolves the named stereotype through the context-or-global helper for the current mode.
        /// The revision branch returns the revision's IStereoTypeId rather than its own Id.
        /// </summary>
        internal static long GetContextStereoTypeId(this QueryPropertiesService service, string contextStereoTypeName)
        {
            if (service.IsRevisionQuery)
                return IStereoTypeRevisionExtension.GetContextOrGlobalStereoType(service.Session, contextStereoTypeName, service.ContextRevisionPointId, service.ContextProjectOrOrganizationRevision).IStereoTypeId;
            else
                return IStereoTypeExtension.GetContextOrGlobalStereoType(service.Session, contextStereoTypeName, service.ContextProjectOrOrganization).Id;
        }

        /// <summary>
        /// Resolves a global stereotype from a CLR full type name and returns null when nothing
        /// matches. In revision mode the name is first matched against the known entity and wrapper
        /// types. A revision type is then mapped back to the entity type it revisions, and that
        /// entity type's FullName is looked up at ContextRevisionPointId. For example, a revision
        /// class whose RevisionedEntityTypeAttribute names entity type X is resolved as X.
        /// </summary>
        internal static StereoTypeObject GetGlobalStereoTypeByFullName(this QueryPropertiesService service, string stereoTypeFullName)
        {
            StereoTypeObject result = null;

            if (!service.IsRevisionQuery)
            {
                // The bool returned by the try-get is discarded; the null check on the out value
                // alone decides whether a wrapper is built.
                IStereoTypeExtension.TryGetGlobalStereoTypeByFullTypeName(service.Session, stereoTypeFullName, out IStereoType globalStereoType);
                if (globalStereoType != null)
                    result = EntityObjectProvider.GetStereoType(service.Session, globalStereoType);
                return result;
            }
            else
            {
                // Exact string equality on FullName; an unknown name returns null here before any
                // session lookup.
                Type entityType = EntityService.GetKnownEntityAndEntityWrapperTypes().FirstOrDefault(t=> t.FullName == stereoTypeFullName);
                if (entityType == null)
                    return null;

                // IRevision is tested before the wrapper-revision base, and a type matching
                // neither keeps its own name. Either attribute lookup can yield null through ?.,
                // which the check below turns into a null result.
                if (typeof(IRevision).IsAssignableFrom(entityType))
                    entityType = RevisionedEntityTypeAttribute.GetFromType(entityType)?.EntityType;
                else if (typeof(AbstractDomainEntityWrapperRevision).IsAssignableFrom(entityType))
                    entityType = RevisionOfDomainEntityWrapper.GetFromType(entityType)?.EntityType;

                if (entityType == null)
                    return null;

                IStereoTypeRevisionExtension.TryGetGlobalStereoTypeByFullTypeName(service.Session, entityType.FullName, service.ContextRevisionPointId, out IStereoTypeRevision globalStereoType);
                if (globalStereoType != null)
                    result = EntityObjectProvider.GetStereoType(service.Session, globalStereoType);
                return result;
            }
        }

        /// <summary>
        /// Lists the relationship stereotypes in which the context stereotype takes part. It
        /// returns those where it is the source when contextIsSource is true, and those where it is
        /// the target otherwise. The source or target query is scoped to the live or revision
        /// context, and each result is wrapped with the session.
        /// </summary>
        internal static IList<StereoTypeObject> GetArtifactRelationships(this StereoTypeObject contextStereoType, QueryPropertiesService service, bool contextIsSource)
        {
            if (!service.IsRevisionQuery)
            {
                IStereoType stereoType = contextStereoType.Instance as IStereoType;
                var relationshipStereoTypes = contextIsSource ? stereoType.GetArtifactRelationshipsAsSource(service.Session, service.ContextProjectOrOrganization).ToList() : stereoType.GetArtifactRelationshipsAsTarget(service.Session, service.ContextProjectOrOrganization).ToList();
                return relationshipStereoTypes.Select(i => EntityObjectProvider.GetStereoType(service.Session, i)).ToList();
            }
            else
            {
                IStereoTypeRevision stereoType = contextStereoType.Instance as IStereoTypeRevision;
                var relationshipStereoTypes = contextIsSource ? stereoType.GetArtifactRelationshipsAsSource(service.Session, service.ContextProjectOrOrganizationRevision).ToList() : stereoType.GetArtifactRelationshipsAsTarget(service.Session, service.ContextProjectOrOrganizationRevision).ToList();
                return relationshipStereoTypes.Select(i => EntityObjectProvider.GetStereoType(service.Session, i)).ToList();
            }
        }

        /// <summary>
        /// Live mode only; the call fails in revision mode instead of returning an empty list.
        /// </summary>
        internal static IList<IStateMachine> GetAllContextStateMachine(this StereoTypeObject contextStereoType, QueryPropertiesService service)
        {
            if (!service.IsRevisionQuery)
                return IStateMachineExtension.GetAllContextStateMachine(contextStereoType.Instance as IStereoType, service.Session, service.ContextProjectOrOrganization).ToList();
            throw new NotImplementedException("extension method GetAllContextStateMachine not implemented for revision");
        }

        /// <summary>
        /// Wraps the hierarchy returned by the helper, which is scoped to the context project or
        /// organization.
        /// </summary>
        internal static IList<StereoTypeObject> GetStereoTypeWithAllSubStereoTypes(this StereoTypeObject contextStereoType, QueryPropertiesService service)
        {
            if (!service.IsRevisionQuery)
                return IStereoTypeExtension.GetStereoTypeHierarchyWithoutObjectifTypeStereotypes(contextStereoType.Instance as IStereoType, service.Session, service.ContextProjectOrOrganization).Select(i => EntityObjectProvider.GetStereoType(service.Session, i)).ToList();
            throw new NotImplementedException("extension method GetStereoTypeWithAllSubStereoTypes not implemented for revision");
        }

        /// <summary>
        /// Unlike the hierarchy query above, this helper receives only the session, so no context
        /// scope is passed. Revision mode throws.
        /// </summary>
        internal static IList<StereoTypeObject> GetAllSubStereoTypes(this StereoTypeObject contextStereoType, QueryPropertiesService service)
        {
            if (!service.IsRevisionQuery)
                return IStereoTypeExtension.GetAllSubStereoTypes(contextStereoType.Instance as IStereoType, service.Session).Select(i => EntityObjectProvider.GetStereoType(service.Session, i)).ToList();
            throw new NotImplementedException("extension method GetAllSubStereoTypes not implemented for revision");
        }

        /// <summary>
        /// Looks the property up by path on the context stereotype. Revision mode throws before any
        /// lookup, and a missing property yields null rather than an empty wrapper.
        /// </summary>
        internal static PropertyObject GetProperty(this StereoTypeObject contextStereoType, string path, QueryPropertiesService service)
        {
            object property = null;
            if (!service.IsRevisionQuery)
            {
                property = IStereoTypeExtension.GetProperty(contextStereoType.Instance as IStereoType, path, service.ContextProjectOrOrganization);
            }
            else
            {
                throw new NotImplementedException("extension method GetProperty not implemented for revision");
            }

            if (property != null)
                return EntityObjectProvider.GetProperty(service.Session, property);

            return null;
        }

        /// <summary>
        /// Keeps the behaviours whose stereotype's HierarchicalSuperStereotypeId begins with the
        /// given id. The string.StartsWith(string) overload is culture-sensitive. A null machine or
        /// blank id returns null, not an empty list; the callers below turn that null into an empty
        /// list.
        /// </summary>
        internal static IList<StereoTypeBehaviour> GetDefaultStereoTypeBehavior(this IStateMachine stateMachine, string hierarchicalStereoTypeId)
        {
            if (stateMachine == null || string.IsNullOrWhiteSpace(hierarchicalStereoTypeId))
                return null;

            return stateMachine.StereoTypeBehaviours.Where(behave => behave.StereoType.HierarchicalSuperStereotypeId.StartsWith(hierarchicalStereoTypeId)).ToList();
        }

        /// <summary>
        /// Revision counterpart of the filter above, with the same prefix rule and the same null
        /// return.
        /// </summary>
        internal static IList<StereoTypeBehaviourRevision> GetDefaultStereoTypeBehavior(this IStateMachineRevision stateMachineRevision, string hierarchicalStereoTypeId)
        {
            if (stateMachineRevision == null || string.IsNullOrWhiteSpace(hierarchicalStereoTypeId))
                return null;

            return stateMachineRevision.StereoTypeBehaviours.Where(behave => behave.StereoType.HierarchicalSuperStereotypeId.StartsWith(hierarchicalStereoTypeId)).ToList();
        }

        /// <summary>
        /// Dispatches on the runtime type of the wrapped instance rather than on
        /// service.IsRevisionQuery, trying the live machine first and then the revision. A null
        /// wrapper, or an instance of neither type, gives an empty list.
        /// </summary>
        internal static IList<StereoTypeObject> GetDefaultStereoTypeBehaviorStereoTypes(this StateMachineObject stateMachine, string hierarchicalStereoTypeId, QueryPropertiesService service)
        {
            var entityInstance = stateMachine?.Instance as IStateMachine;
            if (entityInstance != null)
            {
                return GetDefaultStereoTypeBehaviorStereoTypes(entityInstance, hierarchicalStereoTypeId, service);
            }

            var revisionInstance = stateMachine?.Instance as IStateMachineRevision;
            if (revisionInstance != null)
            {
                return GetDefaultStereoTypeBehaviorStereoTypes(revisionInstance, hierarchicalStereoTypeId, service);
            }

            return new List<StereoTypeObject>();
        }

        /// <summary>
        /// Wraps each matching behaviour's stereotype. A null filter result from a null machine or
        /// blank id becomes an empty list.
        /// </summary>
        internal static IList<StereoTypeObject> GetDefaultStereoTypeBehaviorStereoTypes(this IStateMachine stateMachine, string hierarchicalStereoTypeId, QueryPropertiesService service)
        {
            var defaultStereoTypeBehaviors = stateMachine.GetDefaultStereoTypeBehavior(hierarchicalStereoTypeId);
            if (defaultStereoTypeBehaviors != null)
            {
                return defaultStereoTypeBehaviors.Select(behavior => EntityObjectProvider.GetStereoType(service.Session, behavior.StereoType)).ToList();
            }
            return new List<StereoTypeObject>();
        }

        /// <summary>
        /// Revision counterpart; it wraps the revision behaviours' stereotypes the same way.
        /// </summary>
        internal static IList<StereoTypeObject> GetDefaultStereoTypeBehaviorStereoTypes(this IStateMachineRevision stateMachineRevision, string hierarchicalStereoTypeId, QueryPropertiesService service)
        {
            var defaultStereoTypeBehaviors = stateMachineRevision.GetDefaultStereoTypeBehavior(hierarchicalStereoTypeId);
            if (defaultStereoTypeBehaviors != null)
            {
                return defaultStereoTypeBehaviors.Select(behavior => EntityObjectProvider.GetStereoType(service.Session, behavior.StereoType)).ToList();
            }
            return new List<StereoTypeObject>();
        }

        /// <summary>
        /// Returns the matching behaviours' hierarchical ids as plain strings, so no session or
        /// wrapping is needed. Each returned id starts with the given prefix by construction.
        /// </summary>
        internal static IList<string> GetDefaultStereoTypeBehaviorStereoTypeIds(this IStateMachine stateMachine, string hierarchicalStereoTypeId)
        {
            var defaultStereoTypeBehaviors = stateMachine.GetDefaultStereoTypeBehavior(hierarchicalStereoTypeId);
            if (defaultStereoTypeBehaviors != null)
            {
                return defaultStereoTypeBehaviors.Select(behavior => behavior.StereoType.HierarchicalSuperStereotypeId).ToList();
            }
            return new List<string>();
        }
    
        /// <summary>
        /// Revision counterpart returning hierarchical id strings.
        /// </summary>
        internal static IList<string> GetDefaultStereoTypeBehaviorStereoTypeIds(this IStateMachineRevision stateMachineRevision, string hierarchicalStereoTypeId)
        {
            var defaultStereoTypeBehaviors = stateMachineRevision.GetDefaultStereoTypeBehavior(hierarchicalStereoTypeId);
            if (defaultStereoTypeBehaviors != null)
            {
                return defaultStereoTypeBehaviors.Select(behavior => behavior.StereoType.HierarchicalSuperStereotypeId).ToList();
            }
            return new List<string>();
        }
        /// <summary>
        /// Builds the state wrapper through ElementObjectProvider, which takes the whole service
        /// rather than just the session. A stereotype without an initial state gives null.
        /// </summary>
        internal static StateObject GetInitialState(this StereoTypeObject contextStereoType, QueryPropertiesService service)
        {
            if (!service.IsRevisionQuery)
            {    
                var initialState = IStateMachineExtension.GetInitialState(contextStereoType.Instance as IStereoType, service.Session, service.ContextProjectOrOrganization);
                return initialState != null ? ElementObjectProvider.GetState(service, initialState) : null;
            }
            else
               throw new NotImplementedException("extension method GetInitialState not implemented for revision"); 
        }

        /// <summary>
        /// Returns the raw entity state machine, not a wrapper; revision mode throws.
        /// </summary>
        internal static IStateMachine GetContextStateMachine(this StereoTypeObject contextStereoType, QueryPropertiesService service)
        {
            if (!service.IsRevisionQuery)
                return IStateMachineExtension.GetContextStateMachine(contextStereoType.Instance as IStereoType, service.Session, service.ContextProjectOrOrganization);
            throw new NotImplementedException("extension method GetContextStateMachine not implemented for revision");
        }

        /// <summary>
        /// Delegates to EntityService with the wrapped instance, whether it is a live entity or a
        /// revision.
        /// </summary>
        internal static EntityId GetEntityId(this StereoTypeObject contextStereoType, RiaSession session)
        {
            return EntityService.GetEntityId(session, contextStereoType.Instance);
        }

        /// <summary>
        /// Searches the context stereotype first, then each sub-stereotype in the order the lookup
        /// returns them; the first match wins. For a revision stereotype the search stops after the
        /// first lookup. This keeps the sub-stereotype search, which throws in revision mode, from
        /// running.
        /// </summary>
        internal static PropertyTypeObject GetPropertyType(this StereoTypeObject contextStereoType, QueryPropertiesService service, string propertyName)
        {
            PropertyTypeObject result = contextStereoType.GetPropertyTypeByName(service, propertyName);

            if (result != null || contextStereoType.IsRevision)
                return result;

            foreach (var item in contextStereoType.GetAllSubStereoTypes(service))
            {
                result = item.GetPropertyTypeByName(service, propertyName);
                if (result != null)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Chooses the path from element.IsRevision, not from the service flag. On the revision
        /// path the result may be a property type's default value rather than a property owned by
        /// the element.
        /// </summary>
        public static PropertyObject GetProperty(this ElementObject element, QueryPropertiesService service, string propertyName)
        {
            object property;
            if (element.IsRevision)
                property = element.GetPropertyForRevision(service, propertyName);
            else 
                property = IElementExtension.GetProperty(element.Instance as IElement, propertyName, service.ContextProjectOrOrganization);

            if (property != null)
                return EntityObjectProvider.GetProperty(service.Session, property);

            return null;
        }
      
        /// <summary>
        /// Looks first at the element's own properties, matching on PropertyType.Name and skipping
        /// properties without a type. Failing that, it walks up the SuperStereotype chain and
        /// returns the DefaultValue of the first context property type with that name. For example,
        /// with stereotype B whose super is A, a name defined only on A misses on B, and the loop
        /// then returns A's default. A non-revision instance returns null.
        /// </summary>
        public static IPropertyRevision GetPropertyForRevision(this ElementObject element, QueryPropertiesService service, string propertyName)
        {
            var elementRevision = element.Instance as IElementRevision;
            if (elementRevision == null)
                return null;

            var propertyRevision = elementRevision.AllProperties.FirstOrDefault(p => p.PropertyType != null && p.PropertyType.Name == propertyName);
            if (propertyRevision != null)
                return propertyRevision;

            var stereoType = elementRevision.StereoType;
            while(stereoType != null)
            {
                var propertyType = IStereoTypeRevisionExtension.GetContextPropertyTypes(stereoType, service.ContextProjectOrOrganizationRevision).FirstOrDefault(t => t.Name == propertyName);
                if (propertyType != null)
                    return propertyType.DefaultValue;

                // The loop ends when a stereotype has no super, giving null.
                stereoType = stereoType.SuperStereotype;
            }
            return null;
        }

        /// <summary>
        /// Finds the properties that point at this element through the given inverse property type.
        /// Both branches are upcast to object so they can share one list and one wrapping step.
        /// </summary>
        public static List<PropertyObject> GetReferencingPropertiesForInverseReference(this ElementObject element, PropertyTypeObject inversePropertyType, QueryPropertiesService service)
        {
           IList<object> referencingPropertyList;
            if (!service.IsRevisionQuery)
            {
                var entityElement = element.Instance as IElement;
                var entityPropertyType = inversePropertyType.Instance as IPropertyType;
                referencingPropertyList = IElementExtension.GetReferencingPropertiesForInverseReference(entityElement, entityPropertyType, service.Session).ToList<object>();
            }
            else
            {
                var entityElement = element.Instance as IElementRevision;
                var entityPropertyType = inversePropertyType.Instance as IPropertyTypeRevision;
                referencingPropertyList = IElementRevisionExtension.GetReferencingPropertiesForInverseReference(entityElement, entityPropertyType, service.Session).ToList<object>();
            }
            // Drops entries for which the provider returns no wrapper, so the list may be shorter
            // than the raw result.
            return referencingPropertyList.Select(i => EntityObjectProvider.GetProperty(service.Session, i)).Where(p => p != null).ToList();
        }
    }
}
