/*
 * Serializes VariationAssetRevision entities to XMI by filling in the hooks of
 * EntityRevisionExportBase. Most hooks are forwarded unchanged to the exporter held in
 * context.IDependsRelationshipRevisionExportInstance, so the output for these members is whatever
 * that shared exporter produces. Those hooks cover value and reference attributes, file streams,
 * object elements, dependency and child marking, and the Uuid, Ouid and Cuid strings. The class
 * itself supplies only the entity identifier, the XMI id built from it, the xmi:type attribute and
 * entity loading. All shared state comes from the RevisionExportContext passed into every call.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{

	/// <summary>
	/// Handles Export of VariationAssetRevisions
	/// </summary>
	public class VariationAssetRevisionExport : EntityRevisionExportBase<VariationAssetRevision,RevisionExportContext>
	{

		public override void WriteXmiValueAttributes(VariationAssetRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The entity, writer and context are passed through as they are, so the attributes
			// land on whichever element the writer currently has open.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context); ;
		}

		public override void WriteXmiReferenceAttributes(VariationAssetRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context); ;
		}

		public override void WriteFileStreamReferences(VariationAssetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(VariationAssetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(VariationAssetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(VariationAssetRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Which related entities are marked for export is decided by the shared exporter, not
			// by this class.
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(VariationAssetRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(VariationAssetRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}
		public override string GetOuid(VariationAssetRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}
		public override string GetCuid(VariationAssetRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}
		public override Object GetEntityIdentifier(VariationAssetRevision entity, RevisionExportContext context)
		{
			// VariationAssetId is the identifier; it is returned boxed as Object and also feeds
			// GetXmiId.
			return entity.VariationAssetId;
		}
		public override string GetXmiId(VariationAssetRevision entity, RevisionExportContext context)
		{
			// The type comes from the attribute on the entity's runtime type, not on the generic
			// parameter.
			var type = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Joins the type name and the identifier with an underscore: a type named X with
			// identifier 7 gives "X_7". String.Format renders a null identifier as empty, giving
			// "X_".
			return String.Format("{0}_{1}", type.EntityType.Name, GetEntityIdentifier(entity, context));
		}
		public override void WriteTypeAttribute(VariationAssetRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var type = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The attribute sits in the XMI namespace. Its value is the type name qualified by
			// context.EntitiesNamespace, and the writer resolves that namespace's prefix from the
			// declarations in scope. The qualified name must be written between the start and end
			// calls.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(type.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override VariationAssetRevision GetEntity(EntityIdentifier entityIdentifier,RevisionExportContext context)
		{
			var result = base.GetEntity(entityIdentifier, context);
			// After the base class loads the entity, the context's revision point id is copied
			// onto it. The returned revision then carries the point this export runs against.
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}

	}
}
