using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

/*<MdModelIndex>
  <DOMAIN_COMPONENT Name="EntityComponent" ID="c633d92a-47ba-4e2c-9dd8-2fdf4567fbc1">
    <FOLDER Name="ExportImportComponent" ID="7a8f4fc7-953d-465f-a6b9-d5e36bf5926d">
      <FILE Name="RevisionExport" ID="039fb38e-45ff-406e-9818-ed0a960030a4" Language="C#">
        <FILE_CLASSIFIER Classifier="ControlFlowRevision.cs#c797f10f-6b47-4c48-9d01-ec255c245ff2">
          <CLASSIFIER Name="ControlFlowRevisionExport" ID="33cb143a-e08f-4123-9d7e-b98eada52ace" />
        </FILE_CLASSIFIER>
      </FILE>
    </FOLDER>
  </DOMAIN_COMPONENT>
</MdModelIndex>*/namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport {
    #region Using directives

    #endregion

    /// <summary>
    /// Represents the export functionality to export a <see cref="ControlFlow"/> revision instance
    /// </summary>
	public class ControlFlowRevisionExport : EntityRevisionExportBase<ControlFlowRevision, RevisionExportContext> {
		#region Export methods
		/// <summary>
		/// Writes the XMI column attributes of entity revision type <see cref="ControlFlow"/>.
		/// </summary>
		/// <param name="entity">The entity revision instance.</param>
		/// <param name="writer">The writer instance to write to.</param>
		/// <param name="context">The export context instance.</param>
		/// <remarks>This also exports the properties of the base class.</remarks>
		public override void WriteXmiValueAttributes(ControlFlowRevision entity, XmlWriter writer, RevisionExportContext context) {
			// Export properties of the base class too
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// Enums go through the context's enum converter so the written names match what the
			// importer expects.
			writer.WriteAttributeString("RelationshipType", context.XmlEnumConvert.ToString(entity.RelationshipType));
			writer.WriteAttributeString("IsLoopBack", XmlConvert.ToString(entity.IsLoopBack));
			// The delay value and its unit are written as separate attributes; both are needed to
			// interpret the delay.
			writer.WriteAttributeString("DelayDuration", XmlConvert.ToString(entity.DelayDuration));
			writer.WriteAttributeString("DelayDurationUnit", context.XmlEnumConvert.ToString(entity.DelayDurationUnit));
		}

		/// <summary>
		/// Writes the reference attributes of entity revision type <see cref="ControlFlow"/>.
		/// </summary>
		/// <param name="entity">The entity revision instance .</param>
		/// <param name="writer">The writer instance to write to.</param>
		/// <param name="context">The export context instance.</param>
		/// <remarks>This also exports the properties of the base class.</remarks>
		public override void WriteXmiReferenceAttributes(ControlFlowRevision entity, XmlWriter writer, RevisionExportContext context) {
			// Export properties of the base class too
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// Only the source activity is written as a reference attribute here; the target
			// activity is not written by this method.
			writer.WriteAttributeString("SourceActivity", context.ActivityRevisionExportInstance.GetXmiId(entity.GetSourceActivity(context.RevisionExportCache), context));
		}

		/// <summary>
		/// Writes the file stream references to associated entities
		/// </summary>
		/// <param name="entity">The ControlFlowRevision entity instance to be exported</param>
		/// <param name="entityIdentifier">The entityIdentifier</param>
		/// <param name="writer">The XML writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteFileStreamReferences(ControlFlowRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
			// Control flows inherit their file stream handling from the element exporter; this
			// class adds none of its own.
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Write the file streams
		/// </summary>
		/// <param name="entity">The ControlFlowRevision entity instance to be exported</param>
		/// <param name="entityIdentifier">The entityIdentifier</param>
		/// <param name="writer">The XML writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteFileStreams(ControlFlowRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the child entities with xmi element names
		/// </summary>
		/// <param name="entity">The controlFlowRevision entity</param>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="writer">The XML writer for output</param>
		/// <param name="context">The export context</param>
		public override void WriteXmiObjectElements(ControlFlowRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
			// Child elements come only from the element base part; a control flow adds none.
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}
		#endregion

		#region Mark methods
		/// <summary>
		/// Marks dependencies using external references to mark for export
		/// </summary>
		/// <param name="entity">The ControlFlowRevision entity to mark for export</param>
		/// <param name="entityIdentifier">The entity identifier of the entity</param>
		/// <param name="context">The export context</param>
		public override void MarkDependencies(ControlFlowRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
			// Mark dependencies of the base class too
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// Marking deferred property #2
			EntityIdentifier sourceActivityIdentifier = GetAssociatedSourceActivityIdentifier(entity, context);
			// The source activity identifier is dereferenced without a null check, so every
			// control flow is assumed to have a source activity.
			context.GetExporterInstance(sourceActivityIdentifier.Type).MarkForExport(sourceActivityIdentifier, context);
		}

		/// <summary>
		/// Marks children using external references to mark for export
		/// </summary>
		/// <param name="entity">The ControlFlowRevision entity</param>
		/// <param name="entityIdentifier">The entity identifier of the entity</param>
		/// <param name="context">The export context</param>
		public override void MarkChildren(ControlFlowRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
			// Mark children of the base class too
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}
		#endregion

		#region IEntityExport Members (ID Handling)
		/// <summary>
		/// Gets the value of the Uuid as string from the specified entity
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Uuid as string, otherwise null if not available</returns>
		public override string GetUuid(ControlFlowRevision entity, RevisionExportContext context) {
			// All three ids come from the element base exporter so the control flow shares the id
			// scheme of other elements.
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the value of the Ouid as string from the specified
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Ouid as string, otherwise null if not available</returns>
		public override string GetOuid(ControlFlowRevision entity, RevisionExportContext context) {
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the value of the Cuid as string from the specified entity
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Cuid as string, otherwise null if not available</returns>
		public override string GetCuid(ControlFlowRevision entity, RevisionExportContext context) {
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the entity identifier of this entity type
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context</param>
		/// <returns>The entity identifier as value</returns>
		public override object GetEntityIdentifier(ControlFlowRevision entity, RevisionExportContext context) {
			// The xmi id uses ControlFlowId, not the element base id, so references to control
			// flows must be built the same way.
			return entity.ControlFlowId;
		}

		/// <summary>
		/// Gets the Xmi:id of the entity, which will be written to an export file
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="context">The export context</param>
		/// <returns>The Xmi:id attribute value</returns> 
		public override string GetXmiId(ControlFlowRevision entity, RevisionExportContext context) {
			RevisionedEntityTypeAttribute revisedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// For example, an entity type named ControlFlow with id 7 gives "ControlFlow_7".
			return string.Format("{0}_{1}", revisedEntityAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the type attribute to the given xml writer instance
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="xmlWriter">The xml writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteTypeAttribute(ControlFlowRevision entity, XmlWriter xmlWriter, RevisionExportContext context) {
			// Determine the revisioned type of the entity and use that type as component attribute value.
			RevisionedEntityTypeAttribute revisedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// The prefix for the entities namespace must already be in scope on the writer,
			// otherwise writing the qualified name fails.
			xmlWriter.WriteQualifiedName(revisedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		#endregion
		#region Export helper methods
		/// <summary>
		/// Helper method for export which returns the EntityIdentifier of targetActivity of this entity
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="context">The export context</param>
		/// <returns>The EntityIdentifier</returns>
		private static EntityIdentifier GetParentTargetActivityIdentifier(ControlFlowRevision entity, RevisionExportContext context) {
			// The target activity is read from the property directly, not through the export
			// cache, unlike the source activity.
			ActivityRevision parentActivity = entity.TargetActivity;
			if (parentActivity != null) {
				return new EntityIdentifier(parentActivity.GetType(), EntityManager.GetIdentifier(parentActivity, context));
			}
			return null;
		}

		/// <summary>
		/// Gets the entity of this export instance by specifying the entity identifier
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="context">The export context</param>
		/// <returns>The entity</returns>
		public override ControlFlowRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context) {
			// The base lookup result is used without a null check.
			var entity = base.GetEntity(entityIdentifier, context);
			// Adjust setting to contextRevisionPoint (as set by the receiving effectivity filter)
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
		#endregion
		#region Helper methods
		/// <summary>
		/// Helper method for export which returns the EntityIdentifier of sourceActivity associated to this entity
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="context">The export context</param>
		private EntityIdentifier GetAssociatedSourceActivityIdentifier(ControlFlowRevision entity, RevisionExportContext context) {
			// Returns null when there is no source activity, which the marking step does not check
			// for.
			ActivityRevision sourceActivity = entity.GetSourceActivity(context.RevisionExportCache);
			if (sourceActivity != null) {
				return new EntityIdentifier(sourceActivity.GetType(), EntityManager.GetIdentifier(sourceActivity, context));
			} else {
				return null;
			}
		}
		#endregion
	}
}
