/*
 * Builds parts of the query property view data for a context entity: it checks stereotypes against
 * the session's active profile and the user's project rights, assembles "CurrentState" enum
 * properties together with state machines offered for related stereotypes, wraps single and
 * collection references for TryGetReferences, and converts values that carry a related unit. Most
 * paths read the session and project context from _service, the profile is cached lazily in
 * _currentProfile, and _requestedProperties decides whether all reachable states are listed.
 * Stereotype hierarchies are ';'-separated id strings and are compared by string prefix, so a
 * prefix counts as an ancestor or the type itself. Member values are read by reflection, and
 * wrapper extension methods are invoked through HandleMethodInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
  internal partial class QueryPropertiesContextBase
  {
    /// <summary>
    /// Determines whether a <see cref="StereoTypeObject"/> is available in the currently active <see cref="Profile"/>
    /// </summary>
    /// <param name="stereoType">the StereoType to check</param>
    /// <returns><c>false</c> if a <see cref="ProfileStereoType"/> for the given <paramref name="stereoType"/> or one of its super StereoTypes exists in the currently active <see cref="Profile"/>; <c>true</c> otherwise</returns>
    private bool IsStereoTypeAvailableInCurrentProfile(StereoTypeObject stereoType)
    {
      // Without Objectif session info, an active profile id or a loadable profile there is nothing
      // to restrict, so the stereotype counts as available.
      if (!(_service.Session.SessionInfo is ObjectifSessionInfo sessionInfo))
        return true;

      if (sessionInfo.ProfileEntityId == null)
        return true;

      // The profile is loaded once and reused by later calls; a null result is not cached, so the
      // query runs again on the next call.
      _currentProfile = _currentProfile ?? EntityService.QueryEntity<Profile>(_service.Session, sessionInfo.ProfileEntityId);

      if (_currentProfile == null)
        return true;

      if (_currentProfile.ProfileStereoTypes.Any(proSt => proSt.StereoType.Id == stereoType.Id))
        return false;

      // Prefix match on the hierarchy string: a stereotype with hierarchy "1;5;9" is matched by a
      // profile entry whose hierarchy is "1;5", so an ancestor listed in the profile makes it
      // unavailable.
      return !_currentProfile.ProfileStereoTypes.Any(proSt => stereoType.HierarchicalSuperStereotypeId.StartsWith(proSt.StereoType.HierarchicalSuperStereotypeId));
    }

    /// <summary>
    /// Gets the InsufficientAccessKind StereoTypeIds for the baseStereoType and all of them subStereoTypes.
    /// </summary>
    /// <param name="baseStereoType">The base StereoType.</param>
    /// <param name="isCreateEntity">true, if filtering by CreateAccessKind; false, if filtering by EditAccessKind.</param>
    /// <returns>A set of StereoTypeIds for StereoTypes for which we have insufficient rights.</returns>
    protected HashSet<long> GetInsufficientRightsStereoTypeIds(StereoTypeObject baseStereoType, bool isCreateEntity)
    {
      // Only a stereotype whose instance is an IStereoType can be checked, and only inside a
      // project where the user is a project member; every other case yields an empty set, meaning
      // no restriction.
      if (!(baseStereoType.Instance is IStereoType stereoTypeToCheckWith))
        return new HashSet<long>();

      if (!(_service.ContextProjectOrOrganization is Project contextProject))
        return new HashSet<long>();

      ProjectUser currentUserProject = _service.Session.GetDatabaseUser().GetProjectUser(contextProject);

      return currentUserProject != null ? EntityQueryService.GetInsufficientAccessKindStereoTypeIds(_service.Session, currentUserProject, stereoTypeToCheckWith, isCreateEntity) : new HashSet<long>();
    }

    /// <summary>
    /// Returns true when there is no project context or the user is not a member of it; otherwise
    /// the create or edit access check decides.
    /// </summary>
    private bool IsStereoTypeAvailableInFunctionalScopes(StereoTypeObject stereoType, bool isCreateOfEntity)
    {
      if (!(_service.ContextProjectOrOrganization is Project contextProject))
        return true;

      ProjectUser currentUserProject = _service.Session.GetDatabaseUser().GetProjectUser(contextProject);

      if (currentUserProject == null)
        return true;

      // The access query runs only when InstanceType is exactly IStereoType; any other instance
      // type is treated as available.
      return !(stereoType.InstanceType != typeof(IStereoType)) ? EntityQueryService.HasAccessToCreateElementOfStereoType(_service.Session, currentUserProject, (IStereoType) stereoType.Instance, isCreateOfEntity) : true;
    }

    private void GetStatePropertyValue(
      string propertyName,
      StateObject state,
      EntityObjectBase contextEntity,
      StereoTypeObject originalContextStereoType,
      StereoTypeObject requestedPropsContextStereoType,
      bool isReadOnly,
      bool disableAvailableInStereotypeSearch,
      ref ICollection<QueryEnumPropertyViewData> queryEnumProperties)
    {
      // The flag decides whether state machines for sub-stereotypes are collected after the main
      // property is built.
      bool flag = true;
      QueryEnumPropertyViewData property;
      IState instance;
      if (state != null)
      {
        StateMachineObject stateMachine = state.GetStateMachine(_service);
        IEnumerable<StereoTypeObject> defaultStereoTypes = QueryPropertiesServiceExtension.GetDefaultStereoTypeBehaviorStereoTypes(stateMachine, requestedPropsContextStereoType.HierarchicalSuperStereotypeId, _service);
        // The default-behavior stereotypes of the state's machine for the requested hierarchy
        // scope the property; if there are none, the requested stereotype alone is used.
        property = GetStatePropertyForObject(propertyName, contextEntity, defaultStereoTypes.Any() ? defaultStereoTypes : (new StereoTypeObject[1]
        {
          requestedPropsContextStereoType
        }), state, isReadOnly);
        AddStateAvailableValues(stateMachine, state, property, true, IsGetAllReachableStatesEnabled());
        // Sub-stereotype machines are searched only when the caller has not disabled it and
        // GetPropertyIsReadOnly does not report the entity for read access.
        flag = !disableAvailableInStereotypeSearch && !GetPropertyIsReadOnly(contextEntity, AccessKind.Read);
      }
      else
      {
        // Without a state, a bare "CurrentState" property is built with no entity, stereotypes or
        // state.
        property = GetStateProperty("CurrentState", null, null, null, isReadOnly);
        flag = !GetPropertyIsReadOnly(contextEntity, AccessKind.Read);
      }
      // A property is listed only when it names the stereotypes it applies to; others are dropped
      // but can still steer the sub-stereotype search.
      if (property != null && !string.IsNullOrEmpty(property.AvailableInStereoTypeId))
        queryEnumProperties.Add(property);
      if (!flag)
        return;
      instance = state?.Instance as IState;
      GetStateMachinesForSubStereoTypesForEntity(propertyName, isReadOnly, instance, contextEntity, originalContextStereoType, requestedPropsContextStereoType, property, ref queryEnumProperties);
    }

    private bool IsGetAllReachableStatesEnabled()
    {
      bool reachableStatesEnabled = false;
      // The first requested property whose name contains "CurrentState" supplies the flag; if none
      // is requested, only the default (false) is returned.
      RequestedPropertyViewData requestedPropertyViewData = _requestedProperties.RequestedProperties.Items.FirstOrDefault<RequestedPropertyViewData>(prop => prop.PropertyName.Contains("CurrentState"));
      if (requestedPropertyViewData != null)
        reachableStatesEnabled = requestedPropertyViewData.GetAllReachableStates;
      return reachableStatesEnabled;
    }

    private bool GetSimpleReferenceProperty(
      string propertyName,
      EntityObjectBase contextEntity,
      MemberInfo memberInfo,
      object valueAsObject,
      bool? contextIsSource,
      ref ICollection<QueryRelationshipPropertyViewData> queryRelationshipProperties,
      EntityId queryInstanceId,
      IEnumerable<string> requestedAdditionalProperties = null)
    {
      // The single value is put into a List of the property's declared type so TryGetReferences
      // can handle it like a collection; memberInfo must be a PropertyInfo for the cast to
      // succeed.
      Type listType = typeof (List<>).MakeGenericType(((PropertyInfo) memberInfo).PropertyType);
      // List of a value type is not covariant to IEnumerable<object>, so such properties return
      // false here.
      if (!(Activator.CreateInstance(listType) is IEnumerable<object> contextEntities))
        return false;
      // Add is called by reflection because the element type is known only at runtime; a null
      // value becomes a single null element.
      listType.GetMethod("Add").Invoke(contextEntities, new object[] { valueAsObject });
      return TryGetReferences(propertyName, contextEntity, contextEntities, memberInfo, subsetsName => subsetsName == "ServerElement" || subsetsName == "ReferencedElement", contextIsSource, GetIsSimpleReferenceReadOnly(memberInfo), ref queryRelationshipProperties, queryInstanceId, requestedAdditionalProperties);
    }

    /// <summary>
    /// Checks run in order: a read-only built-in relationship, then an explicit ReferenceType
    /// making it writable, then non-element properties being read-only, and finally a Subsets
    /// attribute marking an element-to-element property read-only.
    /// </summary>
    private bool GetIsSimpleReferenceReadOnly(MemberInfo memberInfo)
    {
      if (memberInfo.IsBuiltInRelationshipPropertyReadOnly())
        return true;
      DomainElementPropertyAttribute customAttribute = memberInfo?.GetCustomAttribute<DomainElementPropertyAttribute>();
      if (customAttribute != null && customAttribute.ReferenceType != null)
        return false;
      if (!(memberInfo is PropertyInfo propertyInfo) || !propertyInfo.PropertyType.IsDerivedFromIElement() || !propertyInfo.DeclaringType.IsDerivedFromIElement())
        return true;
      SubsetsAttribute subsetsAttribute = propertyInfo.GetSubsetsAttribute();
      if (subsetsAttribute == null)
        return false;
      return true;
    }

    private bool GetCollectionReferenceProperty(string propertyName, object contextEntity, Type contextElementType, EntityObjectBase contextEntityObject, MemberInfo memberInfo, object valueAsObject, bool? contextIsSource, ref ICollection<QueryRelationshipPropertyViewData> queryRelationshipProperties, EntityId queryInstanceId, IEnumerable<string> requestedAdditionalProperties = null)
    {
      // The property value is tried first; only if it yields no reference is a wrapper extension
      // method with the same name looked up on contextElementType.
      if (TryGetReferences(propertyName, contextEntityObject, valueAsObject as IEnumerable<object>, memberInfo, subsetsName => subsetsName == "OwnedElements" || subsetsName == "Servers", contextIsSource, false, ref queryRelationshipProperties, queryInstanceId, requestedAdditionalProperties))
        return true;
      memberInfo = contextElementType.TryFindEntityWrapperExtension(propertyName);
      if (memberInfo == null)
        return false;
      // The found member is cast to MethodInfo and invoked on the raw contextEntity; a null result
      // ends with false.
      valueAsObject = HandleMethodInfo(contextEntity, (MethodInfo) memberInfo);
      return valueAsObject != null && TryGetReferences(propertyName, contextEntityObject, valueAsObject as IEnumerable<object>, memberInfo, subsetsName => subsetsName == "OwnedElements" || subsetsName == "Servers", contextIsSource, false, ref queryRelationshipProperties, queryInstanceId, requestedAdditionalProperties);
    }

    private object GetContextEntityValue(object contextEntity, MemberInfo memberInfo)
    {
      object contextEntityValue = null;
      if (contextEntity == null || memberInfo == null)
        return null;
      if (memberInfo is PropertyInfo propertyInfo)
      {
        contextEntityValue = propertyInfo.GetValue(contextEntity, null);
        // A missing byte[] value becomes an empty array, so callers see an empty value instead of
        // null.
        if (contextEntityValue == null && propertyInfo.PropertyType == typeof (byte[]))
          contextEntityValue = (new byte[0]);
        return contextEntityValue;
      }
      // Methods are read through HandleMethodInfo; member kinds other than properties and methods
      // give null.
      if (memberInfo is MethodInfo methodInfo)
        contextEntityValue = HandleMethodInfo(contextEntity, methodInfo);
      return contextEntityValue;
    }

    private bool CreatePropertyWithUnitType(
      string propertyName,
      EntityObjectBase contextEntity,
      MemberInfo memberInfo,
      object valueAsObject,
      ref ICollection<QueryPropertyViewData> queryProperties,
      bool isReadOnly)
    {
      StereoTypeObject baseStereoType = contextEntity?.ToElement()?.GetStereoType(_service);
      if (!(memberInfo is PropertyInfo propertyInfo))
        return false;
      Type unitTypeFromPropertyInfo;
      // The property needs a related unit type and a registered converter for it, otherwise it is
      // left for other handlers by returning false.
      if (!RelatedUnitAttribute.GetFromType(propertyInfo, out unitTypeFromPropertyInfo))
        return false;
      IUnitConverter unitConverter;
      if (!UnitConverterFactory.TryGetConverter(unitTypeFromPropertyInfo, out unitConverter))
        return false;
      // The converter is initialised with the session before either conversion below uses it.
      unitConverter.Init(_service.Session);
      QueryPropertyViewData property = new QueryPropertyViewData()
      {
        Key = propertyName,
        ContextEntityId = contextEntity?.GetEntityId(),
        ContextStereoTypeId = baseStereoType?.EntityId,
        ContextStereoTypeHierarchy = baseStereoType?.HierarchicalSuperStereotypeId,
        RelatedUnitType = unitTypeFromPropertyInfo.Name,
        ValueWithRelatedUnit = unitConverter.ConvertToString(_service.Session, valueAsObject),
        IsReadOnly = isReadOnly
      };
      // Wrapper objects take InstanceData only for members marked as instance properties and
      // DomainData otherwise; elements always take InstanceData, and other entity kinds keep the
      // default source.
      switch (contextEntity)
      {
        case DomainWrapperObject _:
          property.PropertySource = memberInfo.GetCustomAttribute<DomainElementInstancePropertyAttribute>() != null ? QueryPropertySourceKind.InstanceData : QueryPropertySourceKind.DomainData;
          break;
        case ElementObject _:
          property.PropertySource = QueryPropertySourceKind.InstanceData;
          break;
      }
      property.SetValueAndPropertyTypeKind(unitConverter.Convert(_service.Session, valueAsObject));
      // Counts as empty when the stored value is null or a double equal to 0.0; for example 0.0
      // gives true and 2.5 gives false.
      property.InitiallyEmptyOrDefault = new bool?(property.Value == null || property.Value is double num && num == 0.0);
      queryProperties.Add(property);
      return true;
    }

    private void GetStateMachinesForSubStereoTypesForEntity(string propertyName, bool isReadOnly, IState state, EntityObjectBase contextEntity, StereoTypeObject originalContextStereoType, StereoTypeObject requestedPropsContextStereoType, QueryEnumPropertyViewData queryEnumProperty, ref ICollection<QueryEnumPropertyViewData> queryEnumProperties)
    {
      // Without write access no alternative state machines are offered.
      if (GetPropertyIsReadOnly(contextEntity, AccessKind.Write))
        return;
      List<QueryEnumPropertyViewData> enumPropertyViewDataList = new List<QueryEnumPropertyViewData>();
      List<string> stringList = new List<string>();
      List<long> longList = new List<long>();
      foreach (IStateMachine stereoTypeBehaviorStateMachine in GetContextStateMachines(requestedPropsContextStereoType, null))
      {
        // Machines are keyed by the ';'-joined stereotype ids they apply to for the requested
        // hierarchy; a second machine with the same key, such as another "4;7", is skipped.
        string allowedStereoTypes = string.Join(";", stereoTypeBehaviorStateMachine.GetDefaultStereoTypeBehaviorStereoTypeIds(requestedPropsContextStereoType.HierarchicalSuperStereotypeId));
        if (!stringList.Any<string>(sm => sm == allowedStereoTypes))
        {
          stringList.Add(allowedStereoTypes);
          longList.Add((stereoTypeBehaviorStateMachine).Id);
          IState initialState = stereoTypeBehaviorStateMachine.GetInitialState();
          QueryEnumPropertyViewData otherQueryEnumProperty = GetStateProperty(propertyName, contextEntity, QueryPropertiesServiceExtension.GetDefaultStereoTypeBehaviorStereoTypes(stereoTypeBehaviorStateMachine, requestedPropsContextStereoType.HierarchicalSuperStereotypeId, _service), initialState, isReadOnly);
          // Properties built from each machine's initial state are also kept unique by
          // AvailableInStereoTypeId.
          if (!enumPropertyViewDataList.Any<QueryEnumPropertyViewData>(sm => sm.AvailableInStereoTypeId == otherQueryEnumProperty.AvailableInStereoTypeId))
          {
            enumPropertyViewDataList.Add(otherQueryEnumProperty);
            AddStateAvailableValues(stereoTypeBehaviorStateMachine, initialState, otherQueryEnumProperty, true, IsGetAllReachableStatesEnabled());
          }
        }
      }
      // If the current state's machine was not among those visited, or is not the default machine
      // for the original stereotype, the existing "CurrentState" entry loses its stereotype scope
      // and none of the collected properties are added.
      if (state?.StateMachine != null && (longList.All<long>(visitedStateMachineId => visitedStateMachineId != state.StateMachine.Id) || !IsCurrentStateDefaultStateMachine(originalContextStereoType, state, enumPropertyViewDataList)))
      {
        QueryEnumPropertyViewData enumPropertyViewData = queryEnumProperties.FirstOrDefault<QueryEnumPropertyViewData>(enumProp => enumProp.Key == "CurrentState");
        if (enumPropertyViewData != null)
          enumPropertyViewData.AvailableInStereoTypeId = null;
      }
      else
      {
        // Keeps only ids on the original stereotype's line, meaning ancestors or itself (the
        // original hierarchy starts with the id) and descendants (the id starts with it).
        IEnumerable<string> availableInStereoTypeIds = string.IsNullOrEmpty(queryEnumProperty.AvailableInStereoTypeId) ? new List<string>() : SplitStereoTypeIds(queryEnumProperty.AvailableInStereoTypeId).Where<string>(id =>
        {
          if (!originalContextStereoType.HierarchicalSuperStereotypeId.StartsWith(id))
            return id.StartsWith(originalContextStereoType.HierarchicalSuperStereotypeId);
          return true;
        }).ToList<string>();
        // If the current property already applies to a stereotype deeper than the original one, it
        // stays the only state property.
        if (!string.IsNullOrEmpty(queryEnumProperty.AvailableInStereoTypeId) && availableInStereoTypeIds.Any<string>(id => GetStereoTypeHierarchyDepth(originalContextStereoType.HierarchicalSuperStereotypeId) < GetStereoTypeHierarchyDepth(id)))
          return;
        // Collected properties that apply to the original stereotype or one of its ancestors.
        IEnumerable<QueryEnumPropertyViewData> source = enumPropertyViewDataList.Where<QueryEnumPropertyViewData>(sm => !string.IsNullOrEmpty(sm.AvailableInStereoTypeId) && SplitStereoTypeIds(sm.AvailableInStereoTypeId).Any<string>(id => originalContextStereoType.HierarchicalSuperStereotypeId.StartsWith(id)));
        // Stops when such a property names a stereotype deeper than any of the current property's
        // kept ids.
        if (!string.IsNullOrEmpty(queryEnumProperty.AvailableInStereoTypeId) && source.Any<QueryEnumPropertyViewData>(sm => SplitStereoTypeIds(sm.AvailableInStereoTypeId).Any<string>(id => availableInStereoTypeIds.Any<string>(otherId => this.GetStereoTypeHierarchyDepth(id) > this.GetStereoTypeHierarchyDepth(otherId)))))
          return;
        foreach (QueryEnumPropertyViewData stateMachineProp in enumPropertyViewDataList)
        {
          // Each collected property is added unless the list already holds one with the same
          // AvailableInStereoTypeId.
          if (queryEnumProperties.All<QueryEnumPropertyViewData>(enumProp => enumProp.AvailableInStereoTypeId != stateMachineProp.AvailableInStereoTypeId))
            queryEnumProperties.Add(stateMachineProp);
        }
      }
    }

    /// <summary>
    /// Depth is the number of ids in the hierarchy, such as 3 for "1;5;9", and 0 for null or empty.
    /// </summary>
    private int GetStereoTypeHierarchyDepth(string stereoTypeHierarchy)
    {
      if (string.IsNullOrEmpty(stereoTypeHierarchy))
        return 0;
      return SplitStereoTypeIds(stereoTypeHierarchy).Length;
    }

    private static string[] SplitStereoTypeIds(string stereoTypeIds)
    {
      // Empty entries are dropped, so "1;;5;" yields two ids; callers check for null or empty
      // before splitting.
      return stereoTypeIds.Split(new char[1]
      {
        ';'
      }, StringSplitOptions.RemoveEmptyEntries);
    }

    private object HandleMethodInfo(object contextElement, MethodInfo methodInfo)
    {
      // Only methods marked with ExtensionMethodWrapperTypeAttribute are invoked; others give
      // null.
      if (ExtensionMethodWrapperTypeAttribute.GetFromType(methodInfo) == null)
        return null;
      ParameterInfo[] parameters = methodInfo.GetParameters();
      object instance = contextElement;
      // When the first parameter accepts an IElement, a domain entity wrapper is unwrapped to its
      // inner instance before the call.
      if (parameters.Any<ParameterInfo>() && parameters.First<ParameterInfo>().ParameterType.IsAssignableFrom(typeof (IElement)) && contextElement is IDomainEntityWrapper entityWrapper)
        instance = entityWrapper.GetInstance();
      // Invoked as a static method with exactly two arguments, the instance and the session; a
      // method with a different parameter count makes the reflection call throw.
      return methodInfo.Invoke(null, new object[2]{instance, _service.Session});
    }
  }
}
