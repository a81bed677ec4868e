/*
 * Builds the view data that query forms show for enum, reference and state properties of a context
 * element, looking up entities through the shared _service and deciding read-only flags through
 * GetPropertyIsReadOnly. Built-in enums are read by reflection over the value's runtime enum type,
 * while user-defined enums take their choices and default from their property type object.
 * Reference properties carry either the one element the property points to or the elements whose
 * properties point back at the context. State properties are built in two steps: GetStateProperty
 * or GetStatePropertyForObject creates an empty shell through InitStateMachinePropertyData, then
 * AddStateAvailableValues fills its choices and selection. Helpers also reset keys after a rename
 * and wrap raw domain objects.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    internal partial class QueryPropertiesContextBase
    {
        #region Get built-in Enum Property

        /// <summary>
        /// Turns a built-in CLR enum value into enum view data listing every member of its type,
        /// with the first declared member as the default; setDefaultValueAsValue forces the
        /// selection to that default.
        /// </summary>
        private QueryEnumPropertyViewData GetBuiltInEnumProperty(MemberInfo memberInfo, ElementObject contextElement,
            StereoTypeObject contextStereoType, object enumValue, string propertyName, bool setDefaultValueAsValue = false)
        {
            // enumValue must be non-null, since GetType is called on it directly.
            var enumRunTimeType = enumValue.GetType();
            if (!typeof(Enum).IsAssignableFrom(enumRunTimeType))
            {
                // Non-enum values yield null so callers can treat the member as not an enum
                // property.
                return null;
            }

            var enumTypeName = enumRunTimeType.Name;
            var queryEnumProperty = new QueryEnumPropertyViewData
            {
                Key = propertyName,
                ContextEntityId = contextElement?.GetEntityId(),
                ContextStereoTypeId = contextStereoType?.EntityId,
                ContextStereoTypeHierarchy = contextStereoType?.HierarchicalSuperStereotypeId,
                TypeName = typeof(IEnumPropertyType).FullName,
                AvailableValues = new ViewDataCollection<QueryEnumPropertyValueViewData>(),
                IsReadOnly = GetPropertyIsReadOnly(contextElement, memberInfo, _checkFormAccessRestriction),
                PropertySource = QueryPropertySourceKind.Unknown
            };

            // index numbers the members in declaration order from zero and becomes each entry's
            // Position, so an enum with members A, B, C gets positions 0, 1, 2.
            var index = 0;
            var selectedIndex = -1;
            var values = Enum.GetValues(enumRunTimeType);
            object enumDefaultValue = null;

            foreach(var value in values)
            {
                // Only the first member in Enum.GetValues order is kept as the default; an enum
                // with no members leaves enumDefaultValue null.
                if (index == 0)
                {
                    enumDefaultValue = value;
                }

                queryEnumProperty.AvailableValues.Add(InitQueryEnumPropertyValueViewData(enumTypeName, value, index++));

                if (value == enumValue)
                {
                    selectedIndex = index;
                }
            }

            // Without a context element no current value is taken, so the selection falls back to
            // the default below.
            if (contextElement != null)
            {
                queryEnumProperty.SelectedValue = InitQueryEnumPropertyValueViewData(enumTypeName, enumValue, selectedIndex);
            }

            if (enumDefaultValue != null)
            {
                queryEnumProperty.DefaultValue = InitQueryEnumPropertyValueViewData(enumTypeName, enumDefaultValue);    
            }

            // Forcing the default replaces any value taken from the context; otherwise the default
            // only fills an empty selection.
            if (setDefaultValueAsValue)
            {
                queryEnumProperty.SelectedValue = queryEnumProperty.DefaultValue;
            }
            else
            {
                queryEnumProperty.SelectedValue = queryEnumProperty.SelectedValue ?? queryEnumProperty.DefaultValue;
            }

            // Compares by Key, the member's integer value as a string, so a selection whose value
            // equals the default's counts as default.
            queryEnumProperty.InitiallyEmptyOrDefault = queryEnumProperty.SelectedValue == null || queryEnumProperty.SelectedValue.Key == queryEnumProperty.DefaultValue.Key;

            return queryEnumProperty;
        }

        /// <summary>
        /// Builds one enum choice: Key is the integer value, Value is the member name and
        /// LocalizationKey joins type and member name, so member Red of Color with value 2 gives
        /// Key "2", Value "Red" and LocalizationKey "Color_Red".
        /// </summary>
        private QueryEnumPropertyValueViewData InitQueryEnumPropertyValueViewData(string enumTypeName, object value, long? position = null)
        {
            var name = value.ToString();

            // value must box an enum whose underlying type is int, since unboxing to int throws
            // InvalidCastException for any other underlying type.
            var enumValue = new QueryEnumPropertyValueViewData
            {
                Key = ((int) value).ToString(),
                Value = name,
                LocalizationKey = enumTypeName + "_" + name
            };

            // The default value is built without a position, so its Position keeps the view data's
            // own initial value.
            if (position.HasValue)
            {
                enumValue.Position = position.Value;
            }

            return enumValue;
        }

        #endregion

        #region Get user defined Enum Property

        /// <summary>
        /// Builds enum view data for a user-defined enum property: choices come from the property
        /// type's values, the current value from the property object, and the default from the
        /// type's default key and value.
        /// </summary>
        private QueryEnumPropertyViewData GetUserDefinedEnumProperty(
           ElementObject contextElement,
           StereoTypeObject availableInStereoType,
           PropertyObject property,
           string propertyName,
           EnumPropertyTypeObject propertyType,
           bool setDefaultValueAsValue)
        {
            // The context stereotype is resolved from the element form of the context; a null
            // context leaves all context ids null.
            var element = contextElement?.ToElement();
            var contextStereoType = element?.GetStereoType(_service);

            // availableInStereoType must be non-null because its hierarchy id is read
            // unconditionally.
            var queryEnumPropertyViewData = new QueryEnumPropertyViewData
            {
                Key = propertyName,
                ContextEntityId = contextElement?.GetEntityId(),
                ContextStereoTypeId = contextStereoType?.EntityId,
                ContextStereoTypeHierarchy = contextStereoType?.HierarchicalSuperStereotypeId,
                AvailableInStereoTypeId = availableInStereoType.HierarchicalSuperStereotypeId,
                TypeName = typeof(IEnumPropertyType).FullName,
                SelectedValue = property == null
                    ? null
                    : new QueryEnumPropertyValueViewData
                    {
                        Key = property.GetValueAsEnumValue(_service).Id.ToString(CultureInfo.InvariantCulture),
                        Value = property.GetValueAsEnumValue(_service).Name,
                        Position = property.GetValueAsEnumValue(_service).Position
                    },
                AvailableValues = new ViewDataCollection<QueryEnumPropertyValueViewData>(),
                IsReadOnly = GetPropertyIsReadOnly(contextElement, AccessKind.Write),
                PropertySource = QueryPropertySourceKind.Unknown
            };

            // Keys use the invariant culture so the same id always produces the same string for
            // the Key comparison at the end.
            foreach (var enumValue in propertyType.GetValues(_service))
            {
                queryEnumPropertyViewData.AvailableValues.Add(new QueryEnumPropertyValueViewData
                {
                    Key = enumValue.Id.ToString(CultureInfo.InvariantCulture),
                    Value = enumValue.Name,
                    Position = enumValue.Position
                });
            }

            // The default carries only key and value, no position, and is built even when the
            // type's default does not appear among the available values.
            queryEnumPropertyViewData.DefaultValue = new QueryEnumPropertyValueViewData
            {
                Key = propertyType.EnumDefaultValueKey.ToString(CultureInfo.InvariantCulture),
                Value = propertyType.EnumDefaultValueValue
            };

            if (setDefaultValueAsValue)
            {
                queryEnumPropertyViewData.SelectedValue = queryEnumPropertyViewData.DefaultValue;
            }
            else
            {
                queryEnumPropertyViewData.SelectedValue = queryEnumPropertyViewData.SelectedValue ?? queryEnumPropertyViewData.DefaultValue;
            }

            // With a null property and no forced default, the selection equals the default, so the
            // property counts as initially default.
            queryEnumPropertyViewData.InitiallyEmptyOrDefault = queryEnumPropertyViewData.SelectedValue == null || queryEnumPropertyViewData.SelectedValue.Key == queryEnumPropertyViewData.DefaultValue.Key;

            return queryEnumPropertyViewData;
        }

        #endregion

        #region Get user defined Reference Properties

        /// <summary>
        /// Builds relationship view data for a user-defined reference: an element reference
        /// property yields at most one target, while any other property type is treated as an
        /// inverse reference whose sources are the elements whose properties point at the context
        /// element.
        /// </summary>
        private QueryRelationshipPropertyViewData GetUserDefinedReferenceProperty(
            ElementObject contextElement,
            StereoTypeObject availableInStereoType,
            PropertyObject property,
            string propertyName,
            PropertyTypeObject propertyType,
            EntityId queryInstanceId = null,
            IEnumerable<string> requestedAdditionalProperties = null)
        {
            var contextEntityId = contextElement?.GetEntityId();
            var element = contextElement?.ToElement();
            var contextStereoType = element?.GetStereoType(_service);

            QueryRelationshipPropertyViewData newRelationshipProperty = null;

            // Local helper that writes context ids onto newRelationshipProperty; it must run only
            // after that variable is assigned, and it resets InitiallyEmptyOrDefault to true so
            // adding a target or source below can clear it.
            void InitUserDefinedRelationshipContextData()
            {
                newRelationshipProperty.ContextEntityId = contextEntityId;
                newRelationshipProperty.ContextStereoTypeId = contextStereoType?.EntityId;
                newRelationshipProperty.ContextStereoTypeHierarchy = contextStereoType?.HierarchicalSuperStereotypeId;
                newRelationshipProperty.AvailableInStereoTypeId = availableInStereoType.HierarchicalSuperStereotypeId;
                newRelationshipProperty.InitiallyEmptyOrDefault = true;
            }

            // Element reference branch: the accepted stereotype drives both the view data setup
            // and the type name, falling back to IElement when the property type accepts no
            // stereotype.
            if (propertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                var modelElementPropertyType = propertyType.GetAcceptedStereoType(_service);
                newRelationshipProperty = InitElementReferenceRelationshipPropertyViewData(contextElement, propertyName, modelElementPropertyType, modelElementPropertyType, true, false);
                InitUserDefinedRelationshipContextData();
                newRelationshipProperty.TypeName = modelElementPropertyType != null ? modelElementPropertyType.GetObjectifType() : typeof(IElement).FullName; 
                newRelationshipProperty.Targets = new ViewDataCollection<QueryRelationshipTargetViewData>();

                // A property without a value, or no property at all, leaves Targets empty and the
                // property initially empty.
                var elementReference = property?.GetValueAsReference(_service);
                if (elementReference != null)
                {
                    newRelationshipProperty.Targets.Add(InitQueryRelationshipTargetViewData(newRelationshipProperty.RelationshipType, elementReference, null));
                    newRelationshipProperty.InitiallyEmptyOrDefault = false;
                }
            }
            else
            {
                // Inverse reference branch: Sources is filled instead of Targets and the type name
                // is always IElement.
                newRelationshipProperty = InitUserDefinedInverseReferencesRelationshipPropertyViewData(contextElement, propertyName);
                InitUserDefinedRelationshipContextData();
                newRelationshipProperty.TypeName = typeof(IElement).FullName;
                newRelationshipProperty.Sources = new ViewDataCollection<QueryRelationshipTargetViewData>();

                // Sources can only be found from an existing element, so a null context leaves the
                // list empty.
                if (contextElement != null)
                {
                    foreach (var sourceProperty in contextElement.GetReferencingPropertiesForInverseReference(
                        propertyType, _service))
                    {
                        // A referencing element is listed when it has no entity id, carries read
                        // access, or has AccessKind.None; other access kinds are left out of the
                        // sources.
                        var element2 = sourceProperty.GetParent(_service);
                        if ((element2.EntityId == null) ||
                            element2.EntityId.ElementAccessKind.HasFlag(AccessKind.Read) ||
                            element2.EntityId.ElementAccessKind == AccessKind.None)
                        {
                            var queryRelationshipTargetViewData =
                                InitQueryRelationshipTargetViewDataWithProperties(element2,
                                    newRelationshipProperty.RelationshipType, element2.GetEntityId(), null,
                                    queryInstanceId, requestedAdditionalProperties);
                            newRelationshipProperty.InitiallyEmptyOrDefault = false;
                            newRelationshipProperty.Sources.Add(queryRelationshipTargetViewData);
                        }
                    }
                }
            }

            return newRelationshipProperty;
        }

        #endregion

        /// <summary>
        /// Yields a domain entity wrapper for a query context, either the context itself when it
        /// already is one or a wrapper created from the subtype name of a domain element,
        /// dependency or diagram element, and reports whether one was obtained.
        /// </summary>
        private bool ContextIsEntityWrapper(object context, out IDomainEntityWrapper domainEntityWrapper)
        {
            domainEntityWrapper = null;
            // Checks run in this order, so a context that already implements IDomainEntityWrapper
            // is used as is even if it also matches a later type.
            if (context is IDomainEntityWrapper viewDataWrapper)
            {
                domainEntityWrapper = viewDataWrapper;
            }
            // establish IDomainEntityWrapper when Quarry is taking a domain entity as context
            else if (context is IDomainElement domainElement)
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(_service.Session, domainElement.SubtypeName, context);
            }
            else if (context is IDomainDependency domainDependency)
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(_service.Session, domainDependency.SubtypeName, context);
            }
            else if (context is IDiagramElement diagramElement)
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(_service.Session, diagramElement.SubtypeName, context);
            }

            // Any other context type, or a null wrapper returned by GetWrapperInstance, gives
            // false with a null out value.
            return domainEntityWrapper != null;
        }

        /// <summary>
        /// Update properties after availableProperties rename
        /// </summary>
        /// <param name="queryEnumProperties">Enumeration of queryEnumProperties to be updated</param>
        /// <param name="originalPropertyNavigationPath">Original property navigation path</param>
        protected void UpdateQueryEnumPropertyKeys(IEnumerable<QueryEnumPropertyViewData> queryEnumProperties,
            string originalPropertyNavigationPath)
        {
            // Every item receives the same key, so after a rename all given properties share one
            // navigation path.
            foreach (var queryEnumProperty in queryEnumProperties)
            {
                queryEnumProperty.Key = originalPropertyNavigationPath;
            }
        }

        /// <summary>
        /// Update properties after availableProperties rename
        /// </summary>
        /// <param name="queryProperties">Enumeration of queryProperties to be updated</param>
        /// <param name="originalPropertyNavigationPath">Original property navigation path</param>
        protected void UpdateQueryPropertyKeys(IEnumerable<QueryPropertyViewData> queryProperties,
            string originalPropertyNavigationPath)
        {
            // Same key reset as for enum properties, applied to plain query properties.
            foreach (var queryEnumProperty in queryProperties)
            {
                queryEnumProperty.Key = originalPropertyNavigationPath;
            }
        }

        /// <summary>
        /// Update properties after availableProperties rename
        /// </summary>
        /// <param name="queryRelationshipProperties">Enumeration of queryRelationshipProperties to be updated</param>
        /// <param name="originalPropertyNavigationPath">Original property navigation path</param>
        protected void UpdateQueryRelationshipPropertyKeys(
            IEnumerable<QueryRelationshipPropertyViewData> queryRelationshipProperties,
            string originalPropertyNavigationPath)
        {
            // Same key reset, applied to relationship properties.
            foreach (var queryEnumProperty in queryRelationshipProperties)
            {
                queryEnumProperty.Key = originalPropertyNavigationPath;
            }
        }


        /// <summary>
        /// Gets all context state machines that might occur in a query context for completion.
        /// </summary>
        /// <param name="contextStereoType">Stereo type</param>
        /// <param name="stateMachineToIgnore">If set, state machine that shouldn't be returned (initial state machine)</param>
        /// <returns>All context state machines</returns>
        protected IEnumerable<IStateMachine> GetContextStateMachines(StereoTypeObject contextStereoType,
            IStateMachine stateMachineToIgnore = null)
        {
            // Without a stereotype there is nothing to look up, so an empty list is returned
            // instead of null.
            if (contextStereoType == null)
            {
                return new List<IStateMachine>();
            }

            // The filter compares by Id rather than by reference and is applied lazily when the
            // result is enumerated.
            return QueryPropertiesServiceExtension.GetAllContextStateMachine(contextStereoType, _service)
                .Where(sm => stateMachineToIgnore == null || sm.Id != stateMachineToIgnore.Id);
        }

        /// <summary>
        /// Gets a context state for completion.
        /// </summary>
        /// <param name="propertyNavigationPath">Property navigation path</param>
        /// <param name="contextEntity">ContextEntity</param>
        /// <param name="contextStereoTypes">Context stereo types</param>
        /// <param name="state">State</param>
        /// <param name="isReadOnly">IsReadOnly</param>
        /// <returns>Context state object</returns>
        private QueryEnumPropertyViewData GetStatePropertyForObject(string propertyNavigationPath,
            EntityObjectBase contextEntity,
            IEnumerable<StereoTypeObject> contextStereoTypes,
            StateObject state,
            bool isReadOnly = false)
        {
            // The state machine id comes from the given state's own machine and is null when
            // either the state or its machine is missing.
            var element = contextEntity?.ToElement();
            var contextStereoType = element?.GetStereoType(_service);
            EntityId entityId = state?.GetStateMachine(_service)?.GetEntityId();

            return InitStateMachinePropertyData(propertyNavigationPath, entityId, contextEntity,
                contextStereoType, contextStereoTypes, isReadOnly);
        }

        /// <summary>
        /// Gets a context state for completion.
        /// </summary>
        /// <param name="propertyNavigationPath">Property navigation path</param>
        /// <param name="contextEntity">ContextEntity</param>
        /// <param name="contextStereoTypes">Context stereo types</param>
        /// <param name="state">State</param>
        /// <param name="isReadOnly">IsReadOnly</param>
        /// <returns>Context state object</returns>
        protected QueryEnumPropertyViewData GetStateProperty(string propertyNavigationPath,
            EntityObjectBase contextEntity,
            IEnumerable<StereoTypeObject> contextStereoTypes,
            IState state,
            bool isReadOnly = false,
            bool hasAlternativeStates = true)
        {
            // Same as GetStatePropertyForObject, but takes the interface state and resolves the
            // machine's entity id through EntityService with the current session.
            var element = contextEntity?.ToElement();
            var contextStereoType = element?.GetStereoType(_service);
            var stateMachine = state != null ? state.StateMachine : null;
            EntityId entityId = stateMachine != null ? EntityService.GetEntityId(_service.Session, stateMachine) : null;

            // A state without alternative states can't be changed.
            return InitStateMachinePropertyData(propertyNavigationPath, entityId, contextEntity,
                contextStereoType, contextStereoTypes, isReadOnly || !hasAlternativeStates);
        }

        /// <summary>
        /// Initializes a Query Enum Property for state
        /// </summary>
        /// <param name="propertyNavigationPath">Property navigation path</param>
        /// <param name="entityId">Editing id</param>
        /// <param name="contextEntity">Context entity</param>
        /// <param name="contextStereoType">Context stereo type</param>
        /// <param name="contextStereoTypes">Context stereo types</param>
        /// <param name="isReadOnly">Is readonly</param>
        /// <returns>Initialized QueryEnumPropertyViewData</returns>
        private QueryEnumPropertyViewData InitStateMachinePropertyData(string propertyNavigationPath,
            EntityId entityId,
            EntityObjectBase contextEntity,
            StereoTypeObject contextStereoType,
            IEnumerable<StereoTypeObject> contextStereoTypes,
            bool isReadOnly)
        {
            // The property is read-only when the caller asks for it or when the context entity
            // lacks the ChangeState access kind.
            var stateIsReadOnly = isReadOnly || GetPropertyIsReadOnly(contextEntity, AccessKind.ChangeState);
            var queryEnumPropertyViewData = new QueryEnumPropertyViewData
            {
                Key = propertyNavigationPath
            };

            // EntityId holds the state machine's id, not the context entity's, which is kept
            // separately in ContextEntityId.
            queryEnumPropertyViewData.EntityId = entityId;

            queryEnumPropertyViewData.ContextEntityId = contextEntity?.GetEntityId();
            queryEnumPropertyViewData.ContextStereoTypeId = contextStereoType?.EntityId;
            queryEnumPropertyViewData.ContextStereoTypeHierarchy = contextStereoType?.HierarchicalSuperStereotypeId;
            queryEnumPropertyViewData.TypeName = typeof(IState).FullName;
            queryEnumPropertyViewData.IsReadOnly = stateIsReadOnly;
            // All context stereotypes are joined with ";" into one string, so hierarchy ids A and
            // B give "A;B"; a null list leaves it null.
            queryEnumPropertyViewData.AvailableInStereoTypeId = contextStereoTypes != null ? string.Join(";", contextStereoTypes.Select(stereoType => stereoType.HierarchicalSuperStereotypeId)) : null;
            // Starts with no choices and no selection; AddStateAvailableValues fills both
            // afterwards.
            queryEnumPropertyViewData.AvailableValues = new ViewDataCollection<QueryEnumPropertyValueViewData>();
            // Will be set later
            queryEnumPropertyViewData.InitiallyEmptyOrDefault = null;
            // Unlike the enum builders, which report an unknown source, state properties are
            // marked as local properties.
            queryEnumPropertyViewData.PropertySource = QueryPropertySourceKind.LocalProperty;

            return queryEnumPropertyViewData;
        }

        /// <summary>
        /// Adds available state to the <paramref name="statePropertyViewData"/>
        /// </summary>
        /// <param name="stateMachine">State machine</param>
        /// <param name="state">State</param>
        /// <param name="statePropertyViewData">State property view data</param>
        /// <param name="initDefaultEvent">True to set the selected state to default</param>
        /// <param name="getAllReachableStates">True to add all reachable states in the <paramref name="statePropertyViewData"/></param>
        /// <param name="isInitialState">True for the initial state of an element not yet created: its default event is preselected</param>
        /// <param name="hasAlternativeStates">True to add all reachable states as alternatives</param>
        protected void AddStateAvailableValues(IStateMachine stateMachine, IState state,
                QueryEnumPropertyViewData statePropertyViewData, bool initDefaultEvent = false,
                bool getAllReachableStates = false, bool isInitialState = false, bool hasAlternativeStates = false)
        {
            // Converts the interface machine and state into their object forms and folds
            // isInitialState into initDefaultEvent and hasAlternativeStates into
            // getAllReachableStates before delegating.
            AddStateAvailableValues(stateMachine != null ? ElementObjectProvider.GetStateMachine(_service, stateMachine) : null,
                                    state != null ? ElementObjectProvider.GetState(_service, state) : null,
                                    statePropertyViewData,
                                    initDefaultEvent || isInitialState,
                                    getAllReachableStates || hasAlternativeStates);
        }

        /// <summary>
        ///  Adds available state to the <paramref name="statePropertyViewData"/>
        /// </summary>
        /// <param name="stateMachineObject">State machine object </param>
        /// <param name="stateObject">State object</param>
        /// <param name="statePropertyViewData">State property view data</param>
        /// <param name="initDefaultEvent">True to set the selected state to default</param>
        /// <param name="getAllReachableStates">True to add all reachable states in the <paramref name="statePropertyViewData"/></param>
        protected void AddStateAvailableValues(StateMachineObject stateMachineObject, StateObject stateObject,
            QueryEnumPropertyViewData statePropertyViewData, bool initDefaultEvent = false,
            bool getAllReachableStates = false)
        {
            // Without a current state no choices are added and the view data is left unchanged.
            if (stateObject == null)
            {
                return;
            }

            var transitionTypes = new List<ITransitionTypeObject>();

            // A revision state offers no outgoing transitions; only the current-state entry below
            // can be added for it.
            if (!stateObject.IsRevision)
            {
                transitionTypes.AddRange(stateObject.OutgoingTransitions.Where(IsTransitionValid));
            }

            // When reachable states are requested, stateMachineObject must be non-null, as it is
            // read here without a check.
            if (getAllReachableStates)
            {
                if (stateMachineObject.AllowTriggeringMultipleStateTransitionsAtOnce)
                {
                    // Only machines that allow several transitions at once extend the list with
                    // states reachable beyond the direct outgoing transitions.
                    AddAllReachableStates(stateObject, ref transitionTypes);
                }

                // The current state is offered as the NoSelection entry and selected, so keeping
                // it triggers no transition.
                var currentEvt = new QueryEnumPropertyValueViewData
                                     {
                                         Key = QueryPropertySpecialValues.NoSelection,
                                         Value = stateObject.Name,
                                         Icon = stateObject.Icon
                                     };

                statePropertyViewData.AvailableValues.Add(currentEvt);
                statePropertyViewData.SelectedValue = currentEvt;
            }

            if (stateObject.IsRevision)
            {
                return;
            }

            // When several transitions at once are allowed and requested, entries show target
            // state names instead of event names.
            var showStates = getAllReachableStates && stateMachineObject.AllowTriggeringMultipleStateTransitionsAtOnce;

            // Transitions to the generic state are skipped, and the rest are ordered by target
            // state position, then by name, so entries appear in state order.
            foreach (var transitionTypeObject in transitionTypes
                .Where(s => !IsGenericState(s.GetTargetState(_service)))
                .OrderBy(transitionTypeObject => transitionTypeObject.GetTargetState(_service).Position)
                .ThenBy(transitionTypeObject => transitionTypeObject.GetTargetState(_service).Name))
            {
                var eventTypeObject = transitionTypeObject.GetEventType(_service);
                // Transitions without an event are skipped, and so is any whose displayed name
                // already exists, so of two transitions both named Approve only the first in the
                // order is kept.
                if (eventTypeObject != null && !statePropertyViewData.AvailableValues.Items.Any(s => s.Value == GetStateOrTransitionName(transitionTypeObject, showStates)))
                {
                    // The icon is the target state's when the target is a StateObject, otherwise
                    // the current state's icon.
                    var icon = transitionTypeObject.GetTargetState(_service) is StateObject currentStateObject ? currentStateObject.Icon : stateObject.Icon;
                    statePropertyViewData.AvailableValues.Add(new QueryEnumPropertyValueViewData
                    {
                        Key = eventTypeObject.Id.ToString(CultureInfo.InvariantCulture),
                        Value = GetStateOrTransitionName(transitionTypeObject, showStates),
                        Icon = icon,
                        Position = GetStatePosition(transitionTypeObject.GetTargetState(_service))
                    });
                }
            }

            // The default event is preselected only when asked for, when reachable states were not
            // requested (that case already selected the current state) and when a machine is
            // known.
            if (!initDefaultEvent || getAllReachableStates || stateMachineObject == null)
            {
                return;
            }

            var defaultEventType = stateMachineObject.GetDefaultEventType(_service);
            if (defaultEventType == null)
            {
                return;
            }

            if (stateMachineObject.GetDefaultEventType(_service) != null)
            {
                // The default event is matched by display name; if no entry has that name,
                // SelectedValue becomes null.
                statePropertyViewData.SelectedValue = statePropertyViewData.AvailableValues.Items.FirstOrDefault(s => s.Value == defaultEventType.Name);
            }
        }

        /// <summary>
        /// The generic state (the AnyState that stands for every state) is no state a transition
        /// can be chosen to.
        /// </summary>
        private static bool IsGenericState(IStateElementObject state)
        {
            return state.IsAnyState;
        }

        /// <summary>
        /// Gets event name if exists and the state name otherwise
        /// </summary>
        /// <param name="transitionTypeObject"></param>
        /// <returns>Event name if exists and the state name otherwise</returns>
        private string GetStateOrTransitionName(ITransitionTypeObject transitionTypeObject, bool showStates)
        {
            // Falls back to the target state's name when the event has no name or states are to be
            // shown, so an unnamed event leading to state Done is listed as Done.
            if (string.IsNullOrEmpty(transitionTypeObject.GetEventType(_service)?.Name) || showStates)
            {
                return transitionTypeObject.GetTargetState(_service).Name;
            }
            return transitionTypeObject.GetEventType(_service).Name;
        }

        /// <summary>
        /// A missing target state or one without a position sorts as position 0.
        /// </summary>
        private static long GetStatePosition(IStateElementObject targetState)
        {
            return targetState == null ? 0 : targetState.Position ?? 0;
        }
    }
}
