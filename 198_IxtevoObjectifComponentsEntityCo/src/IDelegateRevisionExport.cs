/*
 * Serializes a delegate revision to XMI by layering its own fields on top of the exporter for its
 * type base, context.ITypeRevisionExportInstance, which ten of the overrides call first or return
 * outright. On top of that it writes Note, MddId, AccessType and Specifiers, and it handles the
 * return type twice: once as an id reference in WriteXmiReferenceAttributes and once as a
 * dependency queued in MarkDependencies. GetEntity stamps each revision it loads with the
 * context's revision point id.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IDelegateRevisionExport : EntityRevisionExportBase<IDelegateRevision,RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IDelegateRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared type-level attributes go out first, so the delegate-specific attributes
			// follow them on the same element.
			context.ITypeRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Note is optional twice over: the context can switch the property off through
			// ExportProperty, and a null note writes no attribute at all rather than an empty one.
			if (ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
			// XmlConvert renders the value culture-invariantly, so the text does not change with
			// the machine's locale.
			writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
			// Enum text comes from the context's converter, so every exporter sharing the context
			// spells enum values the same way.
			writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
			writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
		}

		public override void WriteXmiReferenceAttributes(IDelegateRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

			// The return type is resolved through the export cache; when there is none, the
			// ReturnType attribute is simply omitted.
			ITypeRevision associatedType = entity.GetReturnType(context.RevisionExportCache);
			if (associatedType != null)
			{
				// The reference value is the XMI id produced by the type exporter, so it matches
				// the id that exporter writes on the referenced element.
				writer.WriteAttributeString("ReturnType", context.ITypeRevisionExportInstance.GetXmiId(associatedType,context));
			}
		}

		public override void WriteFileStreamReferences(IDelegateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IDelegateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IDelegateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IDelegateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// ReturnType
			EntityIdentifier associatedItem_ReturnType = GetAssociatedReturnTypeIdentifier(entity, context);
			if (associatedItem_ReturnType != null)
			{
				// The exporter is looked up by the return type's runtime class, so a derived type
				// revision is marked by its own exporter rather than the base one.
				context.GetExporterInstance(associatedItem_ReturnType.Type).MarkForExport(associatedItem_ReturnType, context);
			}
		}

		public override void MarkChildren(IDelegateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.ITypeRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IDelegateRevision entity, RevisionExportContext context)
		{
			 return context.ITypeRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IDelegateRevision entity, RevisionExportContext context)
		{
			return context.ITypeRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IDelegateRevision entity, RevisionExportContext context)
		{
			return context.ITypeRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IDelegateRevision entity, RevisionExportContext context)
		{
			// This id feeds GetXmiId, so it must be unique among delegates for the XMI ids to be
			// unique.
			return entity.IDelegateId;
		}

		public override string GetXmiId(IDelegateRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute rAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The prefix comes from the runtime type's RevisionedEntityTypeAttribute, e.g. an
			// entity type named Foo and an identifier 42 give Foo_42.
			return $"{rAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		public override void WriteTypeAttribute(IDelegateRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute rAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes xmi:type in the XMI namespace; the value is a qualified name whose prefix is
			// taken from the one bound to context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(rAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		/// <summary>
		/// Builds the identifier from the return type's runtime class plus the id EntityManager
		/// derives for it, returning null when the delegate has no return type.
		/// </summary>
		private EntityIdentifier GetAssociatedReturnTypeIdentifier(IDelegateRevision entity, RevisionExportContext context)
		{
			ITypeRevision associatedItem = entity.GetReturnType(context.RevisionExportCache);
			if (associatedItem != null)
			{
				return new EntityIdentifier(associatedItem.GetType(), EntityManager.GetIdentifier(associatedItem, context));
			}
			return null;
		}

		public override IDelegateRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			IDelegateRevision entity = base.GetEntity(entityIdentifier, context);
			// The revision point id comes from the export context, not from storage, so every
			// entity loaded during one export carries the same point; base.GetEntity must return
			// an entity for this assignment to succeed.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
