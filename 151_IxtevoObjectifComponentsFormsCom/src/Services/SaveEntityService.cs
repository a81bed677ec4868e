/*
 * Applies the values a client submitted in a form to a context entity, which is either loaded or
 * newly created, and persists it through the RiaSession. Save drives the whole process: version
 * and right checks, stereotype change, key normalisation, filtering duplicate keys by stereotype
 * hierarchy, direct property writes, state handling, cleanup, a first save, then relationships,
 * dotted navigation keys and data extensions, and a second save. Single values go through
 * InternalUpdateProperty, which tries reflection on the entity, the wrapped element, stereotype
 * user-defined properties and then calculated properties. Referenced entities resolved from dotted
 * keys are cached per instance, and state changes and entry actions are deferred to the session's
 * BeforeOperationCompletedEvent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    /// <summary>
    /// Service that takes a collection of <see cref="QueryPropertyViewData"/> that belong to the form and searches for the associated properties on the context entity.
    /// Those associated properties are then updated with the values of the properties in the form that client has given to the service.
    /// </summary>
    internal class SaveEntityService
    {
        /// <summary>
        /// Dictionary containing the properties that reference other elements and their associated element.
        /// Saved to reduce the number of queries to the database.
        /// </summary>
        private readonly IDictionary<string, object> _referenceElementsCache = new Dictionary<string, object>();

        /// <summary>
        /// Current <see cref="RiaSession"/>.
        /// </summary>
        private readonly RiaSession _session;

        /// <summary>
        /// Entity that is in context.
        /// </summary>
        private readonly object _contextEntity;

        /// <summary>
        /// true if context element is deserialized, false if it is a newly created entity.
        /// </summary>
        private readonly bool _isContextEntityUpdated;

        /// <summary>
        /// Properties received from the client.
        /// </summary>
        private readonly QueryPropertiesViewData _inputViewData;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveEntityService"/> class.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="contextEntity">Entity in context.</param>
        /// <param name="inputViewData">Form input.</param>
        public SaveEntityService(RiaSession session, object contextEntity, QueryPropertiesViewData inputViewData)
        {
            // Null arguments are rejected here, so the rest of the class dereferences the session,
            // the context entity and the input without further checks.
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _contextEntity = contextEntity ?? throw new ArgumentNullException(nameof(contextEntity));
            _inputViewData = inputViewData ?? throw new ArgumentNullException(nameof(inputViewData));
            // A non-null EntityId in the input means the client edited an existing entity. Null
            // means the form creates a new one. This flag decides whether Save asserts the form
            // write right.
            _isContextEntityUpdated = _inputViewData.EntityId != null;
        }

        /// <summary>
        /// Saves the entity.
        /// </summary>
        /// <exception cref="Exception"> Exception thrown when there are problems with the input.</exception>
        /// <exception cref="InsufficientAccessRightsException">User has not sufficient access rights.</exception>
        public void Save()
        {
            // The context entity must be castable to IElement, or Save returns without writing or
            // saving anything. The wrapper out value may still be null when no wrapper exists for
            // the element's subtype.
            if (!TryGetContextEntityInstances(_contextEntity, out IElement contextElement, out IDomainEntityWrapper contextAsDomainElement))
            {
                return;
            }

            // The project or organisation context of the element. The state machine lookup below
            // needs it.
            var elemCtxProjectOrOrg = contextElement.GetElementContext(_session);

            // Optimistic concurrency check, done only for existing entities. The version the
            // client loaded must equal the current persisted version.
            if (_inputViewData.EntityId != null)
            {
                // Example: the form was opened at version 4 and another user has saved since,
                // giving version 5. The mismatch raises EntityVersionConflict before anything is
                // changed.
                if (_inputViewData.EntityId.Version != EntityService.GetEntityVersion(contextElement))
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
            }

            // The entity id is fetched unconditionally. It is only used for the right check on
            // updates, because new entities have nothing to check against yet.
            var entityId = _session.GetEntityId(contextElement);
            if (_isContextEntityUpdated)
            {
                FormEntityRightCheckService.AssertFormEntityWriteRight(entityId);
            }

            // Computed before any stereotype change below. The flag is true when the element has
            // no state, or when its state belongs to the state machine its context currently
            // yields. HandleChangeCurrentState uses it to decide whether the state may be
            // realigned.
            var ownerStateMachine = contextElement.GetContextStateMachine(_session, elemCtxProjectOrOrg);
            var stateIsValid = contextElement.CurrentState == null || contextElement.CurrentState.StateMachine == ownerStateMachine;

            // The stereotype as it was before the form's change. It is replaced only when
            // SetStereoType reports a new one, and it drives the hierarchy filtering of duplicate
            // property keys further down.
            var stereoType = contextElement.StereoType;
            // The stereotype selection arrives as the enum property whose TypeName is the full
            // name of IStereoType. It is absent when the form does not offer a stereotype choice.
            var stereoTypeProperty = _inputViewData.EnumProperties.Items.FirstOrDefault(enumProp =>
                                                                                            enumProp.TypeName == typeof(IStereoType).FullName);
            if (stereoTypeProperty != null)
            {
                // When the form offers the stereotype field, a selection is mandatory. A null
                // selection aborts the save with a localisable message key.
                if (stereoTypeProperty.SelectedValue == null)
                {
                    throw new InvalidOperationException("_MESSAGE_|Forms_SavePropertiesService_Exceptions_StereoTypeIsNull");
                }

                // Resolves the entity that actually owns the stereotype. A key with one dot points
                // to a referenced entity; otherwise the context entity itself is used. The
                // remaining key part is not needed here.
                var currentContextEntity = GetCurrentContextEntity(_contextEntity, stereoTypeProperty.Key, out _);

                // The selected key may hold several comma-separated parts, and only the last
                // non-empty one is used as the new stereotype id. Example: "12,34" gives 34. A
                // non-numeric last part makes long.Parse throw a FormatException.
                var transitionId = stereoTypeProperty.SelectedValue.Key.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Last();
                // The stereotype named by ContextStereoTypeId is the base. SetStereoType only
                // searches this base and its sub-stereotypes for the selected id.
                SetStereoType(_session.QueryEntity<IStereoType>(_inputViewData.ContextStereoTypeId), currentContextEntity, long.Parse(transitionId), out var newStereoType);
                // A null result means the stereotype was not changed, so filtering keeps using the
                // original stereotype.
                if (newStereoType != null)
                {
                    stereoType = newStereoType;
                }
            }

            // Must run before the collections below are built. It rewrites keys in place on the
            // input, and both the dot-based split and the grouping by key rely on the normalised
            // keys.
            ConvertArtifactParentKeys();

            // Read-only entries, and keys under CurrentState. or StereoType., are dropped because
            // state and stereotype are handled separately. Ordering by key makes the write order
            // deterministic.
            ICollection<QueryPropertyViewData> directProperties = new List<QueryPropertyViewData>(
                _inputViewData.Properties.Items
                              .Where(pr => !pr.IsReadOnly && !pr.Key.StartsWith("CurrentState.") && !pr.Key.StartsWith("StereoType."))
                              .OrderBy(pr => pr.Key));

            // Copies are taken so that FilterPropertiesForContext can remove entries without
            // touching the input view data.
            ICollection<QueryEnumPropertyViewData> directEnumProperties = new List<QueryEnumPropertyViewData>(_inputViewData.EnumProperties.Items);

            ICollection<QueryRelationshipPropertyViewData> relationshipProperties = new List<QueryRelationshipPropertyViewData>(_inputViewData.Relationships.Items);


            // filter direct properties
            FilterPropertiesForContext(stereoType?.HierarchicalSuperStereotypeId, ref directProperties, ref directEnumProperties, ref relationshipProperties);
            // Keys without a dot are written on the context entity before the first save. Dotted
            // keys are deferred until after it.
            InitPropertyCollections(directProperties, out var directOnObjectProperties, out var directNavigationProperties);
            InitPropertyCollections(directEnumProperties, out var directOnObjectEnumProperties, out var directNavigationEnumProperties);

            foreach (var directProperty in directOnObjectProperties)
            {
                UpdateQueryProperty(_contextEntity, directProperty, true);
            }

            // UpdateQueryEnumPropertyViewData stores the IState enum property here instead of
            // writing it, so the state change can be handled once after all direct enum values are
            // applied.
            QueryEnumPropertyViewData queryEnumForCurrentState = null;
            // The flag true marks these as direct, so no reference resolution, right check or
            // version check on another entity is done.
            foreach (var directKeyValuePair in directOnObjectEnumProperties)
            {
                UpdateQueryEnumPropertyViewData(_contextEntity, directKeyValuePair, ref queryEnumForCurrentState, true);
            }

            // State handling runs when the form had no state field (null) or when its state field
            // is editable. A read-only state field leaves the current state untouched.
            if (queryEnumForCurrentState == null || !queryEnumForCurrentState.IsReadOnly)
            {
                // An editable state field without a selection is an input error and aborts the
                // save.
                if (queryEnumForCurrentState != null && queryEnumForCurrentState.SelectedValue == null)
                {
                    throw new InvalidOperationException("_MESSAGE_|Forms_SavePropertiesService_Exceptions_CurrentStateIsNull");
                }

                // Passes a null key when the form had no state field. HandleChangeCurrentState
                // then only realigns the state machine or sets an initial state.
                HandleChangeCurrentState(_contextEntity, queryEnumForCurrentState?.SelectedValue.Key, contextElement, stateIsValid);
            }

            // Both cleanups run after a possible stereotype change. They drop user-defined values
            // and artifact relationships the element's stereotype no longer allows.
            CleanupUserDefinedProperties(_contextEntity);
            CleanupArtifactRelationships(_contextEntity);

            // Unnamed elements get a generated name. Example: with no stereotype the name becomes
            // "Element (" plus the current time in the UI culture plus ")".
            if (string.IsNullOrEmpty(contextElement.Name))
            {
                contextElement.Name = string.Empty;
                // An element whose stereotype hierarchy ends with one of the supported
                // relationship hierarchies keeps the empty name. Any other stereotype produces
                // "<stereotype name> (<current time>)".
                if (contextElement.StereoType == null)
                {
                    contextElement.Name = $"Element ({DateTime.Now.ToString(Thread.CurrentThread.CurrentUICulture)})";
                }
                else if (!Constants.FormStereoTypeFilters.SupportedRelationshipStereoTypeHierarchies.Any(hier =>
                                                                                                         contextElement.StereoType.GetStereoTypeHierarchy(_session)
                                                                                                                       .EndsWith(hier)))
                {
                    contextElement.Name = $"{contextElement.StereoType.Name} ({DateTime.Now.ToString(Thread.CurrentThread.CurrentUICulture)})";
                }
            }

            // The pre-create lifecycle hook sees the fully populated direct values just before the
            // first persist.
            LifecycleExtensionFactory.ExecutePreCreateOperation(_session, _contextEntity, _inputViewData);

            // The first save makes the entity persistent before relationships and referenced
            // entities are linked to it.
            _session.SaveOrUpdate(_contextEntity);

            // Relationship updates run after the save, so new relationship entities can point to a
            // persistent context entity.
            foreach (var relationshipProperty in relationshipProperties)
            {
                UpdateQueryRelationshipProperty(_contextEntity, relationshipProperty, contextElement, contextAsDomainElement);
            }

            // Dotted keys, such as "Owner.Name", write to referenced entities resolved through the
            // reference cache. Each write is checked for write rights and version.
            foreach (var directNavigationProperty in directNavigationProperties)
            {
                UpdateQueryProperty(_contextEntity, directNavigationProperty, false);
            }

            // The flag false enables the reference resolution, right check and version check. The
            // state holder passed by ref is not used again after this loop.
            foreach (var directNavigationEnumProperty in directNavigationEnumProperties)
            {
                UpdateQueryEnumPropertyViewData(_contextEntity, directNavigationEnumProperty, ref queryEnumForCurrentState, false);
            }

            // Each data extension is applied separately. A failure is rethrown with the extension
            // key and the original exception as the inner exception, which aborts the remaining
            // extensions.
            foreach (var dataExtension in _inputViewData.DataExtensions.Items)
            {
                try
                {
                    UpdateDataExtension(_contextEntity, dataExtension);
                }
                catch (Exception ex)
                {
                    throw new Exception($"Failed to save the data extension {dataExtension.Key}.", ex);
                }
            }

            // The second save persists the changes made after the first one by relationships,
            // navigation properties and data extensions.
            _session.SaveOrUpdate(_contextEntity);

            // lifecycle extension operations 
            LifecycleExtensionFactory.ExecutePostCreateOrUpdateOperations(_session, _contextEntity, _inputViewData);

            // create auto revision, if enabled
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(_session, contextElement, false, true);
        }

        /// <summary>
        /// Splits the given collection in direct properties and navigation properties.
        /// </summary>
        /// <typeparam name="TItemType">Type of the property.</typeparam>
        /// <param name="inputCollection">Input collection of properties.</param>
        /// <param name="directProperties">Properties on context entity.</param>
        /// <param name="navigationProperties">Properties on a related entity.</param>
        private void InitPropertyCollections<TItemType>(ICollection<TItemType> inputCollection, out ICollection<TItemType> directProperties, out ICollection<TItemType> navigationProperties)
            where TItemType : IQueryProperty
        {
            // Both outputs are always new lists, so callers can enumerate them even when the input
            // is empty.
            directProperties = new List<TItemType>();
            navigationProperties = new List<TItemType>();
            foreach (var item in inputCollection)
            {
                // Any dot marks a property on a related entity. Example: "Name" stays direct,
                // while "ArtifactParent.Name" becomes a navigation property.
                if (item.Key.Contains('.'))
                {
                    // related entities
                    navigationProperties.Add(item);
                }
                else
                {
                    // direct on object
                    directProperties.Add(item);
                }
            }
        }

        /// <summary>
        /// Handles the change of current state (available in the form as enum property).
        /// </summary>
        /// <param name="contextEntity">Entity in context.</param>
        /// <param name="selectedCurrentStateKey">Selected state key.</param>
        /// <param name="contextElement">Entity in context as <see cref="IElement"/>.</param>
        /// <param name="stateIsValidForStereoType">If the current state is valid for the current StereoType of the context entity.</param>
        private void HandleChangeCurrentState(object contextEntity, string selectedCurrentStateKey, IElement contextElement, bool stateIsValidForStereoType)
        {
            // The ChangeState right is checked whenever a key is present, including a dummy
            // selection that returns right after.
            if (!string.IsNullOrEmpty(selectedCurrentStateKey))
            {
                CheckAccessRights(contextElement, AccessKind.ChangeState);
            }

            // An empty key or the dummy selection means the user chose nothing, so no state change
            // happens. Null is handled differently below.
            if ((string.Empty == selectedCurrentStateKey) || QueryPropertySpecialValues.IsDummySelection(selectedCurrentStateKey))
            {
                return;
            }

            var elemCtxProjectOrOrg = contextElement.GetElementContext(_session);
            ITransitionType transition;
            bool isOutgoingState;
            string transitionId = null;
            // A null key means the form had no state field. Only the state machine is realigned;
            // no transition is fired.
            if (selectedCurrentStateKey == null)
            {
                // When the current state does not belong to the machine the element's context
                // yields, the state is left as it is.
                if (!stateIsValidForStereoType)
                {
                    return;
                }

                // An element without any state, for example a new one, receives the initial state
                // of its context state machine.
                if (contextElement.CurrentState == null)
                {
                    SetInitialState(contextElement, elemCtxProjectOrOrg);
                }
                else
                {
                    // Compares the machine of the current state with the one derived from the
                    // element's (possibly changed) stereotype and context.
                    var originalCurrentStateMachine = contextElement.CurrentState.StateMachine;
                    var calculatedCurrentStateMachine = contextElement.GetContextStateMachine(_session, elemCtxProjectOrOrg);

                    // We need to set the initial state machine, before we remove the current state
                    if (calculatedCurrentStateMachine != originalCurrentStateMachine)
                    {
                        // A different machine, for example after a stereotype change, resets the
                        // element to that machine's initial state.
                        SetInitialState(contextElement, elemCtxProjectOrOrg);
                    }
                }
            }
            else
            {
                // With a selected key, a missing state is first initialised so the transition
                // lookup below has a current state to work from.
                if (contextElement.CurrentState == null)
                {
                    SetInitialState(contextElement, elemCtxProjectOrOrg);
                }
                else
                {
                    var originalStateMachine = contextElement.CurrentState.StateMachine;
                    IStateMachine newStateMachine;
                    newStateMachine = contextElement.GetContextStateMachine(_session, elemCtxProjectOrOrg);
                    // When the state was not valid for the stereotype, the original machine is
                    // kept, so the comparison below causes no reset.
                    if (!stateIsValidForStereoType)
                    {
                        // do not use the one of the context element but the original.
                        newStateMachine = originalStateMachine;
                    }

                    // A context without any state machine removes the current state entirely.
                    if (newStateMachine == null)
                    {
                        contextElement.CurrentState = null;
                    }
                    else if (newStateMachine != originalStateMachine)
                    {
                        SetInitialState(contextElement, elemCtxProjectOrOrg);
                    }
                }

                // The selected key is parsed as an event type id. The special value -1 makes
                // GetTransition return no transition.
                transitionId = selectedCurrentStateKey;
                // GetTransition runs after any reset above, so it looks at the possibly new
                // initial state.
                transition = GetTransition(contextEntity, long.Parse(transitionId), out isOutgoingState);
                // If the event is an outgoing transition of the current state, or the transition
                // targets an any-state, the state is changed by firing the event type later.
                if (isOutgoingState || transition?.TargetState != null && transition.TargetState.IsAnyState())
                {
                    var eventTypeId = transition != null ? _session.GetEntityId(transition.EventType) : null;
                    if (eventTypeId != null)
                    {
                        // The event fires when the session operation completes, after both saves.
                        // An error is added to the server messages and rethrown, so it aborts the
                        // operation.
                        _session.BeforeOperationCompletedEvent += (b, c) =>
                        {
                            try
                            {
                                StateHandler.ChangeState(_session, contextElement, eventTypeId);
                            }
                            catch (Exception ex)
                            {
                                _session.AddServerMessage(MessageType.Error, ex.Message, ex.ToString(), true);
                                throw;
                            }
                        };
                    }
                }
                else
                {
                    // Otherwise the element jumps straight to the transition's target state. This
                    // also covers a transition found elsewhere in the machine, and nothing happens
                    // when no transition was found.
                    var newStateId = transition != null ? _session.GetEntityId(transition.TargetState) : null;
                    if (newStateId != null)
                    {
                        StateHandler.MultiChangeState(_session, contextElement, newStateId, false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the initial state of the context entity.
        /// </summary>
        /// <param name="contextElement">Context entity as a element.</param>
        /// <param name="elementContextProjectOrOrganization">The project or organization context element.</param>
        private void SetInitialState(IElement contextElement, IElement elementContextProjectOrOrganization)
        {
            // Assigns the initial state directly, without a transition, and queues the entry and
            // state actions for when the operation completes.
            contextElement.CurrentState = contextElement.GetInitialState(_session, elementContextProjectOrOrganization);
            InitActionsForInitialState(contextElement);
        }

        /// <summary>
        /// Adds a <see cref="RiaSession.BeforeOperationCompletedEventHandler" /> that executes the actions associated with the given transition.
        /// </summary>
        /// <param name="contextElement">Current context entity as an <see cref="IElement" />.</param>
        private void InitActionsForInitialState(IElement contextElement)
        {
            // The handler is deferred to the end of the operation. Each call registers its own
            // handler, so every SetInitialState call queues the actions once more.
            _session.BeforeOperationCompletedEvent += (sender, args) =>
            {
                // Execute Actions
                ActionHandler.ExecuteActions(_session, contextElement, null, InvokeType.EntryStateAction);
                // Execute Referral Actions
                ActionHandler.ExecuteActions(_session, contextElement, null, InvokeType.StateAction);
            };
        }

        /// <summary>
        /// Converts the old artifact parent keys that have the stereotype in the key to the new key.
        /// </summary>
        private void ConvertArtifactParentKeys()
        {
            // Keys are overwritten in place on the input view data, so all later steps, and
            // anything reading the input afterwards, see the normalised keys.
            foreach (var property in _inputViewData.Properties.Items)
            {
                property.Key = GetNewPropertyKey(property.Key);
            }

            foreach (var enumProperty in _inputViewData.EnumProperties.Items)
            {
                enumProperty.Key = GetNewPropertyKey(enumProperty.Key);
            }

            foreach (var relProperty in _inputViewData.Relationships.Items)
            {
                relProperty.Key = GetNewPropertyKey(relProperty.Key);
            }
        }

        /// <summary>
        /// Returns the new property key.
        /// </summary>
        /// <param name="key">Key that is still containing the old artifact parent key(s).</param>
        /// <returns>New key with ArtifactParent pointing to RTF instead of RTF InstanceOf Swinging Door.</returns>
        private string GetNewPropertyKey(string key)
        {
            // Each dot-separated segment is normalised, and empty segments are dropped. Example:
            // "ArtifactParent (X).Name" becomes "ArtifactParent.Name", and "a..b" becomes "a.b".
            // An empty key gives no segments, so reading keySplit[0] throws.
            string[] keySplit = key.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            var stringBuilder = new StringBuilder(GetArtifactParentKeyWithoutStereoType(keySplit[0]));
            for (var i = 1; i < keySplit.Length; i++)
            {
                stringBuilder.Append('.').Append(GetArtifactParentKeyWithoutStereoType(keySplit[i]));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Filters out properties of sub StereoType for the given StereoType hierarchy.
        /// </summary>
        /// <param name="currentStereoTypeHierarchy">Current StereoTypeHirarchy that will be used to filter.</param>
        /// <param name="properties">Input properties.</param>
        /// <param name="enumProperties">Input enum properties.</param>
        /// <param name="relationshipProperties">Input relationship properties.</param>
        private void FilterPropertiesForContext(string currentStereoTypeHierarchy, ref ICollection<QueryPropertyViewData> properties, ref ICollection<QueryEnumPropertyViewData> enumProperties, ref ICollection<QueryRelationshipPropertyViewData> relationshipProperties)
        {
            // filter for query view datas with same keys but are filered by StereoType hierarchies 
            FilterProperties(currentStereoTypeHierarchy, properties, ref properties);
            // Enum properties with duplicate keys are reduced in the same way, so at most one
            // entry per key remains when a matching or unrestricted entry exists.
            FilterProperties(currentStereoTypeHierarchy, enumProperties, ref enumProperties);

            // filter for query view datas with same keys but differentiate between targets and sources
            // Relationship Rshp
            var clientRelationshipProperties = relationshipProperties.Where(r => r.ContextIsSource).ToList();
            // Relationship entries are grouped by direction first, so the same key used as source
            // and as target is filtered independently. Both passes remove from the full
            // relationship collection.
            var serverRelationshipProperties = relationshipProperties.Where(r => !r.ContextIsSource).ToList();
            FilterProperties(currentStereoTypeHierarchy, clientRelationshipProperties, ref relationshipProperties);
            FilterProperties(currentStereoTypeHierarchy, serverRelationshipProperties, ref relationshipProperties);
        }

        /// <summary>
        /// Updates the context relationship property of entity.
        /// </summary>
        /// <param name="contextEntity">Context entity as an object with data wrapper instance or element instance.</param>
        /// <param name="relationshipProperty">Relationship property from client.</param>
        /// <param name="contextElement">Context entity as an element instance.</param>
        /// <param name="contextAsDomainElement">Context entity as an data wrapper instance.</param>
        private void UpdateQueryRelationshipProperty(object contextEntity, QueryRelationshipPropertyViewData relationshipProperty, IElement contextElement, IDomainEntityWrapper contextAsDomainElement)
        {
            // don't update readonly properties
            if (relationshipProperty.IsReadOnly)
            {
                // Read-only relationships and their additional properties are skipped entirely.
                return;
            }

            // These default to the caller's instances and are replaced only when the key points to
            // a referenced entity.
            var safeContextElement = contextElement;
            var safeContextAsDomainElement = contextAsDomainElement;
            // A key with one dot resolves the entity that owns the relationship through the
            // reference cache. A null result skips the property.
            var currentContextEntity = GetCurrentContextEntity(contextEntity, relationshipProperty.Key, out _);
            if (currentContextEntity == null)
            {
                return;
            }

            // Relationships of a referenced entity need that entity's own element and wrapper
            // instances. They also need a write right check, because only the context entity was
            // checked in Save.
            if (currentContextEntity != contextEntity)
            {
                if (!TryGetContextEntityInstances(currentContextEntity, out safeContextElement, out safeContextAsDomainElement))
                {
                    return;
                }

                CheckAccessRights(currentContextEntity);
            }

            // Check which type of relationship is defined
            if (relationshipProperty.RelationshipType == RelationshipType.ArtifactRelationship)
            {
                // artifact relationship handling
                if (!TryUpdateArtifactRelationshipProperty(relationshipProperty, safeContextElement, safeContextAsDomainElement))
                {
                    // When the artifact relationship is not applicable, for example because the
                    // stereotype is missing or not allowed, the additional properties are skipped
                    // as well.
                    return;
                }
            }
            else if (relationshipProperty.RelationshipType == RelationshipType.References)
            {
                // relationship handling
                // Handle non artifact relationships
                TryUpdateRelationshipProperty(relationshipProperty, currentContextEntity, safeContextElement, safeContextAsDomainElement);
            }
            else if (relationshipProperty.RelationshipType == RelationshipType.UserDefinedReference)
            {
                // A user-defined reference holds at most one target. SingleOrDefault throws when
                // more than one target is sent, and gives null when there is none.
                var firstTarget = relationshipProperty.Targets.Items.SingleOrDefault();
                // A null target id reaches the element reference branch of
                // TryUpdateUserDefinedProperty, which deletes the stored reference value.
                TryUpdateUserDefinedProperty(currentContextEntity, relationshipProperty.Key, firstTarget?.TargetEntityId);
            }

            // Additional values are written after the relationship itself, so they can address
            // relationship entities created above.
            UpdateRelationshipAdditionalProperties(currentContextEntity, relationshipProperty, safeContextElement);
        }

        /// <summary>
        /// Tries to update an artifact relationship property value.
        /// </summary>
        /// <param name="relationshipProperty">Associated client data property.</param>
        /// <param name="contextElement">Context entity as <see cref="IElement"/>.</param>
        /// <param name="contextAsDomainElement">Context entity as a db element.</param>
        /// <returns>True if the update was done or false if not.</returns>
        private bool TryUpdateArtifactRelationshipProperty(QueryRelationshipPropertyViewData relationshipProperty, IElement contextElement, IDomainEntityWrapper contextAsDomainElement)
        {
            // Without a stereotype id, or with an id that no longer resolves, nothing is created
            // or removed and the caller skips additional properties.
            if (relationshipProperty.StereoTypeEntityId == null)
            {
                return false;
            }

            var stereoType = _session.QueryEntity<IStereoType>(relationshipProperty.StereoTypeEntityId);
            if (stereoType == null)
            {
                return false;
            }

            // The context element's stereotype hierarchy must match the source or target end of
            // the relationship stereotype, depending on the direction.
            if (!IsArtifactRelationshipAvailable(contextElement, contextElement.StereoType, relationshipProperty, stereoType))
            {
                return false;
            }

            // In the source context the chosen elements are the targets; in the target context
            // they are the sources.
            var targets = relationshipProperty.ContextIsSource ? relationshipProperty.Targets : relationshipProperty.Sources;

            // create target relationships
            foreach (var target in targets.Items.Where(i => i.IsCreated))
            {
                var targetElement = _session.QueryEntity<IElement>(target.TargetEntityId);

                // The client end is always the source. Example: in a target-context form, the
                // chosen element becomes client and owner, and the context element becomes server.
                var client = relationshipProperty.ContextIsSource ? contextElement : targetElement;
                var server = relationshipProperty.ContextIsSource ? targetElement : contextElement;

                var relationshipEntity = new ArtifactRelationship
                {
                    Name = string.Empty,
                    StereoType = stereoType,
                    Owner = client,
                    ClientElement = client,
                    ServerElement = server
                };
                // The identifier is generated after both ends are set, and it uses the
                // relationship stereotype.
                relationshipEntity.Identifier = IdentifierGeneration.GenerateIdentifier(_session, stereoType, relationshipEntity, true);

                // Relationships are always new here, so Save is used together with the create
                // lifecycle hooks.
                SaveEntityAndExecuteLifecycleCreateOperations(relationshipEntity, target);
            }

            // remove removed relationships
            foreach (var targetElement in targets.Items.Where(target => !target.IsCreated && target.IsRemoved))
            {
                var rship = _session.QueryEntity<ArtifactRelationship>(targetElement.RelationshipEntityId);
                if (rship != null)
                {
                    rship.Remove();
                }
            }

            return true;
        }

        /// <summary>
        /// Tries to update <see cref="IDependsRelationship" />.
        /// </summary>
        /// <param name="relationshipProperty">Associated client data property.</param>
        /// <param name="contextEntity">Context entity as an object.</param>
        /// <param name="contextElement">Context entity as <see cref="IElement"/>.</param>
        /// <param name="contextAsDomainElement">Context entity as a db element.</param>
        private void TryUpdateRelationshipProperty(QueryRelationshipPropertyViewData relationshipProperty, object contextEntity, IElement contextElement, IDomainEntityWrapper contextAsDomainElement)
        {
            // Collects only the end properties that were actually found, so the emptiness check
            // below reflects real ends.
            void SafeAddProperty(IList<PropertyInfo> list, PropertyInfo property)
            {
                if (property == null)
                {
                    return;
                }

                list.Add(property);
            }


            // UserDefinedReference is handled as a single-value assignment, and None needs no
            // update.
            switch (relationshipProperty.RelationshipType)
            {
                case RelationshipType.UserDefinedReference:
                    ProcessSingleRelationship(relationshipProperty, contextElement, contextAsDomainElement);
                    return;
                case RelationshipType.None:
                    return;
            }

            // New update logic for relationship handling
            var elementType = TypeHelper.GetElementType(relationshipProperty.TypeName) ?? throw new Exception("Type not found for given ObjectiFType " + relationshipProperty.TypeName);
            var clientRelationshipProperties = new List<PropertyInfo>();
            var serverRelationshipProperties = new List<PropertyInfo>();

            // Types in the supported legacy list get their ends from TypeHelper based on the
            // context entity's type. Every other type gets them from Subsets attributes.
            if (Constants.FormStereoTypeFilters.SupportedRelationshipTypeFullNames.Contains(elementType.FullName))
            {
                TypeHelper.GetLegacyRelationshipContext(elementType, contextEntity.GetType(), out PropertyInfo contextTargetPropertyInfo, out PropertyInfo contextSourcePropertyInfo);
                SafeAddProperty(clientRelationshipProperties, contextTargetPropertyInfo);
                SafeAddProperty(serverRelationshipProperties, contextSourcePropertyInfo);
            }
            else
            {
                TryToCollectRelationshipClientAndServerSubsetsProperties(elementType, serverRelationshipProperties, clientRelationshipProperties);
            }

            // A relationship needs at least one property for each end. Otherwise nothing is
            // created or removed.
            if (!clientRelationshipProperties.Any() || !serverRelationshipProperties.Any())
            {
                return;
            }

            // Bundles the element and the optional wrapper, so each end can be assigned whichever
            // type its property expects.
            var contextEntityInfo = new RelationshipEntityInfo(contextElement, contextAsDomainElement);
            // The context element owns relationships it is the source of. In the target context
            // the chosen source element becomes the owner.
            if (relationshipProperty.ContextIsSource)
            {
                // In client form context
                CreateRelationships(relationshipProperty.Targets, elementType, serverRelationshipProperties, clientRelationshipProperties, contextEntityInfo, true);
            }
            else
            {
                // In supplier form context!
                CreateRelationships(relationshipProperty.Sources, elementType, serverRelationshipProperties, clientRelationshipProperties, contextEntityInfo, false);
            }

            // remove removed relationships
            foreach (var targetElement in (relationshipProperty.ContextIsSource ? relationshipProperty.Targets : relationshipProperty.Sources).Items.Where(item => !item.IsCreated && item.IsRemoved))
            {
                // Removed entries are loaded as IElement by their relationship entity id and
                // deleted. Missing ones are ignored.
                var rship = _session.QueryEntity<IElement>(targetElement.RelationshipEntityId);
                if (rship != null)
                {
                    rship.Remove();
                }
            }
        }

        /// <summary>
        /// Handle non artifact relationships with single target assignment only.
        /// Note whenever client and server are the same we need the source.
        /// </summary>
        /// <param name="relationshipProperty">Associated client data property.</param>
        /// <param name="contextElement">Context entity as <see cref="IElement"/>.</param>
        /// <param name="contextAsDomainElement">Context entity as a db element.</param>
        /// <returns>True if the value was updated.</returns>
        private bool ProcessSingleRelationship(QueryRelationshipPropertyViewData relationshipProperty, IElement contextElement, IDomainEntityWrapper contextAsDomainElement)
        {
            // Only one end element is supported. SingleOrDefault throws when more than one is
            // sent, and null clears the value.
            var endsProperty = relationshipProperty.ContextIsSource
                                   ? relationshipProperty.Targets.Items.SingleOrDefault()
                                   : relationshipProperty.Sources.Items.SingleOrDefault();
            var endsElement = endsProperty != null ? _session.QueryEntity<IElement>(endsProperty.TargetEntityId) : null;

            object endsAsDomainElementInstance = endsElement;
            // Domain elements are wrapped according to the property's TypeName, except for the two
            // artifact relationship keys, which keep the raw element.
            if (endsElement is IDomainElement)
            {
                // special handling of artifact relationship attributes
                switch (relationshipProperty.Key)
                {
                    case "ArtifactRshipServer":
                    case "ArtifactRshipClient":
                        endsAsDomainElementInstance = endsElement;
                        break;
                    default:
                        endsAsDomainElementInstance = _session.GetWrapperInstance(relationshipProperty.TypeName, endsElement);
                        break;
                }
            }

            // The wrapper is preferred because the property may be declared only on it.
            var element = contextAsDomainElement is null ? (object)contextElement : contextAsDomainElement;
            // The value is first tried as a property of the wrapper or element type, then as a
            // built-in property of the wrapped element. The result is true when either one handled
            // it.
            return TryUpdateDomainElementProperty(element, relationshipProperty.Key, endsAsDomainElementInstance, null)
                   || TryUpdateBuildInProperty(element, relationshipProperty.Key, endsAsDomainElementInstance);
        }

        /// <summary>
        /// Creates a (none artifact) relationship between the context entity and the given target, source by calling the default constructor of the given relationship type.
        /// </summary>
        /// <param name="relationships">Collection of selected relationship/targets.</param>
        /// <param name="elementType">Type of the element that will be created.</param>
        /// <param name="clientPropertyInfos">Relationship possible client <see cref="PropertyInfo" />s.</param>
        /// <param name="serverPropertyInfos">Relationship possible server <see cref="PropertyInfo" />s.</param>
        /// <param name="contextEntityInfo">Context entity info.</param>
        /// <param name="contextIsOwner">Value whereas the context element is the owner of the relationship.</param>
        private void CreateRelationships(ViewDataCollection<QueryRelationshipTargetViewData> relationships, Type elementType, IList<PropertyInfo> clientPropertyInfos, IList<PropertyInfo> serverPropertyInfos, RelationshipEntityInfo contextEntityInfo, bool contextIsOwner)
        {
            // Only entries marked as created produce new relationship entities, so an empty
            // selection returns early.
            var createTargets = relationships.Items.Where(item => item.IsCreated).ToList();
            if (createTargets.Count == 0)
            {
                return;
            }

            // The caches are per call and keyed by the entity type's full name. All targets of the
            // same type therefore reuse the end property found for the first one.
            IDictionary<string, PropertyInfo> clientPropertyInfoCache = new Dictionary<string, PropertyInfo>();
            IDictionary<string, PropertyInfo> serverPropertyInfoCache = new Dictionary<string, PropertyInfo>();

            foreach (var target in createTargets)
            {
                var targetElement = _session.QueryEntity<IElement>(target.TargetEntityId);
                // The target may have no wrapper. RelationshipEntityInfo then carries only the
                // element.
                TryGetEntityAsEntityWrapper(targetElement, out var targetElementAsDomainElement);
                var targetEntityInfo = new RelationshipEntityInfo(targetElement, targetElementAsDomainElement);

                // CreateRelationshipEntity returns null when no global stereotype exists for the
                // type. No relationship is then created for this target.
                var relationshipEntity = CreateRelationshipEntity(elementType);
                if (relationshipEntity == null)
                {
                    continue;
                }

                // The owner is the context element when it is the source, otherwise the chosen
                // target.
                SetRelationshipOwner(relationshipEntity, contextIsOwner ? contextEntityInfo : targetEntityInfo);

                // Sets the end for the owner side, then the end for the other side. Each end
                // throws when no property accepts the entity's type.
                SetRelationshipProperty(relationshipEntity, contextIsOwner ? contextEntityInfo : targetEntityInfo, clientPropertyInfos, clientPropertyInfoCache);
                SetRelationshipProperty(relationshipEntity, contextIsOwner ? targetEntityInfo : contextEntityInfo, serverPropertyInfos, serverPropertyInfoCache);

                SaveEntityAndExecuteLifecycleCreateOperations(relationshipEntity, target);
            }
        }

        /// <summary>
        /// Runs the pre-create hook, persists the new entity with Save, then runs the post-create
        /// hooks. The view data describes the created entry for the hooks.
        /// </summary>
        private void SaveEntityAndExecuteLifecycleCreateOperations(object entity, ViewData property)
        {
            LifecycleExtensionFactory.ExecutePreCreateOperation(_session, entity, property);
            _session.Save(entity);
            LifecycleExtensionFactory.ExecutePostCreateOperations(_session, entity, property);
        }

        /// <summary>
        /// Updates additional relationship properties that are available on the additional > on the associated relationship type.
        /// </summary>
        /// <param name="contextEntity">Context entity as an object with data wrapper instance or element instance.</param>
        /// <param name="relationshipProperty">Relationship property from client.</param>
        /// <param name="contextElement">Context entity as an element instance.</param>
        private void UpdateRelationshipAdditionalProperties(object contextEntity, QueryRelationshipPropertyViewData relationshipProperty, IElement contextElement)
        {
            // don't update readonly additional properties
            if (relationshipProperty.IsReadOnly)
            {
                // Read-only relationships keep their additional properties unchanged.
                return;
            }

            ViewDataCollection<QueryRelationshipTargetViewData> relationValue;
            // User-defined references always list their entries as targets. Other relationships
            // use targets or sources according to the direction.
            if (relationshipProperty.RelationshipType == RelationshipType.UserDefinedReference)
            {
                relationValue = relationshipProperty.Targets;
            }
            else
            {
                relationValue = relationshipProperty.ContextIsSource
                                    ? relationshipProperty.Targets
                                    : relationshipProperty.Sources;
            }

            if (relationValue == null)
            {
                return;
            }

            // Removed entries are skipped, because their relationship entities are deleted in this
            // same save.
            foreach (var target in relationValue.Items.Where(rsh => !rsh.IsRemoved))
            {
                // relationship direct on object properties
                foreach (var property in target.AdditionalProperties.Items.Where(cur => !cur.IsReadOnly))
                {
                    // Each additional property names its own entity, normally the relationship
                    // entity, through ContextEntityId.
                    var queryTarget = _session.QueryEntity(property.ContextEntityId);
                    UpdateQueryRelationshipProperty(queryTarget, property);
                }

                // relationship enum properties
                foreach (var enumProperty in target.AdditionalEnumProperties.Items.Where(cur => !cur.IsReadOnly))
                {
                    var queryTarget = _session.QueryEntity(enumProperty.ContextEntityId);

                    // Each enum property gets its own state holder, so a state selection applies
                    // only to the entity it belongs to.
                    QueryEnumPropertyViewData queryEnumForChangeState = null;
                    IElement elemTarget = null;

                    UpdateQueryRelationshipEnumPropertyViewData(queryTarget, enumProperty, ref queryEnumForChangeState);

                    // SelectedValue is non-null here, because the enum update returns before
                    // recording the state property when nothing is selected. The state change is
                    // then applied to that related entity with its own validity check.
                    if (queryEnumForChangeState != null && queryTarget.TryCastToIElement(out elemTarget))
                    {
                        var ownerStateMachine = elemTarget.GetContextStateMachine(_session, elemTarget.GetElementContext(_session));
                        var stateIsValid = elemTarget.CurrentState == null || elemTarget.CurrentState.StateMachine == ownerStateMachine;
                        HandleChangeCurrentState(queryTarget, queryEnumForChangeState.SelectedValue.Key, elemTarget, stateIsValid);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the relationship owner.
        /// </summary>
        /// <param name="relationshipEntity">The relationship entity.</param>
        /// <param name="contextEntityInfo">The context entity info.</param>
        private void SetRelationshipOwner(object relationshipEntity, RelationshipEntityInfo contextEntityInfo)
        {
            // The owner is always set on the element view, even when the relationship entity is a
            // wrapper.
            relationshipEntity.CastToIElement().Owner = contextEntityInfo.ElementInstance;
        }

        /// <summary>
        /// Sets the relationship property.
        /// </summary>
        /// <param name="relationshipEntity">The relationship entity.</param>
        /// <param name="contextEntityInfo">The context entity info.</param>
        /// <param name="availablePropertyInfos">The available property infos.</param>
        /// <param name="propertyInfoCache">The property info cache.</param>
        private void SetRelationshipProperty(
            object relationshipEntity,
            RelationshipEntityInfo contextEntityInfo,
            IList<PropertyInfo> availablePropertyInfos,
            IDictionary<string, PropertyInfo> propertyInfoCache)
        {
            // Finds which end property accepts this entity's type. No match aborts the save with
            // an exception that names the type.
            PropertyInfo propertyInfo = GetRelationshipPropertyInfo(contextEntityInfo, availablePropertyInfos, propertyInfoCache);
            if (propertyInfo == null)
            {
                throw new Exception("No relationship end accepts type " + contextEntityInfo.InstanceType.FullName);
            }

            // artifact relationship to domain element wrapper is allowed
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyInfo.PropertyType))
            {
                // Use context as domain entity wrapper if possible
                if (contextEntityInfo.DomainElementInstance != null)
                {
                    propertyInfo.SetValue(relationshipEntity, contextEntityInfo.DomainElementInstance, null);
                }
            }
            else
            {
                // prefer IElement in all other scenarios (get/set)
                if (contextEntityInfo.ElementInstance != null)
                {
                    propertyInfo.SetValue(relationshipEntity, contextEntityInfo.ElementInstance, null);
                }
                else if (contextEntityInfo.DomainElementInstance != null)
                {
                    propertyInfo.SetValue(relationshipEntity, contextEntityInfo.DomainElementInstance.CastToIElement(), null);
                }
            }
        }

        /// <summary>
        /// Returns the first end property whose type accepts the entity's wrapper type, or else its
        /// element type. The answer is cached per entity type.
        /// </summary>
        private PropertyInfo GetRelationshipPropertyInfo(
            RelationshipEntityInfo contextEntityInfo,
            IList<PropertyInfo> availablePropertyInfos,
            IDictionary<string, PropertyInfo> propertyInfoCache)
        {
            if (propertyInfoCache.TryGetValue(contextEntityInfo.InstanceType.FullName, out var foundPropertyInfo))
            {
                return foundPropertyInfo;
            }

            foreach (var propertyInfo in availablePropertyInfos)
            {
                // The type compared is the one given by the property's subsets information, not
                // necessarily its declared type.
                var propertyType = propertyInfo.SafeGetPropertySubsetsType(true);
                // The wrapper type is checked before the element type, so a wrapper-typed end wins
                // when both could match.
                if (contextEntityInfo.DomainElementInstanceType != null && propertyType.IsAssignableFrom(contextEntityInfo.DomainElementInstanceType))
                {
                    propertyInfoCache[contextEntityInfo.InstanceType.FullName] = propertyInfo;
                    return propertyInfo;
                }

                if (propertyType.IsAssignableFrom(contextEntityInfo.ElementInstanceType))
                {
                    propertyInfoCache[contextEntityInfo.InstanceType.FullName] = propertyInfo;
                    return propertyInfo;
                }
            }

            // Null is returned when no end property fits. The caller then refuses the relationship.
            return null;
        }

        /// <summary>
        /// Updates the context enum property of entity.
        /// StereoType, CurrentState and Status will be ignored as they need some special handling.
        /// </summary>
        /// <param name="contextEntity">Context entity as an object with data wrapper instance or element instance.</param>
        /// <param name="enumProperty">Enum data property from client.</param>
        /// <param name="queryEnumForCurrentState">Enum data property that contains the current state selected on the client.</param>
        /// <param name="isDirectProperty">Value whereas the given enumProperty is for the context entity.</param>
        private void UpdateQueryEnumPropertyViewData(object contextEntity, QueryEnumPropertyViewData enumProperty, ref QueryEnumPropertyViewData queryEnumForCurrentState, bool isDirectProperty)
        {
            // stereoType is special -> changing StereoType has changed in HandleChangeStereoType() earlier
            if (enumProperty.TypeName == typeof(IStereoType).FullName)
            {
                // Stereotype values were already applied by SetStereoType in Save, so writing them
                // again here would be redundant.
                return;
            }

            // currentState is special -> changing CurrentState has changed in HandleChangeCurrentState() later
            if (enumProperty.TypeName == typeof(IState).FullName)
            {
                // The state property is only recorded and not written. Save or the
                // additional-properties loop performs the state change later.
                queryEnumForCurrentState = enumProperty;
                return;
            }

            // don't update readonly properties
            // nothing selected, dummy selection
            if (enumProperty.SelectedValue == null || enumProperty.IsReadOnly || QueryPropertySpecialValues.IsDummySelection(enumProperty.SelectedValue.Key))
            {
                // Nothing selected, a read-only field, or the dummy selection leaves the value
                // unchanged.
                return;
            }

            // The key of the selected option is what gets stored, not its display text.
            var newValue = enumProperty.SelectedValue.Key;

            var currentContextEntity = contextEntity;
            var propertyKey = enumProperty.Key;
            if (!isDirectProperty)
            {
                // Resolves the referenced entity and strips the prefix. Example: "Owner.Priority"
                // writes "Priority" on the entity held in "Owner".
                currentContextEntity = GetCurrentContextEntity(contextEntity, enumProperty.Key, out propertyKey);
                if (currentContextEntity == null)
                {
                    return;
                }

                CheckAccessRights(currentContextEntity);

                // Operator precedence gives (owner property and read-only) or (a different entity
                // without a ContextEntityId). Either case skips the write.
                if (enumProperty.IsOwnerProperty && enumProperty.IsReadOnly || (contextEntity != currentContextEntity && enumProperty.ContextEntityId == null))
                {
                    return;
                }

                // The referenced entity must still have the version the client loaded. Otherwise a
                // conflict is raised, just as for the context entity.
                if ((enumProperty.ContextEntityId != null) && enumProperty.ContextEntityId.Version != EntityService.GetEntityVersion(currentContextEntity))
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
            }

            InternalUpdateProperty(currentContextEntity, propertyKey, newValue);
        }

        /// <summary>
        /// Updates the context relationship enum property of entity.
        /// StereoType and CurrentState will be ignored as they need some special handling.
        /// </summary>
        /// <param name="contextEntity">Context entity as an object with data wrapper instance or element instance.</param>
        /// <param name="enumProperty">Enum data property from client.</param>
        /// <param name="queryEnumForCurrentState">Enum data property that contains the current state selected on the client.</param>
        private void UpdateQueryRelationshipEnumPropertyViewData(object contextEntity, QueryEnumPropertyViewData enumProperty, ref QueryEnumPropertyViewData queryEnumForCurrentState)
        {
            // If there isn't a value selected
            if (enumProperty.SelectedValue == null || enumProperty.IsReadOnly || QueryPropertySpecialValues.IsDummySelection(enumProperty.SelectedValue.Key))
            {
                // Nothing selected, read-only or dummy leaves the value unchanged.
                return;
            }

            // The value is written only when the property's ContextEntityId names the entity
            // passed in. Properties belonging to another relationship entity are ignored.
            if ((enumProperty.IsOwnerProperty && enumProperty.IsReadOnly) || (enumProperty.ContextEntityId == null || enumProperty.ContextEntityId.Id != _session.GetEntityId(contextEntity).Id))
            {
                return;
            }

            // stereoType is special -> changing StereoType has changed in HandleChangeStereoType() earlier
            if (enumProperty.TypeName == typeof(IStereoType).FullName)
            {
                return;
            }

            // currentState is special -> changing CurrentState has changed in HandleChangeCurrentState() later
            if (enumProperty.TypeName == typeof(IState).FullName)
            {
                queryEnumForCurrentState = enumProperty;
                return;
            }

            var newValue = enumProperty.SelectedValue.Key;
            // Only the last key segment is used as the property name. Example: "Rship.Priority"
            // gives "Priority".
            var propertyName = enumProperty.Key.Split('.').LastOrDefault();
            if (contextEntity == null)
            {
                return;
            }

            CheckAccessRights(contextEntity);
            InternalUpdateProperty(contextEntity, propertyName, newValue);
        }

        /// <summary>
        /// Updates the context property of entity.
        /// </summary>
        /// <param name="contextEntity">Context entity as an object with data wrapper instance or element instance.</param>
        /// <param name="property">Data property from client.</param>
        /// <param name="isDirectProperty">Value whereas the given property is for the context entity.</param>
        private void UpdateQueryProperty(object contextEntity, QueryPropertyViewData property, bool isDirectProperty)
        {
            // Direct properties are written on the context entity with their key unchanged.
            var currentContextEntity = contextEntity;
            string propertyName = property.Key;
            if (!isDirectProperty)
            {
                // Resolves the referenced entity through the cache. A null reference skips the
                // property.
                currentContextEntity = GetCurrentContextEntity(contextEntity, property.Key, out propertyName);
                if (currentContextEntity == null)
                {
                    return;
                }

                CheckAccessRights(currentContextEntity);
                // Same skip rule as for enum properties: read-only owner properties, and values on
                // another entity that carry no ContextEntityId.
                if (property.IsOwnerProperty && property.IsReadOnly || (contextEntity != currentContextEntity && property.ContextEntityId == null))
                {
                    return;
                }

                // Version check against the referenced entity, so concurrent edits to it are
                // detected too.
                if ((property.ContextEntityId != null) && property.ContextEntityId.Version != EntityService.GetEntityVersion(currentContextEntity))
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
            }


            // RelatedUnitType tells the unit converter which unit the client value uses.
            InternalUpdateProperty(currentContextEntity, propertyName, property.Value, property.RelatedUnitType);
        }

        /// <summary>
        /// Updates the context relationship property of entity.
        /// </summary>
        /// <param name="contextEntity">Context entity as an object with data wrapper instance or element instance.</param>
        /// <param name="property">Data property from client.</param>
        private void UpdateQueryRelationshipProperty(object contextEntity, QueryPropertyViewData property)
        {
            // Write rights are checked on the relationship entity before the other checks.
            CheckAccessRights(contextEntity);
            string propertyName = property.Key.Split('.').LastOrDefault();
            if (contextEntity == null)
            {
                return;
            }

            // Skipped unless the property explicitly names this entity by its id, because several
            // relationship entities can share one form.
            if ((property.IsOwnerProperty && property.IsReadOnly) || (property.ContextEntityId == null || property.ContextEntityId.Id != _session.GetEntityId(contextEntity).Id))
            {
                return;
            }

            // Only the last key segment is used as the property name, as in the enum variant.
            InternalUpdateProperty(contextEntity, propertyName, property.Value, property.RelatedUnitType);
        }

        /// <summary>
        /// Updates the property, trying in this order:
        /// 1. Update DomainElement 
        /// 2. BuildInProperty 
        /// 3. UserDefinedProperties if element 
        /// 4. CalculatedProperty with OQL
        /// </summary>
        /// <param name="contextEntity">Entity whose property is updated.</param>
        /// <param name="propertyKey">Name of the property.</param>
        /// <param name="propertyValue">New value of the property.</param>
        /// <param name="relatedUnit">Unit of the value, if any.</param>
        private void InternalUpdateProperty(object contextEntity, string propertyKey, object propertyValue, object relatedUnit = null)
        {
            // A stage that returns true ends the chain. Read-only reflected properties also return
            // true, so they are skipped silently and no later stage writes them.
            if (TryUpdateDomainElementProperty(contextEntity, propertyKey, propertyValue, relatedUnit))
            {
                return;
            }

            if (TryUpdateBuildInProperty(contextEntity, propertyKey, propertyValue))
            {
                return;
            }


            // Reached only when no CLR property took the value. It is then tried as a stereotype
            // property, and finally as a calculated property.
            if (TryUpdateUserDefinedProperty(contextEntity, propertyKey, propertyValue))
            {
                return;
            }

            TryUpdateCalculatedProperty(contextEntity, propertyKey, propertyValue);
        }

        /// <summary>
        /// Cleanup properties of context element that are not supported by the custom attributes of the StereoType (contextEntity).
        /// </summary>
        /// <param name="contextEntity">Element that is in context.</param>
        private void CleanupUserDefinedProperties(object contextEntity)
        {
            // Without a stereotype there is no list of allowed property types, so nothing is
            // removed.
            var contextElement = contextEntity.CastToIElement();
            var contextEntityStereoType = contextElement.StereoType;
            if (contextEntityStereoType == null)
            {
                return;
            }

            // The property types the stereotype allows in the element's project or organisation
            // context.
            var allStereoTypePropertyNames = contextEntityStereoType.GetPropertyTypes(contextElement.GetElementContext(_session));

            if (allStereoTypePropertyNames == null)
            {
                return;
            }

            // Iterates over a copy, because removing items changes AllProperties. Values whose
            // property type is not allowed are removed.
            foreach (var value in contextElement.AllProperties.ToList())
            {
                if (!allStereoTypePropertyNames.Contains(value.PropertyType))
                {
                    contextElement.RemoveItemFromAllProperties(value);
                }
            }
        }

        /// <summary>
        /// Cleanup artifact relationships of context element that are not allowed by the stereotype of the context element and the corresponding stereotype access.
        /// </summary>
        /// <param name="contextEntity">Object that is in context.</param>
        private void CleanupArtifactRelationships(object contextEntity)
        {
            if (contextEntity == null)
            {
                return;
            }

            var contextElement = contextEntity != null ? contextEntity.CastToIElement() : null;
            var contextEntityStereoType = contextElement.StereoType;
            if (contextEntityStereoType == null)
            {
                return;
            }

            // Each artifact relationship that no longer fits the element's stereotype at its end
            // is removed.
            foreach (var value in contextElement.ArtifactRelationships)
            {
                if (!IsArtifactRelationshipAvailable(contextElement, contextEntityStereoType, value))
                {
                    value.Remove();
                }
            }
        }

        /// <summary>
        /// Checks the relationship's stereotype ends against the element's stereotype hierarchy,
        /// based on whether the element is the client or the server end. A null argument yields
        /// false.
        /// </summary>
        private bool IsArtifactRelationshipAvailable(IElement contextElement, IStereoType stereoType, ArtifactRelationship rship)
        {
            if (contextElement == null || stereoType == null || rship == null)
            {
                return false;
            }

            var isAvailable = false;
            // The hierarchy id of the element's stereotype must begin with that of the
            // relationship's source stereotype. Example: an element id "X.Y.Z" matches a source
            // "X.Y".
            if (rship.ClientElement == contextElement && stereoType.HierarchicalSuperStereotypeId.StartsWith(rship.StereoType.RshipSourceStereoType.HierarchicalSuperStereotypeId))
            {
                isAvailable = true;
            }

            // For the server end the target stereotype decides. If the element is both client and
            // server, this result replaces the client result.
            if (rship.ServerElement == contextElement)
            {
                isAvailable = stereoType.HierarchicalSuperStereotypeId.StartsWith(rship.StereoType.RshipTargetStereotype.HierarchicalSuperStereotypeId);
            }

            return isAvailable;
        }

        /// <summary>
        /// Same check as above, but for a relationship offered in the form and not yet created. The
        /// direction comes from ContextIsSource.
        /// </summary>
        private bool IsArtifactRelationshipAvailable(IElement contextElement, IStereoType stereoType, QueryRelationshipPropertyViewData rshipProp, IStereoType rshipStereoType)
        {
            if (contextElement == null || stereoType == null || rshipProp == null || rshipStereoType == null)
            {
                return false;
            }

            var isAvailable = false;
            // The source end applies when the context is the source, and the target end applies
            // otherwise, so exactly one branch sets the result.
            if (rshipProp.ContextIsSource && stereoType.HierarchicalSuperStereotypeId.StartsWith(rshipStereoType.RshipSourceStereoType.HierarchicalSuperStereotypeId))
            {
                isAvailable = true;
            }

            if (!rshipProp.ContextIsSource)
            {
                isAvailable = stereoType.HierarchicalSuperStereotypeId.StartsWith(rshipStereoType.RshipTargetStereotype.HierarchicalSuperStereotypeId);
            }

            return isAvailable;
        }

        /// <summary>
        /// Creates a relationship entity instance based on the given <see cref="Type" />.
        /// </summary>
        /// <param name="elementType">Element <see cref="Type" />.</param>
        /// <returns>The relationship entity instance.</returns>
        /// <exception cref="Exception">Not supported type.</exception>
        private object CreateRelationshipEntity(Type elementType)
        {
            // Element types are built with their parameterless constructor. Wrapper types are
            // built with a constructor that takes the session, and their element is used for name
            // and stereotype.
            IDomainEntityWrapper domainEntityWrapper = null;
            IElement instance;

            if (typeof(IElement).IsAssignableFrom(elementType))
            {
                instance = (IElement)Activator.CreateInstance(elementType);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(elementType))
            {
                domainEntityWrapper = (IDomainEntityWrapper)Activator.CreateInstance(elementType, _session);
                instance = domainEntityWrapper.CastToIElement();
            }
            else
            {
                // Any other type aborts the save.
                throw new Exception("Not supported type " + elementType.FullName);
            }

            instance.Name = string.Empty;

            // The global stereotype registered for the type's full name. When none exists, null is
            // returned and the caller skips this target.
            instance.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByFullTypeName(_session, elementType.FullName);
            if (instance.StereoType == null)
            {
                return null;
            }

            // set the identifier in case that it's needed
            var identifierPropertyInfo = elementType.GetProperty(nameof(ArtifactRelationship.Identifier));
            // An identifier is generated only when the type exposes an Identifier property with a
            // read-only restriction. It is set on the wrapper when one exists, otherwise on the
            // element.
            if ((identifierPropertyInfo != null) && identifierPropertyInfo.HasReadOnlyRestriction())
            {
                // needs an identifier
                string identifierValue = IdentifierGeneration.GenerateIdentifier(_session, instance.StereoType, instance, true);

                // set via reflection on the wrapper if there is one
                if (domainEntityWrapper != null)
                {
                    identifierPropertyInfo.SetValue(domainEntityWrapper, identifierValue, null);
                }
                else
                {
                    identifierPropertyInfo.SetValue(instance, identifierValue, null);
                }
            }

            // The wrapper is returned when one was built, so callers set ends on the wrapper's
            // properties.
            return domainEntityWrapper ?? (object)instance;
        }

        /// <summary>
        /// Gets the current context of the property name.
        /// </summary>
        /// <param name="contextEntity">Context entity.</param>
        /// <param name="propertyName">Key of value that will be searched.</param>
        /// <param name="currentKey">Value property key without the reference property.</param>
        /// <returns>The context entity where the property could be found.</returns>
        /// <exception cref="Exception">Invalid property key.</exception>
        private object GetCurrentContextEntity(object contextEntity, string propertyName, out string currentKey)
        {
            // Without a dot, the entity and the key are returned unchanged.
            var currentContextEntity = contextEntity;
            currentKey = propertyName;
            if (currentKey.Contains("."))
            {
                string[] propertyKeySplit = currentKey.Split('.');
                // Exactly one dot is supported. Example: "Owner.Name" gives prefix "Owner" and key
                // "Name", while "a.b.c" throws.
                if (propertyKeySplit.Length != 2)
                {
                    throw new Exception("Property name is not valid.");
                }

                string preKey = propertyKeySplit[0];
                currentKey = propertyKeySplit[1];

                // The cache is keyed by the prefix alone. Every caller in this class passes the
                // context entity, so all keys with one prefix share one lookup per Save.
                if (!_referenceElementsCache.TryGetValue(preKey, out currentContextEntity))
                {
                    // A failed lookup is not cached, and whatever the lookup produced is returned
                    // to the caller.
                    if (!TryGetReferencePropertyValue(contextEntity, preKey, out currentContextEntity))
                    {
                        return currentContextEntity;
                    }

                    // Null references are cached too, so later keys with the same prefix also
                    // return null without querying again.
                    _referenceElementsCache.Add(preKey, currentContextEntity);
                }

                if (currentContextEntity == null)
                {
                    return null;
                }
            }

            return currentContextEntity;
        }

        private bool TryUpdateDomainElementProperty(object contextEntity, string propertyName, object propertyValue, object relatedUnit)
        {
            // Looks up the public property of the runtime type, which is the wrapper or the
            // element. Properties marked to be ignored by queries fall through to the next stage.
            var propertyInfo = contextEntity.GetType().GetProperty(propertyName);
            if (propertyInfo == null || propertyInfo.IgnorePropertyByQuery())
            {
                return false;
            }

            // Restricted
            if (propertyInfo.IsReadOnlyProperty())
            {
                // Read-only properties count as handled, so later stages never write them.
                return true;
            }

            // Unit-bearing numbers are converted from the client's unit back to the stored unit.
            // Without an attribute type or a converter nothing is written, but the property still
            // counts as handled.
            if (IsNumberWithUnitType(propertyInfo))
            {
                if (RelatedUnitAttribute.GetFromType(propertyInfo, out var unitType)
                    && UnitConverterFactory.TryGetConverter(unitType, out var converter))
                {
                    // The converter is initialised with the session before converting.
                    converter.Init(_session);
                    SetValue(contextEntity, propertyInfo, converter.ConvertBack(_session, propertyValue, relatedUnit));
                }

                return true;
            }

            SetValue(contextEntity, propertyInfo, propertyValue);

            return true;
        }

        private bool TryUpdateCalculatedProperty(object contextEntity, string propertyName, object propertyValue)
        {
            // Calculated properties are looked up by name among those registered for the entity's
            // runtime type.
            var calculatedProperty = CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(contextEntity.GetType())
                .FirstOrDefault(p => p.PropertyName == propertyName);
            if ((calculatedProperty == null) || calculatedProperty.IsReadonly)
            {
                return false;
            }

            // The property also needs a context type that accepts this entity. Otherwise it is not
            // applied.
            if (!calculatedProperty.ContextType.IsInstanceOfType(contextEntity))
            {
                return false;
            }

            calculatedProperty.SetPropertyValue(_session, contextEntity, propertyValue);
            return true;
        }

        private bool TryUpdateUserDefinedProperty(object contextEntity, string propertyName, object propertyValue)
        {
            // Stereotype-defined values live on the element, so a wrapper is unwrapped first.
            // Anything that is not an element is not handled.
            IElement contextElement = contextEntity is IDomainEntityWrapper
                                          ? (contextEntity as IDomainEntityWrapper).GetInstance() as IElement
                                          : contextEntity as IElement;
            if (contextElement == null)
            {
                return false;
            }

            var elementContext = contextElement.GetElementContext(_session);
            var stereoType = contextElement.StereoType;
            // A name the stereotype does not define in this context is not handled, which lets the
            // calculated-property stage try it.
            var propertyType = stereoType.GetPropertyTypeByName(propertyName, elementContext);
            if (propertyType == null)
            {
                return false;
            }

            // Values are handled as strings, and null becomes the empty string.
            var newValue = propertyValue == null ? string.Empty : propertyValue.ToString();
            var defaultValue = stereoType.GetPropertyTypeDefaultValueAsString(propertyName, elementContext);

            var propertyFound = contextElement.AllProperties.FirstOrDefault(p => p.PropertyType.Name.Equals(propertyName));

            // if there is no value for the property and the value is the same as default value don't update the property
            if (newValue.Equals(defaultValue) && propertyFound == null)
            {
                return false;
            }

            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                {
                    // bool.TryParse accepts "true" or "false" in any letter case. An empty or
                    // other value throws a localisable format message.
                    if (bool.TryParse(newValue, out var boolVal))
                    {
                        contextElement.SetPropertyValueAsBool(_session, propertyName, boolVal, elementContext);
                    }
                    else
                    {
                        throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_BoolExpected|" + propertyName);
                    }

                    break;
                }

                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                {
                    // A reference value must be an EntityId. Null, another type or an id that no
                    // longer resolves deletes the stored reference.
                    var previousReference = propertyValue as EntityId;
                    var element = previousReference != null ? _session.QueryEntity<IElement>(previousReference) : null;
                    if (element == null)
                    {
                        var property = contextElement.GetProperty(propertyName, elementContext);
                        if (property != null)
                        {
                            _session.Delete(property);
                        }
                    }
                    else
                    {
                        contextElement.SetPropertyValueAsReference(_session, propertyName, element, elementContext);
                    }

                    break;
                }

                case PropertyTypeType.PTT_ENUMPROPERTY:
                    // Enum values are stored by the selected option's id string.
                    contextElement.SetPropertyValueAsEnumValueId(_session, propertyName, newValue, elementContext);
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    // Whole numbers only. An empty value stores null, and text such as "1.5"
                    // throws the number format message.
                    if (long.TryParse(newValue, out var longVal))
                    {
                        contextElement.SetPropertyValueAsLong(_session, propertyName, longVal, elementContext);
                    }
                    else if (string.IsNullOrEmpty(newValue))
                    {
                        contextElement.SetPropertyValueAsLong(_session, propertyName, null, elementContext);
                    }
                    else
                    {
                        throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|" + propertyName);
                    }

                    break;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    // Parsed with the current culture. An empty value stores null, and invalid
                    // text throws.
                    if (double.TryParse(newValue, out var doubleVal))
                    {
                        contextElement.SetPropertyValueAsDouble(_session, propertyName, doubleVal, elementContext);
                    }
                    else if (string.IsNullOrEmpty(newValue))
                    {
                        contextElement.SetPropertyValueAsDouble(_session, propertyName, null, elementContext);
                    }
                    else
                    {
                        throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|" + propertyName);
                    }

                    break;

                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.EntityId:
                case PropertyTypeType.ComplexEnumXml:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    // String-like types store the text unchanged, including the empty string.
                    contextElement.SetPropertyValueAsString(_session, propertyName, newValue, elementContext);

                    break;
                case PropertyTypeType.PTT_DATEPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    // An empty date deletes the stored property. Other text is parsed with the
                    // current culture, and invalid text throws.
                    if (string.IsNullOrEmpty(newValue))
                    {
                        var nullableProperty = contextElement.GetProperty(propertyName, elementContext);
                        if (nullableProperty != null)
                        {
                            _session.Delete(nullableProperty);
                        }
                    }
                    else
                    {
                        if (DateTime.TryParse(newValue, out var dateTimeVal))
                        {
                            contextElement.SetPropertyValueAsDateTime(_session, propertyName, dateTimeVal, elementContext);
                        }
                        else
                        {
                            throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|" + propertyName);
                        }
                    }

                    break;
                default:
                    // Unknown property kinds are not handled here, so the chain goes on to
                    // calculated properties.
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the new <see cref="IStereoType" /> base on the current hierarchy.
        /// </summary>
        /// <param name="baseStereoType">The base <see cref="IStereoType" />.</param>
        /// <param name="contextEntity">Entity that is in context.</param>
        /// <param name="newStereoTypeId">Selected client id.</param>
        /// <param name="newStereoType">The new <see cref="IStereoType" />.</param>
        /// <exception cref="MultiUserException">The element was modified by another instance.</exception>
        private void SetStereoType(IStereoType baseStereoType, object contextEntity, long newStereoTypeId, out IStereoType newStereoType)
        {
            // Null tells the caller that no stereotype was changed.
            newStereoType = null;
            var contextElement = contextEntity as IElement;
            if (contextElement == null)
            {
                // A wrapper whose element can no longer be loaded means another user deleted the
                // entity.
                if (contextEntity is IDomainEntityWrapper iElementWrapper)
                {
                    contextElement = iElementWrapper.GetInstance() as IElement;
                    if (contextElement == null)
                    {
                        throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                    }
                }
            }

            // Elements without a stereotype, and selections equal to the current stereotype, are
            // left as they are.
            if ((contextElement == null) || (contextElement.StereoType == null) || (contextElement.StereoType.Id == newStereoTypeId))
            {
                return;
            }

            // The selected id is searched only among the base stereotype and its sub-stereotypes
            // available in the element's context. The found value, or null, is assigned to the
            // element and returned.
            var allStereoTypes = baseStereoType.GetStereoTypeWithAllSubStereoTypes(_session, contextElement.GetElementContext(_session));

            // find new stereotype
            newStereoType = allStereoTypes.FirstOrDefault(stereoType => stereoType.Id == newStereoTypeId);
            contextElement.StereoType = newStereoType;
        }

        /// <summary>
        /// Gets the transition of the given transition id.
        /// </summary>
        /// <param name="contextEntity">Entity that is in context.</param>
        /// <param name="transitionId">Transition id that will be used to get transition.</param>
        /// <param name="isOutgoingState">An value whether the state to transition of the <see cref="IState"/> is an outgoing transition.</param>
        /// <returns>The <see cref="ITransitionType"/> base on the given transition id.</returns>
        private ITransitionType GetTransition(object contextEntity, long transitionId, out bool isOutgoingState)
        {
            isOutgoingState = false;
            // The id -1 means no transition. The result is then null, and the caller does nothing.
            if (transitionId == -1)
            {
                return null;
            }

            IElement contextElement = null;
            // Non-elements have no state, so there is no transition.
            if (!contextEntity.TryCastToIElement(out contextElement))
            {
                return null;
            }

            // A cast that succeeds with a null element is treated as a deletion by another user.
            if (contextElement == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // Without a current state no transition can be found.
            if (contextElement.CurrentState == null)
            {
                return null;
            }

            // Marks the id as an event of one of the current state's outgoing transitions. The
            // caller then fires the event instead of setting the target directly.
            if (contextElement.CurrentState.OutgoingTransitions.Any(trans => (trans.EventType != null) && (trans.EventType.Id == transitionId)))
            {
                isOutgoingState = true;
            }

            // Searches all transitions of the state machine. A matching transition that does not
            // leave the current state can therefore still be used to jump to its target state.
            return contextElement.CurrentState.StateMachine.Transitions.FirstOrDefault(transition => (transition.EventType != null) && (transition.EventType.Id == transitionId));
        }

        private bool TryUpdateBuildInProperty(object contextEntity, string propertyName, object propertyValue)
        {
            PropertyInfo buildInPropertyInfo;
            // For a wrapper, the built-in properties are those of the wrapped element's CLR type.
            if (contextEntity is IDomainEntityWrapper domainEntityWrapper)
            {
                var instance = domainEntityWrapper.GetInstance() as IElement;
                if (instance == null)
                {
                    // A wrapper without an element means the entity was deleted in between.
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }

                buildInPropertyInfo = instance.GetType().GetProperty(propertyName);
                if (buildInPropertyInfo == null || buildInPropertyInfo.IgnorePropertyByQuery())
                {
                    return false;
                }

                // Read-only properties count as handled and are not written.
                if (buildInPropertyInfo.IsReadOnlyProperty())
                {
                    return true;
                }

                if ((buildInPropertyInfo != null) && buildInPropertyInfo.CanWrite)
                {
                    // Unit-bearing numbers are only converted by TryUpdateDomainElementProperty,
                    // so here they are reported as handled without a write.
                    if (IsNumberWithUnitType(buildInPropertyInfo))
                    {
                        return true;
                    }

                    // Element and wrapper values are assigned as they are. Others are parsed from
                    // text into nullable bool, long, double or DateTime as needed.
                    if (IsElementOrWrapperType(buildInPropertyInfo.PropertyType))
                    {
                        buildInPropertyInfo.SetValue(instance, propertyValue, null);
                    }
                    else
                    {
                        buildInPropertyInfo.SetValue(instance, GetParsedValue(buildInPropertyInfo, propertyValue), null);
                    }

                    return true;
                }

                // A non-writable property is reported as not handled, so the user-defined stage
                // can try the name.
                return false;
            }


            // For a plain element, the property is looked up on its own runtime type and written
            // through SetValue.
            buildInPropertyInfo = contextEntity.GetType().GetProperty(propertyName);
            if (buildInPropertyInfo == null || buildInPropertyInfo.IgnorePropertyByQuery())
            {
                return false;
            }

            // Restricted
            if (buildInPropertyInfo.IsReadOnlyProperty())
            {
                return true;
            }

            // A property that cannot be written is not handled, so later stages may still handle
            // the name.
            if (!buildInPropertyInfo.CanWrite)
            {
                return false;
            }

            if (IsNumberWithUnitType(buildInPropertyInfo))
            {
                return true;
            }

            SetValue(contextEntity, buildInPropertyInfo, propertyValue);
            return true;
        }

        private bool TryGetReferencePropertyValue(object contextElement, string propertyName, out object referencedElement)
        {
            referencedElement = null;

            // The element is taken directly, or unwrapped from the wrapper. Neither gives false.
            IElement element = contextElement as IElement;
            IDomainEntityWrapper contextElementAsDomainEntityWrapper = contextElement as IDomainEntityWrapper;
            if (contextElementAsDomainEntityWrapper != null)
            {
                element = contextElementAsDomainEntityWrapper.GetInstance() as IElement;
            }

            if (element == null)
            {
                return false;
            }

            // A CLR property on the element is tried first, then one on the wrapper. A missing
            // wrapper makes the second lookup fail.
            if (TryGetPropertyInfoReferencePropertyValue(element, propertyName, out referencedElement))
            {
                return true;
            }

            if (TryGetPropertyInfoReferencePropertyValue(contextElementAsDomainEntityWrapper, propertyName, out referencedElement))
            {
                return true;
            }

            // uses item element or domain element instance!
            var stereoType = element.StereoType;
            var elementContext = element.GetElementContext(_session);
            IPropertyType propertyType = null;
            var foundProperty = false;
            foreach (var currentPropertyType in stereoType.GetPropertyTypes(elementContext))
            {
                if (currentPropertyType.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY || currentPropertyType.Name != propertyName)
                {
                    continue;
                }

                propertyType = currentPropertyType;
                foundProperty = true;

                break;
            }

            if (!foundProperty)
            {
                return false;
            }

            // Reads the referenced element. Without an accepted stereotype it is returned as it
            // is.
            referencedElement = element.GetPropertyValueAsReference(propertyName, elementContext);
            if (propertyType.AcceptedStereoType == null)
            {
                return true;
            }

            // try to load data wrapper instance!
            var referencedEntityTypeFullName = propertyType.AcceptedStereoType.GetObjectifType();
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(referencedEntityTypeFullName, out var elementType))
            {
                return false;
            }

            if (!typeof(IDomainEntityWrapper).IsAssignableFrom(elementType))
            {
                return true;
            }

            return TryGetWrapperInstance(elementType.FullName, referencedElement, out referencedElement);
        }

        private bool TryGetPropertyInfoReferencePropertyValue(object contextElement, string propertyName, out object referencedElement)
        {
            referencedElement = null;
            // A null object, such as a missing wrapper, yields no property and returns false.
            PropertyInfo referencedPropertyInfo = GetProperty(contextElement, propertyName);
            if (referencedPropertyInfo == null)
            {
                return false;
            }

            var referencedPropertyType = referencedPropertyInfo.PropertyType;
            // Wrapper-typed properties are returned as they are. A null value still counts as
            // found.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(referencedPropertyType))
            {
                referencedElement = referencedPropertyInfo.GetValue(contextElement, null) as IDomainEntityWrapper;
                return true;
            }

            // Only types implementing ILifecycle count as references. Other properties are not
            // references.
            if (!typeof(ILifecycle).IsAssignableFrom(referencedPropertyType))
            {
                return false;
            }

            // A null reference is a valid answer. GetCurrentContextEntity then caches null for the
            // prefix.
            referencedElement = referencedPropertyInfo.GetValue(contextElement, null) as IElement;
            if (referencedElement == null)
            {
                return true;
            }

            // Domain elements and dependencies are wrapped according to their subtype name. Any
            // other element is returned unwrapped.
            var referencedDomainElementInstance = referencedElement as IDomainElement;
            if (referencedDomainElementInstance != null)
            {
                return TryGetWrapperInstance(referencedDomainElementInstance.SubtypeName, referencedElement, out referencedElement);
            }

            var referencedDependencyInstance = referencedElement as IDomainDependency;
            if (referencedDependencyInstance != null)
            {
                return TryGetWrapperInstance(referencedDependencyInstance.SubtypeName, referencedElement, out referencedElement);
            }

            return true;
        }

        private void UpdateDataExtension(object contextEntity, QueryDataExtensionData dataExtension)
        {
            // Write rights are checked before any extension data is applied.
            CheckAccessRights(contextEntity);
            IElement contextElement;
            if (!contextEntity.TryCastToIElement(out contextElement))
            {
                return;
            }

            // Only form data extensions are handled. Other data, or a null extension, is ignored.
            var form = dataExtension?.Data as FormDataExtensionViewData;
            if (form == null)
            {
                return;
            }

            foreach (var value in form.GetType().GetProperties())
            {
                // Only properties with exactly one DataExtensionPropertyAttribute take part. The
                // attribute names the entity property to update.
                var attributes = value.GetCustomAttributes(typeof(DataExtensionPropertyAttribute), true).Cast<DataExtensionPropertyAttribute>();
                if (attributes.Count() != 1)
                {
                    continue;
                }

                object viewData = value.GetValue(form, null);
                // Collection-typed view data is merged into the entity's owned list named by the
                // attribute. The entity property must exist and pass the type checks below;
                // otherwise it is skipped.
                if (value.PropertyType.IsGenericType && typeof(ViewDataCollection<>).IsAssignableFrom(value.PropertyType.GetGenericTypeDefinition()))
                {
                    var pInfo = contextEntity.GetType().GetProperty(attributes.Single().EntityPropertyName);
                    if (pInfo == null || !pInfo.PropertyType.IsGenericType
                        || typeof(IEnumerable<>).IsAssignableFrom(pInfo.PropertyType.GetGenericTypeDefinition()))
                    {
                        continue;
                    }

                    _session.SaveOwnedEntityList(contextEntity, (IEnumerable<object>)pInfo.GetValue(contextEntity, null), (ViewDataCollection<ViewData>)viewData);
                    continue;
                }

                // Other view data is applied to the entity by the session.
                _session.UpdateViewData(contextEntity, (ViewData)viewData);
            }
        }

        private PropertyInfo GetProperty(object contextElement, string propertyName)
        {
            // A null object gives null. Unlike Type.GetProperty(name), taking the first match does
            // not throw AmbiguousMatchException when several public properties share the name.
            return contextElement?.GetType().GetProperties().FirstOrDefault(pi => pi.Name == propertyName);
        }

        private bool TryGetWrapperInstance(string typeFullName, object contextEntity, out object foundObject)
        {
            foundObject = null;
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(typeFullName, out var elementType))
            {
                return false;
            }

            try
            {
                // Builds the wrapper with a (session, entity) constructor. A constructor failure
                // gives false; a created object that is not a wrapper gives true with null.
                foundObject = Activator.CreateInstance(elementType, _session, contextEntity) as IDomainEntityWrapper;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool TryGetContextEntityInstances(object contextEntity, out IElement contextElement, out IDomainEntityWrapper contextAsDomainElement)
        {
            contextAsDomainElement = null;
            // Only the element is required. Whether a wrapper is found does not affect the result.
            contextElement = contextEntity != null ? contextEntity.CastToIElement() : null;
            if (contextElement == null)
            {
                return false;
            }

            TryGetEntityAsEntityWrapper(contextElement, out contextAsDomainElement);
            return true;
        }

        private bool TryGetEntityAsEntityWrapper(object entity, out IDomainEntityWrapper domainEntityWrapperInstance)
        {
            domainEntityWrapperInstance = null;
            // An existing wrapper is reused. Domain elements, dependencies and diagram elements
            // are wrapped by their subtype name. Any other entity yields false.
            IDomainEntityWrapper wrapper = entity as IDomainEntityWrapper;
            if (wrapper != null)
            {
                // already a wrapper
                domainEntityWrapperInstance = wrapper;
            }
            else
            {
                // get wrapper
                var item = entity as IDomainElement;
                if (item != null)
                {
                    domainEntityWrapperInstance = _session.GetWrapperInstance(item.SubtypeName, entity);
                }
                else
                {
                    var domainRshp = entity as IDomainDependency;
                    if (domainRshp != null)
                    {
                        domainEntityWrapperInstance = _session.GetWrapperInstance(domainRshp.SubtypeName, entity);
                    }
                    else
                    {
                        var diagElement = entity as IDiagramElement;
                        if (diagElement != null)
                        {
                            domainEntityWrapperInstance = _session.GetWrapperInstance(diagElement.SubtypeName, entity);
                        }
                    }
                }
            }

            return (domainEntityWrapperInstance != null);
        }

        private void CheckAccessRights(IElement element, AccessKind accessKind = AccessKind.Write)
        {
            // New entities, null and read or none requests are not checked. Only writes and state
            // changes on persistent elements are enforced.
            if ((element == null) || !element.IsEntityPersistent || (accessKind == AccessKind.None) || (accessKind == AccessKind.Read))
            {
                return;
            }

            var entityId = _session.GetEntityId(element);
            if (entityId == null)
            {
                return;
            }

            // AccessKind.None on the id means no access information, which passes. Example: an
            // element with Read access that is asked for Write throws
            // InsufficientAccessRightsException.
            if (!entityId.ElementAccessKind.HasFlag(accessKind) && entityId.ElementAccessKind != AccessKind.None)
            {
                throw new InsufficientAccessRightsException(accessKind, entityId.ElementAccessKind);
            }
        }

        private void CheckAccessRights(object entity, AccessKind accessKind = AccessKind.Write)
        {
            // Entities that are not elements have no element access information and are not
            // checked.
            if ((entity == null) || !entity.TryCastToIElement(out var element))
            {
                return;
            }

            CheckAccessRights(element, accessKind);
        }

        private static bool IsNumberWithUnitType(PropertyInfo propertyInfo)
        {
            // A property carries a unit exactly when it has a RelatedUnitAttribute.
            return RelatedUnitAttribute.GetFromType(propertyInfo) != null;
        }

        private static object GetParsedValue(PropertyInfo propertyInfo, object value)
        {
            // Both T and T? property types match these checks. Empty text becomes null, and other
            // text is parsed with the current culture, where invalid input throws a
            // FormatException.
            var type = propertyInfo.PropertyType;
            var stringValue = value == null ? string.Empty : value.ToString();
            if (typeof(bool?).IsAssignableFrom(type))
            {
                return !string.IsNullOrEmpty(stringValue)
                           ? bool.Parse(stringValue)
                           : (bool?)null;
            }

            if (typeof(long?).IsAssignableFrom(type))
            {
                return !string.IsNullOrEmpty(stringValue)
                           ? long.Parse(stringValue)
                           : (long?)null;
            }

            if (typeof(double?).IsAssignableFrom(type))
            {
                return !string.IsNullOrEmpty(stringValue)
                           ? double.Parse(stringValue)
                           : (double?)null;
            }

            if (typeof(DateTime?).IsAssignableFrom(type))
            {
                return !string.IsNullOrEmpty(stringValue)
                           ? DateTime.Parse(stringValue)
                           : (DateTime?)null;
            }

            // Values for any other property type are returned unchanged.
            return value;
        }

        private static void SetValue(object contextEntity, PropertyInfo propertyInfo, object newValue)
        {
            // Missing or read-only properties and byte arrays are skipped silently.
            if (propertyInfo == null || !propertyInfo.CanWrite || typeof(byte[]).IsAssignableFrom(propertyInfo.PropertyType))
            {
                return;
            }

            var stringValue = newValue == null ? string.Empty : newValue.ToString();
            if (propertyInfo.PropertyType.IsEnum)
            {
                // Enum values arrive as the numeric underlying value. Example: "2" becomes the
                // member with value 2, while a name such as "High" throws.
                propertyInfo.SetValue(contextEntity, Enum.ToObject(propertyInfo.PropertyType, int.Parse(stringValue)), null);
                return;
            }

            // Element and wrapper references are assigned without conversion.
            if (IsElementOrWrapperType(propertyInfo.PropertyType))
            {
                propertyInfo.SetValue(contextEntity, newValue, null);
                return;
            }

            // Everything else is converted from text, so a null value reaches GetParsedValue as
            // the empty string.
            propertyInfo.SetValue(contextEntity, GetParsedValue(propertyInfo, stringValue), null);
        }

        private static bool IsElementOrWrapperType(Type typeToCheck)
        {
            return typeof(IElement).IsAssignableFrom(typeToCheck) || typeof(IDomainEntityWrapper).IsAssignableFrom(typeToCheck);
        }

        private static string GetArtifactParentKeyWithoutStereoType(string key)
        {
            // Example: "ArtifactParent (X)" becomes "ArtifactParent". Keys without the " ("
            // suffix, including a plain "ArtifactParent", stay unchanged.
            if (!key.StartsWith("ArtifactParent ("))
            {
                return key;
            }

            return "ArtifactParent";
        }

        private static void FilterProperties<TPropertyViewDataType>(string currentStereoTypeHiearchy, ICollection<TPropertyViewDataType> inputProperties, ref ICollection<TPropertyViewDataType> filteredProperties)
            where TPropertyViewDataType : ViewData, IQueryProperty
        {
            // Only keys that occur more than once are reduced. Unique keys are kept whatever their
            // stereotype restriction.
            var groupedByProperty = inputProperties.GroupBy(prop => prop.Key);
            foreach (var property in groupedByProperty)
            {
                if (property.Count() <= 1)
                {
                    continue;
                }

                // Prefers an entry whose semicolon-separated AvailableInStereoTypeId list contains
                // a prefix of the current hierarchy. Matches are ordered by that string in
                // descending order, and the first is taken. Otherwise the first unrestricted entry
                // is used.
                var result = property.Where(prop =>
                                                !string.IsNullOrEmpty(prop.AvailableInStereoTypeId)
                                                && !string.IsNullOrEmpty(currentStereoTypeHiearchy)
                                                && prop.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any(stereoType => currentStereoTypeHiearchy.StartsWith(stereoType)))
                                     .OrderByDescending(prop => prop.AvailableInStereoTypeId)
                                     .FirstOrDefault()
                           ?? property.FirstOrDefault(prop => string.IsNullOrEmpty(prop.AvailableInStereoTypeId));

                // When no entry matches and none is unrestricted, all duplicates are kept.
                if (result == null)
                {
                    continue;
                }

                // Every other entry with the same key is removed from the target collection, so
                // one value per key remains.
                foreach (var prop in property)
                {
                    if (prop != result)
                    {
                        filteredProperties.Remove(prop);
                    }
                }
            }
        }

        private static void TryToCollectRelationshipClientAndServerSubsetsProperties(Type relationshipType, IList<PropertyInfo> clientRelationshipProperties, IList<PropertyInfo> serverRelationshipProperties)
        {
            // Only properties with a Subsets attribute are ends. Each one is classified as a
            // server or a client end, and any other property is ignored.
            foreach (var property in relationshipType.GetProperties())
            {
                var subsetsAttribute = property.GetSubsetsAttribute();
                if (subsetsAttribute is null)
                {
                    continue;
                }

                if (subsetsAttribute.IsServerElement())
                {
                    serverRelationshipProperties.Add(property);
                }
                else if (subsetsAttribute.IsClientElement())
                {
                    clientRelationshipProperties.Add(property);
                }
            }
        }
    }
}
