using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

/*<MdModelIndex>
  <DOMAIN_COMPONENT Name="EntityComponent" ID="c633d92a-47ba-4e2c-9dd8-2fdf4567fbc1">
    <FOLDER Name="ExportImportComponent" ID="7a8f4fc7-953d-465f-a6b9-d5e36bf5926d">
      <FILE Name="RevisionExport" ID="039fb38e-45ff-406e-9818-ed0a960030a4" Language="C#">
        <FILE_CLASSIFIER Classifier="CostCategoryRevision.cs#a0a32ddb-20fe-4372-9c2f-2d97a8256dc7">
          <CLASSIFIER Name="CostCategoryRevisionExport" ID="5e6a5cda-5e2c-422e-a4a4-a98b98bc3f79" />
        </FILE_CLASSIFIER>
      </FILE>
    </FOLDER>
  </DOMAIN_COMPONENT>
</MdModelIndex>*/namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport {
    #region Using directives

    #endregion

    /// <summary>
    /// Represents the export functionality to export a <see cref="CostCategory"/> revision instance
    /// </summary>
	public class CostCategoryRevisionExport : EntityRevisionExportBase<CostCategoryRevision, RevisionExportContext> {
		#region Export methods
		/// <summary>
		/// Writes the XMI column attributes of entity revision type <see cref="CostCategory"/>.
		/// </summary>
		/// <param name="entity">The entity revision instance.</param>
		/// <param name="writer">The writer instance to write to.</param>
		/// <param name="context">The export context instance.</param>

		public override void WriteXmiValueAttributes(CostCategoryRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context) {
			// Name and Description are optional: each is skipped when filtered out of this export
			// or when it is null, so an empty string is still written but a null is not.
			if (base.ExportProperty("Name", context)) {
				if (entity.Name != null) {
					writer.WriteAttributeString("Name", entity.Name);
				}
			
			}
			if (base.ExportProperty("Description", context)) {
				if (entity.Description != null) {
					writer.WriteAttributeString("Description", entity.Description);
				}
			
			}
		}

		/// <summary>
		/// Writes the reference attributes of entity revision type <see cref="CostCategory"/>.
		/// </summary>
		/// <param name="entity">The entity revision instance .</param>
		/// <param name="writer">The writer instance to write to.</param>
		/// <param name="context">The export context instance.</param>
		public override void WriteXmiReferenceAttributes(CostCategoryRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context) {
		}

		/// <summary>
		/// Writes the file stream references to associated entities
		/// </summary>
		/// <param name="entity">The CostCategoryRevision entity instance to be exported</param>
		/// <param name="entityIdentifier">The entityIdentifier</param>
		/// <param name="writer">The XML writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteFileStreamReferences(CostCategoryRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
			// There are no file streams for CostCategoryRevision
		}

		/// <summary>
		/// Write the file streams
		/// </summary>
		/// <param name="entity">The CostCategoryRevision entity instance to be exported</param>
		/// <param name="entityIdentifier">The entityIdentifier</param>
		/// <param name="writer">The XML writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteFileStreams(CostCategoryRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
		}

		/// <summary>
		/// Writes the child entities with xmi element names
		/// </summary>
		/// <param name="entity">The costCategoryRevision entity</param>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="writer">The XML writer for output</param>
		/// <param name="context">The export context</param>
		public override void WriteXmiObjectElements(CostCategoryRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context) {
		}
		#endregion

		#region Mark methods
		/// <summary>
		/// Marks dependencies using external references to mark for export
		/// </summary>
		/// <param name="entity">The CostCategoryRevision entity to mark for export</param>
		/// <param name="entityIdentifier">The entity identifier of the entity</param>
		/// <param name="context">The export context</param>
		public override void MarkDependencies(CostCategoryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
			// Mark parent

			EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
			// A cost category is always treated as a child of a project; HasParent is set even
			// before the project identifier is checked.
			entityIdentifier.HasParent = true;
			// The project identifier is dereferenced without a null check, although
			// GetParentProjectIdentifier returns null when no project is found, so a cost category
			// is assumed to always have a project.
			context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
			// "CostCategories" must match the collection name the project exporter uses to nest
			// its cost categories.
			this.AddMarkedChildEntity(parentProjectIdentifier, "CostCategories", entityIdentifier, context);
		}

		/// <summary>
		/// Marks children using external references to mark for export
		/// </summary>
		/// <param name="entity">The CostCategoryRevision entity</param>
		/// <param name="entityIdentifier">The entity identifier of the entity</param>
		/// <param name="context">The export context</param>
		public override void MarkChildren(CostCategoryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
		}
		#endregion

		#region IEntityExport Members (ID Handling)
		/// <summary>
		/// Gets the value of the Uuid as string from the specified entity
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Uuid as string, otherwise null if not available</returns>
		public override string GetUuid(CostCategoryRevision entity, RevisionExportContext context) {
			// XmlConvert gives the culture-independent XML form of the id.
			return System.Xml.XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Gets the value of the Ouid as string from the specified
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Ouid as string, otherwise null if not available</returns>
		public override string GetOuid(CostCategoryRevision entity, RevisionExportContext context) {
			return System.Xml.XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the value of the Cuid as string from the specified entity
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context providing the UUID to modify</param>
		/// <returns>The Cuid as string, otherwise null if not available</returns>
		public override string GetCuid(CostCategoryRevision entity, RevisionExportContext context) {
			return System.Xml.XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets the entity identifier of this entity type
		/// </summary>
		/// <param name="entity">The entity to process</param>
		/// <param name="context">The export context</param>
		/// <returns>The entity identifier as value</returns>
		public override object GetEntityIdentifier(CostCategoryRevision entity, RevisionExportContext context) {
			// CostCategoryId is the id part of the xmi id, so it must be unique among cost
			// categories.
			return entity.CostCategoryId;
		}

		/// <summary>
		/// Gets the Xmi:id of the entity, which will be written to an export file
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="context">The export context</param>
		/// <returns>The Xmi:id attribute value</returns> 
		public override string GetXmiId(CostCategoryRevision entity, RevisionExportContext context) {
			RevisionedEntityTypeAttribute revisedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// For example, an entity type named CostCategory with id 3 gives "CostCategory_3".
			return string.Format("{0}_{1}", revisedEntityAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the type attribute to the given xml writer instance
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="xmlWriter">The xml writer instance</param>
		/// <param name="context">The export context</param>
		public override void WriteTypeAttribute(CostCategoryRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context) {
			// Determine the revisioned type of the entity and use that type as component attribute value.
			RevisionedEntityTypeAttribute revisedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// The entities namespace must already be declared in the writer's scope for a prefix
			// to be written here.
			xmlWriter.WriteQualifiedName(revisedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		#endregion
		#region Export helper methods
		/// <summary>
		/// Helper method for export which returns the EntityIdentifier of project associated to this entity
		/// </summary>
		/// <param name="entity">The entity instance</param>
		/// <param name="context">The export context</param>
		private static EntityIdentifier GetParentProjectIdentifier(CostCategoryRevision entity, RevisionExportContext context) {
			// The project is resolved through the export cache at the entity's context revision
			// point.
			ProjectRevision project = entity.GetProject(context.RevisionExportCache);
			if (project != null) {
				return new EntityIdentifier(project.GetType(), EntityManager.GetIdentifier(project, context));
			}
			return null;
		}

		/// <summary>
		/// Gets the entity of this export instance by specifying the entity identifier
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="context">The export context</param>
		/// <returns>The entity</returns>
		public override CostCategoryRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context) {
			var entity = base.GetEntity(entityIdentifier, context);
			// Pins the entity to the receiver's revision point so related records such as its
			// project resolve at that point.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
		#endregion
		#region Helper methods
		#endregion
	}
}
