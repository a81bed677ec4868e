/*
 * Exports a customized view type extension revision by treating it as a generic element. Nearly
 * every step is forwarded to context.IElementRevisionExportInstance, which writes the shared
 * attributes, file streams and nested elements and marks dependencies and children. The only
 * additions are two extension uuid attributes, written after the element's own values. The entity
 * identifier, the XMI id and the type attribute are computed here from
 * CustomizedViewTypeExtensionId, and GetEntity stamps the context revision point on each loaded
 * entity.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class CustomizedViewTypeExtensionRevisionExport : EntityRevisionExportBase<CustomizedViewTypeExtensionRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(CustomizedViewTypeExtensionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The element exporter writes its attributes first, and the two uuids follow with no
			// ExportProperty or null check.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("ExtensionUuid", XmlConvert.ToString(entity.ExtensionUuid));
			writer.WriteAttributeString("CustomizedExtensionUuid", XmlConvert.ToString(entity.CustomizedExtensionUuid));
		}

		public override void WriteXmiReferenceAttributes(CustomizedViewTypeExtensionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// File streams, object elements, dependency marking and child marking all run the element
		/// exporter's logic unchanged, so any change there also affects extensions.
		/// </summary>
		public override void WriteFileStreamReferences(CustomizedViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(CustomizedViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(CustomizedViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(CustomizedViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(CustomizedViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Uuid, Ouid and Cuid come from the element exporter, while the XMI id below is built
		/// locally from CustomizedViewTypeExtensionId.
		/// </summary>
		public override string GetUuid(CustomizedViewTypeExtensionRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(CustomizedViewTypeExtensionRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(CustomizedViewTypeExtensionRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(CustomizedViewTypeExtensionRevision entity, RevisionExportContext context)
		{
			return entity.CustomizedViewTypeExtensionId;
		}

		/// <summary>
		/// The id format is the entity type name, an underscore and the extension id, so a type
		/// named X with id 7 gives "X_7".
		/// </summary>
		public override string GetXmiId(CustomizedViewTypeExtensionRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes xmi:type as the entity type name qualified by context.EntitiesNamespace, inside
		/// the XMI namespace.
		/// </summary>
		public override void WriteTypeAttribute(CustomizedViewTypeExtensionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override CustomizedViewTypeExtensionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Sets ContextRevisionPointId on every loaded entity, so the entity handed back
			// already carries the export's revision point.
			var entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
