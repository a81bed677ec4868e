using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

/*<MdModelIndex>
  <DOMAIN_COMPONENT Name="EntityComponent" ID="c633d92a-47ba-4e2c-9dd8-2fdf4567fbc1">
    <FOLDER Name="ExportImportComponent" ID="7a8f4fc7-953d-465f-a6b9-d5e36bf5926d">
      <FILE Name="RevisionExport" ID="039fb38e-45ff-406e-9818-ed0a960030a4" Language="C#">
        <FILE_CLASSIFIER Classifier="ActivityWorkingTimeRevision.cs#e0a5e37a-68d9-4447-8b53-cd2e378ee713">
          <CLASSIFIER Name="ActivityWorkingTimeRevisionExport" ID="79eb5f11-e781-47b1-aaec-d233f99cb95f" />
        </FILE_CLASSIFIER>
      </FILE>
    </FOLDER>
  </DOMAIN_COMPONENT>
</MdModelIndex>*/namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport {
    #region Using directives

    #endregion

    /// <summary>
    /// Represents the export functionality to export a <see cref="ActivityWorkingTime"/> revision instance
    /// </summary>
	public class ActivityWorkingTimeRevisionExport : EntityRevisionExportBase<ActivityWorkingTimeRevision, RevisionExportContext> {
		#region Export methods
		/// <summary>
		/// Writes the XMI column attributes of entity revision type <see cref="ActivityWorkingTime"/>.
		/// </summary>
		/// <param name="entity">The entity revision instance.</param>
		/// <param name="writer">The writer instance to write to.</param>
		/// <param name="context">The export context instance.</param>

		public override void WriteXmiValueAttributes(ActivityWorkingTimeRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context) {
			// DateValue is optional on two levels: it is skipped when the property is filtered out
			// of this export, and also when it has no value, so the attribute is absent rather
			// than empty.
			if (base.ExportProperty("DateValue", context)) {
				if (entity.DateValue != null) {
					// Utc mode converts the timestamp to UTC before formatting, so the written
					// value does not depend on the exporting machine's time zone.
					writer.WriteAttributeString("DateValue", System.Xml.XmlConvert.ToString(entity.DateValue.Value, System.Xml.XmlDateTimeSerializationMode.Utc));
				}
			
			}
			// These three values are written unconditionally, with no property filter and no null
			// check, so every exported booking carries them.
			writer.WriteAttributeString("ActualWorkingTime", System.Xml.XmlConvert.ToString(entity.ActualWorkingTime));
			writer.WriteAttributeString("InternalCosts", System.Xml.XmlConvert.ToString(entity.InternalCosts));
			writer.WriteAttributeString("ExternalCosts", System.Xml.XmlConvert.ToString(entity.ExternalCosts));
		}

		/// <summary>
		/// Writes the reference attributes of entity revision type <see cref="ActivityWorkingTime"/>.
		/// </summary>
		/// <param name="entity">The entity revision instance .</param>
		/// <param name="writer">The writer instance to write to.</param>
		/// <param name="context">The export context instance.</param>
		public override void WriteXmiReferenceAttributes(ActivityWorkingTimeRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context) {
			// The project user is resolved through the revision export cache and written as that
			// exporter's xmi id, so it must match the id the project user element gets when it is
			// exported itself. A booking without a project user writes no ProjectUser attribute.
			ProjectUserRevision projectUser = entity.GetProjectUser(context.RevisionExportCache);
			if (projectUser != null) {
				writer.WriteAttributeString("ProjectUser", context.ProjectUserRevisionExportInstance.GetXmiId(projectUser, context));
			}
		}

		/// <summary>
		/// Writes the file stream references to associated entities
		/// </summary>
		/// <param name="entity">The ActivityWorkingTimeRevision entity instance to be exported</param>
		/// <param name="entityIdentifier">The entityIdentifier</param>
		/// <param name="writer">The XML writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteFileStreamReferences(ActivityWorkingTimeRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
			// There are no file streams for ActivityWorkingTimeRevision
		}

		/// <summary>
		/// Write the file streams
		/// </summary>
		/// <param name="entity">The ActivityWorkingTimeRevision entity instance to be exported</param>
		/// <param name="entityIdentifier">The entityIdentifier</param>
		/// <param name="writer">The XML writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteFileStreams(ActivityWorkingTimeRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
		}

		/// <summary>
		/// Writes the child entities with xmi element names
		/// </summary>
		/// <param name="entity">The activityWorkingTimeRevision entity</param>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="writer">The XML writer for output</param>
		/// <param name="context">The export context</param>
		public override void WriteXmiObjectElements(ActivityWorkingTimeRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
		}
		#endregion

		#region Mark methods
		/// <summary>
		/// Marks dependencies using external references to mark for export
		/// </summary>
		/// <param name="entity">The ActivityWorkingTimeRevision entity to mark for export</param>
		/// <param name="entityIdentifier">The entity identifier of the entity</param>
		/// <param name="context">The export context</param>
		public override void MarkDependencies(ActivityWorkingTimeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
			// Mark parent

			EntityIdentifier parentActivityIdentifier = GetParentActivityIdentifier(entity, context);
			// A booking without a parent activity is exported as a top-level record: HasParent
			// stays unchanged and no child link is registered.
			if (parentActivityIdentifier != null) {
				// HasParent is set before the parent is marked so the entity is treated as nested
				// under the activity rather than as a root record.
				entityIdentifier.HasParent = true;
				// The exporter is looked up by the parent's runtime type, so a derived activity
				// revision type is handled by its own exporter.
				context.GetExporterInstance(parentActivityIdentifier.Type).MarkForExport(parentActivityIdentifier, context);
				// Registers this booking under the parent's "ActivityWorkingTimes" collection; the
				// name must match the collection the activity exporter writes its children into.
				this.AddMarkedChildEntity(parentActivityIdentifier, "ActivityWorkingTimes", entityIdentifier, context);
			}

			// Marking deferred property #1
			EntityIdentifier projectUserIdentifier = GetAssociatedProjectUserIdentifier(entity, context);
            // The helper returns null when no project user is found; in that case there is no
            // project user to mark.
            if (projectUserIdentifier != null) {
                context.GetExporterInstance(projectUserIdentifier.Type).MarkForExport(projectUserIdentifier, context);
            }
		}

		/// <summary>
		/// Marks children using external references to mark for export
		/// </summary>
		/// <param name="entity">The ActivityWorkingTimeRevision entity</param>
		/// <param name="entityIdentifier">The entity identifier of the entity</param>
		/// <param name="context">The export context</param>
		public override void MarkChildren(ActivityWorkingTimeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
		}
		#endregion

		#region IEntityExport Members (ID Handling)
		/// <summary>
		/// Gets the value of the Uuid as string from the specified entity
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Uuid as string, otherwise null if not available</returns>
		public override string GetUuid(ActivityWorkingTimeRevision entity, RevisionExportContext context) {
			// Ids are formatted with XmlConvert so they use the XML canonical form, independent of
			// the current culture.
			return System.Xml.XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Gets the value of the Ouid as string from the specified
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Ouid as string, otherwise null if not available</returns>
		public override string GetOuid(ActivityWorkingTimeRevision entity, RevisionExportContext context) {
			return System.Xml.XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the value of the Cuid as string from the specified entity
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Cuid as string, otherwise null if not available</returns>
		public override string GetCuid(ActivityWorkingTimeRevision entity, RevisionExportContext context) {
			return System.Xml.XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets the entity identifier of this entity type
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context</param>
		/// <returns>The entity identifier as value</returns>
		public override object GetEntityIdentifier(ActivityWorkingTimeRevision entity, RevisionExportContext context) {
			// This id becomes the numeric or key part of the xmi id, so it must be unique within
			// the entity type.
			return entity.ActivityWorkingTimeId;
		}

		/// <summary>
		/// Gets the Xmi:id of the entity, which will be written to an export file
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="context">The export context</param>
		/// <returns>The Xmi:id attribute value</returns> 
		public override string GetXmiId(ActivityWorkingTimeRevision entity, RevisionExportContext context) {
			// The xmi id uses the revisioned entity type's name, not the revision class name, so
			// references from other records resolve to the same id.
			RevisionedEntityTypeAttribute revisedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// For example, an entity type named ActivityWorkingTime with id 42 gives
			// "ActivityWorkingTime_42".
			return string.Format("{0}_{1}", revisedEntityAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the type attribute to the given xml writer instance
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="xmlWriter">The xml writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteTypeAttribute(ActivityWorkingTimeRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context) {
			// Determine the revisioned type of the entity and use that type as component attribute value.
			RevisionedEntityTypeAttribute revisedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The type attribute lives in the XMI namespace; readers look it up there to choose
			// the element's entity type.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// WriteQualifiedName looks up the prefix for the entities namespace in the writer's
			// current scope, so that namespace must already be declared on an enclosing element.
			xmlWriter.WriteQualifiedName(revisedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		#endregion
		#region Export helper methods
		/// <summary>
		/// Helper method for export which returns the EntityIdentifier of parent activity of this entity
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="context">The export context</param>
		/// <returns>The EntityIdentifier</returns>
		private static EntityIdentifier GetParentActivityIdentifier(ActivityWorkingTimeRevision entity, RevisionExportContext context) {
			// The parent is loaded through the shared export cache so repeated lookups during one
			// export reuse the same revision.
			ActivityRevision parentActivity = entity.GetActivity(context.RevisionExportCache);
			if (parentActivity != null) {
				// The identifier records the runtime type so the matching exporter can be found
				// later.
				return new EntityIdentifier(parentActivity.GetType(), EntityManager.GetIdentifier(parentActivity, context));
			}
			return null;
		}
		#endregion
		#region Helper methods

		/// <summary>
		/// Gets the entity of this export instance by specifying the entity identifier
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="context">The export context</param>
		/// <returns>The entity</returns>
		public override ActivityWorkingTimeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context) {
			// The base lookup is expected to return an entity; it is dereferenced here without a
			// check.
			var entity = base.GetEntity(entityIdentifier, context);
			// Adjust setting to contextRevisionPoint (as set by the receiving effectivity filter)
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			// The returned entity now reads its related records at the context's revision point,
			// so lookups made through it follow that point.
			return entity;
		}

		/// <summary>
		/// Helper method for export which returns the EntityIdentifier of project user associated to this entity
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="context">The export context</param>
		private EntityIdentifier GetAssociatedProjectUserIdentifier(ActivityWorkingTimeRevision entity, RevisionExportContext context) {
			// Returns null when the booking has no project user; the caller must handle that case.
			ProjectUserRevision projectUser = entity.GetProjectUser(context.RevisionExportCache);
			if (projectUser != null) {
				return new EntityIdentifier(projectUser.GetType(), EntityManager.GetIdentifier(projectUser, context));
			} else {
				return null;
			}
		}
		#endregion
	}
}
