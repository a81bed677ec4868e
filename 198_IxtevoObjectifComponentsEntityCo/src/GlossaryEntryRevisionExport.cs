/*
 * Writes one glossary-entry revision to an XMI stream and supplies the ids and the type name that
 * identify it. Nearly all members pass the same entity, writer and context on to
 * context.IElementRevisionExportInstance, so generic element data, file streams, child elements
 * and dependency marking come from that shared exporter. This class adds the optional
 * GlossaryEntryDescription attribute. It builds the identifier, XMI id and xmi:type attribute from
 * the entity's own id and its RevisionedEntityTypeAttribute. GetEntity stamps the context's
 * ContextRevisionPointId onto each revision it loads.
 */
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class GlossaryEntryRevisionExport : EntityRevisionExportBase<GlossaryEntryRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(GlossaryEntryRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared element attributes are written first, and the description is then added
			// to the same open element.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// A null description writes no attribute, which keeps it distinct from an empty one.
			if (ExportProperty("GlossaryEntryDescription", context) && entity.GlossaryEntryDescription != null)
			{
				// ExportProperty checks the same literal name that is used here as the attribute
				// name, so the two strings must be kept in step.
				writer.WriteAttributeString("GlossaryEntryDescription", entity.GlossaryEntryDescription);
			}
		}

		public override void WriteXmiReferenceAttributes(GlossaryEntryRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(GlossaryEntryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(GlossaryEntryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(GlossaryEntryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(GlossaryEntryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(GlossaryEntryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(GlossaryEntryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(GlossaryEntryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(GlossaryEntryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(GlossaryEntryRevision entity, RevisionExportContext context)
		{
			// GlossaryEntryId is returned boxed as object, and GetXmiId formats it after the type
			// name.
			return entity.GlossaryEntryId;
		}

		public override string GetXmiId(GlossaryEntryRevision entity, RevisionExportContext context)
		{
			// The XMI id joins the revisioned entity type's name and the entity id with an
			// underscore, so a type named GlossaryEntry with id 42 gives "GlossaryEntry_42". The
			// attribute is looked up on entity.GetType(), the runtime class.
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(GlossaryEntryRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The xmi:type attribute sits in the XMI namespace. Its value is a qualified name in
			// context.EntitiesNamespace whose prefix the writer resolves, and the start and end
			// calls must stay paired around it.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override GlossaryEntryRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			GlossaryEntryRevision retval = base.GetEntity(entityIdentifier, context);
			// Every revision returned from here carries the context's ContextRevisionPointId,
			// replacing whatever value base.GetEntity left on it.
			retval.ContextRevisionPointId = context.ContextRevisionPointId;

			return retval;
		}
	}
}
