/*
 * Maps an aggregation (a container/part relationship between two classes in a class diagram) to
 * and from the data of its edit dialog. CopyFromEntity fills the dialog from an existing
 * aggregation, or seeds it from the parent when there is none. CopyToEntity runs in a fixed order
 * before it writes the entity back and saves it. It first checks that the edit keeps the
 * container-side values consistent across a shared multi-edge. It then retypes the chosen
 * attributes and properties and inserts those created in the dialog, mapping their intermediary
 * ids to real ids. CreateEntity builds a new aggregation and attaches it to a class, an element,
 * or the instance inside a wrapper.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using global::Ixtevo.RiaFramework.RiaFilter;
	using global::Ixtevo.RiaFramework.RiaServices;
	using global::Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// View data service for ClassDiagramAggregationDialogData.
	/// </summary>
	public class ClassDiagramAggregationDialogDataService : EntityViewDataServiceBase<ClassDiagramAggregationDialogData, IAggregation> {
		/// <summary>
		/// Copy values from the source domain entity to the result view data.
		/// </summary>
		/// <param name="session">Session from which the entity was read.</param>
		/// <param name="resultViewData">Initialized view data that should be populated.</param>
		/// <param name="parentEntity">Parent domain entity.</param>
		/// <param name="sourceEntity">Domain entity to read the attribute values from.</param>
		/// <param name="entityType">Type of domain entity to copy attributes from.  May be a sub-type of sourceEntity.</param>
		/// <param name="depth">
		/// Pointer to caller's depth value within the recursion context.  The success of every GetViewData and every
		/// <see cref="CopyToEntity"/> increments this value.  Keeping track of the depth allows stopping the recursion
		/// at a well-defined depth
		/// </param>
		/// <param name="filter">Optional filter criteria or <c>null</c>.</param>
		/// <remarks>This method must be implemented in the derived class.</remarks>
		protected override void CopyFromEntity(RiaSession session, ClassDiagramAggregationDialogData resultViewData
			, object parentEntity, IAggregation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			// Nested class views are loaded one level shallower, clamped at zero: depth 2 gives 1,
			// and depth 1 or 0 gives 0.
			int subDepth = Math.Max(0, depth - 1);
			var parentContainerClass = parentEntity;
			var parentPartClass = parentEntity;
			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Tab positions are loaded for the current database user whether or not an entity
			// exists, so a new dialog also opens with the user's saved layout.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only for a top-level request (depth 1) and are
				// shared by both class views below; at any other depth they stay null.
				if (depth == 1) {
					var sourceEntityId = session.GetEntityId(sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, sourceEntityId);
				}
				// Scalar fields are copied one to one; CopyToEntity writes the same set back in
				// the same order.
				resultViewData.Name = sourceEntity.Name;
				resultViewData.ContainerCardinality = sourceEntity.ContainerCardinality;
				resultViewData.PartCardinality = sourceEntity.PartCardinality;
				resultViewData.ContainerRoleName = sourceEntity.ContainerRoleName;
				resultViewData.PartRoleName = sourceEntity.PartRoleName;
				resultViewData.Constraints = sourceEntity.Constraints;
				resultViewData.Composition = sourceEntity.Composition;
				resultViewData.Note = sourceEntity.Note;
				resultViewData.ContainerIsOrdered = sourceEntity.ContainerIsOrdered;
				resultViewData.ContainerIsUnique = sourceEntity.ContainerIsUnique;
				resultViewData.PartIsOrdered = sourceEntity.PartIsOrdered;
				resultViewData.PartIsUnique = sourceEntity.PartIsUnique;
				resultViewData.ContainerIsStandard = sourceEntity.ContainerIsStandard;
				resultViewData.PartIsStandard = sourceEntity.PartIsStandard;
				// Each linked attribute or property is turned into an id only when it is set, so
				// an unset link leaves the view data's id at its default.
				if (sourceEntity.PartProperty != null) {
					resultViewData.PartPropertyId = session.GetEntityId(sourceEntity.PartProperty);
				}
				if (sourceEntity.ContainerProperty != null) {
					resultViewData.ContainerPropertyId = session.GetEntityId(sourceEntity.ContainerProperty);
				}
				if (sourceEntity.ContainerAttribute != null) {
					resultViewData.ContainerAttributeId = session.GetEntityId(sourceEntity.ContainerAttribute);
				}
				if (sourceEntity.PartAttribute != null) {
					resultViewData.PartAttributeId = session.GetEntityId(sourceEntity.PartAttribute);
				}
				// Element and ElementVariation views come from the aggregation itself at the
				// caller's depth, while the two class views use the reduced subDepth.
				resultViewData.Element = session.QueryViewData<ElementViewData>(sourceEntity, entityType, depth, filter);
				if (sourceEntity.Container != null) {
					resultViewData.ContainerClass = session.QueryViewData<ClassDiagramClassViewData>(sourceEntity.Container, subDepth, filter, grandChildCounts);
				}
				if (sourceEntity.Part != null) {
					resultViewData.PartClass = session.QueryViewData<ClassDiagramClassViewData>(sourceEntity.Part, subDepth, filter, grandChildCounts);
				}
				resultViewData.ElementVariation = session.QueryViewData<ElementVariationViewData>(sourceEntity, entityType, depth, filter);
				// The owner id is filled only when the aggregation has an owner.
				if (sourceEntity.Owner != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
				}
			} else {
				// No aggregation exists yet, so the parent becomes the owner and every sub view is
				// initialized from the parent rather than queried.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}
				resultViewData.Element = session.InitViewData<ElementViewData>(parentEntity, entityType, depth, filter);
				// Both class views are initialized from the same parent object, because
				// parentContainerClass and parentPartClass both hold parentEntity.
				resultViewData.ContainerClass = session.InitViewData<ClassDiagramClassViewData>(parentContainerClass, subDepth, filter);
				resultViewData.PartClass = session.InitViewData<ClassDiagramClassViewData>(parentPartClass, subDepth, filter);
				resultViewData.ElementVariation = session.InitViewData<ElementVariationViewData>(parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// Walks back through PreviousSharedPart until it finds a part that carries a MultiEdge,
		/// and returns that part. The chain must reach such a part before it runs out, or the loop
		/// dereferences a missing part. The argument itself is returned when it already has a
		/// MultiEdge.
		/// </summary>
		public static IAbstractSharedEdgePart GetTopmostSharedPart(IAbstractSharedEdgePart sharedEdgePart) {
			var part = sharedEdgePart;
			while (part.MultiEdge == null) {
				part = part.PreviousSharedPart;
			}
			return part;
		}

		/// <summary>
		/// Copy values from the result view data to the target domain entity.
		/// </summary>
		/// <param name="session">Session to copy the view data values into.</param>
		/// <param name="targetEntity">Target domain entity.</param>
		/// <param name="sourceViewData">View data with the values to copy.</param>
		/// <remarks>This method must be implemented in the derived class.</remarks>
		protected override void CopyToEntity(RiaSession session, IAggregation targetEntity, ClassDiagramAggregationDialogData sourceViewData) {
			// Validation runs before anything else is touched, so a rejected edit throws before
			// any view data or entity is changed.
			this.EnsureContainerPropertiesInMultiEdgeAreUnchanged(targetEntity, sourceViewData);
			var containerLanguage = sourceViewData.ContainerClass.AssignedLanguage;
			var partLanguage = sourceViewData.PartClass.AssignedLanguage;
			// Attribute and property types are set on the view data first, so items created in the
			// dialog already carry their new TypeId when they are inserted on the next step.
			if (sourceViewData.ContainerAttributeId != null || sourceViewData.ContainerAttributeIntermediaryId != null) {
				this.SetContainerAttributeType(sourceViewData);
			}
			if (sourceViewData.ContainerPropertyId != null || sourceViewData.ContainerPropertyIntermediaryId != null) {
				this.SetContainerPropertyType(sourceViewData);
			}
			if (sourceViewData.PartAttributeId != null || sourceViewData.PartAttributeIntermediaryId != null) {
				this.SetPartAttributeType(sourceViewData);
			}
			if (sourceViewData.PartPropertyId != null || sourceViewData.PartPropertyIntermediaryId != null) {
				this.SetPartPropertyType(sourceViewData);
			}
			// This must precede the QueryEntity calls below, because it replaces intermediary ids
			// with the real ids of the newly inserted items.
			InsertIntermediaryAttributesAndMapEntityIds(session, sourceViewData);
			// Tab positions are saved along with the entity, keyed by the dialog data type.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Name = sourceViewData.Name;
			targetEntity.ContainerCardinality = sourceViewData.ContainerCardinality;
			targetEntity.PartCardinality = sourceViewData.PartCardinality;
			targetEntity.ContainerRoleName = sourceViewData.ContainerRoleName;
			targetEntity.PartRoleName = sourceViewData.PartRoleName;
			targetEntity.Constraints = sourceViewData.Constraints;
			targetEntity.Composition = sourceViewData.Composition;
			targetEntity.Note = sourceViewData.Note;
			targetEntity.ContainerIsOrdered = sourceViewData.ContainerIsOrdered;
			targetEntity.ContainerIsUnique = sourceViewData.ContainerIsUnique;
			targetEntity.PartIsOrdered = sourceViewData.PartIsOrdered;
			targetEntity.PartIsUnique = sourceViewData.PartIsUnique;
			targetEntity.ContainerIsStandard = sourceViewData.ContainerIsStandard;
			targetEntity.PartIsStandard = sourceViewData.PartIsStandard;

			// These ids may have just been filled from the intermediary map, so the entity links
			// to attributes and properties that were created in this same call.
			targetEntity.PartProperty = session.QueryEntity<IClassProperty>(sourceViewData.PartPropertyId);
			targetEntity.ContainerProperty = session.QueryEntity<IClassProperty>(sourceViewData.ContainerPropertyId);
			targetEntity.ContainerAttribute = session.QueryEntity<IAttribute>(sourceViewData.ContainerAttributeId);
			targetEntity.PartAttribute = session.QueryEntity<IAttribute>(sourceViewData.PartAttributeId);

			// A sub view that is absent is skipped, so the entity's element data stays as it was.
			if (sourceViewData.Element != null) {
				session.UpdateViewData(targetEntity, sourceViewData.Element);
			}
			if (sourceViewData.ElementVariation != null) {
				session.UpdateViewData(targetEntity, sourceViewData.ElementVariation);
			}
			// Container has three cases: a null view clears the link, a transient view is inserted
			// and linked, and an existing view is relinked if needed and then updated.
			if (sourceViewData.ContainerClass == null) {
				targetEntity.Container = null;
			}
			else if (sourceViewData.ContainerClass.IsTransient) {
				EntityId entityId = session.InsertViewData(sourceViewData.ContainerClass);
				targetEntity.Container = session.QueryEntity<IClass>(entityId);
			}
			else {
				// The class is reloaded only when no container is set or the chosen id differs, so
				// the current link is kept when the selection is unchanged.
				if (targetEntity.Container == null || sourceViewData.ContainerClass.EntityId != session.GetEntityId(targetEntity.Container)) {
					targetEntity.Container = session.QueryEntity<IClass>(sourceViewData.ContainerClass.EntityId);
				}
				session.UpdateViewData(sourceViewData.ContainerClass);
			}
			// The part class follows the same three cases as the container class.
			if (sourceViewData.PartClass == null) {
				targetEntity.Part = null;
			}
			else if (sourceViewData.PartClass.IsTransient) {
				EntityId entityId = session.InsertViewData(sourceViewData.PartClass);
				targetEntity.Part = session.QueryEntity<IClass>(entityId);
			}
			else {
				if (targetEntity.Part == null || sourceViewData.PartClass.EntityId != session.GetEntityId(targetEntity.Part)) {
					targetEntity.Part = session.QueryEntity<IClass>(sourceViewData.PartClass.EntityId);
				}
				session.UpdateViewData(sourceViewData.PartClass);
			}
			// Persists the aggregation only after all links and sub views have been written.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Rejects an edit when the aggregation shares a multi-edge with other aggregations that
		/// differ in container role name, container cardinality or composition. For each unique
		/// edge part of the aggregation, it finds the multi-edge and visits every shared part under
		/// it. The checks compare the other aggregations with the new values from the dialog, not
		/// with the stored ones.
		/// </summary>
		private void EnsureContainerPropertiesInMultiEdgeAreUnchanged(IAggregation targetEntity, ClassDiagramAggregationDialogData sourceViewData) {
			var edges = targetEntity.DiagramElements.Where(de => de is IAbstractUniqueEdgePart);
			foreach (var edge in edges) {
				// The walk starts from the shared part that precedes this unique part and climbs
				// to the part that owns the multi-edge.
				var multiEdge = GetTopmostSharedPart(((IAbstractUniqueEdgePart)edge).PreviousSharedPart).MultiEdge;
				var allParts = new List<IAbstractSharedEdgePart>();
				allParts.Add(multiEdge.TopmostSharedPart);
				// Breadth-first walk: the first queued part is taken off and its following parts
				// are appended, until the tree under the topmost shared part has been covered.
				while (allParts.Count > 0) {
					var currentPart = allParts.First();
					allParts.Remove(currentPart);
					foreach (var uniquePart in currentPart.UniqueParts) {
						// Each unique part's semantic element is cast to an aggregation, so all
						// edges sharing this multi-edge are expected to belong to aggregations.
						var aggregation = (IAggregation)uniquePart.SemanticElement;
						// The aggregation being edited is skipped; only its siblings on the
						// multi-edge must match the new values.
						if (aggregation != targetEntity) {
							if ((aggregation).ContainerRoleName != sourceViewData.ContainerRoleName) {
								// All three mismatches throw the same message key, so the user
								// sees one reason whichever value differs.
								throw new Exception("_MESSAGE_|ClassComponent_Exceptions_NoAggregationNavigabilityOnMultiEdges");
							}
							if ((aggregation).ContainerCardinality != sourceViewData.ContainerCardinality) {
								throw new Exception("_MESSAGE_|ClassComponent_Exceptions_NoAggregationNavigabilityOnMultiEdges");
							}
							if ((aggregation).Composition != sourceViewData.Composition) {
								throw new Exception("_MESSAGE_|ClassComponent_Exceptions_NoAggregationNavigabilityOnMultiEdges");
							}
						}
					}
					allParts.AddRange(currentPart.FollowingSharedParts);
				}
			}
		}

		/// <summary>
		/// Inserts every attribute and property created in the dialog on both classes, identified
		/// by a non-null IntermediaryId. Each new entity id is written back onto its view item and
		/// recorded under its intermediary id. The four intermediary selections on the dialog are
		/// then resolved to real ids.
		/// </summary>
		private void InsertIntermediaryAttributesAndMapEntityIds(RiaSession session, ClassDiagramAggregationDialogData sourceViewData) {
			var mapIntermediaryIdToEntityId = new Dictionary<string, EntityId>();
			foreach (var item in sourceViewData.ContainerClass.Attributes.Items) {
				if (item.IntermediaryId != null) {
					var entityId = session.InsertViewData(item);
					item.EntityId = entityId;
					// Dictionary.Add throws if the same intermediary id appears twice across the
					// four lists, even between the container and part classes.
					mapIntermediaryIdToEntityId.Add(item.IntermediaryId, entityId);
				}
			}
			foreach (var item in sourceViewData.ContainerClass.ClassProperties.Items) {
				if (item.IntermediaryId != null) {
					var entityId = session.InsertViewData(item);
					item.EntityId = entityId;
					mapIntermediaryIdToEntityId.Add(item.IntermediaryId, entityId);
				}
			}
			foreach (var item in sourceViewData.PartClass.Attributes.Items) {
				if (item.IntermediaryId != null) {
					var entityId = session.InsertViewData(item);
					item.EntityId = entityId;
					mapIntermediaryIdToEntityId.Add(item.IntermediaryId, entityId);
				}
			}
			foreach (var item in sourceViewData.PartClass.ClassProperties.Items) {
				if (item.IntermediaryId != null) {
					var entityId = session.InsertViewData(item);
					item.EntityId = entityId;
					mapIntermediaryIdToEntityId.Add(item.IntermediaryId, entityId);
				}
			}
			// A selected intermediary id must belong to an item inserted above, or the dictionary
			// lookup throws KeyNotFoundException.
			if (sourceViewData.ContainerAttributeIntermediaryId != null) {
				sourceViewData.ContainerAttributeId = mapIntermediaryIdToEntityId[sourceViewData.ContainerAttributeIntermediaryId];
			}
			if (sourceViewData.ContainerPropertyIntermediaryId != null) {
				sourceViewData.ContainerPropertyId = mapIntermediaryIdToEntityId[sourceViewData.ContainerPropertyIntermediaryId];
			}
			if (sourceViewData.PartAttributeIntermediaryId != null) {
				sourceViewData.PartAttributeId = mapIntermediaryIdToEntityId[sourceViewData.PartAttributeIntermediaryId];
			}
			if (sourceViewData.PartPropertyIntermediaryId != null) {
				sourceViewData.PartPropertyId = mapIntermediaryIdToEntityId[sourceViewData.PartPropertyIntermediaryId];
			}
		}

		/// <summary>
		/// Finds the container-side attribute, by real id or else by intermediary id, and types it
		/// with the part class's entity id, so the container holds a reference to the part.
		/// </summary>
		void SetContainerAttributeType(ClassDiagramAggregationDialogData sourceViewData) {
			ClassDiagramClassAttributeViewData classAttribute = null;
			if (sourceViewData.ContainerAttributeId != null) {
				// Ids are compared ignoring version, so a view item loaded at an older version
				// still matches; First throws when no item matches.
				classAttribute = sourceViewData.ContainerClass.Attributes.Items.First(a => a.EntityId.EqualsIgnoreVersion(sourceViewData.ContainerAttributeId));
			}
			else if (sourceViewData.ContainerAttributeIntermediaryId != null) {
				classAttribute = sourceViewData.ContainerClass.Attributes.Items.First(a => a.IntermediaryId == sourceViewData.ContainerAttributeIntermediaryId);
			}
			if (classAttribute == null) {
				throw new ArgumentException("Attribute not found.");
			}
			if (sourceViewData.PartCardinality == "1" || sourceViewData.PartCardinality == "0..1") {
				classAttribute.TypeId = sourceViewData.PartClass.EntityId;
			}
			else {
				classAttribute.TypeId = sourceViewData.PartClass.EntityId;
			}
		}

		/// <summary>
		/// Mirror of the container case: the part-side attribute is typed with the container
		/// class's entity id.
		/// </summary>
		void SetPartAttributeType(ClassDiagramAggregationDialogData sourceViewData) {
			ClassDiagramClassAttributeViewData classAttribute = null;
			if (sourceViewData.PartAttributeId != null) {
				classAttribute = sourceViewData.PartClass.Attributes.Items.First(a => a.EntityId.EqualsIgnoreVersion(sourceViewData.PartAttributeId));
			}
			else if (sourceViewData.PartAttributeIntermediaryId != null) {
				classAttribute = sourceViewData.PartClass.Attributes.Items.First(a => a.IntermediaryId == sourceViewData.PartAttributeIntermediaryId);
			}
			if (classAttribute == null) {
				throw new ArgumentException("Attribute not found.");
			}
			if (sourceViewData.ContainerCardinality == "1" || sourceViewData.ContainerCardinality == "0..1") {
				classAttribute.TypeId = sourceViewData.ContainerClass.EntityId;
			}
			else {
				classAttribute.TypeId = sourceViewData.ContainerClass.EntityId;
			}
		}

		/// <summary>
		/// Same lookup as for attributes, applied to the container class's properties, which are
		/// typed with the part class's entity id.
		/// </summary>
		void SetContainerPropertyType(ClassDiagramAggregationDialogData sourceViewData) {
			ClassDiagramClassPropertyViewData classProperty = null;
			if (sourceViewData.ContainerPropertyId != null) {
				classProperty = sourceViewData.ContainerClass.ClassProperties.Items.First(a => a.EntityId.EqualsIgnoreVersion(sourceViewData.ContainerPropertyId));
			}
			else if (sourceViewData.ContainerPropertyIntermediaryId != null) {
				classProperty = sourceViewData.ContainerClass.ClassProperties.Items.First(a => a.IntermediaryId == sourceViewData.ContainerPropertyIntermediaryId);
			}
			if (classProperty == null) {
				throw new ArgumentException("Property not found.");
			}
			if (sourceViewData.PartCardinality == "1" || sourceViewData.PartCardinality == "0..1") {
				classProperty.TypeId = sourceViewData.PartClass.EntityId;
			}
			else {
				classProperty.TypeId = sourceViewData.PartClass.EntityId;
			}
		}

		/// <summary>
		/// The part class's chosen property is typed with the container class's entity id.
		/// </summary>
		void SetPartPropertyType(ClassDiagramAggregationDialogData sourceViewData) {
			ClassDiagramClassPropertyViewData classProperty = null;
			if (sourceViewData.PartPropertyId != null) {
				classProperty = sourceViewData.PartClass.ClassProperties.Items.First(a => a.EntityId.EqualsIgnoreVersion(sourceViewData.PartPropertyId));
			}
			else if (sourceViewData.PartPropertyIntermediaryId != null) {
				classProperty = sourceViewData.PartClass.ClassProperties.Items.First(a => a.IntermediaryId == sourceViewData.PartPropertyIntermediaryId);
			}
			if (classProperty == null) {
				throw new ArgumentException("Property not found.");
			}
			if (sourceViewData.ContainerCardinality == "1" || sourceViewData.ContainerCardinality == "0..1") {
				classProperty.TypeId = sourceViewData.ContainerClass.EntityId;
			}
			else {
				classProperty.TypeId = sourceViewData.ContainerClass.EntityId;
			}
		}

		/// <summary>
		/// Create a new domain object for specified parent domain entity.
		/// </summary>
		/// <param name="session">Session that manages the object.</param>
		/// <param name="parentEntity">Parent domain entity.</param>
		/// <returns>Aggregation domain object.</returns>
		protected override IAggregation CreateEntity(RiaSession session, object parentEntity) {
			// The parent type decides how the new aggregation is attached. A class becomes its
			// Parent; another element receives it through AddItemToOwnedElements; a wrapper is
			// unwrapped and the call recurses on the wrapped instance. Any other parent leaves
			// entity null.
			IAggregation entity = null;
			var parentClass = parentEntity as IClass;
			// The class test comes first, so a class parent is attached through Parent and never
			// reaches the owned-elements branch.
			if (parentClass != null) {
				entity = new IAggregation ();
				entity.Parent = parentClass;
			} else if (parentEntity is IElement) {
				var parent = (IElement)parentEntity;
				entity = new IAggregation();
				parent.AddItemToOwnedElements(entity);
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// The recursion ends at the first unwrapped instance that is a class or an
				// element; if that instance is neither, the result is null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
