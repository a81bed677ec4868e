/*
 * Resolves the properties a form request asks for against a context element, adding view-data
 * entries to three output collections: plain, enum and relationship properties. For artifact
 * relationships, it finds the relationship stereotype by name on the context stereotype or one of
 * its sub-stereotypes, then lists the related elements in the matching direction. Built-in
 * properties are read directly from the context entity. When the context is a state, or the path
 * ends in "CurrentState.", the property is also looked up on the initial states of the applicable
 * state machines. The lookups read _contextElement, _propertyNavigationPath,
 * _originalPropertyNavigationPath and the output collections, which the constructor does not
 * assign, so these must be set before any lookup runs.
 */
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
	internal partial class QueryPropertiesContextBase
	{
		
		protected bool _checkFormAccessRestriction;
		
		protected readonly QueryPropertiesService _service;
		
		protected readonly Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.RequestedPropertiesViewData _requestedProperties;
		
		/// <summary>
		/// Resolved from the request's ContextStereoTypeId. It is the starting point for artifact
		/// relationship lookups and the broader stereotype used to narrow the state-machine search.
		/// </summary>
		protected Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects.StereoTypeObject _requestedPropsContextStereoType;
		
		/// <summary>
		/// Resolved from the same ContextStereoTypeId as the field above but held as a separate
		/// field; nothing in this file reassigns either one.
		/// </summary>
		protected Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects.StereoTypeObject _rootRequestedPropsContextStereoType;
		
		/// <summary>
		/// Full type names of several entity types and one relationship interface, filled once by
		/// the constructor.
		/// </summary>
		protected readonly HashSet<string> BlacklistEntityTypesForAddWithCreate;
		/// <summary>
		/// Keyed by entity type name; starts empty.
		/// </summary>
		protected readonly IDictionary<string, IList<AvailableParentInfo>> AvailableParentTypesForEntityType;
		protected Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects.StereoTypeObject _contextEntityStereoType;
		protected object _contextElement;
		protected Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects.StereoTypeObject _contextStereoType;
		protected string _originalPropertyNavigationPath;
		protected string _propertyNavigationPath;
		protected Dictionary<string, Object> _navigationContextCache;
		protected bool _checkAccessRights;
		/// <summary>
		/// The three output collections are passed by ref into the private overloads, which append
		/// entries to them.
		/// </summary>
		protected ICollection<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData> _queryProperties;
		protected ICollection<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryEnumPropertyViewData> _queryEnumProperties;
		protected ICollection<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryRelationshipPropertyViewData> _queryRelationshipProperties;
		private Ixtevo.Objectif.Components.EntityComponent.Entities.Profile _currentProfile;
		
		/// <summary>
		/// Throws ArgumentNullException when either argument is null, then resolves both stereotype
		/// fields from the request.
		/// </summary>
		public QueryPropertiesContextBase(QueryPropertiesService queryPropertiesService, Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.RequestedPropertiesViewData requestedProperties) {
			_logger.DebugFormat("Executing QueryPropertiesContext for entity or revision");
			this.BlacklistEntityTypesForAddWithCreate = new HashSet<string> { typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Project).FullName, typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Organization).FullName, typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser).FullName, typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.User).FullName, typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser).FullName, typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup).FullName, typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship).FullName };
			this.AvailableParentTypesForEntityType = new Dictionary<string, IList<AvailableParentInfo>>();
			this._service = queryPropertiesService ?? throw new ArgumentNullException("queryPropertiesService");
			this._requestedProperties = requestedProperties ?? throw new ArgumentNullException("requestedProperties");
			// Uses the parameter, which has already passed the null check on the line above, so
			// the lookup never receives a null service.
			this._requestedPropsContextStereoType = StereoTypeObject.GetStereoTypeObject(queryPropertiesService, requestedProperties.ContextStereoTypeId);
			this._rootRequestedPropsContextStereoType = StereoTypeObject.GetStereoTypeObject(queryPropertiesService, requestedProperties.ContextStereoTypeId);
			_logger.DebugFormat("Finished executing QueryPropertiesContext for entity or revision");
		}

		/// <summary>
		/// Returns false without touching the outputs when the request has no direction. Otherwise
		/// it returns true exactly when a relationship stereotype was found, even if that
		/// relationship has no targets.
		/// </summary>
		protected bool TryFindArtifactRelationshipProperty(RequestedPropertyViewData requestedProperty) {
			if (!requestedProperty.ContextIsSource.HasValue) {
				return false;
			}
			// A context that is not an EntityObjectBase becomes null, so a property entry is still
			// built, just without targets.
			ElementObject contextAsElement = this._contextElement is EntityObjectBase contextElement ? contextElement.ToElement() : null;
			// The current navigation path is used as the name of the artifact relationship
			// stereotype to look for.
			StereoTypeObject artRshipStereoType = this.GetArtifactRelationshipStereoType(requestedProperty.ContextIsSource.Value, this._requestedPropsContextStereoType, this._propertyNavigationPath);
			// Success is decided by the stereotype check below, not by what this call returns, so
			// an entry with zero targets still counts as found.
			this.TryFindArtifactRelationships(contextAsElement, requestedProperty.PropertyName, requestedProperty.ContextIsSource.Value, artRshipStereoType, ref this._queryRelationshipProperties, requestedProperty.QueryInstanceId, requestedProperty.RequestedAdditionalProperties);
			if (artRshipStereoType != null) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first relationship stereotype with the given name among the context
		/// stereotype's relationships in the given direction. If there is none and this is not a
		/// revision query, it scans sub-stereotypes in order and returns the first match. A null
		/// context stereotype gives null.
		/// </summary>
		protected StereoTypeObject GetArtifactRelationshipStereoType(Boolean contextIsSource,
			StereoTypeObject contextStereoType, String artifactRshipStereoType) {
			StereoTypeObject result;
			if (contextStereoType == null) {
				result = null;
			} else {
				StereoTypeObject foundStereoType = (from artRship in contextStereoType.GetArtifactRelationships(this._service, contextIsSource)
					where artRship.Name == artifactRshipStereoType
					select artRship).FirstOrDefault<StereoTypeObject>();
				if (foundStereoType != null) {
					result = foundStereoType;
				} else if (this._service.IsRevisionQuery) {
					result = null;
				} else {
					// foundStereoType is reassigned on each pass, so if no sub-stereotype matches,
					// the result stays null.
					foreach (StereoTypeObject subStereoType in contextStereoType.GetAllSubStereoTypes(this._service)) {
						foundStereoType = (from artRship in subStereoType.GetArtifactRelationships(this._service, contextIsSource)
							where artRship.Name == artifactRshipStereoType
							select artRship).FirstOrDefault<StereoTypeObject>();
						if (foundStereoType != null) {
							break;
						}
					}
					result = foundStereoType;
				}
			}
			return result;
		}

		/// <summary>
		/// Always appends exactly one relationship property when the stereotype is non-null, then
		/// fills its targets from the context element. Returns true only when at least one target
		/// was added; a null stereotype adds nothing and returns false.
		/// </summary>
		private Boolean TryFindArtifactRelationships(ElementObject contextAsElement, String propertyNavigationPath, Boolean isSource, StereoTypeObject artifactRshipStereoType, ref ICollection<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryRelationshipPropertyViewData> relationshipProperties, EntityId queryInstanceId = null, IEnumerable<String> requestedAdditionalProperties = null) {
			EntityId contextEntityId = contextAsElement != null ? contextAsElement.GetEntityId() : null;
			bool result;
			if (artifactRshipStereoType == null) {
				result = false;
			} else {
				StereoTypeObject contextStereoType = contextAsElement != null ? contextAsElement.GetStereoType(this._service) : null;
				// Example: with isSource true, the foreign side is the relationship's target
				// stereotype and the property is available in the source stereotype; with false,
				// the two sides swap.
				StereoTypeObject foreignStereoType = isSource ? artifactRshipStereoType.GetRshipTargetStereotype(this._service) : artifactRshipStereoType.GetRshipSourceStereoType(this._service);
				StereoTypeObject availableInStereotype = !isSource ? artifactRshipStereoType.GetRshipTargetStereotype(this._service) : artifactRshipStereoType.GetRshipSourceStereoType(this._service);
				Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryRelationshipPropertyViewData relProperty = InitArtifactRelationshipPropertyViewData(contextAsElement, propertyNavigationPath, artifactRshipStereoType, foreignStereoType, isSource, false);
				relProperty.AvailableInStereoTypeId = availableInStereotype.HierarchicalSuperStereotypeId;
				relProperty.ContextEntityId = contextEntityId;
				relProperty.ContextStereoTypeId = contextStereoType?.EntityId;
				relProperty.ContextStereoTypeHierarchy = contextStereoType?.HierarchicalSuperStereotypeId;
				relProperty.TypeName = typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship).FullName;
				ViewDataCollection<QueryRelationshipTargetViewData> relTargets = relProperty.InitContextCollection(isSource);
				// The entry goes into the output before its targets are collected.
				relationshipProperties.Add(relProperty);
				this.GetRelationshipOwnerTypes(null, relProperty, null, foreignStereoType);
				if (contextAsElement != null) {
					// A source context walks its server relationships, whose server elements are
					// the foreign side; a target context walks its client relationships.
					IEnumerable<ArtifactRelationshipObject> artifactRelationships = isSource ? contextAsElement.GetServerArtifactRelationships(this._service) : contextAsElement.GetClientArtifactRelationships(this._service);
					// Only relationships whose stereotype Id equals the requested stereotype's Id
					// are listed.
					foreach (ArtifactRelationshipObject artifactRelationship in artifactRelationships.Where((ArtifactRelationshipObject rship) => { return rship.GetStereoType(this._service).Id == artifactRshipStereoType.Id; })) {
						ElementObjectBase foreignElement = isSource ? artifactRelationship.GetServerElement(this._service) : artifactRelationship.GetClientElement(this._service);
						// A relationship whose foreign element resolves to null is skipped and
						// adds no target.
						if (foreignElement != null) {
							EntityId rshipId = artifactRelationship.GetEntityId();
							QueryRelationshipTargetViewData target = this.InitQueryRelationshipTargetViewDataWithProperties(foreignElement, relProperty.RelationshipType, rshipId, artifactRelationship, queryInstanceId, requestedAdditionalProperties);
							relTargets.Add(target);
						}
					}
				}
				// InitiallyEmptyOrDefault is true when no targets were collected, and the return
				// value is its negation.
				bool initiallyEmptyOrDefault = relTargets.IsNullOrEmpty();
				relProperty.InitiallyEmptyOrDefault = new Nullable<bool>(initiallyEmptyOrDefault);
				result = !initiallyEmptyOrDefault;
			}
			return result;
		}

		/// <summary>
		/// Binds the instance output collections to the private overload.
		/// </summary>
		protected Boolean TryGetBuiltInProperty(String propertyName, out Object foundContextElement, RelationshipPropertyKind relationshipProperty = RelationshipPropertyKind.None, Boolean? contextIsSource = null, EntityId queryInstanceId = null, IEnumerable<String> requestedAdditionalProperties = null, StereoTypeObject originalContextStereoType = null) {
			return this.TryGetBuiltInProperty(propertyName, out foundContextElement, ref this._queryProperties, ref this._queryEnumProperties, ref this._queryRelationshipProperties, relationshipProperty, contextIsSource, queryInstanceId, requestedAdditionalProperties, originalContextStereoType);
		}

		/// <summary>
		/// First reads the property from the context entity, if it is one. For non-revision queries
		/// on a state context, or a path ending in "CurrentState.", it then collects candidate
		/// entries from the initial state of each distinct applicable state machine and decides
		/// which of them to add.
		/// </summary>
		private Boolean TryGetBuiltInProperty(String propertyName, out Object foundContextElement, ref ICollection<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData> queryProperties, ref ICollection<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryEnumPropertyViewData> queryEnumProperties, ref ICollection<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryRelationshipPropertyViewData> queryRelationshipProperties, RelationshipPropertyKind relationshipProperty = RelationshipPropertyKind.None, Boolean? contextIsSource = null, EntityId queryInstanceId = null, IEnumerable<String> requestedAdditionalProperties = null, StereoTypeObject originalContextStereoType = null) {
			// With no explicit stereotype, the context's own stereotype is used.
			if (originalContextStereoType == null) {
				originalContextStereoType = this._contextStereoType;
			}
			bool result = false;
			foundContextElement = null;
			// A DomainWrapperObject is tried first; any other EntityObjectBase is the fallback.
			// Any other context skips the direct lookup.
			EntityObjectBase contextAsEntity = this._contextElement as DomainWrapperObject ?? this._contextElement as EntityObjectBase;
			if (contextAsEntity != null) {
				result = this.TryGetPropertyValue(propertyName, contextAsEntity, out foundContextElement, ref queryProperties, ref queryEnumProperties, ref queryRelationshipProperties, originalContextStereoType, relationshipProperty, contextIsSource, queryInstanceId, requestedAdditionalProperties, null, null);
			}
			// Revision queries return only the direct lookup's result.
			if (this._service.IsRevisionQuery) {
				return result;
			}
			StateObject contextAsStateObject = this._contextElement as StateObject;
			IState contextAsState = contextAsStateObject != null ? contextAsStateObject.Instance as IState : null;
			// Strips the property name from the end of the original path. Example:
			// "Element.CurrentState.Name" with "Name" gives "Element.CurrentState."; a path that
			// does not end with the name gives null.
			string navigationPath = this._originalPropertyNavigationPath != null && this._originalPropertyNavigationPath.Length >= propertyName.Length && this._originalPropertyNavigationPath.EndsWith(propertyName) ? this._originalPropertyNavigationPath.Substring(0, this._originalPropertyNavigationPath.Length - propertyName.Length) : null;
			// Continues only if the search is enabled, the context is a state or the path prefix
			// ends with "CurrentState.", and both stereotypes are known. Otherwise the direct
			// result is returned.
			if (this._requestedProperties.DisableAvailableInStereotypeSearch || (contextAsState == null && (navigationPath == null || !navigationPath.EndsWith("CurrentState.")) || (originalContextStereoType == null || this._requestedPropsContextStereoType == null))) {
				return result;
			}
			// If the original hierarchy id starts with the requested one, the requested, broader
			// stereotype is used. Example: original "1.4.7" and requested "1.4" give "1.4".
			StereoTypeObject currentStereoType = originalContextStereoType.HierarchicalSuperStereotypeId.StartsWith(this._requestedPropsContextStereoType.HierarchicalSuperStereotypeId) ? this._requestedPropsContextStereoType : originalContextStereoType;
			ICollection<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData> tmpProperties = new List<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData>();
			// Taken before any additions below, so it is the first entry produced by the direct
			// lookup or already present.
			QueryPropertyViewData currentStateProperty = queryProperties.FirstOrDefault<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData>();
			// Machines are de-duplicated by the joined list of their default stereotype ids, so
			// two machines with an identical list are queried only once. visitedIds records the
			// machines actually queried.
			IList<string> visitedStateMachines = new List<string>();
			IList<long> visitedIds = new List<long>();
			foreach (IStateMachine stateMachine in this.GetContextStateMachines(currentStereoType, null)) {
				string allowedStereoTypes = string.Join(";", stateMachine.GetDefaultStereoTypeBehaviorStereoTypeIds(currentStereoType.HierarchicalSuperStereotypeId));
				if (!visitedStateMachines.Any((String sm) => { return sm == allowedStereoTypes; })) {
					visitedStateMachines.Add(allowedStereoTypes);
					visitedIds.Add(stateMachine.Id);
					StateObject initialState = this._service.GetState(stateMachine.GetInitialState());
					if (initialState != null) {
						// Results go into tmpProperties rather than the output, and
						// foundContextElement is overwritten by each call.
						this.TryGetPropertyValue(propertyName, initialState, out foundContextElement, ref tmpProperties, ref queryEnumProperties, ref queryRelationshipProperties, null, RelationshipPropertyKind.None, null, null, null, currentStereoType, new Boolean?(false));
					}
				}
			}
			// When the context state's own machine was not queried, or is not the default for this
			// stereotype, that state's own entry replaces all candidates.
			if (contextAsState != null && contextAsState.StateMachine != null && ((visitedIds.All((long visitedStateMachineId) => { return visitedStateMachineId != contextAsState.StateMachine.Id; })) || !this.IsCurrentStateDefaultStateMachine(originalContextStereoType, contextAsState, tmpProperties))) {
				tmpProperties.Clear();
				this.TryGetPropertyValue(propertyName, this._service.GetState(contextAsState), out foundContextElement, ref tmpProperties, ref queryEnumProperties, ref queryRelationshipProperties, null, RelationshipPropertyKind.None, null, null, null, currentStereoType, new Boolean?(false));
				QueryPropertyViewData currentState = tmpProperties.FirstOrDefault<Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData>();
				if (currentState != null) {
					// The added entry carries no AvailableInStereoTypeId.
					currentState.AvailableInStereoTypeId = null;
					queryProperties.Add(currentState);
				}
				return true;
			}
			// Keeps ids from the first entry's list that lie on the original stereotype's
			// hierarchy path in either direction. Example: original "1.4" with "1;1.4.7;2" keeps
			// "1" and "1.4.7".
			IEnumerable<string> availableInStereoTypeIds = currentStateProperty == null || String.IsNullOrEmpty(currentStateProperty.AvailableInStereoTypeId) ? new List<string>() : currentStateProperty.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(delegate (String id)
			{
				return originalContextStereoType.HierarchicalSuperStereotypeId.StartsWith(id) || id.StartsWith(originalContextStereoType.HierarchicalSuperStereotypeId);
			}).ToList<string>();
			// If a kept id is deeper than the original stereotype, according to
			// GetStereoTypeHierarchyDepth, the method returns true without adding candidates.
			if (originalContextStereoType.HierarchicalSuperStereotypeId != null && (availableInStereoTypeIds.Any((String id) => { return this.GetStereoTypeHierarchyDepth(originalContextStereoType.HierarchicalSuperStereotypeId) < this.GetStereoTypeHierarchyDepth(id); })))
			{
				return true;
			}
			// Also returns true without adding when a candidate, available in an ancestor of the
			// original stereotype, has an id deeper than any kept id.
			if (tmpProperties.Where(delegate (QueryPropertyViewData sm)
			{
				string availableInStereoTypeId = sm.AvailableInStereoTypeId;
				return !String.IsNullOrEmpty(availableInStereoTypeId) && availableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any((String id) => { return originalContextStereoType.HierarchicalSuperStereotypeId.StartsWith(id); });
			}).Any(delegate (QueryPropertyViewData sm)
			{
				return sm.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any((String id) => { return availableInStereoTypeIds.Any((String otherId) => { return this.GetStereoTypeHierarchyDepth(id) > this.GetStereoTypeHierarchyDepth(otherId); }); });
			}))
			{
				return true;
			}
			// Otherwise, each candidate is added unless an existing entry has exactly the same
			// AvailableInStereoTypeId string.
			foreach (Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData stateMachineProp in tmpProperties)
			{
				if (queryProperties.All((Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.QueryPropertyViewData prop) => { return prop.AvailableInStereoTypeId != stateMachineProp.AvailableInStereoTypeId; }))
				{
					queryProperties.Add(stateMachineProp);
				}
			}
			// Reports true on this path even when nothing was added and the direct lookup failed.
			return true;
		}

		/// <summary>
		/// Throws when the stereotype is null, and returns true when there is no state, no machine,
		/// or no candidate. Returns false when none of the machine's stereotype behaviours cover
		/// the stereotype, or when a candidate names a more specific stereotype than all of them.
		/// </summary>
		private Boolean IsCurrentStateDefaultStateMachine(StereoTypeObject currentStereoType, IState currentState, IEnumerable<IQueryProperty> availableStateMachines) {
			if (currentStereoType == null) {
				throw new System.ArgumentNullException("currentStereoType");
			}
			if (currentState == null || currentState.StateMachine == null || availableStateMachines == null || !availableStateMachines.Any<IQueryProperty>()) {
				return true;
			}
			if (currentState.StateMachine.StereoTypeBehaviours.All(delegate (StereoTypeBehaviour behave)
			{
				// Coverage is a prefix test: "1.4.7" is covered by a behaviour whose hierarchy id
				// is "1.4".
				return !currentStereoType.HierarchicalSuperStereotypeId.StartsWith(behave.StereoType.HierarchicalSuperStereotypeId);
			})) {
				return false;
			}
			IEnumerable<String> currentStateMachineHierarchies = from stereoType in currentState.StateMachine.StereoTypeBehaviours.Select((StereoTypeBehaviour behave) => { return behave.StereoType; })
				select stereoType.HierarchicalSuperStereotypeId;
			foreach (IQueryProperty property in availableStateMachines)
			{
				if (!String.IsNullOrEmpty(property.AvailableInStereoTypeId))
				{
					// Example: for stereotype "1.4.7" with behaviour hierarchies {"1"}, a
					// candidate id "1.4" is a prefix and is longer than "1", so the method returns
					// false.
					if (property.AvailableInStereoTypeId.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any((String stereoType) => { return currentStereoType.HierarchicalSuperStereotypeId.StartsWith(stereoType) && currentStateMachineHierarchies.All((String hierarchy) => { return hierarchy.Length < stereoType.Length; }); }))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
