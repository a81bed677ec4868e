/*
 * Exports an ImportRevision to XMI by forwarding nearly every step to the
 * IDependsRelationshipRevision exporter on the RevisionExportContext. As a result, its attributes,
 * references, file streams, child and dependency marking and uuid/ouid/cuid are those of a depends
 * relationship. This class adds only the Kind attribute and takes the identifier from ImportId. It
 * builds the XMI id and xmi:type from the runtime type's RevisionedEntityTypeAttribute and stamps
 * the context's revision point on each loaded entity.
 */
using System.Xml;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class ImportRevisionExport : EntityRevisionExportBase<ImportRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(ImportRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The relationship's own value attributes are written before Kind. The enum is turned
			// into text by the context's XmlEnumConvert rather than by ToString.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));
		}

		public override void WriteXmiReferenceAttributes(ImportRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(ImportRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ImportRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(ImportRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// No extra dependencies are marked here, so whatever the relationship exporter marks is
		/// all this entity pulls into the export.
		/// </summary>
		public override void MarkDependencies(ImportRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(ImportRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(ImportRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ImportRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ImportRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(ImportRevision entity, RevisionExportContext context)
		{
			// ImportId, not an inherited id, identifies the entity, and it is the part after the
			// underscore in GetXmiId.
			return entity.ImportId;
		}

		public override string GetXmiId(ImportRevision entity, RevisionExportContext context)
		{
			// The name is read from the runtime type's attribute. If that attribute names the
			// entity type Import and ImportId is 5, the result is "Import_5".
			var revisionType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisionType.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(ImportRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The type attribute goes in the XMI namespace, with a value qualified by
			// context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override ImportRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The revision point from the context is attached after loading, so the returned
			// entity carries it into the write and mark calls.
			ImportRevision entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
