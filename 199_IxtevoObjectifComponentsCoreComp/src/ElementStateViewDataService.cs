/*
 * Maps elements and element revisions to and from an element-state view data object: the
 * stereotypes that can be chosen, the current state, the user properties, the inverse references
 * and the property types that the stereotypes offer. On reads, CopyFromEntity (live element) or
 * CopyFromEntityRevision (revision) fills the view data, and both share the inverse-reference
 * logic through two overloads of CalculateInverseProperties. On writes, CopyToEntity applies the
 * stereotype, the state and the calculated-property flag, saves the element and then its owned
 * properties. AfterCopyToEntity then runs later in the same session. Several steps are only
 * registered as session event handlers, so they run when the operation completes or before the
 * transaction commits, not at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Constants = Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// View-data service for the element-state view, built on the shared entity-and-revision base
    /// so that live elements and their revisions feed the same view data type.
    /// </summary>
    public class ElementStateViewDataService :
        EntityAndRevisionViewDataServiceBase
        <ElementStateViewData, IElement, IElementRevision>
    {
        /// <summary>
        /// Fills the view data from a live element. A null sourceEntity means an element is about
        /// to be created under parentEntity, so defaults are derived from the parent instead.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, 
            ElementStateViewData resultViewData,
            object parentEntity, IElement sourceEntity,
            Type entityType, int depth, 
            IEnumerable<Filter> filter)
        {
            // Child depth is one level less than the requested depth but never negative, so depth
            // 3 gives 2 and depth 0 stays 0; it is used only for the current state, while the
            // collections keep the full depth.
            var childDepth = Math.Max(0, depth - 1);
            IEnumerable<IStereoType> availableStereoTypes = new List<IStereoType>();
            IState currentState = null;
            IEnumerable<object> inverseProperties = new List<object>();
            IEnumerable<IPropertyType> propertyTypes = new List<IPropertyType>();
            // Reset on every read, so a client must set this flag itself to force the initial
            // state again in CopyToEntity.
            resultViewData.SetDefaultStateMachineInitialState = false;

            IElement currentElement = null;
            if (sourceEntity != null)
            {
                // If the element has no context of its own, the session's context, or its default,
                // is used for resolving the state machine and the property types.
                if (!sourceEntity.TryGetElementContext(session, currentElement, out currentElement))
                {
                    currentElement = session.GetContextOrDefault();
                }

                currentState = sourceEntity.CurrentState;
                var stateMachine = sourceEntity.GetContextStateMachine(session, currentElement);
                // True when there is no context state machine or when the context state machine
                // owns the current state; with a context machine present and no current state this
                // is false.
                resultViewData.ElementHasDefaultStateMachine = stateMachine == null || stateMachine == currentState?.Owner;
            }
            // A new element has no state yet, so it is always treated as using the default state
            // machine.
            if (sourceEntity == null)
            {
                var parentElement = parentEntity as IElement;
                if (parentElement != null)
                {
                    if (!parentElement.TryGetElementContext(session, currentElement, out currentElement))
                    {
                        currentElement = session.GetContextOrDefault();
                    }
                }
                resultViewData.ElementHasDefaultStateMachine = true;
            }

            // Fills the stereotype list and, for a new element, also presets StereoTypeId on the
            // view data.
            InitStereoTypes(session, entityType, sourceEntity, out availableStereoTypes, resultViewData);

            // Types are compared by full name. A source file hides binary-file stereotypes and
            // their sub-stereotypes, while a binary file keeps only those, so each file kind
            // offers only the stereotypes of its own kind.
            if (entityType.FullName == typeof(SourceFile).FullName)
            {
                availableStereoTypes = availableStereoTypes.Where(st => !st.IsStereotypeOrSubStereotypeOf(Constants.STEREOTYPE.BINARY_FILE));
            }
            else
            {
                if (entityType.FullName == typeof(BinaryFile).FullName)
                {
                    availableStereoTypes = availableStereoTypes.Where(st => st.IsStereotypeOrSubStereotypeOf(Constants.STEREOTYPE.BINARY_FILE));
                }
            }

            // Returns an empty list for a new element.
            inverseProperties = CalculateInverseProperties(session, sourceEntity, filter);
            // Property types are taken from the entity type within the resolved context element,
            // so they are available even when there is no source entity.
            propertyTypes = GetItems(session, IStereoTypeExtension.GetAllPropertyTypesFromObjectifType(session, entityType, currentElement), nameof(IStereoType.PropertyTypes), filter);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only at depth 1, where the properties are the
                // last level returned; at other depths null is passed on.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.CalculatedPropertiesEnabled = sourceEntity.CalculatedPropertiesEnabled;

                if(sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                }

                // All properties of the element, narrowed by the filter that matches the
                // AllProperties member.
                var properties = GetItems(session, sourceEntity.AllProperties,
                                           nameof(IElement.AllProperties), filter);
                
                resultViewData.UserProperties = session.QueryViewDataCollection<UserPropertyViewData>(properties, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // A new element has no owner yet, so the parent it will be created under is
                // reported as its owner.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            resultViewData.AvailableStereoTypes = session.QueryViewDataCollection<ElementStateStereoTypeViewData>(availableStereoTypes, depth, filter);

            if (currentState != null)
            {
                resultViewData.CurrentState = session.QueryViewData<StateViewData>(currentState, childDepth, filter);
            }
            resultViewData.InverseUserProperties = session.QueryViewDataCollection<InverseUserPropertyViewData>(inverseProperties, depth, filter);
            resultViewData.PropertyTypesFromAvailableStereotypes = session.QueryViewDataCollection<PropertyTypeViewData>(propertyTypes, depth, filter);
        }

        /// <summary>
        /// Writes view data back to an element. The stereotype is assigned before the state is
        /// resolved, because the context state machine and the initial state can depend on it.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,
                   IElement targetEntity, ElementStateViewData sourceViewData)
        {
            var sourceStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            var oldStereoType = targetEntity.StereoType;
            targetEntity.StereoType = sourceStereoType;

            // An element without a state gets the initial state of its context state machine, and
            // its entry and state actions are queued for when the operation completes.
            if (targetEntity.CurrentState == null)
            {
                targetEntity.CurrentState = targetEntity.GetInitialState(session, targetEntity.TryGetElementContext(session, session.GetContextOrDefault()));
                InitActionsForInitialState(session, targetEntity);
            }
            else if (sourceStereoType != oldStereoType || sourceViewData.SetDefaultStateMachineInitialState)
            {
                var sourceStateMachine = targetEntity.CurrentState.StateMachine;
                var currentStateMachine = targetEntity.GetContextStateMachine(session, targetEntity.TryGetElementContext(session, session.GetContextOrDefault()));
                // With no state machine in the new context, the element is left without a state.
                if (currentStateMachine == null)
                {
                    targetEntity.CurrentState = null;
                }
                else if (currentStateMachine != sourceStateMachine || sourceViewData.SetDefaultStateMachineInitialState)
                {
                    targetEntity.CurrentState = targetEntity.GetInitialState(session, targetEntity.TryGetElementContext(session, session.GetContextOrDefault()));
                    InitActionsForInitialState(session, targetEntity);
                }
            }

            // Formula properties are reset only when the flag goes from enabled to disabled, and
            // the handler runs just before the transaction commits, after all other changes.
            if (targetEntity.CalculatedPropertiesEnabled != sourceViewData.CalculatedPropertiesEnabled && 
                !sourceViewData.CalculatedPropertiesEnabled)
            {
                session.BeforeTransactionCommitEvent += (sender,e) =>
                {
                    FormulaPropertyService.ResetFormulaProperties(session, targetEntity);
                };
            }

            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.CalculatedPropertiesEnabled = sourceViewData.CalculatedPropertiesEnabled;

            // The element is saved before its owned property list, so the properties are stored
            // against a persisted owner.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<IProperty, UserPropertyViewData>(session, targetEntity, targetEntity.AllProperties, sourceViewData.UserProperties);
        }

        [SuppressMessage("ReSharper", "RedundantDelegateCreation")]
        protected override void AfterCopyToEntity(RiaSession session,
                   IElement targetEntity, ElementStateViewData sourceViewData)
        {
            var eventId = sourceViewData.RaiseEventId;
            if (eventId == null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity, false, true);
                return;
            }
            session.BeforeOperationCompletedEvent += new RiaSession.BeforeOperationCompletedEventHandler((c, e) =>
            {
                try
                {
                    StateHandler.ChangeState(session, targetEntity, eventId);
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity, false, true);
                }
                catch (Exception ex)
                {
                    // The error is first reported to the session as a server message, then
                    // rethrown so the operation still fails.
                    session.AddServerMessage(MessageType.Error, ex.Message, ex.ToString(), true);
                    throw;
                }
            });
        }
        
        /// <summary>
        /// Returns null when the parent is neither an element nor a wrapper. A wrapper is unwrapped
        /// and passed back to this method.
        /// </summary>
        protected override IElement CreateEntity(RiaSession session,
            object parentEntity)
        {
            // Stays null when the parent is neither an element nor a wrapper.
            IElement resultElement = null;
            if (parentEntity is IElement)
            {
                IElement parentElement = (IElement) parentEntity;
                resultElement = new IElement();
                // The new element is added to the parent's owned elements, which gives it its
                // owner before anything is copied into it.
                parentElement.AddItemToOwnedElements(resultElement);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and handled by this method again, so a wrapper around an
                // element yields a new child of that element.
                resultElement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultElement;
        }
        
        /// <summary>
        /// Fills the view data from a revision, which is read-only. Only the revision's own
        /// stereotype is listed as available, and no owner or default-state-machine values are set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, 
            ElementStateViewData resultViewData, object parentEntity,
            IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
            List<IStereoTypeRevision> availableStereoTypes = new List<IStereoTypeRevision>();
            IStateRevision currentState = null;
            IEnumerable<object> inverseProperties = new List<object>();
            IEnumerable<IPropertyTypeRevision> propertyTypes = new List<IPropertyTypeRevision>();

            if (sourceEntity != null)
            {
                // The stereotype and the state are unproxied before the type checks, so a proxy
                // that stands for a revision still passes the cast.
                var stereotype = EntityService.UnproxyEntity(session, sourceEntity.StereoType) as IStereoTypeRevision;
                if (stereotype != null)
                {
                    availableStereoTypes.Add(stereotype);
                }
                if (sourceEntity.CurrentState != null)
                {
                    currentState = EntityService.UnproxyEntity(session, sourceEntity.CurrentState) as IStateRevision;
                }
                inverseProperties = CalculateInverseProperties(session, sourceEntity, filter);

                IElementRevision contextRevision = null;
                // The context revision is looked up through the session's project first, then
                // through its organisation; with neither of them it stays null.
                var project = session.GetProjectOrDefault();
                if (project != null)
                {
                    contextRevision = project.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
                }
                else
                {
                    var organisation = session.GetOrganizationOrDefault();
                    if (organisation != null)
                    {
                        contextRevision = organisation.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
                    }
                }
                // Property types defined on the stereotype for the context revision are taken
                // first, then passed to the super stereotype, which adds the inherited ones; the
                // filter applies at both steps.
                propertyTypes = GetItems(session, sourceEntity.StereoType.GetContextPropertyTypes(contextRevision), nameof(IStereoType.PropertyTypes), filter);
                propertyTypes = GetItems(session, sourceEntity.StereoType.SuperStereotype.CollectInheritedPropertyTypes(propertyTypes, contextRevision), nameof(IStereoType.PropertyTypes), filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As for live elements, grandchild counts are fetched only at depth 1.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.CalculatedPropertiesEnabled = sourceEntity.CalculatedPropertiesEnabled;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                }

                var properties = GetItems(session, sourceEntity.AllProperties,
                                           nameof(IElement.AllProperties), filter);

                resultViewData.UserProperties = session.QueryViewDataCollection<UserPropertyViewData>(properties, depth, filter, grandChildCounts);
            }

            resultViewData.AvailableStereoTypes = session.QueryViewDataCollection<ElementStateStereoTypeViewData>(availableStereoTypes, depth, filter);

            if (currentState != null)
            {
                resultViewData.CurrentState = session.QueryViewData<StateViewData>(currentState, childDepth, filter);
            }
            resultViewData.InverseUserProperties = session.QueryViewDataCollection<InverseUserPropertyViewData>(inverseProperties, depth, filter);
            resultViewData.PropertyTypesFromAvailableStereotypes = session.QueryViewDataCollection<PropertyTypeViewData>(propertyTypes, depth, filter);
        }
        
        /// <summary>
        /// Builds the list of stereotypes the client may pick. For a new element it also chooses
        /// the stereotype to preselect; for an existing element it makes sure the current
        /// stereotype is in the list.
        /// </summary>
        private static void InitStereoTypes(RiaSession session, Type entityType,
                                            IElement sourceEntity, 
                                            out IEnumerable<IStereoType> availableStereoTypes,
                                            ElementStateViewData viewData)
        {
            var defaultStereoType = session.GetGlobalStereoTypeByType(entityType);
            // The last argument tells the query whether the list is for a new element.
            var availableStereotypes = EntityQueryService.GetAvailableStereoTypes(session, entityType, defaultStereoType, sourceEntity == null);
            
            var modifiableAvailableStereotypes = availableStereotypes.ToList();
            if (sourceEntity == null)
            {
                // If nothing is available, the global default stereotype for the type is added, so
                // the list is never empty for a new element.
                if (modifiableAvailableStereotypes.Count == 0)
                {
                    modifiableAvailableStereotypes.Add(defaultStereoType);
                }
                // The default is preselected when it is in the list, or else the first entry is.
                // For example, available [A, B] with default D gives A's id; available [D, B]
                // gives D's id.
                viewData.StereoTypeId = EntityService.GetEntityId(session, 
                    modifiableAvailableStereotypes.Contains(defaultStereoType) ? defaultStereoType : 
                        modifiableAvailableStereotypes.First());
            }
            else
            {
                // The match is by Id, so an existing element keeps its stereotype in the list even
                // when the query leaves it out.
                if (modifiableAvailableStereotypes.FirstOrDefault(s => s.Id == sourceEntity.StereoType.Id) == null)
                {
                    modifiableAvailableStereotypes.Add(sourceEntity.StereoType);
                }
            }
            
            availableStereoTypes = modifiableAvailableStereotypes;
        }

        [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
        private IList<object> CalculateInverseProperties(RiaSession session, 
            IElement sourceEntity, IEnumerable<Filter> filter)
        {
            var result = new List<object>();
            if (sourceEntity == null)
            {
                return result;
            }
            var contextElement = session.GetContextOrDefault();
            var stereotypePropertyTypes = GetItems(session, sourceEntity.StereoType.GetContextPropertyTypes(contextElement), nameof(IStereoType.PropertyTypes), filter);
            // The inherited step passes an empty filter, so the caller's filter narrows only the
            // stereotype's own property types.
            stereotypePropertyTypes = GetItems(session, sourceEntity.StereoType.SuperStereotype.CollectInheritedPropertyTypes(stereotypePropertyTypes, contextElement), nameof(IStereoType.PropertyTypes), new Filter[0]);
            // Only element-reference property types that name a target property type are used; all
            // other property types give no inverse entry.
            var referenceProperties = stereotypePropertyTypes.Where(pt => pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && pt.PropertyType != null);
            foreach (var referenceProperty in referenceProperties)
            {
                var referencingProperties = sourceEntity.GetReferencingPropertiesForInverseReference(referenceProperty, session);
                var inverseProperty = new InverseUserProperty
                {
                    PropertyType = referenceProperty,
                    ReferencingElements = referencingProperties
                            .Select(p => new InverseUserPropertyElement {Element = p.Parent})
                            .Distinct().ToList()
                };

                result.Add(inverseProperty);
            }
            
            return result;
        }

        [SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
        private IList<object> CalculateInverseProperties(RiaSession session,
            IElementRevision sourceEntity, IEnumerable<Filter> filter)
        {
            var result = new List<object>();
            if (sourceEntity == null)
            {
                return result;
            }

            IElementRevision contextRevision = null;
            var project = session.GetProjectOrDefault();
            if (project != null)
            {
                contextRevision = project.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
            }
            else
            {
                var organisation = session.GetOrganizationOrDefault();
                if (organisation != null)
                {
                    contextRevision = organisation.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
                }
            }

            var stereotypePropertyTypes = GetItems(session, sourceEntity.StereoType.GetContextPropertyTypes(contextRevision), nameof(IStereoType.PropertyTypes), filter);
            // As in the live-element overload, the filter applies only to the stereotype's own
            // property types and not to the inherited ones.
            stereotypePropertyTypes = GetItems(session, sourceEntity.StereoType.SuperStereotype.CollectInheritedPropertyTypes(stereotypePropertyTypes, contextRevision), nameof(IStereoType.PropertyTypes), new Filter[0]);

            var referenceProperties = stereotypePropertyTypes.Where(pt => pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && pt.PropertyType != null);
            foreach (var referenceProperty in referenceProperties)
            {
                var referencingProperties = sourceEntity.GetReferencingPropertiesForInverseReference(referenceProperty, session);
                var inverseProperty = new InverseUserPropertyRevision()
                {
                    PropertyType = referenceProperty,
                    ReferencingElements = referencingProperties
                        .Select(p => new InverseUserPropertyElementRevision() { Element = p.Parent })
                        .Distinct().ToList()
                };

                result.Add(inverseProperty);
            }

            return result;
        }

        /// <summary>
        /// Queues the actions of the element's new initial state for when the operation completes:
        /// entry actions first, then state actions.
        /// </summary>
        private static void InitActionsForInitialState(RiaSession session, IElement contextElement)
        {
            session.BeforeOperationCompletedEvent += (c, e) =>
            {
                ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.EntryStateAction);
                ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.StateAction);
            };
        }
    }
}
