/*
 * Serializes VariationPointRevision entities to XMI through the overridable hooks of
 * EntityRevisionExportBase. Attribute and element writing, file stream references and contents,
 * dependency and child marking, and the Uuid, Ouid and Cuid strings are all forwarded to
 * context.IElementRevisionExportInstance with the same arguments. As a result, this type's output
 * for those parts matches the shared element exporter. Only the identifier, the XMI id, the
 * xmi:type attribute and entity loading are computed here. These use the context's entities
 * namespace and revision point id.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{

	/// <summary>
	/// Handles Export of VariationPointRevisions
	/// </summary>
	public class VariationPointRevisionExport : EntityRevisionExportBase<VariationPointRevision,RevisionExportContext>
	{

		public override void WriteXmiValueAttributes(VariationPointRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Forwarding keeps the writer's position unchanged, so the attributes go onto the
			// element currently open.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(VariationPointRevision entity, XmlWriter writer,
		   RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Both file stream hooks receive the same entityIdentifier that the base class resolves,
		/// and are handled entirely by the shared exporter.
		/// </summary>
		public override void WriteFileStreamReferences(VariationPointRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(VariationPointRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(VariationPointRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(VariationPointRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(VariationPointRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(VariationPointRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}
		public override string GetOuid(VariationPointRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}
		public override string GetCuid(VariationPointRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
		public override Object GetEntityIdentifier(VariationPointRevision entity, RevisionExportContext context)
		{
			// VariationPointId serves as the identifier, boxed as Object; GetXmiId depends on it.
			return entity.VariationPointId;
		}
		public override string GetXmiId(VariationPointRevision entity, RevisionExportContext context)
		{
			// The type name is taken from the attribute found on entity.GetType(), so it follows
			// the runtime type.
			var type = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// For a type named X and identifier 12, this yields "X_12"; a null identifier formats
			// as empty, giving "X_".
			return String.Format("{0}_{1}", type.EntityType.Name, GetEntityIdentifier(entity, context));
		}
		public override void WriteTypeAttribute(VariationPointRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var type = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The type attribute is written in the XMI namespace. Its qualified-name value uses
			// context.EntitiesNamespace, whose prefix the writer looks up among the namespaces in
			// scope. The start, value and end calls must stay in this order.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(type.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override VariationPointRevision GetEntity(EntityIdentifier entityIdentifier,RevisionExportContext context)
		{
			var result = base.GetEntity(entityIdentifier, context);
			// The revision loaded by the base class is stamped with the context's revision point
			// id before it is returned to the export.
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}

	}
}
