/*
 * Turns raw entities and revisions into the form-side wrapper objects that expose their properties
 * to queries. Each public Get method calls a matching TryGet converter and casts its result with
 * as, yielding null when the converter does not match or the object has another type. GetElement
 * first filters inputs with IsElement and then runs TryGetElement, which tries the specialised
 * converters in a fixed order before falling back to a plain ElementObject. The converters for
 * states, state elements, state machines and transition types go through InitEntityWithCache,
 * which consults the service's cache by type and id before building a new object and then adds
 * what it builds.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers
{
    public static class ElementObjectProvider
    {
        public static ElementObjectBase GetElement(QueryPropertiesService service, object entityOrRevision)
        {
            // Inputs that are not elements, element revisions or domain entity wrappers are
            // rejected here, before any converter runs; an input that passes can still yield null
            // if TryGetElement produces nothing or produces an object that is not an
            // ElementObjectBase.
            if (!IsElement(entityOrRevision))
            {
                return null;
            }

            return TryGetElement(service, entityOrRevision, out var entityObject) ? entityObject as ElementObjectBase : null;
        }

        public static bool IsElement(object entityOrRevision)
        {
            return entityOrRevision is IElement or IElementRevision or IDomainEntityWrapper;
        }

        public static DomainWrapperObject GetDomainWrapper(QueryPropertiesService service, object entityOrRevision)
        {
            return TryGetDomainWrapper(service.Session, entityOrRevision, out var entityObject)
                ? entityObject as DomainWrapperObject
                : null;
        }

        public static ArtifactRelationshipObject GetArtifactRelationship(QueryPropertiesService service, object entityOrRevision)
        {
            return TryGetArtifactRelationship(service.Session, entityOrRevision, out var entityObject)
                ? entityObject as ArtifactRelationshipObject
                : null;
        }

        public static StateObject GetState(this QueryPropertiesService service, object entityOrRevision)
        {
            return TryGetState(service, entityOrRevision, out var entityObject)
                ? entityObject as StateObject
                : null;
        }

        public static IStateElementObject GetStateElement(QueryPropertiesService service, object entityOrRevision)
        {
            return TryGetStateElement(service, entityOrRevision, out var entityObject)
                ? entityObject as IStateElementObject
                : null;
        }

        public static ITransitionTypeObject GetTransitionType(QueryPropertiesService service, object entityOrRevision)
        {
            return TryGetTransitionType(service, entityOrRevision, out var entityObject)
                ? entityObject as ITransitionTypeObject
                : null;
        }

        public static StateMachineObject GetStateMachine(QueryPropertiesService service, object entityOrRevision)
        {
            return TryGetStateMachine(service, entityOrRevision, out var entityObject)
                ? entityObject as StateMachineObject
                : null;
        }

        public static QueryInstanceObject GetQueryInstance(QueryPropertiesService service, object entityOrRevision)
        {
            return TryGetQueryInstance(service.Session, entityOrRevision, out var entityObject)
                ? entityObject as QueryInstanceObject
                : null;
        }

        public static QueryPropertyObject GetQueryProperty(QueryPropertiesService service, object entityOrRevision)
        {
            return TryGetQueryProperty(service.Session, entityOrRevision, out var entityObject)
                ? entityObject as QueryPropertyObject
                : null;
        }

        /// <summary>
        /// The first converter that reports success wins, so this order decides the wrapper type
        /// for an input that more than one converter accepts; the generic ElementObject at the end
        /// applies only when every earlier converter failed.
        /// </summary>
        private static bool TryGetElement(QueryPropertiesService service, object entityOrRevision, out object entityObject)
        {
            // Each TryGet converter sets entityObject to null before matching, so a failed attempt
            // leaves nothing behind for the next one.
            if (TryGetDomainWrapper(service.Session, entityOrRevision, out entityObject))
            {
                return true;
            }

            if (TryGetArtifactRelationship(service.Session, entityOrRevision, out entityObject))
            {
                return true;
            }

            if (TryGetState(service, entityOrRevision, out entityObject))
            {
                return true;
            }

            if (TryGetStateMachine(service, entityOrRevision, out entityObject))
            {
                return true;
            }

            if (TryGetProjectUser(service.Session, entityOrRevision, out entityObject))
            {
                return true;
            }
            
            if (TryGetQueryInstance(service.Session, entityOrRevision, out entityObject))
            {
                return true;
            }
            
            if (TryGetQueryProperty(service.Session, entityOrRevision, out entityObject))
            {
                return true;
            }

            // At this point entityObject is null because the last failed converter cleared it; an
            // input that is neither IElement nor IElementRevision leaves it null, and the method
            // returns false.
            switch (entityOrRevision)
            {
                case IElement element:
                    entityObject = new ElementObject(service.Session, element);
                    break;
                case IElementRevision elementRevision:
                    entityObject = new ElementObject(service.Session, elementRevision);
                    break;
            }

            return entityObject != null;
        }

        /// <summary>
        /// Like the query-instance, query-property and project-user converters, this builds a new
        /// object from the session on every call, with no caching; the return value tells whether
        /// the input was either the entity type or its revision type.
        /// </summary>
        private static bool TryGetArtifactRelationship(RiaSession session, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            switch (entityOrRevision)
            {
                case ArtifactRelationship artifactRelationship:
                    entityObject = new ArtifactRelationshipObject(session, artifactRelationship);
                    break;
                case ArtifactRelationshipRevision artifactRelationshipRevision:
                    entityObject = new ArtifactRelationshipObject(session, artifactRelationshipRevision);
                    break;
            }

            return entityObject != null;
        }

        private static bool TryGetDomainWrapper(RiaSession session, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            // Plain domain elements, dependencies and diagram elements are first turned into their
            // wrapper instance, so the switch below sees a wrapper or a wrapper revision; a null
            // result or any other type leaves entityObject null.
            var entityOrRevisionAsAbstractDomainEntityWrapper = GetAsAbstractDomainEntityWrapper(session, entityOrRevision);
            
            switch (entityOrRevisionAsAbstractDomainEntityWrapper)
            {
                case AbstractDomainEntityWrapper domainEntityWrapper:
                    entityObject = new DomainWrapperObject(session, domainEntityWrapper);
                    break;
                case AbstractDomainEntityWrapperRevision abstractDomainEntityWrapperRevision:
                    entityObject = new DomainWrapperObject(session, abstractDomainEntityWrapperRevision);
                    break;
            }

            return entityObject != null;
        }

        /// <summary>
        /// Handles different <param name="entityOrRevision"></param> and returns IDomainElementWrapper (revision) or IDomainDependencyWrapper (revision) as AbstractDomainEntityWrapper (revision)
        /// </summary>
        private static object GetAsAbstractDomainEntityWrapper(RiaSession session, object entityOrRevision)
        {
            // Objects that already are wrappers or wrapper revisions are passed through unchanged,
            // with no lookup.
            if (entityOrRevision is
                AbstractDomainEntityWrapper or
                AbstractDomainEntityWrapperRevision)
            {
                return entityOrRevision;
            }

            var entityOrRevisionIsRevision = false;
            var typename = (string)null;

            // C# tests these cases in order and takes the first match, so an object implementing
            // several of these interfaces gets its subtype name from the first one listed; inputs
            // matching none keep typename null and end with a null result.
            switch (entityOrRevision)
            {
                case IDomainElement dependency:
                    typename = dependency.SubtypeName;
                    break;
                case IDomainDependency dependency:
                    typename = dependency.SubtypeName;
                    break;
                case IDiagramElement dependency:
                    typename = dependency.SubtypeName;
                    break;

                case IDomainElementRevision dependency:
                    typename = dependency.SubtypeName;
                    entityOrRevisionIsRevision = true;
                    break;
                case IDomainDependencyRevision dependency:
                    typename = dependency.SubtypeName;
                    entityOrRevisionIsRevision = true;
                    break;
                case IDiagramElementRevision dependency:
                    typename = dependency.SubtypeName;
                    entityOrRevisionIsRevision = true;
                    break;
            }

            // For revisions, the subtype name is replaced by the full name of the related wrapper
            // revision type, so the lookup below is asked for a revision wrapper; if no type
            // information exists for the name, the original subtype name is used unchanged.
            if (entityOrRevisionIsRevision && EntityServiceBase.TryGetEntityWrapperTypeInformation(typename, out var entityWrapperInformation))
            {
                typename = EntityWrapperInformation.GetRelatedEntityWrapperRevisionType(entityWrapperInformation.WrapperType).FullName;
            }

            // A null typename, reached when no case matched or the subtype name itself was null,
            // skips the wrapper lookup and returns null.
            return typename != null
                ? EntityService.GetWrapperInstance(session, typename, entityOrRevision)
                : null;
        }

        public static bool TryGetQueryInstance(RiaSession session, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            switch (entityOrRevision)
            {
                case QueryInstance queryInstance:
                    entityObject = new QueryInstanceObject(session, queryInstance);
                    break;
                case QueryInstanceRevision queryInstanceRevision:
                    entityObject = new QueryInstanceObject(session, queryInstanceRevision);
                    break;
            }

            return entityObject != null;
        }
        
        public static bool TryGetQueryProperty(RiaSession session, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            switch (entityOrRevision)
            {
                case QueryProperty queryInstance:
                    entityObject = new QueryPropertyObject(session, queryInstance);
                    break;
                case QueryPropertyRevision queryInstanceRevision:
                    entityObject = new QueryPropertyObject(session, queryInstanceRevision);
                    break;
            }

            return entityObject != null;
        }

        /// <summary>
        /// The cached converters pass the service itself to the object constructors and route
        /// construction through InitEntityWithCache; the lambda defers the constructor call, so
        /// nothing is built when the cache already holds an object for this type and id.
        /// </summary>
        public static bool TryGetState(QueryPropertiesService service, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            switch (entityOrRevision)
            {
                case IState state:
                    // The cache type argument is the entity interface here and the revision
                    // interface in the next case, so a state and a state revision with equal Id
                    // values are registered under different type arguments.
                    entityObject = InitEntityWithCache<IState, StateObject>(service, state.Id, () => new StateObject(service, state));
                    break;
                case IStateRevision stateRevision:
                    entityObject = InitEntityWithCache<IStateRevision, StateObject>(service, stateRevision.Id, () => new StateObject(service, stateRevision));
                    break;
            }

            return entityObject != null;
        }

        /// <summary>
        /// TryGetElement calls neither this converter nor TryGetTransitionType; within this class
        /// they are reached through GetStateElement and GetTransitionType.
        /// </summary>
        public static bool TryGetStateElement(QueryPropertiesService service, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            switch (entityOrRevision)
            {
                case IStateElement stateElement:
                    entityObject = InitEntityWithCache<IStateElement, IStateElementObject>(service, stateElement.Id, () => new IStateElementObject(service, stateElement));
                    break;
                case IStateElementRevision stateElementRevision:
                    entityObject = InitEntityWithCache<IStateElementRevision, IStateElementObject>(service, stateElementRevision.Id, () => new IStateElementObject(service, stateElementRevision));
                    break;
            }

            return entityObject != null;
        }

        public static bool TryGetStateMachine(QueryPropertiesService service, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            switch (entityOrRevision)
            {
                case IStateMachine stateMachine:
                    entityObject = InitEntityWithCache<IStateMachine, StateMachineObject>(service, stateMachine.Id, () => new StateMachineObject(service, stateMachine));
                    break;
                case IStateMachineRevision stateMachineRevision:
                    entityObject = InitEntityWithCache<IStateMachineRevision, StateMachineObject>(service, stateMachineRevision.Id, () => new StateMachineObject(service, stateMachineRevision));
                    break;
            }

            return entityObject != null;
        }

        public static bool TryGetTransitionType(QueryPropertiesService service, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            switch (entityOrRevision)
            {
                case ITransitionType transitionType:
                    entityObject = InitEntityWithCache<ITransitionType, ITransitionTypeObject>(service, transitionType.Id, () => new ITransitionTypeObject(service, transitionType));
                    break;
                case ITransitionTypeRevision transitionTypeRevision:
                    entityObject = InitEntityWithCache<ITransitionTypeRevision, ITransitionTypeObject>(service, transitionTypeRevision.Id, () => new ITransitionTypeObject(service, transitionTypeRevision));
                    break;
            }

            return entityObject != null;
        }

        public static bool TryGetProjectUser(RiaSession session, object entityOrRevision, out object entityObject)
        {
            entityObject = null;
            switch (entityOrRevision)
            {
                case ProjectUser projectUser:
                    entityObject = new ProjectUserObject(session, projectUser);
                    break;
                case ProjectUserRevision projectUserRevision:
                    entityObject = new ProjectUserObject(session, projectUserRevision);
                    break;
            }

            return entityObject != null;
        }

        #region Cache Methods

        /// <summary>
        /// TCacheForType names the kind of entity the id belongs to, and TCachedType names the
        /// wrapper stored for it; the cache is consulted only when a service is given, and with a
        /// null service every call builds a new object through initFunction.
        /// </summary>
        public static TCachedType InitEntityWithCache<TCacheForType, TCachedType>(QueryPropertiesService service, long id, Func<TCachedType> initFunction)
            where TCacheForType : class
            where TCachedType : EntityObjectBase
        {
            if (service != null && service.TryGetEntityObjectFromCache<TCacheForType, TCachedType>(id, out var entityObject))
            {
                return entityObject;
            }

            // On a cache miss, or when there is no service, initFunction builds the object; a null
            // initFunction gives a null result.
            var newEntityObject = initFunction?.Invoke();

            // The newly built object is offered to the service's cache under the same type
            // argument and id, so a later lookup with them can find it; with a null service this
            // step is skipped.
            service?.TryAddEntityObjectToCache<TCacheForType>(id, newEntityObject);

            return newEntityObject;
        }

        #endregion
    }
}
