/*
 * Serializes an enumeration value revision to XMI by forwarding ten of its overrides to
 * context.IElementRevisionExportInstance, the element-level exporter, rather than to the type
 * exporter used by enumerations and delegates. The value-attribute pass appends TechnicalName,
 * Value, Note and MddId after the element attributes. No references or dependencies are added
 * beyond the element ones. Ids combine the entity type name with IEnumerationValueId, and
 * GetEntity stamps each revision it loads with the context's revision point id.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IEnumerationValueRevisionExport : EntityRevisionExportBase<IEnumerationValueRevision,RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IEnumerationValueRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Element-level attributes come first; the value's own attributes follow on the same
			// element.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// TechnicalName is written unconditionally, unlike Value and Note, so it is not
			// affected by the context's property selection.
			writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
			// Value is omitted when the context deselects it or when it is null.
			if (ExportProperty("Value", context) && entity.Value != null)
			{
				writer.WriteAttributeString("Value", entity.Value);
			}
			// Same double gate as Value: deselected or null means no attribute.
			if (ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
			// XmlConvert keeps the number's text independent of the current culture.
			writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
		}

		public override void WriteXmiReferenceAttributes(IEnumerationValueRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Only the element-level references are written; an enumeration value adds none.
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

		}

		public override void WriteFileStreamReferences(IEnumerationValueRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IEnumerationValueRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IEnumerationValueRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IEnumerationValueRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Dependency marking is left entirely to the element exporter.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IEnumerationValueRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IEnumerationValueRevision entity, RevisionExportContext context)
		{
			 return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IEnumerationValueRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IEnumerationValueRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IEnumerationValueRevision entity, RevisionExportContext context)
		{
			// This id becomes the suffix of the XMI id, so it must be unique among enumeration
			// values.
			return entity.IEnumerationValueId;
		}

		public override string GetXmiId(IEnumerationValueRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute rAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The name part comes from the runtime type's RevisionedEntityTypeAttribute: a type
			// named Foo with identifier 3 gives Foo_3.
			return $"{rAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		public override void WriteTypeAttribute(IEnumerationValueRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute rAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// xmi:type is written in the XMI namespace, its value a qualified name using the
			// prefix bound to context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(rAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IEnumerationValueRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			IEnumerationValueRevision entity = base.GetEntity(entityIdentifier, context);
			// The context's revision point id is set on every value loaded during this export.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
