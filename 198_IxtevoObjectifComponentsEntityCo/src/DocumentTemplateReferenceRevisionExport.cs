/*
 * Exports a revision of a document template reference as an XMI element. Almost all of the work is
 * handed to the shared depends-relationship exporter held in the context: attributes, file
 * streams, child elements, dependency and child marking, and the UUID, OUID and CUID values. This
 * class adds only the BookmarkName attribute, the entity's own identifier, the XMI id and xmi:type
 * attribute built from the revisioned entity type, and the revision-point stamp on entities loaded
 * through GetEntity.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class DocumentTemplateReferenceRevisionExport : EntityRevisionExportBase<DocumentTemplateReferenceRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(DocumentTemplateReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared depends-relationship attributes are written first, so BookmarkName always
			// follows them in the element's attribute order.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("BookmarkName", entity.BookmarkName);
		}

		public override void WriteXmiReferenceAttributes(DocumentTemplateReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Neither file streams, child elements, dependency marking nor child marking add anything
		/// here; each is passed unchanged to the depends-relationship exporter.
		/// </summary>
		public override void WriteFileStreamReferences(DocumentTemplateReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(DocumentTemplateReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(DocumentTemplateReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(DocumentTemplateReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(DocumentTemplateReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(DocumentTemplateReferenceRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(DocumentTemplateReferenceRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(DocumentTemplateReferenceRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// DocumentTemplateReferenceId is the identity that GetXmiId embeds, so it must stay unique
		/// among entities of the same revisioned type.
		/// </summary>
		public override object GetEntityIdentifier(DocumentTemplateReferenceRevision entity, RevisionExportContext context)
		{
			return entity.DocumentTemplateReferenceId;
		}

		public override string GetXmiId(DocumentTemplateReferenceRevision entity, RevisionExportContext context)
		{
			// The attribute is looked up from the runtime type, not the generic parameter. For
			// example, an entity type named Foo with identifier 42 gives the XMI id "Foo_42".
			RevisionedEntityTypeAttribute revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisionedEntityType.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(DocumentTemplateReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes xmi:type in the OMG XMI namespace. Its value is the entity type name,
			// qualified with the prefix that the writer has bound to context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override DocumentTemplateReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			DocumentTemplateReferenceRevision entity = base.GetEntity(entityIdentifier, context);
			// The entity loaded by the base class is stamped with the export's revision point, so
			// callers receive it tied to the same point as the rest of this export.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
