/*
 * Serializes VariationRevision entities to XMI by implementing the hooks of
 * EntityRevisionExportBase. Value and reference attributes, file streams, object elements,
 * dependency and child marking, and the Uuid, Ouid and Cuid strings all pass straight through to
 * context.IElementRevisionExportInstance. These members therefore behave exactly as they do for
 * other types sharing that exporter. This class computes only the identifier from VariationId, the
 * XMI id, the xmi:type attribute, and the loaded entity's revision point.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{

	/// <summary>
	/// Handles Export of VariationRevisions
	/// </summary>
	public class VariationRevisionExport : EntityRevisionExportBase<VariationRevision,RevisionExportContext>
	{

		public override void WriteXmiValueAttributes(VariationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Passes the same writer through, so attributes are added to the element the writer
			// has open.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(VariationRevision entity, XmlWriter writer,
		   RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(VariationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(VariationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(VariationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(VariationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Which related entities the export pulls in is left to the shared exporter.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(VariationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(VariationRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}
		public override string GetOuid(VariationRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}
		public override string GetCuid(VariationRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
		public override Object GetEntityIdentifier(VariationRevision entity, RevisionExportContext context)
		{
			// VariationId is the identifier, returned boxed and reused by GetXmiId.
			return entity.VariationId;
		}
		public override string GetXmiId(VariationRevision entity, RevisionExportContext context)
		{
			// The attribute lookup uses the runtime type of the entity.
			var type = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Type name and identifier are joined by an underscore: type X with identifier 3 gives
			// "X_3", and a null identifier gives "X_".
			return String.Format("{0}_{1}", type.EntityType.Name, GetEntityIdentifier(entity, context));
		}
		public override void WriteTypeAttribute(VariationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var type = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes the type attribute in the XMI namespace. Its value is the type name qualified
			// by context.EntitiesNamespace, with the prefix resolved by the writer from the
			// declarations in scope.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(type.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override VariationRevision GetEntity(EntityIdentifier entityIdentifier,RevisionExportContext context)
		{
			var result = base.GetEntity(entityIdentifier, context);
			// The entity from the base class gets the context's revision point id before it is
			// returned.
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}

	}
}
