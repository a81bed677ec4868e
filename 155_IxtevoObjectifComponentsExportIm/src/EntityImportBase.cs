/*
 * Imports one XMI element type into the database through NHibernate, either creating new entities
 * or merging source elements into existing ones, under several import types and conflict modes.
 * The import types are plain import, restore, migration, pattern and variant. Public entry points
 * validate their arguments and lead into ReadXmiObjectElement, which resolves the target entity
 * and saves it through ReadEntityFromXmiObjectElement. It then scans the element's value elements
 * and walks its child elements, handing each to the importer registered for that child's type
 * name. Subclasses supply attribute, reference, identifier and child handling through abstract and
 * virtual hooks, while all progress is shared through the import context. That context holds the
 * XMI-id-to-entity-id maps, the loaded child lists whose IsImported flags drive removal, the
 * conflict lists, and queues of unsaved dependents and missing references that are replayed once
 * the entity they wait for has been saved.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml;

	using log4net;

	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
	using Ixtevo.RiaFramework.RiaServices;

	using NHibernate.Criterion;

	/// <summary>
	/// Base importer for entities of EntityType, with ImporterType as the concrete context type.
	/// Every overload that takes ImportContextBase casts it through GetAsImportType, which throws
	/// ArgumentException on a type mismatch or a null context. EntityType needs a public
	/// parameterless constructor because each new entity starts as new EntityType().
	/// </summary>
	public abstract class EntityImportBase<EntityType, ImporterType> : IEntityImport
		where EntityType : class, new()
		where ImporterType : ImportContextBase
	{
		/// <summary>
		/// Static fields are per closed generic type, so each EntityType/ImporterType pair gets its
		/// own logger named after that pair.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(typeof(EntityImportBase<EntityType, ImporterType>));
		/// <summary>
		/// Localization keys for migration aborts. The thrown message is "_MESSAGE_|" followed by
		/// the key, while the detailed text goes only to the error log.
		/// </summary>
		private const string LocalizationKey_MigrationException_EntityWasMoved = "ReplicationService_Exceptions_Migration_ElementsMoved";
		private const string LocalizationKey_MigrationException_UuidNotUnique = "ReplicationService_Exceptions_Migration_DuplicateUuid";
		/// <summary>
		/// Entity property that holds the uuid. The criteria query in FindAndUnproxyEntityByUuid
		/// uses it, and GetUniqueIdentifierAttribute returns it as the default HQL attribute.
		/// </summary>
		private const string UuidPropertyName = "Uuid";

		/// <summary>
		/// Raised through InvokeEntityImported once per non-external element, after its entity is
		/// saved and its waiting dependents are processed.
		/// </summary>
		public event EntityImportedHandler EntityImported;

		/// <summary>
		/// Called by UpdateEntity before any attribute or reference is written. Returning
		/// MissingReference aborts the update; for a new entity, ResetRequiredReferences then runs
		/// and the entity is never saved.
		/// </summary>
		public abstract RequiredReferencesState UpdateRequiredReferences(EntityType entity, object entityId, string xmiId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImporterType context);

		public abstract string GetUuid(EntityType entity, ImporterType context);

		public abstract bool SupportsUniqueIdentifiers(ImporterType context);

		public abstract string GetOuid(EntityType entity, ImporterType context);

		public abstract string GetCuid(EntityType entity, ImporterType context);

		/// <summary>
		/// Writes attribute values onto the entity; UpdateEntity and CreateFlatEntityFromXmi both
		/// rely on it.
		/// </summary>
		public abstract void UpdateAttributes(EntityType entity, Dictionary<string, string> attributes, ImporterType context);

		/// <summary>
		/// UpdateEntity passes removeReferences true. UpdateReference passes false, with a
		/// dictionary that holds only the single late-resolved reference.
		/// </summary>
		public abstract void UpdateReferences(EntityType entity, string xmiId, Dictionary<string, string> references, bool removeReferences, ImporterType context);

		public abstract Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImporterType context);

		/// <summary>
		/// In check mode, ReadEntityFromXmiObjectElement records the values of the returned
		/// dictionary with AddXmiReferences the first time an XMI id is seen.
		/// </summary>
		public abstract Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImporterType context);

		/// <summary>
		/// Entry point for callers that hold only the base context; the cast throws
		/// ArgumentException when the context is not an ImporterType.
		/// </summary>
		public object CreateEntityFromElement(EntityIdentifier parent, string parentChildPropertyName, XmlReader xmlReader, ImportContextBase contextBase)
		{
			var context = this.GetAsImportType(contextBase);
			return this.CreateEntityFromElement(parent, parentChildPropertyName, xmlReader, context);
		}

		/// <summary>
		/// Imports the element under the reader as a new entity. A null entityId makes
		/// ReadXmiObjectElement create the entity, unless the XMI id is already mapped, in which
		/// case the mode turns into a merge.
		/// </summary>
		public object CreateEntityFromElement(EntityIdentifier parent, string parentChildPropertyName, XmlReader xmlReader, ImporterType context)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return this.ReadXmiObjectElement(null, parent, parentChildPropertyName, xmlReader, context, ElementImportMode.Create);
		}

		/// <summary>
		/// Base-context merge entry; the typed overload fixes the child mode to
		/// ElementImportMode.Merge.
		/// </summary>
		public object MergeEntityFromElement(object entityId, EntityIdentifier parent, string parentChildPropertyName, XmlReader xmlReader, ImportContextBase contextBase)
		{
			var context = this.GetAsImportType(contextBase);
			return this.MergeEntityFromElement(entityId, parent, parentChildPropertyName, xmlReader, context);
		}

		/// <summary>
		/// Lets a parent pass its own import mode down, such as ExtendByPattern, MergeToVariant or
		/// MergeFromVariant, instead of plain Merge.
		/// </summary>
		public object MergeEntityFromElement(
			object entityId,
			EntityIdentifier parent,
			string parentChildPropertyName,
			XmlReader xmlReader,
			ImportContextBase contextBase,
			ElementImportMode childImportMode)
		{
			var context = this.GetAsImportType(contextBase);
			return this.MergeEntityFromElement(entityId, parent, parentChildPropertyName, xmlReader, context, childImportMode);
		}

		/// <summary>
		/// Base-context entry for elements that belong to an external project or organisation.
		/// MergeOrCreateEntity calls ProcessExternalProjectReference when the matched child
		/// identifier is flagged IsExternalProjectReference.
		/// </summary>
		public object ProcessExternalProjectReference(
			object entityId,
			EntityIdentifier parent,
			string parentChildPropertyName,
			XmlReader xmlReader,
			ImportContextBase contextBase,
			ElementImportMode childImportMode)
		{
			var context = this.GetAsImportType(contextBase);
			return this.ReadXmiObjectElement(entityId, parent, parentChildPropertyName, xmlReader, context, childImportMode);
		}

		public object ProcessExternalProjectReference(
			object entityId,
			EntityIdentifier parent,
			string parentChildPropertyName,
			XmlReader xmlReader,
			ImporterType context,
			ElementImportMode childImportMode)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return this.ReadXmiObjectElement(entityId, parent, parentChildPropertyName, xmlReader, context, childImportMode);
		}

		/// <summary>
		/// Merges into the existing entity with this id, so a null id throws, since a merge needs a
		/// target.
		/// </summary>
		public object MergeEntityFromElement(object entityId, EntityIdentifier parent, string parentChildPropertyName, XmlReader xmlReader, ImporterType context)
		{
			if (entityId == null)
			{
				throw new ArgumentNullException("entityId");
			}

			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return this.MergeEntityFromElement(entityId, parent, parentChildPropertyName, xmlReader, context, ElementImportMode.Merge);
		}

		public object MergeEntityFromElement(
			object entityId,
			EntityIdentifier parent,
			string parentChildPropertyName,
			XmlReader xmlReader,
			ImporterType context,
			ElementImportMode childImportMode)
		{
			if (entityId == null)
			{
				throw new ArgumentNullException("entityId");
			}

			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			return this.ReadXmiObjectElement(entityId, parent, parentChildPropertyName, xmlReader, context, childImportMode);
		}

		/// <summary>
		/// Replays a top-level element that was held back earlier. The XMI is parsed again from its
		/// stored string and merged into the entity found by unique identifier when the importer
		/// allows merging; otherwise a new entity is created.
		/// </summary>
		public void MergeTopLevelUnsavedEntity(UnsavedEntity unsavedEntity, ImportContextBase contextBase)
		{
			if (unsavedEntity == null)
			{
				throw new ArgumentNullException("unsavedEntity");
			}

			if (contextBase == null)
			{
				throw new ArgumentNullException("contextBase");
			}

			using (var xmlReader = XmlReaderFromStringBuilder.GetXmlReaderForString(unsavedEntity.Xmi))
			{
				object entity;
				// The && operator short-circuits, so TryGetEntity's query is skipped entirely for
				// importers whose EntityCanBeMerged returns false.
				if (this.EntityCanBeMerged(contextBase) && this.TryGetEntity(xmlReader, contextBase, out entity))
				{
					// MergeEntityFromElement needs the database id, so it is taken from the entity
					// that was found.
					var entityId = EntityManager.GetIdentifier(entity, contextBase);
					this.MergeEntityFromElement(entityId, null, string.Empty, xmlReader, contextBase);
					return;
				}

				this.CreateEntityFromElement(null, string.Empty, xmlReader, contextBase);
			}
		}

		/// <summary>
		/// Replays a held-back child element as a new entity, placed under the parent and property
		/// recorded in the UnsavedEntity.
		/// </summary>
		public void CreateUnsavedChildEntity(UnsavedEntity unsavedEntity, ImportContextBase context)
		{
			if (unsavedEntity == null)
			{
				throw new ArgumentNullException("unsavedEntity");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			using (var xmlReader = XmlReaderFromStringBuilder.GetXmlReaderForString(unsavedEntity.Xmi))
			{
				this.CreateEntityFromElement(unsavedEntity.DependentEntityParent, unsavedEntity.DependentEntityParentChildPropertyName, xmlReader, context);
			}
		}

		public void MergeUnsavedChildEntity(UnsavedEntity unsavedEntity, ImportContextBase contextBase, ElementImportMode parentImportMode)
		{
			var context = this.GetAsImportType(contextBase);
			this.MergeUnsavedChildEntity(unsavedEntity, context, parentImportMode);
		}

		/// <summary>
		/// Replays a held-back child through this parent importer's MergeChildElement, so the child
		/// is matched against the parent's existing children like any other child element.
		/// </summary>
		public void MergeUnsavedChildEntity(UnsavedEntity unsavedEntity, ImporterType context, ElementImportMode parentImportMode)
		{
			if (unsavedEntity == null)
			{
				throw new ArgumentNullException("unsavedEntity");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			using (var xmlReader = XmlReaderFromStringBuilder.GetXmlReaderForString(unsavedEntity.Xmi))
			{
				var xmiId = xmlReader.GetXmiId();
				var xmiUuid = xmlReader.GetXmiUuid();
				var xmiOuid = xmlReader.GetXmiOuid();
				var xmiCuid = xmlReader.GetXmiCuid();

				// MergeChildElement matches against the child lists kept in ImportInformation.
				// When none were loaded for this parent, they are loaded here and cleared
				// afterwards, leaving the shared state as it was found.
				var childrenLoadedBefore = context.ImportInformation.AreChildEntitiesLoaded(unsavedEntity.DependentEntityParent);

				if (!childrenLoadedBefore)
				{
					this.ReadChildEntities(unsavedEntity.DependentEntityParent, context);
				}

				this.MergeChildElement(xmlReader, unsavedEntity.DependentEntityParent, xmiId, xmiUuid, xmiOuid, xmiCuid, context, parentImportMode);

				// If the children weren't loaded before then cleanup what has been loaded during import.
				if (!childrenLoadedBefore)
				{
					ClearChildren(unsavedEntity.DependentEntityParent, context);
				}
			}
		}

		/// <summary>
		/// Core import of one element. It returns the database id of the imported entity, or null
		/// when a required reference is missing or an Automatic-mode check says to skip the
		/// element. The reader starts on the element's start tag and is moved forward through value
		/// elements and then child elements.
		/// </summary>
		private object ReadXmiObjectElement(object entityId, EntityIdentifier parent, string parentChildPropertyName, XmlReader xmlReader, ImporterType context, ElementImportMode elementImportMode)
		{
			// An element without an xmi:id gets a fresh GUID in XMI form, so mapping keys stay
			// distinct. Such an element can never be matched to an earlier import by its id.
			var xmiId = xmlReader.GetXmiId() ?? Guid.NewGuid().ToXMIString();
			// Computed from the XMI id and parent before the mode can change, then stored on the
			// EntityIdentifier built further down.
			var hierarchicalXmiId = ImportEntityHelper.GetHierarchicalXmiId(xmiId, parent);
			// A missing stub flag counts as false, so the element is treated as a full element.
			var xmiIsStub = xmlReader.GetMtIsStub().GetValueOrDefault();

			// This entity is already imported and might need to be merged.
			object mappedEntityId;
			ElementImportMode newElementImportMode;
			// An XMI id seen earlier overrides the caller's id and mode. For example, a Create
			// call for an id already in MergeXmiIdToEntityIdMapping becomes a Merge into the
			// mapped entity.
			if (this.TryResolveEntityForXmiId(xmiId, context, elementImportMode, out mappedEntityId, out newElementImportMode))
			{
				entityId = mappedEntityId;
				elementImportMode = newElementImportMode;
			}

			var conflictDetected = false;
			ConflictInformation conflictInformation = null;

			// When merge must be done than first check for potential merge deviance on conflicts (for both import mode merge and restore (restore = merge)) .
			if (context.IsImportInMergeMode() && elementImportMode == ElementImportMode.Merge)
			{
				switch (context.Configuration.ConflictResolutionMode)
				{
					case ConflictResolutionMode.Automatic:
						// In Automatic mode, an element flagged by CheckConflictForNewEntity, or
						// listed in ExternalEntityXmiConflicts, is not imported and null is
						// returned. Otherwise conflictDetected is passed on to
						// ReadEntityFromXmiObjectElement.
						if (this.CheckConflictForNewEntity(xmiId, entityId, parent, xmlReader, context, out conflictDetected) || context.ExternalEntityXmiConflicts.Contains(xmiId))
						{
							return null;
						}
						break;
					case ConflictResolutionMode.Manual:
						// In Manual mode the element is imported only when its recorded conflict
						// allows overriding the target. The conflictInformation found here is
						// passed on so that a new entity can later be linked to its conflict
						// entry.
						if (!this.CheckOverrideTarget(xmiId, entityId, parent, context, context.IsMultiVariant(xmiId), out conflictInformation)
							|| context.ExternalEntityXmiConflicts.Contains(xmiId))
						{
							return true;
						}
						break;
				}
			}

			// Check if the to-be-merged entity is a pattern or variant original entity owner xmi element.
			var xmiObjectContext = this.ResolveXmiObjectContext(xmlReader, context, xmiIsStub, elementImportMode);

			var childFound = false;
			EntityIdentifier entityIdentifier;

			// Check if the element import action is the type: Process external project reference.
			if (elementImportMode == ElementImportMode.ProcessExternalScope)
			{
				// The boolean result is not used; entityIdentifier stays null when no external
				// reference was recorded, and the mapping steps below are then skipped.
				context.ExternalContextEntities.TryGetExternalEntityReference(xmiId, out entityIdentifier);
				// Moves past the element's value elements without applying them and stops on the
				// first child element, if there is one.
				childFound = this.FindChildrenOfExternalReference(xmlReader, context);
				if (entityIdentifier != null && entityIdentifier.EntityId != null)
				{
					ImportEntityHelper.AddXmiIdToExternalEntityMapping(xmiId, entityIdentifier.EntityId, context);
					this.MergeUnsavedDependentEntities(xmiId, context, elementImportMode);
					this.UpdateDependentReferences(xmiId, context);
				}
			}

			// !External project reference
			else
			{
				// The intermediary id keys conflict records when no database id exists, for
				// example after a failed check-mode save.
				var emptyIntermediaryEntityId = ImportEntityHelper.GetIntermediaryEntityId(entityId, context);
				if (this.ReadEntityFromXmiObjectElement(
						xmlReader,
						xmiId,
						xmiIsStub,
						parent,
						parentChildPropertyName,
						context,
						ref entityId,
						emptyIntermediaryEntityId,
						conflictDetected,
						elementImportMode,
						conflictInformation,
						out childFound)
						== RequiredReferencesState.MissingReference)
				{
					// Failed to read entity from xmi.
					return null;
				}

				// Runs only after the entity has been saved and its XMI id mapped. Dependents
				// waiting on this XMI id can then be merged, and references still pending can be
				// set.
				this.MergeUnsavedDependentEntities(xmiId, context, elementImportMode);
				this.UpdateDependentReferences(xmiId, context);

				// Hierarchical ids describe the entity's place in its parent chain. They are
				// computed only now because entityId becomes final only after the save.
				var hierarchicalEntityId = ImportEntityHelper.GetHierarchicalEntityId(entityId, parent, emptyIntermediaryEntityId);
				var hierarchicalOwnerId = ImportEntityHelper.GetParentElementHierarchicalEntityId(parent, hierarchicalEntityId);
				var hierarchicalEntityTypeId = ImportEntityHelper.GetHierarchicalEntityTypeId(parent, typeof(EntityType));

				// Subscribers are notified only after the entity and its waiting dependents have
				// been handled.
				this.InvokeEntityImported(new EntityImportedEventArgs() { EntityId = entityId, IsStub = xmiIsStub, Context = context });

				entityIdentifier = new EntityIdentifier(xmiId, parent, typeof(EntityType), entityId, xmiIsStub, hierarchicalXmiId, hierarchicalEntityId, hierarchicalOwnerId, hierarchicalEntityTypeId);

				// Every successfully imported non-external element is recorded here, whatever its
				// depth in the tree.
				context.ImportedTopLevelEntities.Add(entityIdentifier);
			}

			// read all equal elements by xsiType
			this.ReadChildrenFromXmiObjectElement(
					entityId,
					entityIdentifier,
					parent,
					xmlReader,
					context,
					elementImportMode,
					xmiId,
					xmiIsStub,
					childFound,
					xmiObjectContext);
			Log.DebugFormat("Entity with XMI id '{0}' imported to database entity with id '{1}'.", xmiId, entityId);
			return entityId;
		}

		/// <summary>
		/// Checks three maps in a fixed order and returns the first hit together with its new mode.
		/// Ids that were already merged become Merge, except when the caller merges to or from a
		/// variant; in that case the lookup falls through to the external maps. External project
		/// and organisation ids become ProcessExternalScope.
		/// </summary>
		private bool TryResolveEntityForXmiId(string xmiId, ImporterType context, ElementImportMode elementImportMode, out object mappedEntityId, out ElementImportMode newElementImportMode)
		{
			mappedEntityId = null;
			newElementImportMode = elementImportMode;

			// It turns out the entity is imported already, it means we need to merge.
			if (context.MergeXmiIdToEntityIdMapping.TryGetValue(xmiId, out mappedEntityId)
				&& elementImportMode != ElementImportMode.MergeToVariant
				&& elementImportMode != ElementImportMode.MergeFromVariant)
			{
				newElementImportMode = ElementImportMode.Merge;
				return true;
			}

			if (context.ExternalProjectReferences.TryGetValue(xmiId, out mappedEntityId))
			{
				newElementImportMode = ElementImportMode.ProcessExternalScope;
				return true;
			}

			if (context.ExternalOrganizationReferences.TryGetValue(xmiId, out mappedEntityId))
			{
				newElementImportMode = ElementImportMode.ProcessExternalScope;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Non-stub elements always get Default. A stub becomes PatternOrPlaceholder only in
		/// pattern mode, and VariantOwner only in variant mode; pattern mode is tested first.
		/// </summary>
		private XmiObjectContext ResolveXmiObjectContext(
			XmlReader xmlReader,
			ImporterType context,
			bool xmiIsStub,
			ElementImportMode elementImportMode)
		{
			if (context.IsImportInPatternMode() && xmiIsStub)
			{
				var uuid = xmlReader.GetXmiUuid();
				if (XmiElementIsPatternOrPlaceholder(context, elementImportMode, uuid))
				{
					return XmiObjectContext.PatternOrPlaceholder;
				}
			}
			else if (context.IsImportInVariantMode() && xmiIsStub)
			{
				var uuid = xmlReader.GetXmiUuid();
				if (XmiElementIsVariantOriginalEntityOwner(context, elementImportMode, uuid))
				{
					return XmiObjectContext.VariantOwner;
				}
			}

			return XmiObjectContext.Default;
		}

		/// <summary>
		/// Imports the element's children once its entity exists. A true childFound means the
		/// reader already stands on the first child element, left there by
		/// FindChildrenAndValueElement or FindChildrenOfExternalReference.
		/// </summary>
		private void ReadChildrenFromXmiObjectElement(
			object entityId,
			EntityIdentifier entityIdentifier,
			EntityIdentifier parent,
			XmlReader xmlReader,
			ImporterType context,
			ElementImportMode elementImportMode,
			string xmiId,
			bool xmiIsStub,
			bool childFound,
			XmiObjectContext xmiObjectContext)
		{
			var isVariantOriginalEntityOwner = xmiObjectContext == XmiObjectContext.VariantOwner;

			// Read all children of an external project reference
			if (elementImportMode == ElementImportMode.ProcessExternalScope)
			{
				if (childFound)
				{
					this.ReadChildElements(xmlReader, entityIdentifier, context, elementImportMode, isVariantOriginalEntityOwner);
				}

				return;
			}

			// just read all child entities and store everything in an ImportInformation-object mergeEntity was created very element it is known what is changed in target and what in source.
			// empty interface IElement doesn't have a childReference/list. Therefore, null for a specific type can be given back. Read CurrentElements in the target database.
			if (entityId != null)
			{
				// Existing children are loaded into ImportInformation before the walk, so each
				// child element can be matched to an existing child and flagged IsImported. A new
				// entity has none to load.
				ReadChildEntities(entityIdentifier, context);
			}

			// For patterns:
			// Only create xmi boundary element entities, its pattern context children and the pattern placeholders.
			if (xmiObjectContext == XmiObjectContext.PatternOrPlaceholder)
			{
				if (childFound)
				{
					this.ReadPatternChildElements(xmlReader, entityIdentifier, context, elementImportMode);
				}
			}

			// Default contexts
			else
			{
				// read all remaining equal elements by xsiType, e.g.: first call on AbstractRequirement will read all Requirements, second call will read all RequirementsCollections
				if (childFound)
				{
					this.ReadChildElements(xmlReader, entityIdentifier, context, elementImportMode, isVariantOriginalEntityOwner);
				}

				// Only non-stub elements trigger RemoveChildren, so existing children that are
				// absent under a stub element are left alone. The target replication point is
				// handed over for the removal logic.
				if (!xmiIsStub)
				{
					// Remove all children we might have that are no longer in the xml.
					this.RemoveChildren(entityIdentifier, context, ReplicationPointInformation.GetTargetReplicationPoint(xmiId, parent, context));
				}

				// Drops the child list loaded for this parent once its children have been
				// processed.
				ClearChildren(entityIdentifier, context);
			}
		}

		/// <summary>
		/// Returns true when the element must be skipped: it changed only in the target, and its
		/// conflict record does not allow overriding. It sets conflictDetected when both sides
		/// changed. An element without a uuid is never skipped and never flagged.
		/// </summary>
		private bool CheckConflictForNewEntity(
			string xmiId,
			object entityId,
			EntityIdentifier parent,
			XmlReader xmlReader,
			ImporterType context,
			out bool conflictDetected)
		{
			// When not in CheckMode: detect if an entity was changed in source, has been deleted and modified in target.
			var changedInSource = false;
			var changedInTarget = false;
			conflictDetected = false;

			var xmiUuid = xmlReader.GetXmiUuid();
			if (!string.IsNullOrEmpty(xmiUuid))
			{
				// Determine if entity has changed in source project.
				var sourceReplicationPoint = ReplicationPointInformation.GetSourceReplicationPoint(xmiId, parent, context);
				// The source counts as changed when there is no source replication point, or when
				// the point's id is older than the element's last revision; for example, point 30
				// against revision 42 counts as changed.
				if (sourceReplicationPoint == null || sourceReplicationPoint.Id < xmlReader.GetMtLastRevisionId())
				{
					changedInSource = true;
				}

				// Determine if entity has changed in target project.
				var missingEntities = context.ImportInformation.GetDeletedEntities();
				// && binds tighter than ||, so a missing target point alone marks the target as
				// changed. Otherwise a target-deleted entity with this uuid must be newer than the
				// point, for example a deletion at 50 after point 45.
				var missingEntity = missingEntities.FirstOrDefault(del => del.Uuid == xmiUuid);
				var targetReplicationPoint = ReplicationPointInformation.GetTargetReplicationPoint(sourceReplicationPoint, context);
				if (targetReplicationPoint == null || missingEntity != null && targetReplicationPoint.Id < missingEntity.RevisionPointId)
				{
					changedInTarget = true;
				}

				// Detect if merge behavior is required, related to automatic and manual conflict detection.
				if (changedInSource && changedInTarget)
				{
					conflictDetected = true;
				}

				// Not in check only mode, so when resulting entity is changed in target when source did not changed: to be determined if attribute need to be overridden
				// Also add conflict if xmiId of entity is not updatable.
				ConflictInformation targetOverrideTarget;
				// Example: an element changed only in the target, whose conflict has neither
				// OverrideTarget nor ForceOverrideTargetOnParentImport, returns true, and the
				// caller drops it.
				if (changedInTarget && !changedInSource
					&& !this.CheckOverrideTarget(xmiId, entityId, parent, context, context.IsMultiVariant(xmiId), out targetOverrideTarget))
				{
					// no overriding necessary, continue with entity import
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Creates or updates the entity for the current element, then saves it and records it in
		/// the context maps, and in check mode also in the conflict lists. Last, it scans value
		/// elements, and childFound reports whether the reader stopped on a child element.
		/// MissingReference is returned before any save when a required reference cannot be
		/// resolved; otherwise the result is AllResolved, even after a failed save.
		/// </summary>
		private RequiredReferencesState ReadEntityFromXmiObjectElement(
			XmlReader xmlReader,
			string xmiId,
			bool xmiIsStub,
			EntityIdentifier parentIdentifier,
			string parentChildPropertyName,
			ImporterType context,
			ref object entityId,
			string intermediaryEntityId,
			bool conflictDetected,
			ElementImportMode elementImportMode,
			ConflictInformation conflictInformation,
			out bool childFound)
		{
			var isInCheckMode = ImportModeExtensions.IsImportInCheckMode(context);

			var parentEntityId = parentIdentifier != null ? parentIdentifier.EntityId : null;
			var entityIdIsEmpty = entityId == null;
			var attributes = xmlReader.GetAttributes();
			var xmiEntityInfo = new XmiEntityInfo(xmiId, xmlReader.GetXmiUuid(), xmlReader.GetXmiOuid(), xmlReader.GetXmiCuid());

			childFound = false;

			// Subclass hook that runs on the attribute dictionary before it is used below; the
			// base implementation does nothing.
			this.EnsureAttributeExists(attributes, context);

			// A null entityId means a new entity. Outside check mode, an earlier import of the
			// same XMI id under the same parent entity is reused instead, which turns the create
			// into an update.
			var entity = entityIdIsEmpty ? new EntityType() : EntityManager.Load<EntityType>(entityId, context);
			if (entityIdIsEmpty && !isInCheckMode && context.XmiIdToEntityIdMapping.TryGetEntityIdByXmiId(xmiId, parentEntityId, out entityId))
			{
				entity = EntityManager.Load<EntityType>(entityId, context);
				entityIdIsEmpty = false;
			}

			// In check mode each XMI id's references are registered only once, so a repeated
			// element does not add them twice.
			if (isInCheckMode && !context.ContainsReferencesForXmiId(xmiId))
			{
				var references = this.GetReferences(attributes, context);
				context.AddXmiReferences(xmiId, references.Values.ToList());
			}

			var globalMergeWithoutChanges = true;
			var entityIsNew = entityIdIsEmpty;

			if (entityIdIsEmpty)
			{
				// Identifiers are assigned first, so the uuid and ouid are already in place when
				// UpdateEntity and the pattern or variant save actions run.
				this.SetUniqueIdentifierForNewEntity(xmlReader, entity, context, xmiEntityInfo, xmiIsStub);

				// Add new entity to database
				var updateState = this.UpdateEntity(entity, intermediaryEntityId, xmiId, parentIdentifier, parentChildPropertyName, attributes, xmiIsStub, xmlReader, elementImportMode, context);

				if (updateState == RequiredReferencesState.MissingReference)
				{
					// The half-built entity goes to the reset hook and is not saved;
					// ReadXmiObjectElement then returns null.
					this.ResetRequiredReferences(entity, context);
					return RequiredReferencesState.MissingReference;
				}

				// The parent is set only after the update has succeeded, so an aborted entity is
				// never attached to a parent.
				if (parentIdentifier != null)
				{
					var parentEntity = ImportEntityHelper.GetParentEntity(parentIdentifier, context);
					this.SetParent(entity, parentEntity, parentChildPropertyName, context);
				}

				// A new entity whose source uuid is a pattern boundary or a variant original has
				// its recorded name passed to the save action. The lookup key is the XMI uuid, not
				// the new database id.
				if (context.IsImportInPatternMode())
				{
					string patternName;
					if (context.PatternBoundaryEntityToNameMapping != null && context.PatternBoundaryEntityToNameMapping.TryGetValue(xmiEntityInfo.XmiUuid, out patternName) && context.PatternEntitySaveAction != null)
					{
						context.PatternEntitySaveAction(entity, patternName);
					}
				}
				else
				{
					string variantName;
					if (context.Configuration.ImportMode == ImportMode.CreateVariant && context.VariantEntitySaveAction != null && context.VariantOriginalEntityToNameMapping != null && context.VariantOriginalEntityToNameMapping.TryGetValue(xmiEntityInfo.XmiUuid, out variantName))
					{
						context.VariantEntitySaveAction(entity, variantName);
					}
				}
			}
			else if (this.EntityCanBeMerged(context) && !xmiIsStub)
			{
				var checkWithParent = context.IsMultiVariant(xmiId);

				// Check mode only compares values and records conflicts. globalMergeWithoutChanges
				// stays true when nothing differs, and that later marks the XMI id as unchanged.
				if (ImportModeExtensions.IsImportInCheckMode(context))
				{
					if (!this.CheckEqualityOnAttributesAndReferences(xmlReader, entity, entityId, xmiId, parentIdentifier, attributes, context))
					{
						globalMergeWithoutChanges = false;
					}
				}
				else if (elementImportMode != ElementImportMode.ExtendByPattern)
				{
					// Restore writes source values over the target without asking and attaches the
					// entity to a non-stub parent. Other modes update only when
					// CheckOverrideTarget allows it.
					if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Restore)
					{
						if (parentIdentifier != null && !parentIdentifier.XmiIsStub)
						{
							var parentEntity = ImportEntityHelper.GetParentEntity(parentIdentifier, context);
							this.SetParent(entity, parentEntity, parentChildPropertyName, context);
						}

						if (UpdateEntity(entity, entityId, xmiId, parentIdentifier, parentChildPropertyName, attributes, false, xmlReader, elementImportMode, context)
							== RequiredReferencesState.MissingReference)
						{
							return RequiredReferencesState.MissingReference;
						}
					}
					else
					{
						if (UpdateEntityOnOverride(entity, entityId, xmiId, parentIdentifier, parentChildPropertyName, attributes, xmlReader, elementImportMode, context, checkWithParent)
							== RequiredReferencesState.MissingReference)
						{
							return RequiredReferencesState.MissingReference;
						}
					}
				}
			}

			bool saveFailed = false;
			try
			{
				// Save is virtual; for a new entity, entityId receives the assigned id in place of
				// null.
				this.Save(entity, context, out entityId);

				if (!isInCheckMode)
				{
					var entityIdString = entityId.ToString();
					// Stubs inserted as new entities are tracked by their id string.
					if (entityIsNew && xmiIsStub)
					{
						context.InsertedStubEntities.Add(entityIdString);
					}

					// The first source identifiers recorded for an entity id are kept, and later
					// ones for the same id are ignored.
					if (context.EntityIdToSourceEntityInfoMapping != null && !context.EntityIdToSourceEntityInfoMapping.ContainsKey(entityIdString))
					{
						context.EntityIdToSourceEntityInfoMapping.Add(entityIdString, xmiEntityInfo);
					}
				}

				// When copying from a pattern, or creating variants inside a project, a new entity
				// whose source uuid is a boundary or a variant original keeps that uuid, keyed by
				// its new id string.
				if (entityIsNew)
				{
					if (context.Configuration.ImportMode == ImportMode.CreateFromPattern && context.Configuration.IsCopyOperation && context.PatternBoundaryEntityToOwnerMapping.ContainsKey(xmiEntityInfo.XmiUuid) && context.InsertedEntityToSourceEntityUuidMapping != null && !context.InsertedEntityToSourceEntityUuidMapping.ContainsKey(entityId.ToString()))
					{
						context.InsertedEntityToSourceEntityUuidMapping.Add(entityId.ToString(), xmiEntityInfo.XmiUuid);
					}

					if (context.Configuration.ImportMode == ImportMode.CreateVariant && context.Configuration.IsVariantInProject && context.OriginalVariantEntityToOwnerMapping.ContainsKey(xmiEntityInfo.XmiUuid) && context.InsertedEntityToSourceEntityUuidMapping != null && !context.InsertedEntityToSourceEntityUuidMapping.ContainsKey(entityId.ToString()))
					{
						context.InsertedEntityToSourceEntityUuidMapping.Add(entityId.ToString(), xmiEntityInfo.XmiUuid);
					}
				}
			}
			catch (Exception ex)
			{
				// A failed save is recorded as a validation conflict instead of aborting the whole
				// import.
				saveFailed = true;
				if (isInCheckMode && context.RiaSession != null)
				{
					// In check mode the save is retried with the Check flag cleared. If the retry
					// succeeds, the entity counts as saved and entityId is set.
					saveFailed = !this.TryValidateEntity(entity, context, out entityId);
				}

				if (saveFailed)
				{
					// When there is no id, the intermediary id keys the conflict.
					AddValidationConflict(entity, xmiId, entityId ?? intermediaryEntityId, parentIdentifier, attributes, ex, context);
				}

				// After a failed save, the missing-reference records kept for this XMI id are
				// removed.
				context.RemoveMissingReferenceAttributes(xmiId);
			}

			// Mappings are written only when an id exists, so later references to this XMI id
			// resolve to this entity.
			if (entityId != null)
			{
				if (!context.Configuration.IsCopyOperation && context.IsImportInPatternMode())
				{
					string entityIdString = entityId.ToString();
					if (context.SavedEntityToSourceEntityUuidMapping != null && !context.SavedEntityToSourceEntityUuidMapping.ContainsKey(entityIdString))
					{
						context.SavedEntityToSourceEntityUuidMapping.Add(entityIdString, xmiEntityInfo.XmiUuid);
					}
				}

				ImportEntityHelper.AddXmiIdToEntityIdMapping(xmiId, entity, parentEntityId, entityIdIsEmpty, context);
				// Only new entities outside check mode are linked to the conflict entry found in
				// Manual mode.
				if (!isInCheckMode & entityIdIsEmpty)
				{
					ImportEntityHelper.UpdateConflictEntityMap(context, conflictInformation, entityId);
				}
			}

			// New entities are now persistent, check their conflicts and do automatic if needed.
			if (isInCheckMode & entityIdIsEmpty)
			{
				// Check-mode handling for new entities: their ids go to NewEntityIds, and they are
				// listed as new with a hierarchical id. Ids are unboxed as long, so an id boxed as
				// any other type throws InvalidCastException.
				long newEntityId;
				if (saveFailed)
				{
					// After a failed save entityId may be null, so the id is read from the entity
					// itself.
					newEntityId = (long)EntityManager.GetIdentifier(entity, context);
					context.NewEntityIds.Add(newEntityId);
				}
				else
				{
					context.NewEntityIds.Add((long)entityId);
				}

				// Add new entity in information about new entities
				AddNewEntity(xmiId, entityId ?? intermediaryEntityId, parentIdentifier, attributes, context);

				// When in manual and new entity is deleted in target than this adds a conflict which means display adds warning.
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Automatic)
				{
					// In Automatic mode, a new entity becomes an open DeletedInTarget conflict
					// when CheckConflictForNewEntity found changes on both sides. Otherwise it is
					// recorded as an automatically resolved one.
					if (conflictDetected)
					{
						ConflictHelper.AddConflict(xmiId, entity.GetType(), entityId ?? intermediaryEntityId, attributes, parentIdentifier, -1, XmiImportConflictKind.DeletedInTarget, false, context);
					}
					else
					{
						ConflictHelper.AddAutomaticallyResolvedConflict(string.Empty, entity.GetType(), entityId ?? intermediaryEntityId, attributes, parentIdentifier, -1, XmiImportConflictKind.DeletedInTarget, false, context, true);
					}
				}
				else if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
				{
					// In Manual mode, an intermediary reference conflict already recorded for this
					// new entity supplies the description and marks the new DeletedInTarget entry
					// as a real conflict.
					string conflictStateDescription = null;
					var hasConflict = false;
					ConflictInformation existingReferenceConflict;
					if (entityId != null && intermediaryEntityId != null && ConflictHelper.TryGetIntermediaryReferenceConflict(context, intermediaryEntityId, parentIdentifier, true, out existingReferenceConflict))
					{
						conflictStateDescription = existingReferenceConflict.Description;
						hasConflict = true;
					}

					ConflictHelper.AddConflict(xmiId, entity.GetType(), entityId ?? intermediaryEntityId, attributes, parentIdentifier, -1, XmiImportConflictKind.DeletedInTarget, conflictStateDescription, hasConflict, false, context);
				}
			}

			// Value elements are scanned unless a new entity failed to save. In that case the
			// reader does not advance here and childFound stays false.
			if (!(saveFailed & entityIdIsEmpty))
			{
				childFound = this.FindChildrenAndValueElement(
											  xmlReader,
											  entity,
											  entityId,
											  xmiId,
											  xmiIsStub,
											  parentIdentifier,
											  attributes,
											  context,
											  entityIdIsEmpty,
											  elementImportMode,
											  ref globalMergeWithoutChanges);
			}

			// cache entities that are not changed if it holds that mergeEntity is NOT null, and globalMergeWithoutChanges exists.
			if (!entityIdIsEmpty & globalMergeWithoutChanges)
			{
				// Existing entities with no differences found join UnchangedXmiEntities.
				// FindChildrenAndValueElement reads this set, and EvaluateReferencesAndMerge both
				// reads and changes it.
				context.UnchangedXmiEntities.Add(xmiId);
			}

			return RequiredReferencesState.AllResolved;
		}

		/// <summary>
		/// Retries a save with the session's Check flag cleared and ContainerFlag set. It returns
		/// false without saving when the session was not in Check mode. Once the mode has been
		/// changed, finally restores the original mode even if Save throws.
		/// </summary>
		private bool TryValidateEntity(EntityType entity, ImporterType context, out object entityId)
		{
			entityId = null;
			if (!context.RiaSession.Mode.HasFlag(RiaSessionMode.Check))
			{
				return false;
			}

			bool result = true;
			var mode = context.RiaSession.Mode;

			try
			{
				// For example, a mode of Check | X becomes X, and then X | ContainerFlag on the
				// next line.
				context.RiaSession.Mode = mode & ~RiaSessionMode.Check;
				context.RiaSession.Mode = context.RiaSession.Mode | RiaSessionMode.ContainerFlag;

				this.Save(entity, context, out entityId);
			}
			catch (Exception)
			{
				result = false;
			}
			finally
			{
				context.RiaSession.Mode = mode;
			}

			return result;
		}

		/// <summary>
		/// Chooses how a new entity gets its uuid, ouid and cuid. Built-in elements and restores
		/// keep the XMI identifiers, and migrations keep them after checking that the uuid is
		/// unused. Variant modes, and merge or check-only imports in Restore conflict mode, get a
		/// fresh uuid with the source uuid as ouid. Other imports keep the XMI identifiers only
		/// when ApplyUuid is true, and otherwise set none here.
		/// </summary>
		private void SetUniqueIdentifierForNewEntity(XmlReader xmlReader, EntityType entity, ImporterType context, XmiEntityInfo xmiEntityInfo, bool xmiIsStub)
		{
			if (xmlReader.GetIsBuildIn())
			{
				this.ApplyExistingUniqueIdentifiers(xmlReader, context, entity, xmiEntityInfo, false);
				return;
			}

			switch (context.Configuration.ImportType)
			{
				case ImportType.Restore:
					this.ApplyExistingUniqueIdentifiers(xmlReader, context, entity, xmiEntityInfo, false);
					break;

				case ImportType.CreateMigration:
				case ImportType.MigrateMerge:
					this.ApplyExistingUniqueIdentifiers(xmlReader, context, entity, xmiEntityInfo, true);
					break;

				default:
				{
					if (context.Configuration.ImportMode == ImportMode.CreateVariant
						|| context.Configuration.ImportMode == ImportMode.MergeIntoVariant
						|| context.Configuration.ImportMode == ImportMode.MergeFromVariant
						|| context.Configuration.ImportMode == ImportMode.CheckOnlyMergeIntoVariant
						|| context.Configuration.ImportMode == ImportMode.CheckOnlyMergeFromVariant)
					{
						this.ApplyNewUuidAndMapToOriginal(xmlReader, context, entity, xmiEntityInfo);
					}
					else if (IsInRestoreMode(context))
					{
						this.ApplyNewUuidAndMapToOriginal(xmlReader, context, entity, xmiEntityInfo);
					}
					else if (this.ApplyUuid(entity, context))
					{
						this.ApplyExistingUniqueIdentifiers(xmlReader, context, entity, xmiEntityInfo, false);
					}
				}
					break;
			}
		}

		/// <summary>
		/// Gives the entity a fresh uuid and links it to its source. The ouid becomes the source
		/// uuid, and the cuid becomes the new uuid when GenerateCuid is on, otherwise the source
		/// cuid. Without a source uuid only the new uuid is set, and the gap is logged.
		/// </summary>
		private void ApplyNewUuidAndMapToOriginal(XmlReader xmlReader, ImporterType context, EntityType entity, XmiEntityInfo xmiEntityInfo)
		{
			var generateCuid = this.GenerateCuid(entity, context);
			var newUuid = Guid.NewGuid().ToString();
			this.SetUuid(entity, newUuid, context);

			if (xmiEntityInfo.HasUuid)
			{
				this.SetOuid(entity, xmiEntityInfo.XmiUuid, context);
				this.SetCuid(entity, generateCuid ? newUuid : xmiEntityInfo.XmiCuid, context);
				return;
			}

			this.LogMisssingUniqueIdentifier(xmlReader, xmiEntityInfo, "uuid");
		}

		/// <summary>
		/// Copies each of the uuid, ouid and cuid that the XMI carries; each one that is missing is
		/// logged at debug level and left unset. The uniqueness check runs before SetUuid, so a
		/// clash throws before the entity is touched.
		/// </summary>
		private void ApplyExistingUniqueIdentifiers(XmlReader xmlReader, ImporterType context, EntityType entity, XmiEntityInfo xmiEntityInfo, bool validateUuidIsUnique)
		{
			if (xmiEntityInfo.HasUuid)
			{
				this.ValidateUuidIsUnique(context, xmiEntityInfo, validateUuidIsUnique);
				this.SetUuid(entity, xmiEntityInfo.XmiUuid, context);
			}
			else
			{
				this.LogMisssingUniqueIdentifier(xmlReader, xmiEntityInfo, "uuid");
			}

			if (xmiEntityInfo.HasOuid)
			{
				this.SetOuid(entity, xmiEntityInfo.XmiOuid, context);
			}
			else
			{
				this.LogMisssingUniqueIdentifier(xmlReader, xmiEntityInfo, "ouid");
			}

			if (xmiEntityInfo.HasCuid)
			{
				this.SetCuid(entity, xmiEntityInfo.XmiCuid, context);
			}
			else
			{
				this.LogMisssingUniqueIdentifier(xmlReader, xmiEntityInfo, "cuid");
			}
		}

		private void LogMisssingUniqueIdentifier(XmlReader xmlReader, XmiEntityInfo xmiEntityInfo, string missingUniqueIdentifier)
		{
			if (xmiEntityInfo.HasXmiId)
			{
				Log.Debug("Element '" + xmlReader.Name + "' with id '" + xmiEntityInfo.XmiId + "' does not have '" + missingUniqueIdentifier + "' property.");
				return;
			}

			Log.Debug("Element '" + xmlReader.Name + "' does not have '" + missingUniqueIdentifier + "' property.");
		}

		/// <summary>
		/// Throws when a row of EntityType already holds this uuid. The check is skipped unless the
		/// caller asked for it and the type supports unique identifiers. The details go to the
		/// error log, and the exception carries only the localization key.
		/// </summary>
		private void ValidateUuidIsUnique(ImporterType context, XmiEntityInfo xmiEntityInfo, bool validateUuidIsUnique)
		{
			if (!validateUuidIsUnique)
			{
				return;
			}

			if (!this.SupportsUniqueIdentifiers(context))
			{
				return;
			}

			// Guid.Parse throws when the uuid is not a valid GUID string.
			var entityWithSameUuid = this.FindAndUnproxyEntityByUuid(context.NHibernateSession, typeof(EntityType), xmiEntityInfo.XmiUuid) as EntityType;
			if (entityWithSameUuid == null)
			{
				return;
			}

			var error = this.BuildMigrationErrorUuidNotUnique(entityWithSameUuid, xmiEntityInfo);
			Log.Error(error);
			throw new InvalidOperationException("_MESSAGE_|" + LocalizationKey_MigrationException_UuidNotUnique);
		}

		/// <summary>
		/// Moves the reader past the entity's value elements and stops on its first child element,
		/// returning true, or returns false when the reader runs out. Value elements are applied
		/// only when the element is not marked unchanged or is multi-variant. In check mode they
		/// are compared instead, and a file-stream difference clears entityUnchanged.
		/// </summary>
		private bool FindChildrenAndValueElement(
			XmlReader xmlReader,
			EntityType entity,
			object entityId,
			string xmiId,
			bool xmiIsStub,
			EntityIdentifier parentIdentifier,
			Dictionary<string, string> attributes,
			ImporterType context,
			bool entityIsNew,
			ElementImportMode elementImportMode,
			ref bool entityUnchanged)
		{
			bool childFound = false;
			while (xmlReader.Read())
			{
				if (xmlReader.IsElementNode())
				{
					// Stops before reading into the child element, so ReadChildElements can begin
					// on this same node.
					if (this.IsXmiChildElement(xmlReader.LocalName, context))
					{
						childFound = true;
						break;
					}

					var isChanged = !context.IsUnchangedEntity(xmiId);
					var isMultiVariant = context.IsMultiVariant(xmiId);
					if (isChanged || isMultiVariant)
					{
						// When the entity has been recognized as possibly changed, these values need to be updated with the current xml values: most attributes are updated, but the references has no stream of xml in the xmireader, only reading the entityId. Therefore need to create a new stream of the subtree.
						using (var subTreeReader = xmlReader.ReadSubtree())
						{
							// Moves the subtree reader onto the value element itself.
							subTreeReader.Read();
							// For existing entities in check mode, Altered runs conflict detection
							// with the FileStream kind, MissingReference records a conflict
							// directly, and Equal does nothing.
							if (ImportModeExtensions.IsImportInCheckMode(context) && !entityIsNew)
							{
								var lastRevisionId = xmlReader.GetMtLastRevisionId();
								switch (this.PerformPreliminaryFileStreamCheck(entity, xmlReader, context))
								{
									case ComparisionState.Altered:
										this.DetectConflictsAndMerge(lastRevisionId, context, entity, entityId, xmiId, parentIdentifier, attributes, xmlReader, XmiImportConflictKind.FileStream);
										entityUnchanged = false;
										break;
									case ComparisionState.MissingReference:
										ConflictHelper.AddConflict(xmiId, entity.GetType(), entityId, attributes, parentIdentifier, -1, XmiImportConflictKind.FileStream, false, context);
										break;
								}
							}
							else if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Restore)
							{
								this.ReadFileStreamReference(entity, subTreeReader, context);
							}
							else
							{
								ConflictInformation conflictInformation;
								// Outside check and restore modes, the stream is read only when
								// all three hold: the target may be overridden, IgnoreFileStream
								// is false, and the element is not a pattern-context child during
								// ExtendByPattern.
								if (this.CheckOverrideTarget(xmiId, entityId, parentIdentifier, context, isMultiVariant, out conflictInformation)
									&& !IgnoreFileStream(isChanged, xmiIsStub, context)
									&& !IsProcessingPatternContextElementChildElements(context, xmiId, elementImportMode))
								{
									this.ReadFileStreamReference(entity, subTreeReader, context);
								}
							}
						}

						// must have this check, else the continue will execute even though nothing to read.
						if (xmlReader.IsElementNode() && this.IsXmiChildElement(xmlReader.LocalName, context))
						{
							childFound = true;
							break;
						}
					}
				}
			}

			return childFound;
		}

		/// <summary>
		/// True only when all three hold: the first flag is set, the element is a stub, and the
		/// import is in pattern-or-variant-in-project mode.
		/// </summary>
		private static bool IgnoreFileStream(bool isNotChanged, bool xmiIsStub, ImporterType context)
		{
			return isNotChanged && xmiIsStub && context.IsImportInPatternOrVariantInProjectMode();
		}

		/// <summary>
		/// True only during ExtendByPattern imports, for elements imported in ExtendByPattern mode
		/// whose XMI id ReadPatternChildElement registered as a pattern context id.
		/// </summary>
		private static bool IsProcessingPatternContextElementChildElements(ImporterType context, string xmiId, ElementImportMode elementImportMode)
		{
			if (context.Configuration.ImportType != ImportType.ExtendByPattern)
			{
				return false;
			}

			if (elementImportMode != ElementImportMode.ExtendByPattern)
			{
				return false;
			}

			if (context.PatternContextXmiIds == null)
			{
				return false;
			}

			return context.PatternContextXmiIds.Contains(xmiId);
		}

		/// <summary>
		/// Same traversal as ReadChildElements: the reader already stands on the first child, which
		/// is handled before the loop, then each later element start is handled in turn.
		/// </summary>
		private void ReadPatternChildElements(XmlReader xmlReader, EntityIdentifier entityIdentifier, ImporterType context, ElementImportMode parentImportMode)
		{
			var isExtendPatternMode = context.Configuration.ImportMode == ImportMode.ExtendByPattern;

			this.ReadPatternChildElement(xmlReader, entityIdentifier, context, isExtendPatternMode, parentImportMode);
			while (xmlReader.Read())
			{
				if (xmlReader.IsElementNode())
				{
					this.ReadPatternChildElement(xmlReader, entityIdentifier, context, isExtendPatternMode, parentImportMode);
				}
			}
		}

		/// <summary>
		/// Routes one child of a pattern stub. In ExtendByPattern mode, a pattern-context child is
		/// merged into the entity being extended. A child whose uuid names a placeholder merges
		/// into that placeholder's target, and anything else goes through
		/// CreatePatternBoundaryElement.
		/// </summary>
		private void ReadPatternChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, ImporterType context, bool isExtendPatternMode, ElementImportMode parentImportMode)
		{
			using (var subtree = xmlReader.ReadSubtree())
			{
				subtree.Read();
				var childUuid = subtree.GetXmiUuid();

				PlaceholderTarget placeholderTarget;

				// Extend pattern mode.
				if (isExtendPatternMode
					&& context.PatternContextUuids.Any(guid => guid.ToString() == childUuid))
				{
					var importer = this.GetImporter(subtree, context);
					var xmiId = subtree.GetXmiId();
					// Registering the XMI id lets IsProcessingPatternContextElementChildElements
					// hold back file streams for this element.
					if (!context.PatternContextXmiIds.Contains(xmiId))
					{
						context.PatternContextXmiIds.Add(xmiId);
					}

					importer.MergeEntityFromElement(
							 context.EntityToExtendIdentifier.Id,
							 context.EntityToExtendOwnerIdentifier,
							 subtree.LocalName,
							 subtree,
							 context,
							 ElementImportMode.ExtendByPattern);
				}

				// Boundary entity represents a pattern placeholder.
				else if (context.PatternPlaceholderToEntityMap.TryGetValue(childUuid, out placeholderTarget))
				{
					this.MergePatternPlaceholderElement(subtree, context, placeholderTarget);
				}

				// Default behavior.
				else
				{
					this.CreatePatternBoundaryElement(subtree, context, childUuid, entityIdentifier, parentImportMode);
				}
			}
		}

		/// <summary>
		/// A child that is not a pattern boundary is merged like an ordinary child, and drained
		/// when nothing handled it. A boundary child is created under the owner recorded for its
		/// uuid, not under the stub that contains it.
		/// </summary>
		private void CreatePatternBoundaryElement(XmlReader subtree, ImporterType context, string childUuid, EntityIdentifier entityIdentifier, ElementImportMode parentImportMode)
		{
			object ownerEntity;
			if (!context.PatternBoundaryEntityToOwnerMapping.TryGetValue(childUuid, out ownerEntity))
			{
				var ouid = subtree.GetXmiOuid();
				var xmiId = subtree.GetXmiId();
				var cuid = subtree.GetXmiCuid();
				var mergeResult = this.MergeChildElement(subtree, entityIdentifier, xmiId, childUuid, ouid, cuid, context, parentImportMode);

				if (mergeResult == ChildMergeState.None || mergeResult == ChildMergeState.Ignored)
				{
					this.SkipChildElement(subtree, mergeResult);
				}

				return;
			}

			var ownerIdentifier = EntityIdentifier.CreateFromEntity(ownerEntity, context);
			if (ownerIdentifier == null)
			{
				throw new Exception("Couldn't get parent entity identifier.");
			}

			var importer = this.GetImporter(subtree, context);
			importer.CreateEntityFromElement(ownerIdentifier, subtree.LocalName, subtree, context);
		}

		/// <summary>
		/// Merges the XMI element into the entity the placeholder stands for, under that entity's
		/// own parent, in ExtendByPattern mode. A null parent is passed through when the target has
		/// none.
		/// </summary>
		private void MergePatternPlaceholderElement(XmlReader subtree, ImporterType context, PlaceholderTarget placeholderTarget)
		{
			var entityIdentifier = EntityIdentifier.CreateFromEntity(placeholderTarget.TargetElement, context);
			if (entityIdentifier == null)
			{
				throw new Exception("EntityIdentifier of the entity to merge is null.");
			}

			var parent = placeholderTarget.TargetElementParent == null ? null : EntityIdentifier.CreateFromEntity(placeholderTarget.TargetElementParent, context);

			var importer = this.GetImporter(subtree, context);
			importer.MergeEntityFromElement(
						entityIdentifier.Id,
						parent,
						subtree.LocalName,
						subtree,
						context,
						ElementImportMode.ExtendByPattern);
		}

		/// <summary>
		/// Finds the importer registered for the element's type name; a missing name or an
		/// unregistered type throws ImportException.
		/// </summary>
		private IEntityImport GetImporter(XmlReader subTreeReader, ImporterType context)
		{
			var childTypeName = this.GetEntityTypeName(subTreeReader);
			if (childTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			var importer = context.GetImporterInstanceByName(childTypeName);
			if (importer == null)
			{
				throw new ImportException("Unknown child type '" + childTypeName + "'");
			}
			return importer;
		}

		/// <summary>
		/// The reader arrives on the first child element, so that child is read before the loop.
		/// Each ReadChildElement consumes its whole element through a subtree, and the loop then
		/// handles every following element start until the reader ends.
		/// </summary>
		private void ReadChildElements(XmlReader xmlReader, EntityIdentifier entityIdentifier, ImporterType context, ElementImportMode parentImportMode, bool isVariantOriginalEntityOwner)
		{
			this.ReadChildElement(xmlReader, isVariantOriginalEntityOwner, context, entityIdentifier, parentImportMode);
			while (xmlReader.Read())
			{
				if (xmlReader.IsElementNode())
				{
					this.ReadChildElement(xmlReader, isVariantOriginalEntityOwner, context, entityIdentifier, parentImportMode);
				}
			}
		}

		/// <summary>
		/// Dispatches one child element. Under a variant owner, children go to CreateVariantEntity
		/// or MergeVariantOrOriginalElement, depending on the import mode. In variant imports that
		/// merge to or from a variant, a child matching several existing variants is buffered and
		/// merged once per variant. Everything else goes to MergeChildElement, and unhandled or
		/// ignored children are drained.
		/// </summary>
		private void ReadChildElement(XmlReader xmlReader, bool isVariantOriginalEntityOwner, ImporterType context, EntityIdentifier entityIdentifier, ElementImportMode parentImportMode)
		{
			string xmlString = string.Empty;
			long multipleVariantCount = 0;
			var childUuid = string.Empty;
			var childOuid = string.Empty;
			var childCuid = string.Empty;

			var childXmiId = string.Empty;

			using (var subtree = xmlReader.ReadSubtree())
			{
				subtree.Read();
				childUuid = subtree.GetXmiUuid();
				childOuid = subtree.GetXmiOuid();
				childCuid = subtree.GetXmiCuid();

				childXmiId = subtree.GetXmiId();
				// != true treats a missing stub flag as not a stub.
				if (isVariantOriginalEntityOwner && context.Configuration.ImportMode == ImportMode.CreateVariant && subtree.GetMtIsStub() != true)
				{
					#region Create Variant Element

					this.CreateVariantEntity(subtree, context, childUuid, entityIdentifier, parentImportMode);

					#endregion
				}
				else if (isVariantOriginalEntityOwner && (context.Configuration.ImportMode == ImportMode.CheckOnlyMergeIntoVariant || context.Configuration.ImportMode == ImportMode.MergeIntoVariant) && context.VariantSourceToTargetOwnerPair.TryGetValue(childUuid, out var mergeToVariant))
				{
					#region Merge To Variant Element

					this.MergeVariantOrOriginalElement(subtree, context, mergeToVariant, true);

					#endregion
				}
				else if (isVariantOriginalEntityOwner && (context.Configuration.ImportMode == ImportMode.CheckOnlyMergeFromVariant || context.Configuration.ImportMode == ImportMode.MergeFromVariant) && context.VariantSourceToTargetOwnerPair.TryGetValue(childUuid, out var mergeFromVariant))
				{
					#region Merge From Variant Element

					this.MergeVariantOrOriginalElement(subtree, context, mergeFromVariant, false);

					#endregion
				}
				else if (context.Configuration.ImportType == ImportType.CreateVariant || context.Configuration.ImportType == ImportType.MergeVariant)
				{
					if (parentImportMode == ElementImportMode.MergeToVariant || parentImportMode == ElementImportMode.MergeFromVariant)
					{
						// Counts existing children in this collection that have both a uuid and an
						// ouid and are linked to this child in either direction. For example, two
						// variants whose ouid equals the child's uuid give 2.
						multipleVariantCount = ContainsMoreVariants(entityIdentifier, context, xmlReader.LocalName, childUuid, childOuid);
						if (multipleVariantCount > 1)
						{
							// ReadOuterXml is called on the subtree, so the whole element is
							// captured as a string that can be re-read for each variant after the
							// subtree is disposed.
							xmlString = subtree.ReadOuterXml();
						}
						else
						{
							var mergeState = this.MergeChildElement(subtree, entityIdentifier, childXmiId, childUuid, childOuid, childCuid, context, parentImportMode);

							if (mergeState == ChildMergeState.None || mergeState == ChildMergeState.Ignored)
							{
								this.SkipChildElement(subtree, mergeState);
							}
						}
					}
					else
					{
						var mergeState = this.MergeChildElement(subtree, entityIdentifier, childXmiId, childUuid, childOuid, childCuid, context, parentImportMode);

						if (mergeState == ChildMergeState.None || mergeState == ChildMergeState.Ignored)
						{
							this.SkipChildElement(subtree, mergeState);
						}
					}
				}
				else
				{
					var mergeState = this.MergeChildElement(subtree, entityIdentifier, childXmiId, childUuid, childOuid, childCuid, context, parentImportMode);

					if (mergeState == ChildMergeState.None || mergeState == ChildMergeState.Ignored)
					{
						this.SkipChildElement(subtree, mergeState);
					}
				}
			}

			// Counting down from the variant count, each pass parses the buffered XML again with a
			// new reader and merges it once more; a count of 3 merges the element three times.
			if (multipleVariantCount > 1)
			{
				for (var mvc = multipleVariantCount; mvc > 0; mvc--)
				{
					using (var subtree = XmlReaderFromStringBuilder.GetXmlReaderForString(xmlString))
					{
						childXmiId = subtree.GetXmiId();
						var mergeState = this.MergeChildElement(subtree, entityIdentifier, childXmiId, childUuid, childOuid, childCuid, context, parentImportMode);
						if (mergeState == ChildMergeState.None || mergeState == ChildMergeState.Ignored)
						{
							this.SkipChildElement(subtree, mergeState);
						}
					}
				}
			}
		}

		/// <summary>
		/// Merges the element into the pair's variant entity and passes the original as the parent
		/// identifier. isMergeToVariant selects MergeToVariant or MergeFromVariant, which
		/// MergeChildCollectionOnCreateOrMergeVariant uses to choose its uuid/ouid pairing.
		/// </summary>
		private void MergeVariantOrOriginalElement(XmlReader subtree, ImporterType context, KeyValuePair<object, object> entity, bool isMergeToVariant)
		{
			// Key and Value are stored as object and cast here, so entries of any other type throw
			// InvalidCastException.
			var originalEntity = (VariantEntityInformation)entity.Value;
			var variantEntity = (VariantEntityInformation)entity.Key;
			var variantIdentifier = EntityIdentifier.CreateFromEntity(variantEntity.Entity, context, variantEntity.HierarchicalEntityId, variantEntity.HierarchicalEntityTypeId, variantEntity.HierarchicalOwnerId);
			if (variantIdentifier == null)
			{
				throw new Exception("EntityIdentifier of the variant to merge is null.");
			}

			var originalIdentifier = originalEntity == null ? null : EntityIdentifier.CreateFromEntity(originalEntity.Entity, context, originalEntity.HierarchicalEntityId, originalEntity.HierarchicalEntityTypeId, originalEntity.HierarchicalOwnerId);

			var importer = this.GetImporter(subtree, context);
			var importMode = isMergeToVariant ? ElementImportMode.MergeToVariant : ElementImportMode.MergeFromVariant;
			importer.MergeEntityFromElement(
						variantIdentifier.Id,
						originalIdentifier,
						subtree.LocalName,
						subtree,
						context,
						importMode);
		}

		/// <summary>
		/// Works like CreatePatternBoundaryElement, but for variants: a child whose uuid is not a
		/// variant original is merged as an ordinary child, while an original is created anew under
		/// the owner recorded for its uuid.
		/// </summary>
		private void CreateVariantEntity(XmlReader subtree, ImporterType context, string childUuid, EntityIdentifier entityIdentifier, ElementImportMode parentImportMode)
		{
			#region Create Variant Element

			object ownerEntity;
			if (!context.OriginalVariantEntityToOwnerMapping.TryGetValue(childUuid, out ownerEntity))
			{
				var ouid = subtree.GetXmiOuid();
				var xmiId = subtree.GetXmiId();
				var cuid = subtree.GetXmiCuid();
				var mergeResult = this.MergeChildElement(
					subtree,
					entityIdentifier,
					xmiId,
					childUuid,
					ouid,
					cuid,
					context,
					parentImportMode);

				if (mergeResult == ChildMergeState.None || mergeResult == ChildMergeState.Ignored)
				{
					this.SkipChildElement(subtree, mergeResult);
				}

				return;
			}

			var ownerIdentifier = EntityIdentifier.CreateFromEntity(ownerEntity, context);
			if (ownerIdentifier == null)
			{
				throw new Exception("Couldn't get parent entity identifier.");
			}

			var importer = this.GetImporter(subtree, context);
			importer.CreateEntityFromElement(ownerIdentifier, subtree.LocalName, subtree, context);

			#endregion
		}

		/// <summary>
		/// Check-mode comparison that compares attributes first, then references, and stops at the
		/// first difference; it returns true only when both match. Differences go through
		/// DetectConflictsAndMerge, while a reference missing in the target becomes a conflict at
		/// once.
		/// </summary>
		private bool CheckEqualityOnAttributesAndReferences(XmlReader xmlReader, EntityType entity, object entityId, string xmiId, EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, ImporterType context)
		{
			var lastRevisionId = xmlReader.GetMtLastRevisionId();

			if (!this.CheckEqualityOnAttributes(entity, attributes, context))
			{
				//  Attribute is not equal
				this.DetectConflictsAndMerge(lastRevisionId, context, entity, entityId, xmiId, parentIdentifier, attributes, xmlReader);
				return false;
			}

			ComparisionState referencesCheckResult = this.CheckEqualityOnReferences(entity, attributes, context);

			if (referencesCheckResult == ComparisionState.Altered)
			{
				// Reference is not equal
				this.DetectConflictsAndMerge(lastRevisionId, context, entity, entityId, xmiId, parentIdentifier, attributes, xmlReader);
				return false;
			}

			if (referencesCheckResult == ComparisionState.MissingReference)
			{
				// Reference is not found in target
				ConflictHelper.AddConflict(xmiId, entity.GetType(), entityId, attributes, parentIdentifier, lastRevisionId, XmiImportConflictKind.Attribute, true, context);
				return false;
			}

			return true;
		}

		private void DetectConflictsAndMerge(long lastRevisionId, ImporterType context, EntityType entity, object entityId, string xmiId, EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, XmlReader xmlReader)
		{
			this.DetectConflictsAndMerge(lastRevisionId, context, entity, entityId, xmiId, parentIdentifier, attributes, xmlReader, XmiImportConflictKind.Attribute);
		}

		/// <summary>
		/// Changes on one side only are recorded according to the conflict mode, changes on both
		/// sides always become an open conflict, and None records nothing.
		/// </summary>
		private void DetectConflictsAndMerge(long lastRevisionId, ImporterType context, EntityType entity, object entityId, string xmiId, EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, XmlReader xmlReader, XmiImportConflictKind defaultAttributeConflictKind)
		{
			var modificationType = this.CheckForModificationsOnSourceAndTarget(entity, xmiId, parentIdentifier, context, lastRevisionId);
			switch (modificationType)
			{
				case ModificationType.Source:
					this.TryResolveConflictOnModificationOnSingleSide(lastRevisionId, context, entity, entityId, xmiId, parentIdentifier, attributes, xmlReader, defaultAttributeConflictKind);
					break;
				case ModificationType.Target:
					this.TryResolveConflictOnModificationOnSingleSide(lastRevisionId, context, entity, entityId, xmiId, parentIdentifier, attributes, xmlReader, defaultAttributeConflictKind);
					break;
				case ModificationType.Both:
					// Attribute has changed on both target and source
					ConflictHelper.AddConflict(xmiId, entity.GetType(), entityId, attributes, parentIdentifier, -1, defaultAttributeConflictKind, false, context);
					break;
			}
		}

		/// <summary>
		/// Automatic records the change as resolved, Manual records it as an open conflict, and any
		/// other mode records nothing.
		/// </summary>
		private void TryResolveConflictOnModificationOnSingleSide(long lastRevisionId, ImporterType context, EntityType entity, object entityId, string xmiId, EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, XmlReader xmlReader, XmiImportConflictKind defaultAttributeConflictKind)
		{
			switch (context.Configuration.ConflictResolutionMode)
			{
				case ConflictResolutionMode.Automatic:
					ConflictHelper.AddAutomaticallyResolvedConflict(xmiId, entity.GetType(), entityId, attributes, parentIdentifier, lastRevisionId, defaultAttributeConflictKind, false, context, true);
					break;
				case ConflictResolutionMode.Manual:
					ConflictHelper.AddConflict(xmiId, entity.GetType(), entityId, attributes, parentIdentifier, lastRevisionId, defaultAttributeConflictKind, false, context);
					break;
			}
		}

		/// <summary>
		/// Updates only when CheckOverrideTarget allows it. When it does not, the entity is left
		/// untouched and AllResolved is returned, so a refused override is not treated as a
		/// failure.
		/// </summary>
		private RequiredReferencesState UpdateEntityOnOverride(EntityType entity, object entityId, string xmiId, EntityIdentifier parentIdentifier, string parentChildPropertyName, Dictionary<string, string> attributes, XmlReader xmlReader, ElementImportMode elementImportMode, ImporterType context, bool checkWithParent)
		{
			ConflictInformation targetOverrideTarget;
			if (this.CheckOverrideTarget(xmiId, entityId, parentIdentifier, context, checkWithParent, out targetOverrideTarget) && this.UpdateEntity(entity, entityId, xmiId, parentIdentifier, parentChildPropertyName, attributes, false, xmlReader, elementImportMode, context) == RequiredReferencesState.MissingReference)
			{
				return RequiredReferencesState.MissingReference;
			}

			return RequiredReferencesState.AllResolved;
		}

		/// <summary>
		/// Writes XML values onto the entity in a fixed order. The deviance-identifier check and
		/// the required references can abort with MissingReference before UpdateAttributes runs;
		/// attributes, references with removeReferences true, and the stub flag follow.
		/// </summary>
		private RequiredReferencesState UpdateEntity(EntityType entity, object entityId, string xmiId, EntityIdentifier parentIdentifier, string parentChildPropertyName, Dictionary<string, string> attributes, bool isStub, XmlReader xmlReader, ElementImportMode elementImportMode, ImporterType context)
		{
			if (!this.VerifyDevianceEntityIdentifierReferences(entity, entityId, xmiId, parentIdentifier, parentChildPropertyName, attributes, xmlReader, elementImportMode, context))
			{
				return RequiredReferencesState.MissingReference;
			}

			var state = this.UpdateRequiredReferences(entity, entityId, xmiId, parentIdentifier, parentChildPropertyName, attributes, xmlReader, elementImportMode, context);
			if (state == RequiredReferencesState.MissingReference)
			{
				return RequiredReferencesState.MissingReference;
			}

			this.UpdateAttributes(entity, attributes, context);
			this.UpdateReferences(entity, xmiId, attributes, true, context);
			this.SetIsStub(entity, isStub, context);

			return RequiredReferencesState.AllResolved;
		}

		/// <summary>
		/// Hook that runs on the element's attribute dictionary before the entity is loaded or
		/// created; the base leaves the dictionary unchanged.
		/// </summary>
		public virtual void EnsureAttributeExists(Dictionary<string, string> attributes, ImporterType context)
		{
		}

		/// <summary>
		/// Hook called when a new entity's required references could not be resolved, just before
		/// the entity is discarded unsaved.
		/// </summary>
		public virtual void ResetRequiredReferences(EntityType entity, ImporterType context)
		{
		}

		/// <summary>
		/// Re-evaluates a deferred merge. Source values are written when the references now match
		/// or only the source changed; the target is kept when only the target changed, and nothing
		/// is written when both or neither changed. The result says whether the entity counts as
		/// merged, and UnchangedXmiEntities ends up holding the XMI id exactly when it does.
		/// </summary>
		public bool EvaluateReferencesAndMerge(ConflictInformation mergeInformation, ImportContextBase contextBase)
		{
			if (mergeInformation.EntityType != typeof(EntityType))
			{
				throw new ArgumentException("EntityType and Type of MergeInformation must be equal.");
			}

			var context = this.GetAsImportType(contextBase);
			var entity = EntityManager.Load<EntityType>(mergeInformation.EntityId, contextBase);

			bool saveEntity = false;
			if (this.CheckEqualityOnReferences(entity, mergeInformation.Attributes, context) == ComparisionState.Equal)
			{
				// The element's XML is not read here; UpdateEntity receives an empty reader and
				// works from the stored attributes.
				UpdateEntity(entity, mergeInformation.EntityId, mergeInformation.XmiId, mergeInformation.ParentIdentifier, mergeInformation.ParentChildPropertyName, mergeInformation.Attributes, false, XmlReader.Create(new MemoryStream()), mergeInformation.ElementImportMode, context);
				saveEntity = true;
			}
			else
			{
				switch (this.CheckForModificationsOnSourceAndTarget(entity, mergeInformation.XmiId, mergeInformation.ParentIdentifier, context, mergeInformation.LastRevisionId))
				{
					case ModificationType.Source:
						UpdateEntity(entity, mergeInformation.EntityId, mergeInformation.XmiId, mergeInformation.ParentIdentifier, mergeInformation.ParentChildPropertyName, mergeInformation.Attributes, false, XmlReader.Create(new MemoryStream()), mergeInformation.ElementImportMode, context);
						saveEntity = true;
						break;
					case ModificationType.Target:
						saveEntity = true;
						break;
				}
			}

			try
			{
				// Update runs in every case, even when nothing was written; a failure becomes a
				// validation conflict and turns the result into false.
				EntityManager.Update(entity, context);
			}
			catch (Exception e)
			{
				AddValidationConflict(entity, mergeInformation.XmiId, mergeInformation.EntityId, mergeInformation.ParentIdentifier, mergeInformation.Attributes, e, context);
				saveEntity = false;
			}

			if (saveEntity)
			{
				if (!context.IsUnchangedEntity(mergeInformation.XmiId))
				{
					context.UnchangedXmiEntities.Add(mergeInformation.XmiId);
				}
			}
			else if (context.IsUnchangedEntity(mergeInformation.XmiId))
			{
				context.UnchangedXmiEntities.Remove(mergeInformation.XmiId);
			}

			return saveEntity;
		}

		/// <summary>
		/// Builds an unsaved entity from the current element's attributes, uuid and optional
		/// parent. Children, id mapping and conflict handling play no part.
		/// </summary>
		public EntityType CreateFlatEntityFromXmi(XmlReader xmlReader, object parent, string parentChildPropertyName, ImporterType context)
		{
			var entity = new EntityType();
			var dictionary = xmlReader.GetAttributes();
			this.UpdateAttributes(entity, dictionary, context);
			var xmiUuid = xmlReader.GetXmiUuid();
			this.SetUuid(entity, xmiUuid, context);
			if (parent != null)
			{
				this.SetParent(entity, parent, parentChildPropertyName, context);
			}

			return entity;
		}

		/// <summary>
		/// Handles existing children of one collection that no element of this import claimed,
		/// meaning their IsImported flag is still false after the child walk. Nothing is deleted
		/// here. Each child that IsRemoveOfChildAllowed accepts becomes a resolved or open
		/// DeletedInSource entry; in Automatic and Manual modes outside check mode, nothing
		/// happens.
		/// </summary>
		protected void RemoveChildrenFromCollection(string collection, EntityIdentifier entityIdentifier, ImporterType context, ReplicationPointInformation targetReplicationPoint)
		{
			// The Where filter is lazy, so it is evaluated against the child list as it stands
			// while the loop runs.
			var childCollection = context.ImportInformation.GetChildEntitiesByCollectionName(entityIdentifier, collection).Where(child => !child.IsImported);
			foreach (var entityToRemoveImportIdentifier in childCollection)
			{
				if (!this.IsRemoveOfChildAllowed(entityIdentifier, collection, entityToRemoveImportIdentifier, context))
				{
					continue;
				}

				if (ImportModeExtensions.IsImportInCheckMode(context))
				{
					switch (context.Configuration.ConflictResolutionMode)
					{
						case ConflictResolutionMode.Automatic:
							this.AutomaticallyResolveConflictsOnEntitiesToDelete(
													 entityIdentifier,
													 entityToRemoveImportIdentifier,
													 targetReplicationPoint,
													 context);
							break;
						case ConflictResolutionMode.Manual:
							ConflictHelper.AddConflict(string.Empty, entityToRemoveImportIdentifier.Type, entityToRemoveImportIdentifier.EntityId, new Dictionary<string, string>(), entityIdentifier, -1, XmiImportConflictKind.DeletedInSource, "ExportImport_DeletionOfEntitiesCurrentlyNotSupported", false, false, context, false, false, true, false);
							break;
					}
				}
				else
				{
					switch (context.Configuration.ConflictResolutionMode)
					{
						case ConflictResolutionMode.Automatic:
						case ConflictResolutionMode.Manual:
							// Do nothing, is handled by the ConflictHelper.AddAutomaticallyResolvedConflict() and/or ConflictHelper.AddConflict() above.
							break;
						case ConflictResolutionMode.Restore:
							ConflictHelper.AddConflict(string.Empty, entityToRemoveImportIdentifier.Type, entityToRemoveImportIdentifier.EntityId, new Dictionary<string, string>(), entityIdentifier, -1, XmiImportConflictKind.DeletedInSource, "ExportImport_DeletionOfEntitiesCurrentlyNotSupported", false, false, context, false, false, true, false);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Loads the child and asks its own importer whether it changed in the target. A child that
		/// did not change, or whose last revision is not newer than the target replication point
		/// (for example revision 40 against point 45), is recorded as an automatically resolved
		/// deletion.
		/// </summary>
		private void AutomaticallyResolveConflictsOnEntitiesToDelete(EntityIdentifier parentIdentifier, EntityImportIdentifier entityToRemoveIdentifier, ReplicationPointInformation targetReplicationPoint, ImporterType context)
		{
			var entityToRemove = EntityManager.Load(entityToRemoveIdentifier.Type, entityToRemoveIdentifier.Id, context);
			var importer = context.GetImporterInstance(entityToRemoveIdentifier.Type);

			var lastRevisionId = importer.GetLastRevisionId(entityToRemove, context);

			if (!importer.CheckForModificationsOnTarget(entityToRemove, context, targetReplicationPoint))
			{
				ConflictHelper.AddAutomaticallyResolvedConflict(
									string.Empty,
									entityToRemoveIdentifier.Type,
									entityToRemoveIdentifier.EntityId,
									new Dictionary<string, string>(),
									parentIdentifier,
									-1,
									XmiImportConflictKind.DeletedInSource,
									false,
									context,
									true);
			}
			else if (targetReplicationPoint != null && lastRevisionId <= targetReplicationPoint.Id)
			{
				// Automatic resolve here: element in target is not modified since last export and can be deleted freely.
				ConflictHelper.AddAutomaticallyResolvedConflict(
									string.Empty,
									entityToRemoveIdentifier.Type,
									entityToRemoveIdentifier.EntityId,
									new Dictionary<string, string>(),
									parentIdentifier,
									-1,
									XmiImportConflictKind.DeletedInSource,
									false,
									context,
									true);
			}

			ConflictHelper.AddConflict(string.Empty, entityToRemoveIdentifier.Type, entityToRemoveIdentifier.EntityId, new Dictionary<string, string>(), parentIdentifier, -1, XmiImportConflictKind.DeletedInSource, false, context);
		}

		/// <summary>
		/// Marks the first existing child of the property as claimed, so the removal pass skips it;
		/// childIdentifier stays null when the property has no child.
		/// </summary>
		public void FindSingleChild(EntityIdentifier entityIdentifier, string property, ImportContextBase context, ref EntityImportIdentifier childIdentifier)
		{
			childIdentifier = context.ImportInformation.GetChildEntitiesByCollectionName(entityIdentifier, property).FirstOrDefault();
			if (childIdentifier != null)
			{
				childIdentifier.IsImported = true;
			}
		}

		/// <summary>
		/// Matches the XML child of a single-valued property against the existing child, with the
		/// rule chosen by import type. External references are handled first, with no existing
		/// child the method stops, and a type-name mismatch throws ImportException. For every
		/// import type except CreateDatabase, the existing child is then marked IsImported, so the
		/// removal pass leaves it alone even when it was deleted or replaced here.
		/// </summary>
		public void MergeSingleChild(XmlReader xmlReader, EntityIdentifier entityIdentifier, string property, string typeName, string xmiId, string uuid, string ouid, string cuid, ImportContextBase context, ElementImportMode parentImportMode, ref EntityImportIdentifier childIdentifier)
		{
			if (this.TryMergeExternalProjectEntity(typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childIdentifier))
			{
				return;
			}

			var childIdentifiersByCollectionName = context.ImportInformation.GetChildEntitiesByCollectionName(entityIdentifier, property).ToList();
			var entityChildIdentifier = childIdentifiersByCollectionName.FirstOrDefault();

			if (entityChildIdentifier == null)
			{
				return;
			}

			if (entityChildIdentifier.Type.Name != typeName)
			{
				throw new ImportException("Child entity with uuid '" + uuid + "' exists, but has type '" + entityChildIdentifier.Type.Name + "' instead of type '" + typeName + "'.");
			}

			switch (context.Configuration.ImportType)
			{
				case ImportType.CreateDatabase:
					return;
				case ImportType.CreateMigration:
				case ImportType.MigrateMerge:
					childIdentifier = this.MergeSingleChildOnMigrate(xmlReader, childIdentifiersByCollectionName, entityIdentifier, entityChildIdentifier, property, typeName, uuid, ouid, cuid, context);
					break;
				case ImportType.CreatePattern:
				case ImportType.ExtendByPattern:
					childIdentifier = this.MergeSingleChildOnCreateOrExtendByPattern(entityIdentifier, entityChildIdentifier, property, typeName, uuid, context);
					break;
				case ImportType.CreateVariant:
				case ImportType.MergeVariant:
					childIdentifier = this.MergeSingleChildOnCreateOrMergeVariant(xmlReader, childIdentifiersByCollectionName, entityIdentifier, entityChildIdentifier, property, typeName, uuid, ouid, cuid, context, parentImportMode);
					break;
				case ImportType.Restore:
					childIdentifier = this.MergeSingleChildOnRestore(xmlReader, childIdentifiersByCollectionName, entityIdentifier, entityChildIdentifier, property, typeName, uuid, context);
					break;
				case ImportType.Import:
					childIdentifier = this.MergeSingleChildOnImport(xmlReader, childIdentifiersByCollectionName, entityIdentifier, entityChildIdentifier, property, typeName, uuid, ouid, cuid, context);
					break;
			}

			entityChildIdentifier.IsImported = true;
		}

		/// <summary>
		/// Tries a uuid match, then a forced merge, then the custom merge. With no match and
		/// removal allowed, the existing child is deleted and null is returned.
		/// </summary>
		private EntityImportIdentifier MergeSingleChildOnMigrate(XmlReader xmlReader, List<EntityImportIdentifier> children, EntityIdentifier entityIdentifier, EntityImportIdentifier entityChildIdentifier, string property, string typeName, string uuid, string ouid, string cuid, ImportContextBase context)
		{
			EntityImportIdentifier childIdentifier = null;
			if (entityChildIdentifier.UuidEquals(uuid))
			{
				childIdentifier = entityChildIdentifier;
			}

			if (childIdentifier == null && this.ForceMergeForSingleChild(property))
			{
				// Make sure we pass the existing child entity if it is a single child and needs to be overwritten, this assumes the item type is the same in both entity types.
				childIdentifier = entityChildIdentifier;
			}

			if (childIdentifier == null)
			{
				childIdentifier = this.ExecuteSingleChildCustomMerge(context, entityIdentifier, xmlReader, property, typeName, children);
			}

			if (childIdentifier == null && this.IsRemoveOfChildAllowed(entityIdentifier, property, childIdentifier, context as ImporterType))
			{
				EntityManager.Delete(entityChildIdentifier, context);
			}

			return childIdentifier;
		}

		/// <summary>
		/// Only an exact uuid match is kept. Otherwise the existing child is deleted when allowed
		/// and null is returned, with no forced or custom merge.
		/// </summary>
		private EntityImportIdentifier MergeSingleChildOnCreateOrExtendByPattern(EntityIdentifier entityIdentifier, EntityImportIdentifier entityChildIdentifier, string property, string typeName, string uuid, ImportContextBase context)
		{
			EntityImportIdentifier childIdentifier = null;
			if (entityChildIdentifier.Uuid == uuid)
			{
				childIdentifier = entityChildIdentifier;
			}
			else if (this.IsRemoveOfChildAllowed(entityIdentifier, property, childIdentifier, context as ImporterType))
			{
				EntityManager.Delete(entityChildIdentifier, context);
			}

			return childIdentifier;
		}

		/// <summary>
		/// Matching order: a variant pairing by uuid/ouid according to the parent mode, then plain
		/// uuid, then cuid unless the target is a variant in a project. After that come an ouid
		/// pairing for importers that allow extended merge, a forced merge and the custom merge. An
		/// existing child left unmatched is deleted when allowed.
		/// </summary>
		private EntityImportIdentifier MergeSingleChildOnCreateOrMergeVariant(XmlReader xmlReader, List<EntityImportIdentifier> children, EntityIdentifier entityIdentifier, EntityImportIdentifier entityChildIdentifier, string property, string typeName, string uuid, string ouid, string cuid, ImportContextBase context, ElementImportMode parentImportMode)
		{
			EntityImportIdentifier childIdentifier = null;
			var alreadyProcessed = true;

			if (parentImportMode == ElementImportMode.MergeToVariant
				&& (entityChildIdentifier.Ouid == uuid || entityChildIdentifier.Uuid == ouid))
			{
				alreadyProcessed = false;
				childIdentifier = entityChildIdentifier;
			}
			else if (parentImportMode == ElementImportMode.MergeFromVariant
				&& (entityChildIdentifier.Uuid == ouid || entityChildIdentifier.Ouid == uuid))
			{
				// From a variant to original element merge.
				alreadyProcessed = false;
				childIdentifier = entityChildIdentifier;
			}
			else if (entityChildIdentifier.UuidEquals(uuid))
			{
				childIdentifier = entityChildIdentifier;
			}

			// Only variant in target could contain multiple variants in source.
			if (!context.Configuration.IsVariantInProject)
			{
				childIdentifier = GetChildEntityByCuid(childIdentifier, entityChildIdentifier, cuid);
			}

			// alreadyProcessed survives only when no variant pairing applied and nothing matched.
			// For example, a plain import with an unmatched uuid, whose importer allows extended
			// merge for this property, tries the ouid pairing next.
			alreadyProcessed = alreadyProcessed && childIdentifier == null;
			if (alreadyProcessed)
			{
				var importer = context.GetImporterInstanceByName(typeName);
				alreadyProcessed = importer != null && importer.CanExecuteExtendedMerge(property);
			}

			if (alreadyProcessed)
			{
				if (entityChildIdentifier.Uuid == ouid || entityChildIdentifier.Ouid == uuid)
				{
					childIdentifier = entityChildIdentifier;
				}
			}

			if (childIdentifier == null && this.ForceMergeForSingleChild(property))
			{
				// Make sure we pass the existing child entity if it is a single child and needs to be overwritten, this assumes the item type is the same in both entity types.
				childIdentifier = entityChildIdentifier;
			}

			if (childIdentifier == null)
			{
				childIdentifier = this.ExecuteSingleChildCustomMerge(context, entityIdentifier, xmlReader, property, typeName, children);
			}

			if (childIdentifier == null && this.IsRemoveOfChildAllowed(entityIdentifier, property, childIdentifier, context as ImporterType))
			{
				EntityManager.Delete(entityChildIdentifier, context);
			}

			return childIdentifier;
		}

		/// <summary>
		/// Restore matches the existing child when its uuid or its ouid equals the XML uuid, then
		/// tries a forced merge and the custom merge, and deletes an unmatched child when allowed.
		/// </summary>
		private EntityImportIdentifier MergeSingleChildOnRestore(XmlReader xmlReader, List<EntityImportIdentifier> children, EntityIdentifier entityIdentifier, EntityImportIdentifier entityChildIdentifier, string property, string typeName, string uuid, ImportContextBase context)
		{
			EntityImportIdentifier childIdentifier = null;

			if (entityChildIdentifier.Uuid == uuid || entityChildIdentifier.Ouid == uuid)
			{
				childIdentifier = entityChildIdentifier;
			}

			if (childIdentifier == null && this.ForceMergeForSingleChild(property))
			{
				// Make sure we pass the existing child entity if it is a single child and needs to be overwritten, this assumes the item type is the same in both entity types.
				childIdentifier = entityChildIdentifier;
			}

			if (childIdentifier == null)
			{
				childIdentifier = this.ExecuteSingleChildCustomMerge(context, entityIdentifier, xmlReader, property, typeName, children);
			}

			if (childIdentifier == null && this.IsRemoveOfChildAllowed(entityIdentifier, property, childIdentifier, context as ImporterType))
			{
				EntityManager.Delete(entityChildIdentifier, context);
			}

			return childIdentifier;
		}

		/// <summary>
		/// Accepts any uuid/ouid cross match, such as an existing child whose ouid equals the XML
		/// uuid. Then it tries a cuid match, a forced merge and the custom merge.
		/// </summary>
		private EntityImportIdentifier MergeSingleChildOnImport(XmlReader xmlReader, List<EntityImportIdentifier> children, EntityIdentifier entityIdentifier, EntityImportIdentifier entityChildIdentifier, string property, string typeName, string uuid, string ouid, string cuid, ImportContextBase context)
		{
			EntityImportIdentifier childIdentifier = null;

			if (entityChildIdentifier.UuidEquals(uuid) || entityChildIdentifier.OuidEquals(ouid) || entityChildIdentifier.OuidEquals(uuid) || entityChildIdentifier.UuidEquals(ouid))
			{
				childIdentifier = entityChildIdentifier;
			}

			childIdentifier = GetChildEntityByCuid(childIdentifier, entityChildIdentifier, cuid);
			if (childIdentifier == null && this.ForceMergeForSingleChild(property))
			{
				// Make sure we pass the existing child entity if it is a single child and needs to be overwritten, this assumes the item type is the same in both entity types.
				childIdentifier = entityChildIdentifier;
			}

			if (childIdentifier == null)
			{
				childIdentifier = this.ExecuteSingleChildCustomMerge(context, entityIdentifier, xmlReader, property, typeName, children);
			}

			if (childIdentifier == null && this.IsRemoveOfChildAllowed(entityIdentifier, property, childIdentifier, context as ImporterType))
			{
				EntityManager.Delete(entityChildIdentifier, context);
			}

			return childIdentifier;
		}

		/// <summary>
		/// Keeps an earlier match. Otherwise it returns the single existing child only when that
		/// child's cuid equals the XML cuid.
		/// </summary>
		private EntityImportIdentifier GetChildEntityByCuid(EntityImportIdentifier childIdentifier, EntityImportIdentifier entityChildIdentifier, string cuid)
		{
			if (childIdentifier != null)
			{
				return childIdentifier;
			}

			if (entityChildIdentifier.CuidEquals(cuid))
			{
				return entityChildIdentifier;
			}

			return null;
		}

		/// <summary>
		/// Returns 0 for a missing collection; children that lack a uuid or an ouid are never
		/// counted.
		/// </summary>
		private static long ContainsMoreVariants(EntityIdentifier entityIdentifier, ImportContextBase context, string collectionName, string uuid, string ouid)
		{
			var collection = context.ImportInformation.GetChildEntitiesByCollectionName(entityIdentifier, collectionName);
			if (collection == null)
			{
				return 0;
			}

			return collection.Count(variant => variant.Ouid != null && variant.Uuid != null
												&& (variant.Ouid == uuid || variant.Uuid == ouid));
		}

		/// <summary>
		/// Finds the existing collection child that the XML child should merge into, using a rule
		/// chosen per import type. childIdentifier stays null for a new child, and always for
		/// CreateDatabase. A match of the wrong type throws ImportException, and a valid match is
		/// flagged IsImported so RemoveChildrenFromCollection leaves it alone.
		/// </summary>
		public void MergeChildCollection(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string typeName, string xmiId, string uuid, string ouid, string cuid, ImportContextBase context, ElementImportMode parentImportMode, ref EntityImportIdentifier childIdentifier)
		{
			if (this.TryMergeExternalProjectEntity(typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childIdentifier))
			{
				return;
			}

			// Reset here because TryMergeExternalProjectEntity leaves the ref value untouched when
			// no external references exist at all.
			childIdentifier = null;
			var childCollection = context.ImportInformation.GetChildEntitiesByCollectionName(entityIdentifier, collectionName).ToList();

			switch (context.Configuration.ImportType)
			{
				case ImportType.CreateDatabase:
					return;
				case ImportType.CreateMigration:
				case ImportType.MigrateMerge:
					childIdentifier = this.MergeChildCollectionOnMigrate(xmlReader, entityIdentifier, collectionName, typeName, childCollection, xmiId, uuid, ouid, cuid, context, parentImportMode);
					break;
				case ImportType.CreatePattern:
					childIdentifier = this.MergeChildCollectionOnCreatePattern(xmlReader, entityIdentifier, collectionName, typeName, childCollection, xmiId, uuid, ouid, cuid, context, parentImportMode);
					break;
				case ImportType.ExtendByPattern:
					childIdentifier = this.MergeChildCollectionOnExtendByPattern(xmlReader, entityIdentifier, collectionName, typeName, childCollection, xmiId, uuid, ouid, cuid, context, parentImportMode);
					break;
				case ImportType.CreateVariant:
				case ImportType.MergeVariant:
					childIdentifier = this.MergeChildCollectionOnCreateOrMergeVariant(xmlReader, entityIdentifier, collectionName, typeName, childCollection, xmiId, uuid, ouid, cuid, context, parentImportMode);
					break;
				case ImportType.Restore:
					childIdentifier = this.MergeChildCollectionOnRestore(xmlReader, entityIdentifier, collectionName, typeName, childCollection, uuid, ouid, cuid, context);
					break;
				case ImportType.Import:
					childIdentifier = this.MergeChildCollectionOnImport(xmlReader, entityIdentifier, collectionName, typeName, childCollection, uuid, ouid, cuid, context);
					break;
			}

			if (childIdentifier != null)
			{
				if (childIdentifier.Type.Name != typeName)
				{
					throw new ImportException("Child entity with uuid '" + uuid + "' exists, but has type '" + childIdentifier.Type.Name + "' instead of type '" + typeName + "'.");
				}

				childIdentifier.IsImported = true;
			}
		}

		/// <summary>
		/// Children whose uuid is a pattern boundary get no match and are therefore treated as new;
		/// all others are matched by uuid, then by the custom merge.
		/// </summary>
		private EntityImportIdentifier MergeChildCollectionOnCreatePattern(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string typeName, List<EntityImportIdentifier> childCollection, string xmiId, string uuid, string ouid, string cuid, ImportContextBase context, ElementImportMode parentImportMod)
		{
			EntityImportIdentifier childIdentifier = null;

			if (context.PatternBoundaryEntityToOwnerMapping.ContainsKey(uuid))
			{
				return childIdentifier;
			}

			childIdentifier = childCollection.FirstOrDefault(e => e.UuidEquals(uuid));
			if (childIdentifier == null)
			{
				childIdentifier = this.ExecuteChildCollectionItemCustomMerge(context, entityIdentifier, xmlReader, collectionName, typeName, childCollection);
			}

			return childIdentifier;
		}

		private EntityImportIdentifier MergeChildCollectionOnExtendByPattern(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string typeName, List<EntityImportIdentifier> childCollection, string xmiId, string uuid, string ouid, string cuid, ImportContextBase context, ElementImportMode parentImportMod)
		{
			var childIdentifier = childCollection.FirstOrDefault(e => e.UuidEquals(uuid));

			if (childIdentifier == null)
			{
				childIdentifier = this.ExecuteChildCollectionItemCustomMerge(context, entityIdentifier, xmlReader, collectionName, typeName, childCollection);
			}

			return childIdentifier;
		}

		/// <summary>
		/// Tries a uuid match, then the custom merge. A child found by neither must not exist
		/// anywhere else in the table, which AssertEntityIsNotMoved enforces by throwing.
		/// </summary>
		private EntityImportIdentifier MergeChildCollectionOnMigrate(XmlReader xmlReader, EntityIdentifier parentEntityIdentifier, string childCollectionName, string childTypeName, List<EntityImportIdentifier> childCollection, string xmiId, string uuid, string ouid, string cuid, ImportContextBase context, ElementImportMode parentImportMode)
		{
			var identifier = childCollection.FirstOrDefault(e => e.UuidEquals(uuid));
			if (identifier != null)
			{
				return identifier;
			}

			identifier = this.ExecuteChildCollectionItemCustomMerge(context, parentEntityIdentifier, xmlReader, childCollectionName, childTypeName, childCollection);
			if (identifier != null)
			{
				return identifier;
			}

			this.AssertEntityIsNotMoved(parentEntityIdentifier, context, xmiId, uuid, childCollectionName, childTypeName);
			return null;
		}

		/// <summary>
		/// Queries EntityType by uuid across the whole table; any hit means the entity exists
		/// outside this parent's collection, so the migration stops with the moved-entity key.
		/// </summary>
		private void AssertEntityIsNotMoved(EntityIdentifier parentEntityIdentifier, ImportContextBase context, string xmiId, string uuid, string childCollectionName, string childTypeName)
		{
			var entity = this.FindAndUnproxyEntityByUuid(context.NHibernateSession, typeof(EntityType), uuid) as EntityType;
			if (entity == null)
			{
				return;
			}

			var errorMessage = this.BuildMigrationErrorMessageOnMovedEntityFound(entity, xmiId, uuid, childCollectionName, childTypeName);
			Log.Error(errorMessage);
			throw new InvalidOperationException("_MESSAGE_|" + LocalizationKey_MigrationException_EntityWasMoved);
		}

		/// <summary>
		/// Variant roots are settled first by ProcessVariantRoot. Otherwise the order is: pairing
		/// by parent mode or plain uuid, then the extended-merge ouid pairing, then a unique cuid
		/// match unless the target is a variant in a project, and last the custom merge.
		/// </summary>
		private EntityImportIdentifier MergeChildCollectionOnCreateOrMergeVariant(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string typeName, List<EntityImportIdentifier> childCollection, string xmiId, string uuid, string ouid, string cuid, ImportContextBase context, ElementImportMode parentImportMode)
		{
			EntityImportIdentifier childIdentifier = null;

			if (this.ProcessVariantRoot(childCollection, xmiId, uuid, entityIdentifier, context, out childIdentifier))
			{
				return childIdentifier;
			}

			var alreadyProcessed = true;

			if (parentImportMode == ElementImportMode.MergeToVariant)
			{
				alreadyProcessed = false;
				childIdentifier = GetChildIdentifier(entityIdentifier, childCollection, xmiId, uuid, ouid, context, true);
			}
			else if (parentImportMode == ElementImportMode.MergeFromVariant)
			{
				alreadyProcessed = false;
				childIdentifier = GetChildIdentifier(entityIdentifier, childCollection, xmiId, uuid, ouid, context, false);
			}
			else
			{
				childIdentifier = childCollection.FirstOrDefault(e => e.UuidEquals(uuid));
			}

			alreadyProcessed = alreadyProcessed && childIdentifier == null;
			if (alreadyProcessed)
			{
				var importer = context.GetImporterInstanceByName(typeName);
				alreadyProcessed = importer != null && importer.CanExecuteExtendedMerge(collectionName);
			}

			if (alreadyProcessed)
			{
				// Tries a child whose uuid equals the XML ouid first, then one whose ouid equals
				// the XML uuid.
				childIdentifier = childCollection.FirstOrDefault(e => e.UuidEquals(ouid)) ?? childCollection.FirstOrDefault(e => e.OuidEquals(uuid));
			}

			if (!context.Configuration.IsVariantInProject)
			{
				childIdentifier = GetChildEntityByCuid(childIdentifier, childCollection, cuid);
			}

			if (childIdentifier == null)
			{
				childIdentifier = this.ExecuteChildCollectionItemCustomMerge(context, entityIdentifier, xmlReader, collectionName, typeName, childCollection);
			}

			return childIdentifier;
		}

		/// <summary>
		/// A child not found by uuid in the collection may have been moved. If the uuid exists
		/// elsewhere in the table, that entity is adopted after checking that it is not an ancestor
		/// of the new parent, and it is listed in MovedEntities.
		/// </summary>
		private EntityImportIdentifier MergeChildCollectionOnRestore(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string typeName, List<EntityImportIdentifier> childCollection, string uuid, string ouid, string cuid, ImportContextBase context)
		{
			var childIdentifier = childCollection.FirstOrDefault(e => e.UuidEquals(uuid));

			// If nothing is found it might be moved, because nothing of this can be found. But the entity might be present in the database...
			if (childIdentifier == null)
			{
				var entity = this.FindAndUnproxyEntityByUuid(context.NHibernateSession, typeof(EntityType), uuid);

				// Is not currently used by the entity we need to merge, but might be in the database.
				if (entity != null)
				{
					var id = EntityManager.GetIdentifier(entity, context);
					var parentEntity = EntityManager.Get(entityIdentifier.Type, entityIdentifier.EntityId, context);
					// Placing an ancestor under its own descendant would form a cycle, so this
					// throws when the found id appears among the parent's hierarchical owner ids.
					this.AssertValidParentEntityHierarchyOnMergeByUuid(parentEntity, id);

					childIdentifier = new EntityImportIdentifier(entity.GetType(), id, uuid, ouid, cuid);
					context.MovedEntities.Add(childIdentifier);
				}
			}

			if (childIdentifier == null)
			{
				childIdentifier = this.ExecuteChildCollectionItemCustomMerge(context, entityIdentifier, xmlReader, collectionName, typeName, childCollection);
			}

			return childIdentifier;
		}

		/// <summary>
		/// Within the same context only the uuid is used, and no custom merge runs. Across contexts
		/// the lookup falls back in order: uuid, uuid equal to the XML ouid, ouid equal to the XML
		/// uuid, ouid equal to the XML ouid, a unique cuid match, then the custom merge.
		/// </summary>
		private EntityImportIdentifier MergeChildCollectionOnImport(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string typeName, List<EntityImportIdentifier> childCollection, string uuid, string ouid, string cuid, ImportContextBase context)
		{
			EntityImportIdentifier childIdentifier = null;
			if (context.Configuration.IsSameContext)
			{
				childIdentifier = childCollection.FirstOrDefault(e => e.UuidEquals(uuid));
			}
			else
			{
				// When importing a new uuid from xmi an entity the original UUID can be removed, so make sure we also search for the original one as OUID or normal UUID.
				childIdentifier = childCollection.FirstOrDefault(e => e.UuidEquals(uuid));
				if (childIdentifier == null)
				{
					childIdentifier = childCollection.FirstOrDefault(e => e.UuidEquals(ouid));
				}

				if (childIdentifier == null)
				{
					childIdentifier = childCollection.FirstOrDefault(e => e.OuidEquals(uuid));
				}

				if (childIdentifier == null)
				{
					childIdentifier = childCollection.FirstOrDefault(e => e.OuidEquals(ouid));

					// The target is a variant.
					if (childIdentifier != null && xmlReader.GetIsVariantInProject())
					{
						// Because it's a variant in target, different variants in source can have the same parent, make sure we can find the child by cuid
						childIdentifier = null;
					}

					childIdentifier = GetChildEntityByCuid(childIdentifier, childCollection, cuid);

					if (childIdentifier == null)
					{
						childIdentifier = this.ExecuteChildCollectionItemCustomMerge(context, entityIdentifier, xmlReader, collectionName, typeName, childCollection);
					}
				}
			}

			return childIdentifier;
		}

		/// <summary>
		/// Keeps an earlier match. Otherwise it returns a child only when exactly one child has
		/// this cuid, so two children sharing a cuid give null.
		/// </summary>
		private EntityImportIdentifier GetChildEntityByCuid(EntityImportIdentifier childIdentifier, List<EntityImportIdentifier> childCollection, string cuid)
		{
			if (childIdentifier != null)
			{
				return childIdentifier;
			}

			var childIdentifiersByCuid = childCollection.Where(e => e.CuidEquals(cuid)).ToList();
			if (childIdentifiersByCuid.Count != 1)
			{
				return null;
			}

			return childIdentifiersByCuid[0];
		}

		/// <summary>
		/// Returns true and sets childIdentifier when the XMI id belongs to an external project or
		/// organisation. Identifiers are cached per XMI id in ExternalContextEntities, so repeated
		/// elements share one. When any external map is non-empty, childIdentifier is overwritten,
		/// with null on a miss.
		/// </summary>
		private bool TryMergeExternalProjectEntity(string typeName, string xmiId, string uuid, string ouid, string cuid, ImportContextBase context, ElementImportMode parentImportMode, ref EntityImportIdentifier childIdentifier)
		{
			if (context.ExternalProjectReferences.Count == 0 && context.ExternalOrganizationReferences.Count == 0)
			{
				return false;
			}

			EntityImportIdentifier idenntifier = null;

			// If this is an external entity, know during import that it's covered.
			if (parentImportMode == ElementImportMode.ProcessExternalScope)
			{
				// In external scope, an XMI id not yet cached is looked up in the database by
				// uuid. The identifier is cached even when no row exists, with a null database id.
				if (!context.ExternalContextEntities.TryGetExternalEntityReference(xmiId, out idenntifier))
				{
					var importType = context.GetImporterInstanceByName(typeName).GetEntityType();
					var databaseItem = this.FindAndUnproxyEntityByUuid(context.NHibernateSession, importType, uuid);
					var databaseId = databaseItem != null ? EntityManager.GetIdentifier(databaseItem, context) : null;
					idenntifier = new EntityImportIdentifier(importType, databaseId, uuid, ouid, cuid) { IsExternalProjectReference = true };
					context.ExternalContextEntities.AddExternalEntityReference(xmiId, idenntifier);
				}
			}
			else
			{
				object database;

				// Normal import action
				if (context.ExternalProjectReferences.TryGetValue(xmiId, out database) || context.ExternalOrganizationReferences.TryGetValue(xmiId, out database))
				{
					if (!context.ExternalContextEntities.TryGetExternalEntityReference(xmiId, out idenntifier))
					{
						idenntifier = new EntityImportIdentifier(context.GetImporterInstanceByName(typeName).GetEntityType(), database, uuid, ouid, cuid) { IsExternalProjectReference = true };
						context.ExternalContextEntities.AddExternalEntityReference(xmiId, idenntifier);
					}
				}
			}

			childIdentifier = idenntifier;
			return childIdentifier != null;
		}

		/// <summary>
		/// Returns true when the child is a variant root settled here, even if childIdentifier ends
		/// up null, and the caller then skips all other matching. In CreateVariant the root matches
		/// an existing child that was created in this import for the same XMI id and parent. In
		/// MergeVariant it matches the child whose id is the paired variant's id, and other import
		/// types return false.
		/// </summary>
		private bool ProcessVariantRoot(IEnumerable<EntityImportIdentifier> childCollection, string xmiId, string uuid, EntityIdentifier parent, ImportContextBase context, out EntityImportIdentifier childIdentifier)
		{
			childIdentifier = null;

			switch (context.Configuration.ImportType)
			{
				#region Create Variant

				case ImportType.CreateVariant:
				{
					if (!context.OriginalVariantEntityToOwnerMapping.TryGetValue(uuid, out var entity))
					{
						return false;
					}

					IList<EntityImportInfo> entityIds;
					if (context.XmiIdToEntityIdMapping.TryGetEntityIdsByXmiId(xmiId, context, out entityIds))
					{
						if (parent != null)
						{
							entityIds = entityIds.Where(ci => parent.EntityId.Equals(ci.ParentEntityId)).ToList();
						}

						childIdentifier =
							childCollection.FirstOrDefault(
								pc => entityIds.Any(
											i => i.IsNew && i.EntityId.Equals(pc.EntityId)));
					}
				}
				break;

				#endregion

				#region Merge Variant

				case ImportType.MergeVariant:
				{
					if (!context.VariantSourceToTargetOwnerPair.TryGetValue(uuid, out var entity))
					{
						return false;
					}

					var variantEntityInformation = (VariantEntityInformation)entity.Key;
					var variantId = EntityManager.GetIdentifier(variantEntityInformation.Entity, context);

					childIdentifier = childCollection.FirstOrDefault(pc => pc.EntityId.Equals(variantId));
				}
				break;

				#endregion

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Collects children linked to the XML child through uuid and ouid. When the XMI id already
		/// maps to entities under this parent, it prefers a candidate outside that mapping, or one
		/// that is mapped but not MergedInIteration. Without such mappings the first candidate is
		/// taken.
		/// </summary>
		private static EntityImportIdentifier GetChildIdentifier(EntityIdentifier parentIdentifer, IEnumerable<EntityImportIdentifier> childCollection, string xmiId, string uuid, string ouid, ImportContextBase context, bool mergeToVariant)
		{
			var identifiers =
				mergeToVariant
				? childCollection.Where(variant => variant.OuidEquals(uuid) || variant.UuidEquals(ouid))
				: childCollection.Where(original => original.UuidEquals(ouid) || original.OuidEquals(uuid));

			if (!identifiers.Any())
			{
				return null;
			}

			IList<EntityImportInfo> entityIds;
			if (context.XmiIdToEntityIdMapping.TryGetEntityIdsByXmiId(xmiId, context, out entityIds))
			{
				if (parentIdentifer != null)
				{
					entityIds = entityIds.Where(ci => parentIdentifer.EntityId.Equals(ci.ParentEntityId)).ToList();
				}

				return
					identifiers.FirstOrDefault(
						chi => !entityIds.Any(i => i.EntityId.Equals(chi.EntityId)) ||
							   entityIds.Any(i => i.EntityId.Equals(chi.EntityId) && !i.MergedInIteration));
			}

			return identifiers.FirstOrDefault();
		}

		/// <summary>
		/// Dispatches one child element to its type's importer. It returns Ignored when the
		/// importer refuses. Otherwise external references are processed in external scope, a known
		/// child is merged, and an unknown child is merged into a unique match from
		/// TryGetUniqueEntityIdentifier or created. Unknown type names throw ImportException, and
		/// every other path returns Merged.
		/// </summary>
		public ChildMergeState MergeOrCreateEntity(XmlReader xmlReader, string typeName, EntityIdentifier entityIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImporterType context, ElementImportMode parentImportMode)
		{
			var importer = context.GetImporterInstanceByName(typeName);
			if (importer == null)
			{
				throw new ImportException(string.Format("Unknown child type '{0}'", typeName));
			}

			if (!importer.IsMergeOrCreateAllowed(xmlReader, entityIdentifier, parentChildPropertyName, childIdentifier, context, parentImportMode))
			{
				return ChildMergeState.Ignored;
			}

			if (childIdentifier != null && childIdentifier.IsExternalProjectReference)
			{
				importer.ProcessExternalProjectReference(childIdentifier.Id, entityIdentifier, parentChildPropertyName, xmlReader, context, parentImportMode);
				return ChildMergeState.Merged;
			}

			if (childIdentifier == null)
			{
				if (importer.TryGetUniqueEntityIdentifier(entityIdentifier, xmlReader.GetAttributes(), context, out childIdentifier))
				{
					importer.MergeEntityFromElement(childIdentifier.Id, entityIdentifier, parentChildPropertyName, xmlReader, context, parentImportMode);
				}
				else
				{
					importer.CreateEntityFromElement(entityIdentifier, parentChildPropertyName, xmlReader, context);
				}
			}
			else
			{
				importer.MergeEntityFromElement(childIdentifier.Id, entityIdentifier, parentChildPropertyName, xmlReader, context, parentImportMode);
			}

			return ChildMergeState.Merged;
		}

		/// <summary>
		/// Classifies changes since the last replication; an empty target project uuid counts as
		/// Both. The source changed when there is no source point, or its id is below
		/// lastRevisionId. The target is judged by CheckForModificationsOnTarget against the
		/// matching target point, or counts as changed when no source point exists. With the base
		/// CheckForModificationsOnTarget, which returns true, only Both or Target can result.
		/// </summary>
		public ModificationType CheckForModificationsOnSourceAndTarget(EntityType entity, string entityXmiId, EntityIdentifier parentIdentifier, ImporterType context, long lastRevisionId)
		{
			if (context.TargetProjectUuid == Guid.Empty)
			{
				return ModificationType.Both;
			}

			// When not in CheckMode: detect if an entity was changed in source, has been deleted and modified in target.
			bool changedInSource = false;
			bool changedInTarget = false;

			var sourceReplicationPoint = ReplicationPointInformation.GetSourceReplicationPoint(entityXmiId, parentIdentifier, context);
			if (sourceReplicationPoint == null || sourceReplicationPoint.Id < lastRevisionId)
			{
				changedInSource = true;
			}

			if (sourceReplicationPoint != null)
			{
				var targetReplicationPotint = ReplicationPointInformation.GetTargetReplicationPoint(sourceReplicationPoint, context);
				changedInTarget = this.CheckForModificationsOnTarget(entity, context, targetReplicationPotint);
			}
			else
			{
				changedInTarget = true;
			}

			// Detect if merge behavior is required, related to automatic and manual conflict detection.
			if (changedInSource && changedInTarget)
			{
				return ModificationType.Both;
			}

			if (changedInSource)
			{
				return ModificationType.Source;
			}

			if (changedInTarget)
			{
				return ModificationType.Target;
			}

			return ModificationType.None;
		}

		/// <summary>
		/// Sets one late-resolved reference on an entity that was imported before the element it
		/// refers to. The dependent entity is found by its own XMI id and given a one-entry
		/// dictionary mapping the attribute name to this xmiId; a dependent with no mapped entity
		/// is skipped without error.
		/// </summary>
		public void UpdateReference(string xmiId, MissingReferenceAttribute missingReference, ImportContextBase contextBase)
		{
			var context = this.GetAsImportType(contextBase);
			this.UpdateReference(xmiId, missingReference, context);
		}

		public void UpdateReference(string xmiId, MissingReferenceAttribute missingReference, ImporterType context)
		{
			if (xmiId == null)
			{
				throw new ArgumentNullException("xmiId");
			}

			if (missingReference == null)
			{
				throw new ArgumentNullException("missingReference");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var attributes = new Dictionary<string, string>();
			attributes.Add(missingReference.DependentEntityAttributeName, xmiId);

			var entity = this.QueryNewEntityForOldId(missingReference.DependentEntityXmiId, context);
			if (entity != null)
			{
				this.UpdateReferences(entity, missingReference.DependentEntityXmiId, attributes, false, context);
			}
		}

		/// <summary>
		/// Each missing reference is handled by the importer of the dependent entity's type, looked
		/// up by type name.
		/// </summary>
		public void UpdateDependentReferences(string xmiId, ImporterType context)
		{
			foreach (var missingReference in context.GetMissingReferenceAttributes(xmiId))
			{
				context.GetImporterInstanceByName(missingReference.DependentEntityType.Name).UpdateReference(xmiId, missingReference, context);
			}
		}

		/// <summary>
		/// Replays elements held back until this XMI id existed. Children go through their parent
		/// type's importer, and top-level elements go through the importer named by the prefix of
		/// their XMI id.
		/// </summary>
		public void MergeUnsavedDependentEntities(string xmiId, ImporterType context, ElementImportMode parentImportMode)
		{
			var dependentUnsavedEntities = context.GetDependentUnsavedEntities(xmiId);

			foreach (var dependentUnsavedEntity in dependentUnsavedEntities)
			{
				if (dependentUnsavedEntity.DependentEntityParent != null)
				{
					// child
					context.GetImporterInstanceByName(dependentUnsavedEntity.DependentEntityParent.Type.Name).MergeUnsavedChildEntity(dependentUnsavedEntity, context, dependentUnsavedEntity.DependentEntityImportMode);
				}
				else
				{
					// The type name is the XMI id text before the first underscore, so
					// Requirement_17 gives Requirement. An id without an underscore makes
					// Substring throw ArgumentOutOfRangeException.
					var entityTypeName = dependentUnsavedEntity.DependentEntityXmiId.Substring(0, dependentUnsavedEntity.DependentEntityXmiId.IndexOf('_'));

					// top level
					context.GetImporterInstanceByName(entityTypeName).MergeTopLevelUnsavedEntity(dependentUnsavedEntity, context);
				}
			}
		}

		/// <summary>
		/// Returns the entity imported for an XMI id through XmiIdToEntityIdMapping, or null when
		/// none is mapped.
		/// </summary>
		public EntityType QueryNewEntityForOldId(string xmiId, ImporterType context)
		{
			if (xmiId == null)
			{
				throw new ArgumentNullException("xmiId");
			}

			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			EntityType entity;
			if (context.XmiIdToEntityIdMapping.TryGetEntityByXmiId(xmiId, context, out entity))
			{
				return entity;
			}

			return default(EntityType);
		}

		public bool TryGetEntity(XmlReader xmlReader, ImportContextBase contextBase, out object entity)
		{
			var context = this.GetAsImportType(contextBase);
			entity = null;
			EntityType result;
			if (this.TryGetEntity(xmlReader, context, out result))
			{
				entity = result;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Looks up an existing entity with an HQL query on GetUniqueIdentifierAttribute, binding
		/// the identifier read from the element as a parameter. A missing identifier gives false,
		/// and any exception, including UniqueResult finding several rows, is swallowed and
		/// reported as false.
		/// </summary>
		public bool TryGetEntity(XmlReader xmlReader, ImporterType context, out EntityType entity)
		{
			entity = null;

			var uniqueIdentifier = this.GetUniqueIdentifier(xmlReader);
			if (string.IsNullOrEmpty(uniqueIdentifier))
			{
				return false;
			}

			try
			{
				var hql = "from " + typeof(EntityType).Name + " where " + GetUniqueIdentifierAttribute() + " = :uniqueIdentifier";
				entity = context.NHibernateSession.CreateQuery(hql).SetParameter("uniqueIdentifier", uniqueIdentifier).UniqueResult<EntityType>();
				if (entity != null)
				{
					entity = EntityManager.UnproxyEntity(entity);
				}

				return entity != null;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the real entity rather than an NHibernate proxy, so callers can cast it with as
		/// EntityType. An invalid uuid string throws from Guid.Parse, and more than one match
		/// throws from UniqueResult.
		/// </summary>
		private object FindAndUnproxyEntityByUuid(NHibernate.ISession session, Type entityType, string uuid)
		{
			var uuidAsGuid = Guid.Parse(uuid); // Assert the passed uuid is valid guid string.
			var criterion = Restrictions.Eq(UuidPropertyName, uuidAsGuid);
			var existingEntityInTargetWithSameUuid = session.CreateCriteria(entityType).Add(criterion).UniqueResult();
			if (existingEntityInTargetWithSameUuid == null)
			{
				return null;
			}

			var entityUnproxied = EntityManager.UnproxyEntity(existingEntityInTargetWithSameUuid);
			return entityUnproxied;
		}

		/// <summary>
		/// Parent types without a HierarchicalOwnerId property are not checked at all.
		/// </summary>
		private void AssertValidParentEntityHierarchyOnMergeByUuid(object parentEntity, object existingEntityId)
		{
			var hierarchyOwnerIdProperty = parentEntity.GetType().GetProperty("HierarchicalOwnerId");
			if (hierarchyOwnerIdProperty == null)
			{
				// Invalid call/parent type does not support parent hierarchy, no exception support needed.
				return;
			}

			var oldParentHierarchicalIdsValue = hierarchyOwnerIdProperty.GetValue(parentEntity, null).ToString();
			// The id is matched with a comma on both sides so that id 12 does not match inside 112;
			// hierarchical ids are comma-terminated lists, like "5,12,".
			var currentParentHierarchicalIdContainsCurrentEntityId = ("," + oldParentHierarchicalIdsValue).Contains($",{existingEntityId},");
			if (!currentParentHierarchicalIdContainsCurrentEntityId)
			{
				return;
			}

			throw new Exception("_MESSAGE_|XmiImport_Exceptions_ChildIsParent");
		}

		/// <summary>
		/// Registers a new check-mode entity. Its hierarchical id appends the id and a comma to the
		/// parent's: parent 5,12, and id 40 give 5,12,40, while no parent gives 40,.
		/// </summary>
		private static void AddNewEntity(string xmiId, object entityId, EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, ImporterType context)
		{
			context.XmiIdToNewEntityMapping.AddXmiIdToNewEntityMapping(
				xmiId,
				new NewEntityInformation
				{
					XmiId = xmiId,
					EntityType = typeof(EntityType),
					HierarchicalEntityId = string.Format("{0}{1},", parentIdentifier != null ? parentIdentifier.HierarchicalEntityId : string.Empty, entityId),
					ParentIdentifier = parentIdentifier,
					Attributes = attributes
				});
		}

		/// <summary>
		/// Records a failed save or update as an attribute conflict that carries the exception
		/// message.
		/// </summary>
		internal static void AddValidationConflict(EntityType entity, string xmiId, object entityId, EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, Exception ex, ImportContextBase context)
		{
			ConflictHelper.AddConflict(xmiId, entity.GetType(), entityId, attributes, parentIdentifier, -1, XmiImportConflictKind.Attribute, ex.Message, true, false, context, false, false);
		}

		internal static void AddReferenceValidationConflict(EntityType entity, string xmiId, object entityId, EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, string message, ImportContextBase context)
		{
			ConflictHelper.AddReferenceValidationConflict(xmiId, entity.GetType(), entityId, attributes, parentIdentifier, -1, XmiImportConflictKind.Attribute, message, true, false, context, false, false);
		}

		/// <summary>
		/// Always true outside check mode. In check mode it is false, and a reference validation
		/// conflict is recorded, when the referenced element is an invalid DeletedInTarget
		/// conflict.
		/// </summary>
		protected bool CheckReferenceIsValid(EntityType entity, object entityId, string oldId, string referencedEntityId, EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, ImporterType context)
		{
			if (ImportModeExtensions.IsImportInCheckMode(context))
			{
				var conflictInformation = ConflictInformationHelper.GetConflictByXmiId(context, referencedEntityId);
				if (conflictInformation != null && conflictInformation.ConflictKind == XmiImportConflictKind.DeletedInTarget && conflictInformation.IsInvalid)
				{
					AddReferenceValidationConflict(entity, oldId, entityId, parentIdentifier, attributes, "ConflictDialog_TextBlock_Detail_ElementAdded_InvalidReferences", context);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Decides whether source values may overwrite the target. With withParentIdentifier, the
		/// conflict is looked up by XMI id, entity id and parent, and no conflict means false;
		/// otherwise the lookup uses the XMI id alone, and no conflict means true. A found conflict
		/// allows overriding when OverrideTarget or ForceOverrideTargetOnParentImport is set.
		/// </summary>
		private bool CheckOverrideTarget(string xmiId, object entityId, EntityIdentifier parentIdentifier, ImportContextBase context, bool withParentIdentifier, out ConflictInformation conflictInformation)
		{
			conflictInformation = null;
			if (withParentIdentifier)
			{
				conflictInformation = ConflictInformationHelper.GetConflictByXmiId(context, xmiId, entityId, parentIdentifier);
				if (conflictInformation == null)
				{
					return false;
				}

				return conflictInformation.OverrideTarget || conflictInformation.ForceOverrideTargetOnParentImport;
			}

			conflictInformation = ConflictInformationHelper.GetConflictByXmiId(context, xmiId);
			if (conflictInformation == null)
			{
				// when there is no conflict, then always override target with source
				return true;
			}

			return conflictInformation.OverrideTarget || conflictInformation.ForceOverrideTargetOnParentImport;
		}

		/// <summary>
		/// The handler is copied to a local first, so a handler removed between the null check and
		/// the call cannot cause a NullReferenceException.
		/// </summary>
		public void InvokeEntityImported(EntityImportedEventArgs args)
		{
			EntityImportedHandler handler = this.EntityImported;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		/// <summary>
		/// Drains the subtree so the whole child element is consumed. Only None, where no importer
		/// handled the child, is logged; Ignored is skipped silently.
		/// </summary>
		private void SkipChildElement(XmlReader subtree, ChildMergeState mergeResult)
		{
			if (mergeResult == ChildMergeState.None)
			{
				Log.WarnFormat("Skipping unknown child element '{0}', id '{1}'.", subtree.Name, subtree.GetXmiId());
			}

			while (subtree.Read())
			{
			}
		}

		protected string GetEntityTypeName(XmlReader xmlReader)
		{
			return xmlReader.GetEntityTypeName();
		}

		public EntityType GetEntity(EntityIdentifier entityIdentifier, ImporterType context)
		{
			return EntityManager.Get<EntityType>(entityIdentifier.Id, context);
		}

		public void RegisterContext(ImportContextBase context)
		{
			context.AddExporterInstance(typeof(EntityType), this);
		}

		public void UnregisterContext(ImportContextBase context)
		{
			context.RemoveExporterInstance(typeof(EntityType), this);
		}

		public static bool CompareValueElements(XmlReader reader, Stream stream)
		{
			return ImportEntityHelper.CompareValueElements(reader, stream);
		}

		public Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContextBase context)
		{
			var importer = this.GetAsImportType(context);
			return this.GetAttributes(xmlAttributes, importer);
		}

		public Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContextBase context)
		{
			var importer = this.GetAsImportType(context);
			return this.GetReferences(xmlReferences, importer);
		}

		public virtual void Initialize(ImportContextBase context)
		{
		}

		public virtual void RemoveChildren(EntityIdentifier entityIdentifier, ImporterType context, ReplicationPointInformation replicationPoint)
		{
		}

		public void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContextBase context)
		{
			var importer = this.GetAsImportType(context);
			this.ReadChildEntities(entityIdentifier, importer);
		}

		/// <summary>
		/// The base loads no children itself; for types whose direct base class is named IElement,
		/// the importer registered as IElement loads them.
		/// </summary>
		public virtual void ReadChildEntities(EntityIdentifier entityIdentifier, ImporterType context)
		{
			if (entityIdentifier.Type.BaseType?.Name == "IElement")
			{
				var myExporter = context.GetImporterInstanceByName("IElement");
				myExporter.ReadChildEntities(entityIdentifier, context);
			}
		}

		private static void ClearChildren(EntityIdentifier entityIdentifier, ImporterType context)
		{
			context.ImportInformation.ClearChildEntities(entityIdentifier);
		}

		public virtual void ReadFileStreamReference(EntityType entity, XmlReader reader, ImporterType context)
		{
		}

		public void UpdateFileStream(object entity, string fileStreamColumnName, XmlReader reader, ImportContextBase contextBase)
		{
			var entityType = this.GetAsEntityType(entity);
			var context = this.GetAsImportType(contextBase);
			this.UpdateFileStream(entityType, fileStreamColumnName, reader, context);
		}

		public virtual void UpdateFileStream(EntityType entity, string fileStreamColumnName, XmlReader reader, ImporterType context)
		{
		}

		/// <summary>
		/// With the base false, FindChildrenAndValueElement never stops on a child, so the entity's
		/// children are never walked.
		/// </summary>
		public virtual bool IsXmiChildElement(string localName, ImporterType context)
		{
			return false;
		}

		public virtual bool IsXmiValueElement(string localName, ImporterType context)
		{
			return false;
		}

		public virtual bool IsXmiReferenceElement(string localName, ImporterType context)
		{
			return false;
		}

		/// <summary>
		/// The base result None makes callers drain the child and log it as unknown.
		/// </summary>
		public virtual ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier parent, string xmiId, string uuid, string ouid, string cuid, ImporterType context, ElementImportMode parentImportMode)
		{
			return ChildMergeState.None;
		}

		public virtual bool CheckEqualityOnAttributes(EntityType entity, Dictionary<string, string> attributes, ImporterType context)
		{
			return true;
		}

		public virtual ComparisionState CheckEqualityOnReferences(EntityType entity, Dictionary<string, string> references, ImporterType context)
		{
			return ComparisionState.Equal;
		}

		public virtual ComparisionState PerformPreliminaryFileStreamCheck(EntityType entity, XmlReader reader, ImporterType context)
		{
			return ComparisionState.Equal;
		}

		public bool CheckEqualityOnFileStreams(object entity, string fileStreamColumnName, XmlReader reader, ImportContextBase context)
		{
			var entityType = this.GetAsEntityType(entity);
			var importer = this.GetAsImportType(context);
			return this.CheckEqualityOnFileStreams(entityType, fileStreamColumnName, reader, importer);
		}

		public virtual bool CheckEqualityOnFileStreams(EntityType entity, string fileStreamColumnName, XmlReader reader, ImporterType context)
		{
			return true;
		}

		public bool CheckForModificationsOnTarget(object entity, ImportContextBase contextBase, ReplicationPointInformation targetReplicationPoint)
		{
			var entityType = this.GetAsEntityType(entity);
			var context = this.GetAsImportType(contextBase);
			return this.CheckForModificationsOnTarget(entityType, context, targetReplicationPoint);
		}

		public virtual bool CheckForModificationsOnTarget(EntityType entity, ImporterType context, ReplicationPointInformation targetReplicationPoint)
		{
			return true;
		}

		public bool TryGetValue(string attributeName, string attributeValue, ImportContextBase contextBase, out object value)
		{
			var context = this.GetAsImportType(contextBase);
			return this.TryGetValue(attributeName, attributeValue, context, out value);
		}

		public virtual bool TryGetValue(string attributeName, string attributeValue, ImporterType context, out object value)
		{
			value = null;
			return false;
		}

		/// <summary>
		/// Must refer to the same value as GetUniqueIdentifierAttribute, since TryGetEntity
		/// compares one against the other.
		/// </summary>
		public virtual string GetUniqueIdentifier(XmlReader xmlReader)
		{
			return xmlReader.GetXmiUuid();
		}

		public virtual string GetUniqueIdentifierAttribute()
		{
			return UuidPropertyName;
		}

		public virtual bool ApplyUuid(EntityType entity, ImporterType context)
		{
			return context.Configuration.ApplyUuid;
		}

		public virtual bool GenerateCuid(EntityType entity, ImporterType context)
		{
			return context.Configuration.GenerateCuid;
		}

		public virtual void SetParent(EntityType entity, object parent, string parentChildPropertyName, ImporterType context)
		{
		}

		public virtual void SetIsStub(EntityType entity, bool value, ImporterType context)
		{
		}

		public virtual void SetUuid(EntityType entity, string xmiIdValue, ImporterType context)
		{
		}

		public virtual void SetOuid(EntityType entity, string xmiIdValue, ImporterType context)
		{
		}

		public virtual void SetCuid(EntityType entity, string xmiIdValue, ImporterType context)
		{
		}

		public virtual void Save(EntityType entity, ImporterType context, out object entityId)
		{
			EntityManager.Save(entity, context, out entityId);
		}

		public long GetLastRevisionId(object entity, ImportContextBase contextBase)
		{
			var entityType = this.GetAsEntityType(entity);
			var context = this.GetAsImportType(contextBase);
			return this.GetLastRevisionId(entityType, context);
		}

		public virtual long GetLastRevisionId(EntityType entity, ImporterType contextBase)
		{
			return -1;
		}

		/// <summary>
		/// A child found in the target by unique identifier still exists, so the first
		/// DeletedInSource merge entry for its entity id is removed from EntitiesToMerge.
		/// </summary>
		public bool TryGetUniqueEntityIdentifier(EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, ImportContextBase contextBase, out EntityIdentifier childIdentifier)
		{
			var context = this.GetAsImportType(contextBase);
			var foundChild = this.TryGetUniqueEntityIdentifier(parentIdentifier, attributes, context, out childIdentifier);
			if (foundChild)
			{
				// Not deleted in target.
				var entityIdentifier = childIdentifier.EntityId;
				var mergeInformation = contextBase.EntitiesToMerge.FirstOrDefault(ci => ci.ConflictKind == XmiImportConflictKind.DeletedInSource && ci.EntityId.Equals(entityIdentifier));
				if (mergeInformation != null)
				{
					contextBase.EntitiesToMerge.Remove(mergeInformation);
				}
			}

			return foundChild;
		}

		public virtual bool TryGetUniqueEntityIdentifier(EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, ImporterType context, out EntityIdentifier childIdentifier)
		{
			childIdentifier = null;
			return false;
		}

		/// <summary>
		/// In Merge mode, the uuid is compared with the pattern uuid and the sub-pattern uuids in
		/// XMI string form. Placeholder uuids count in every mode.
		/// </summary>
		private static bool XmiElementIsPatternOrPlaceholder(ImporterType context, ElementImportMode elementImportMode, string uuid)
		{
			var isPatternOrPlaceholder = false;
			// Check if elementImportMode is Merge, due to nested ReadXmiObjectElement-function.
			if (elementImportMode == ElementImportMode.Merge)
			{
				// Check pattern boundary element.
				isPatternOrPlaceholder = uuid.Equals(context.PatternUuid.ToXMIString());
				if (!isPatternOrPlaceholder && context.SubPatternUuids != null)
				{
					isPatternOrPlaceholder = context.SubPatternUuids.Any(subPatternUuid => uuid.Equals(subPatternUuid.ToXMIString()));
				}
			}

			// Check pattern placeholder.
			if (!isPatternOrPlaceholder)
			{
				isPatternOrPlaceholder = context.PatternPlaceholderToEntityMap.ContainsKey(uuid);
			}

			return isPatternOrPlaceholder;
		}

		/// <summary>
		/// Only Merge mode can yield true, and the uuid must equal the string form of one of the
		/// variant original parents.
		/// </summary>
		private static bool XmiElementIsVariantOriginalEntityOwner(ImporterType context, ElementImportMode elementImportMode, string uuid)
		{
			var isVariantOriginalEntityOwner = false;

			// Check if elementImportMode is Merge, due to nested ReadXmiObjectElement-function.
			if (elementImportMode == ElementImportMode.Merge)
			{
				isVariantOriginalEntityOwner = context.VariantOriginalParentEntities.Any(g => g.ToString() == uuid);
			}

			return isVariantOriginalEntityOwner;
		}

		/// <summary>
		/// True for Merge or CheckOnly imports running in Restore conflict mode, which are separate
		/// from the Restore import type.
		/// </summary>
		private static bool IsInRestoreMode(ImportContextBase context)
		{
			var mode = context.Configuration.ImportMode;
			return (mode == ImportMode.Merge || mode == ImportMode.CheckOnly)
				&& context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Restore;
		}

		private EntityImportIdentifier ExecuteSingleChildCustomMerge(ImportContextBase context, EntityIdentifier parent, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
		{
			return this.MergeByDevianceEntityIdentifier(context, parent, xmlReader, collectionName, childEntityType, childCollection);
		}

		/// <summary>
		/// Tries the sub-collection hook first, then the deviance-identifier hook. A match also
		/// removes the DeletedInSource deviance conflict recorded for that entity under this
		/// parent.
		/// </summary>
		private EntityImportIdentifier ExecuteChildCollectionItemCustomMerge(ImportContextBase context, EntityIdentifier parent, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
		{
			var childIdentifier = this.MergeSubCollectionSingleChild(context, parent, xmlReader, collectionName, childEntityType, childCollection);
			if (childIdentifier == null)
			{
				childIdentifier = this.MergeByDevianceEntityIdentifier(context, parent, xmlReader, collectionName, childEntityType, childCollection);
			}

			if (childIdentifier != null)
			{
				ConflictHelper.RemoveMergeDevianceEntityDeleteInSourceConflict(context, childIdentifier.EntityId, parent);
			}

			return childIdentifier;
		}

		public IEnumerable<string> GetAttributeNames(ImportContextBase context)
		{
			var importer = this.GetAsImportType(context);
			return this.GetAttributeNames(importer);
		}

		public virtual IEnumerable<string> GetAttributeNames(ImporterType context)
		{
			return new List<string>();
		}

		public IEnumerable<string> GetReferenceNames(ImportContextBase context)
		{
			var importer = this.GetAsImportType(context);
			return this.GetReferenceNames(importer);
		}

		public virtual IEnumerable<string> GetReferenceNames(ImporterType context)
		{
			return new List<string>();
		}

		public IEnumerable<string> GetSingleChildCollectionNames(ImportContextBase context)
		{
			var importer = this.GetAsImportType(context);
			return this.GetSingleChildCollectionNames(importer);
		}

		public virtual IEnumerable<string> GetSingleChildCollectionNames(ImporterType context)
		{
			return new List<string>();
		}

		public Type GetEntityType()
		{
			return typeof(EntityType);
		}

		/// <summary>
		/// A null ignore list means every attribute is merged.
		/// </summary>
		protected bool ExecuteAttributeMerge(string attributeName, IList<string> attributesToIgnore)
		{
			if (attributesToIgnore == null)
			{
				return true;
			}

			return !attributesToIgnore.Contains(attributeName);
		}

		/// <summary>
		/// Unlike FindChildrenAndValueElement, it applies no value elements and only moves to the
		/// first child element.
		/// </summary>
		private bool FindChildrenOfExternalReference(XmlReader xmlReader, ImporterType context)
		{
			var childFound = false;
			while (xmlReader.Read())
			{
				if (xmlReader.IsElementNode() && this.IsXmiChildElement(xmlReader.LocalName, context))
				{
					childFound = true;
					break;
				}
			}

			return childFound;
		}

		/// <summary>
		/// A null context also fails the as cast, so it throws ArgumentException rather than
		/// ArgumentNullException.
		/// </summary>
		private ImporterType GetAsImportType(ImportContextBase context)
		{
			var importer = context as ImporterType;
			if (importer != null)
			{
				return importer;
			}

			throw new ArgumentException("Context was expected to be instance of '" + typeof(ImporterType).Name + "' type.");
		}

		private EntityType GetAsEntityType(object entity)
		{
			var entityType = entity as EntityType;
			if (entityType != null)
			{
				return entityType;
			}

			throw new ArgumentException("Entity was expected to be instance of '" + typeof(EntityType).Name + "' type.");
		}

		public virtual bool CanExecuteExtendedMerge(string propertyOrCollectionName)
		{
			return false;
		}

		/// <summary>
		/// When false, existing entities are not updated from XML, and MergeTopLevelUnsavedEntity
		/// always creates instead of looking one up.
		/// </summary>
		public virtual bool EntityCanBeMerged(ImportContextBase contextBase)
		{
			return true;
		}

		public virtual bool ForceMergeForSingleChild(string propertyOrCollectionName)
		{
			return false;
		}

		public virtual IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
		{
			return null;
		}

		public virtual string GetDevianceEntityIdentifier(EntityType entity, ImporterType context)
		{
			return string.Empty;
		}

		public virtual bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
		{
			return true;
		}

		/// <summary>
		/// Consulted before an unmatched child is deleted or reported as deleted in source.
		/// </summary>
		protected virtual bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, ImporterType context)
		{
			return true;
		}

		public virtual EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
		{
			return null;
		}

		public virtual EntityImportIdentifier MergeSubCollectionSingleChild(ImportContextBase context, EntityIdentifier parent, XmlReader xmlReader, string collectionName, string childTypeName, IEnumerable<EntityImportIdentifier> childCollection)
		{
			return null;
		}

		protected virtual bool VerifyDevianceEntityIdentifierReferences(EntityType entity, object entityId, string xmiId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImporterType context)
		{
			return true;
		}

		/// <summary>
		/// Builds the error-log text for AssertEntityIsNotMoved; the thrown exception carries only
		/// the localization key.
		/// </summary>
		private string BuildMigrationErrorMessageOnMovedEntityFound(EntityType existingEntityInDatabase, string xmiId, string uuid, string childCollectionName, string childTypeName)
		{
			var stringBuilder = new StringBuilder();
			return stringBuilder.AppendLine("Migration aborted: An entity was moved, which is not supported.")
				.AppendLine("Migration object detail info:")
				.AppendLine("- xmi identifier => " + xmiId)
				.AppendLine("- entity uuid => " + uuid)
				.AppendLine("- entity type => " + childTypeName)
				.AppendLine("- collection name => " + childCollectionName)
				.ToString();
		}

		private string BuildMigrationErrorUuidNotUnique(EntityType existingEntity, XmiEntityInfo xmiEntityInfo)
		{
			var stringBuilder = new StringBuilder();
			return stringBuilder.AppendLine("Migration aborted: Entity with the same uuid already exists in database.")
				.AppendLine("Migration object detail info:")
				.AppendLine("- xmi identifier => " + xmiEntityInfo.XmiId)
				.AppendLine("- entity uuid => " + xmiEntityInfo.XmiUuid)
				.AppendLine("- entity type => " + typeof(EntityType).Name)
				.ToString();
		}
	}
}
