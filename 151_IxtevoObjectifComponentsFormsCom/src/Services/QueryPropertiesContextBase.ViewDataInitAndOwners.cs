/*
 * Builds forms query view data against the shared _service. AddAllReachableStates grows a
 * transition list until it stops changing. InitQueryPropertyViewDataForSimpleUserProperty maps a
 * property type to a view-data kind and typed value. The relationship initialisers all build on
 * InitRelationshipPropertyViewData, each with a fixed RelationshipType, while the target
 * initialisers describe one related element and attach its additional properties.
 * GetOwnersForContext uses reflection to gather the property names that subset "Owner", and
 * SetIsOwnerPropertyFlags passes that dictionary down to the per-item read-only helpers for every
 * property list of a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
	internal partial class QueryPropertiesContextBase
	{
		/// <summary>
		/// Runs to a fixed point: each pass looks at the outgoing transitions of every listed
		/// transition's target state and appends qualifying ones, and the loop ends after a pass
		/// that adds nothing. The list is changed in place, so the caller's list holds the result.
		/// </summary>
		private void AddAllReachableStates(StateObject stateObject, ref List<ITransitionTypeObject> availableTransitionObjects)
		{
			// Starting at 0 means an empty list never enters the loop and stays empty; any
			// non-empty list gets at least one pass.
			var items = 0;
			bool isFirstTime = true;
			while (availableTransitionObjects.Count != items)
			{
				items = availableTransitionObjects.Count;
				// Iterates a snapshot so that Add below does not invalidate the enumerator;
				// transitions added in this pass are expanded in the next one.
				foreach (var transitionType in availableTransitionObjects.ToList())
				{
					// reachable transitions are the ones that start with the initial state or reachable states
					if (isFirstTime && stateObject.Position > transitionType.GetTargetState(_service).Position)
					{
						// Only on the first pass, input transitions whose target lies before
						// stateObject are not expanded; for example, with stateObject at Position
						// 3, a transition targeting Position 1 is skipped once and expanded from
						// the second pass on.
						continue;
					}
					foreach (var otherTransition in transitionType.GetTargetState(_service).OutgoingTransitions)
					{
						// A candidate must differ from the current transition, lead to a different
						// state, not move to a lower Position (an equal Position is allowed), be
						// valid, and lead to a state that no listed transition already reaches, so
						// each pass adds at most one transition per new target state.
						if (transitionType.Id != otherTransition.Id &&
						    transitionType.GetTargetState(_service).Id != otherTransition.GetTargetState(_service).Id &&
						    !(transitionType.GetTargetState(_service).Position > otherTransition.GetTargetState(_service).Position) &&
						    IsTransitionValid(otherTransition) &&
						    !availableTransitionObjects.Contains(otherTransition) &&
						    !availableTransitionObjects.Any(trans => trans.GetTargetState(_service).Id == otherTransition.GetTargetState(_service).Id))
						{
							availableTransitionObjects.Add(otherTransition);
						}
					}
				}
				// Cleared after the first full pass, so the Position filter above never applies
				// again.
				isFirstTime = false;
			}
		}

		/// <summary>
		/// A transition counts only if it has an event type and is not internal.
		/// </summary>
		private bool IsTransitionValid(ITransitionTypeObject transition)
		{
			return transition.GetEventType(_service) != null && !transition.IsInternal;
		}

		/// <summary>
		/// contextEntity and contextProperty may be null, which leaves the ids and Value null;
		/// contextStereoType and contextPropertyType are dereferenced directly and must be set.
		/// ContextStereoTypeId comes from the entity's own stereotype, while
		/// AvailableInStereoTypeId comes from the passed stereotype's hierarchy.
		/// </summary>
		private QueryPropertyViewData InitQueryPropertyViewDataForSimpleUserProperty(string propertyName, EntityObjectBase contextEntity, StereoTypeObject contextStereoType, PropertyTypeObject contextPropertyType,
		                                                                             PropertyObject contextProperty)
		{
			// Both steps are null-conditional, so a missing entity or element gives a null
			// stereotype rather than an exception.
			StereoTypeObject stereoType = contextEntity?.ToElement()?.GetStereoType(_service);

			var propertyViewData = new QueryPropertyViewData
			{
				Key = propertyName,
				ContextEntityId = contextEntity?.GetEntityId(),
				ContextStereoTypeId = stereoType?.GetEntityId(),
				ContextStereoTypeHierarchy = stereoType?.HierarchicalSuperStereotypeId,
				AvailableInStereoTypeId = contextStereoType.HierarchicalSuperStereotypeId,
				DefaultValue = contextPropertyType.GetPropertyTypeDefaultValue(),
				IsReadOnly = GetPropertyIsReadOnly(contextEntity, AccessKind.Write),
				PropertySource = QueryPropertySourceKind.FormsFlowConfiguration
			};

			// Types not listed here keep the default PropertyTypeKind and a null Value; each
			// listed case reads the stored value through the accessor that matches its kind.
			switch (contextPropertyType.Type)
			{
				case PropertyTypeType.PTT_BOOLEANPROPERTY:
					propertyViewData.PropertyTypeKind = PropertyTypeKind.Boolean;
					propertyViewData.Value = contextProperty?.ValueAsBool;
					break;
				case PropertyTypeType.PTT_STRINGPROPERTY:
				case PropertyTypeType.PTT_LINKPROPERTY:
				case PropertyTypeType.PTT_ENUMPROPERTY:
					// String, link and enum types share a case; only enum maps to Enum, and the
					// other two map to Text.
					propertyViewData.PropertyTypeKind = contextPropertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY ? PropertyTypeKind.Enum : PropertyTypeKind.Text;
					propertyViewData.Value = contextProperty?.ValueAsString;
					break;
				case PropertyTypeType.Password:
					propertyViewData.PropertyTypeKind = PropertyTypeKind.Password;
					propertyViewData.Value = contextProperty?.ValueAsString;
					break;
				// A large string is shown as Text but also carries its format from the property
				// type.
				case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
					propertyViewData.PropertyTypeKind = PropertyTypeKind.Text;
					propertyViewData.LargeTextFormat = contextPropertyType.LargeTextFormat;
					propertyViewData.Value = contextProperty?.ValueAsString;
					break;
				case PropertyTypeType.PTT_NUMERICPROPERTY:
					propertyViewData.PropertyTypeKind = PropertyTypeKind.Integer;
					propertyViewData.Value = contextProperty?.ValueAsLong;
					break;
				case PropertyTypeType.PTT_DOUBLEPROPERTY:
					propertyViewData.PropertyTypeKind = PropertyTypeKind.Double;
					propertyViewData.Value = contextProperty?.ValueAsDouble;
					break;
				case PropertyTypeType.PTT_DATEPROPERTY:
				case PropertyTypeType.PTT_DATETIMEPROPERTY:
					propertyViewData.PropertyTypeKind = contextPropertyType.Type == PropertyTypeType.PTT_DATEPROPERTY ? PropertyTypeKind.Date : PropertyTypeKind.DateTime;
					propertyViewData.Value = contextProperty?.ValueAsDateTime;
					break;
				case PropertyTypeType.RuntimeInformation:
					propertyViewData.PropertyTypeKind = PropertyTypeKind.RuntimeInformation;
					propertyViewData.Value = contextProperty?.ValueAsLong;
					// Runtime information is forced read-only, overriding the write-access result
					// set in the initializer.
					propertyViewData.IsReadOnly = true;
					break;

			}

			return propertyViewData;
		}

		/// <summary>
		/// The cast yields null for any context that is not an ElementObjectBase, and that value is
		/// passed on as is. The target view data is built first because its additional collections
		/// are created there, empty, and only then filled.
		/// </summary>
		private QueryRelationshipTargetViewData InitQueryRelationshipTargetViewDataWithProperties(object context, RelationshipType relationshipType, EntityId contextElementRelationshipId,
		                                                                                          ElementObjectBase rshipElement, EntityId queryInstanceId,
		                                                                                          IEnumerable<string> requestedAdditionalProperties)
		{
			var contextElement = context as ElementObjectBase;
			var availableRelationshipTargetViewData = InitQueryRelationshipTargetViewData(relationshipType, contextElement, contextElementRelationshipId);
			
			// The three out collections are computed for this element and query instance, limited
			// to the requested property names, and are then appended to the matching collections.
			GetAdditionalPropertiesForReference(contextElement, rshipElement, queryInstanceId, requestedAdditionalProperties, out var additionalProperties,
			                                    out var additionalEnumProperties, out var additionalRelationships);

			availableRelationshipTargetViewData.AdditionalProperties.AddAdditionalProperties(additionalProperties);
			availableRelationshipTargetViewData.AdditionalEnumProperties.AddAdditionalProperties(additionalEnumProperties);
			availableRelationshipTargetViewData.AdditionalRelationships.AddAdditionalProperties(additionalRelationships);

			return availableRelationshipTargetViewData;
		}

		/// <summary>
		/// Builds the description of one related element, with its stereotype, current state and
		/// position; the element's stereotype must exist, while a missing current state leaves the
		/// three state fields null.
		/// </summary>
		protected QueryRelationshipTargetViewData InitQueryRelationshipTargetViewData(RelationshipType relationshipType, ElementObjectBase contextElement,
		                                                                              EntityId contextElementRelationshipId = null)
		{
			// Users are shown by FullName and every other element by Name.
			var contextElementAsUser = contextElement as ProjectUserObject;
			var contextElementStereoType = contextElement.GetStereoType(_service);
			var contextElementCurrentState = contextElement.GetCurrentState(_service);
			var contextElementId = contextElement.GetEntityId();

			// EntityId is the relationship's id when one is given and the element's id otherwise;
			// RelationshipEntityId keeps the passed value, even when it is null.
			var relationshipEntityId = contextElementRelationshipId ?? contextElementId;
			// For user-defined references and inverse references EntityId is always the element
			// id, even when a relationship id is passed.
			if (relationshipType == RelationshipType.UserDefinedReference || relationshipType == RelationshipType.UserDefinedInverseReference)
			{
				relationshipEntityId = contextElementId;
			}

			return new QueryRelationshipTargetViewData
			{
				EntityId = relationshipEntityId,
				Key = contextElement.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
				RelationshipEntityId = contextElementRelationshipId,
				TargetEntityId = contextElement.GetEntityId(),
				Name = contextElementAsUser == null ? contextElement.Name : contextElementAsUser.FullName,
				TypeName = contextElement.InstanceType.FullName,
				StereoTypeId = contextElementStereoType.GetEntityId(),
				StereoTypeName = contextElementStereoType.Name,
				StereoTypeIcon = contextElementStereoType.Icon,
				StereoTypeHierarchy = contextElementStereoType.GetStereoTypeHierarchy(_service),
				CurrentStateId = contextElementCurrentState?.GetEntityId(),
				CurrentStateName = contextElementCurrentState?.Name,
				CurrentStateIcon = contextElementCurrentState?.Icon,
				Position = contextElement.Position,
				AdditionalProperties = new ViewDataCollection<QueryPropertyViewData>(),
				AdditionalEnumProperties = new ViewDataCollection<QueryEnumPropertyViewData>(),
				AdditionalRelationships = new ViewDataCollection<QueryRelationshipPropertyViewData>()
			};
		}

		/// <summary>
		/// An artifact relationship with exactly one accepted target stereotype, sourced from the
		/// forms flow configuration.
		/// </summary>
		protected QueryRelationshipPropertyViewData InitArtifactRelationshipPropertyViewData(EntityObjectBase contextEntity, string key, StereoTypeObject stereoType,
		                                                                                     StereoTypeObject acceptedStereoType, bool isSource, bool isReadOnly)
		{
			return InitRelationshipPropertyViewData(contextEntity, RelationshipType.ArtifactRelationship, key, stereoType, new List<StereoTypeObject> { acceptedStereoType }, isSource,
			                                        isReadOnly, QueryPropertySourceKind.FormsFlowConfiguration);
		}

		/// <summary>
		/// Same as the artifact case, but typed as a user-defined reference.
		/// </summary>
		protected QueryRelationshipPropertyViewData InitElementReferenceRelationshipPropertyViewData(EntityObjectBase contextEntity, string key, StereoTypeObject stereoType,
		                                                                                             StereoTypeObject acceptedStereoType, bool isSource, bool isReadOnly)
		{
			return InitRelationshipPropertyViewData(contextEntity, RelationshipType.UserDefinedReference, key, stereoType, new List<StereoTypeObject> { acceptedStereoType }, isSource,
			                                        isReadOnly, QueryPropertySourceKind.FormsFlowConfiguration);
		}

		/// <summary>
		/// No stereotype and an empty accepted list, so AvailableTargetTypes stays empty; it is
		/// never the source, and it is not forced read-only, though the write-access check can
		/// still make it read-only.
		/// </summary>
		protected QueryRelationshipPropertyViewData InitUserDefinedInverseReferencesRelationshipPropertyViewData(EntityObjectBase contextEntity, string propertyName)
		{
			return InitRelationshipPropertyViewData(contextEntity, RelationshipType.UserDefinedInverseReference, propertyName, null, new List<StereoTypeObject>(), false, false,
			                                        QueryPropertySourceKind.FormsFlowConfiguration);
		}

		/// <summary>
		/// The owner flag is set after construction because the shared initialiser has no parameter
		/// for it.
		/// </summary>
		protected QueryRelationshipPropertyViewData InitReferencesRelationshipPropertyViewData(EntityObjectBase contextEntity, string key, IList<StereoTypeObject> acceptedStereoTypes,
		                                                                                       bool isSource, bool isReadOnly = false,
		                                                                                       QueryPropertySourceKind propertySource = QueryPropertySourceKind.Unknown, bool isOwner = false)
		{
			var relationshipViewData = InitRelationshipPropertyViewData(contextEntity, RelationshipType.References, key, null, acceptedStereoTypes, isSource, isReadOnly, propertySource);
			relationshipViewData.IsOwnerProperty = isOwner;
			return relationshipViewData;
		}

		/// <summary>
		/// Init the viewData for a relationship property
		/// </summary>
		/// <param name="contextEntity">The context entity</param>
		/// <param name="relationType">The type of relationship</param>
		/// <param name="key">The key of the relationship</param>
		/// <param name="stereoType">The StereoType of the Element that aggregates the StereoType of the concrete classes that are in the relationship</param>
		/// <param name="acceptedStereoTypes">The StereoTypes of the concrete classes that are in the relationship</param>
		/// <param name="isSource">true if the contextEntity is the source of the relationship, false if it is the target</param>
		/// <param name="propertySource">The origin of this property</param>
		/// <param name="isReadOnly">true if the current property is read only, false if not</param>
		/// <returns>QueryRelationshipPropertyViewData</returns>
		private QueryRelationshipPropertyViewData InitRelationshipPropertyViewData(EntityObjectBase contextEntity, RelationshipType relationType, string key, StereoTypeObject stereoType,
		                                                                           IList<StereoTypeObject> acceptedStereoTypes, bool isSource, bool isReadOnly,
		                                                                           QueryPropertySourceKind propertySource = QueryPropertySourceKind.Unknown)
		{
			// Read-only if the caller asks for it or if the entity fails the write-access check;
			// the check runs only when isReadOnly is false.
			var isReadOnlyProperty = isReadOnly || GetPropertyIsReadOnly(contextEntity, AccessKind.Write);
			
			var relationshipViewData = new QueryRelationshipPropertyViewData
			{
				AvailableTargetTypes = new ViewDataCollection<QueryRelationshipAvailableTargetTypeData>(),
				RelationshipType = relationType,
				Key = key,
				StereoTypeEntityId = stereoType?.GetEntityId(),
				ContextIsSource = isSource,
				IsReadOnly = isReadOnlyProperty,
				PropertySource = propertySource
			};

			// One available target type per accepted stereotype, in list order; an empty list
			// gives an empty collection.
			foreach (var acceptedStereoType in acceptedStereoTypes)
			{
				var availableTargetType = InitQueryRelationshipAvailableTargetTypeData(acceptedStereoType);
				relationshipViewData.AvailableTargetTypes.Add(availableTargetType);
			}

			return relationshipViewData;
		}

		/// <summary>
		/// Returns an empty dictionary for null input; otherwise the key "Owner" is always present.
		/// Every value is contextEntity, and the keys are the owner property names found on
		/// IElement, on the entity type of the wrapper attribute, and on elementType, in that
		/// order.
		/// </summary>
		protected static IDictionary<string, ElementObjectBase> GetOwnersForContext(ElementObjectBase contextEntity, Type elementType)
		{
			if (contextEntity == null || elementType == null)
			{
				return new Dictionary<string, ElementObjectBase>();
			}
			var ownerForType = new Dictionary<string, ElementObjectBase>
			{
				{ "Owner", contextEntity }
			};
			AddOwnerProperties(typeof(IElement), contextEntity.InstanceType, contextEntity, ref ownerForType);
			// Passing false reads only attributes declared on elementType itself, not inherited
			// ones; without an attribute the wrapper step is skipped.
			var domainEntityWrapperAttr = elementType.GetCustomAttributes(typeof(DomainEntityWrapperAttribute), false).Cast<DomainEntityWrapperAttribute>().FirstOrDefault();
			if (domainEntityWrapperAttr != null)
			{
				AddOwnerProperties(domainEntityWrapperAttr.EntityType, contextEntity.InstanceType, contextEntity, ref ownerForType);
			}

			AddOwnerProperties(elementType, contextEntity.InstanceType, contextEntity, ref ownerForType);
			return ownerForType;
		}

		/// <summary>
		/// A property is added when its SubsetsAttribute names "Owner", its type derives from
		/// IElement, and the context type can be assigned to it; for example, a property typed as a
		/// base interface that the context implements.
		/// </summary>
		private static void AddOwnerProperties(Type elementType, Type contextType, ElementObjectBase owner, ref Dictionary<string, ElementObjectBase> dictionary)
		{
			foreach (var propertyInfo in elementType.GetProperties())
			{
				if (SubsetsAttribute.GetFromType(propertyInfo)?.PropertyName != "Owner")
				{
					continue;
				}
				// The second test makes sure the context element could actually be stored in that
				// property.
				if (!typeof(IElement).IsAssignableFrom(propertyInfo.PropertyType) || !propertyInfo.PropertyType.IsAssignableFrom(contextType))
				{
					continue;
				}
				// The first name added wins, so a name found on IElement is not replaced by one
				// from a more specific type, and "Owner" itself is never re-added.
				if (!dictionary.ContainsKey(propertyInfo.Name))
				{
					dictionary.Add(propertyInfo.Name, owner);
				}
			}
		}

		/// <summary>
		/// Plain and enum properties receive isCreateContext as the read-only value with the
		/// conditional flag set, while relationships always receive true with it unset, whatever
		/// the context.
		/// </summary>
		protected void SetIsOwnerPropertyFlags(QueryPropertiesViewData result, IDictionary<string, ElementObjectBase> owners, bool isCreateContext)
		{
			if (result == null || owners == null)
			{
				return;
			}
			// The null check on the result does not cover its three collections, which are used
			// directly.
			SetIsOwnerPropertiesReadOnly(result.Properties.Items, owners, isCreateContext, true);
			SetIsOwnerPropertiesReadOnly(result.EnumProperties.Items, owners, isCreateContext, true);
			SetIsOwnerRelationshipPropertiesReadOnly(result.Relationships.Items, owners, true, false);
		}

		/// <summary>
		/// Applies the same owner handling to each item; the generic constraint lets plain and enum
		/// property lists share this path.
		/// </summary>
		protected void SetIsOwnerPropertiesReadOnly<TPropertyType>(List<TPropertyType> items, IDictionary<string, ElementObjectBase> owners, bool isReadOnly,
		                                                           bool setReadOnlyConditionally) where TPropertyType : ViewData, IQueryProperty
		{
			foreach (var item in items)
			{
				SetIsOwnerPropertyReadOnly(item, owners, isReadOnly, setReadOnlyConditionally);
			}
		}

		/// <summary>
		/// Relationships other than References are always passed to the per-item handler.
		/// References go to it only when their key equals an owner key or starts with
		/// "ArtifactParent"; since that prefix test sits inside Any, it matches only when owners
		/// has at least one entry.
		/// </summary>
		protected void SetIsOwnerRelationshipPropertiesReadOnly(List<QueryRelationshipPropertyViewData> items, IDictionary<string, ElementObjectBase> owners, bool isReadOnly,
		                                                        bool setReadOnlyConditionally)
		{
			foreach (var item in items)
			{
				if (item.RelationshipType != RelationshipType.References)
				{
					SetIsOwnerPropertyReadOnly(item, owners, isReadOnly, setReadOnlyConditionally);
					continue;
				}
				if (owners.Any(owner => item.Key == owner.Key || item.Key.StartsWith("ArtifactParent")))
				{
					SetIsOwnerPropertyReadOnly(item, owners, isReadOnly, setReadOnlyConditionally);
					continue;
				}
				// Dotted keys such as "Owner.Name", whose first segment is an owner key, go to
				// InternalSetIsOwnerPropertyReadOnly without the owners; References that match
				// neither rule are left unchanged.
				if (owners.Any(owner => item.Key.StartsWith($"{owner.Key}.")))
				{
					var effectiveIsReadOnly = isReadOnly;
					var effectiveSetIsReadOnlyConditionally = setReadOnlyConditionally;
					// The first path segment names the owner, for example "Parent" from
					// "Parent.Child".
					var target = item.Key.Split('.')[0];
					var legacyTarget = item.TypeName;
					// LegacyRelationshipProperties are always writable and thereby
					// this exception must be created for readonly artifacts to be synchronized
					if (legacyTarget != null && TypeHelper.IsLegacyRelationshipPropertyOwner(legacyTarget, target))
					{
						// Both values change together, so such properties get false with the
						// conditional flag set, whatever the caller passed.
						effectiveIsReadOnly = false;
						effectiveSetIsReadOnlyConditionally = true;
					}
					InternalSetIsOwnerPropertyReadOnly(item, effectiveIsReadOnly, effectiveSetIsReadOnlyConditionally);
				}
			}
		}
	}
}
