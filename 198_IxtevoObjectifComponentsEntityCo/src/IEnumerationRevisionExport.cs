/*
 * Serializes an enumeration revision to XMI by forwarding ten of its overrides to
 * context.ITypeRevisionExportInstance, the exporter for its type base, and adding only what an
 * enumeration has beyond that. The value-attribute pass appends Note, MddId, AccessType and
 * Specifiers after the base attributes. Unlike the delegate exporter, it adds no references or
 * dependencies of its own, so reference writing and marking are exactly the base type's. Ids are
 * built from IEnumerationId and the entity type name, and GetEntity stamps each revision it loads
 * with the context's revision point id.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IEnumerationRevisionExport : EntityRevisionExportBase<IEnumerationRevision,RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IEnumerationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Base type attributes are written first, then the enumeration's own on the same
			// element.
			context.ITypeRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Skipped either when the context turns the Note property off or when the note is
			// null, so no empty attribute appears.
			if (ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
			// XmlConvert gives culture-invariant text for the numeric value.
			writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
			// Uses the context's shared enum converter so the spelling matches other exporters in
			// the same run.
			writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
			writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
		}

		public override void WriteXmiReferenceAttributes(IEnumerationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// No enumeration-specific references exist, so only the type-level references are
			// written.
			context.ITypeRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(IEnumerationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IEnumerationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IEnumerationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IEnumerationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// No extra dependencies are marked here; the values' own marking, if any, happens in
			// their exporter.
			context.ITypeRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IEnumerationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IEnumerationRevision entity, RevisionExportContext context)
		{
			 return context.ITypeRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IEnumerationRevision entity, RevisionExportContext context)
		{
			return context.ITypeRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IEnumerationRevision entity, RevisionExportContext context)
		{
			return context.ITypeRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IEnumerationRevision entity, RevisionExportContext context)
		{
			// This id is the suffix of the XMI id, so it must be unique among enumerations.
			return entity.IEnumerationId;
		}

		public override string GetXmiId(IEnumerationRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute rAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// With an entity type named Foo and identifier 7 the result is Foo_7; the name comes
			// from the runtime type's attribute.
			return $"{rAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		public override void WriteTypeAttribute(IEnumerationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute rAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Emits xmi:type as a qualified name whose prefix is the one bound to
			// context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(rAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IEnumerationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			IEnumerationRevision entity = base.GetEntity(entityIdentifier, context);
			// Every revision loaded during this export is pinned to the context's revision point
			// id.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
