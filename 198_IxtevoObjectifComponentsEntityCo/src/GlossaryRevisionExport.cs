/*
 * Exports a glossary revision to XMI and hands attributes, references, file streams, child
 * elements, dependencies, children and the uuid, ouid and cuid values to
 * context.IElementRevisionExportInstance. It adds nothing of its own to any of these. It does
 * supply GlossaryId as the identifier, build the XMI id from the type name and that identifier,
 * write xmi:type, and stamp the context's revision point onto each loaded revision.
 */
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class GlossaryRevisionExport : EntityRevisionExportBase<GlossaryRevision, RevisionExportContext>
	{
		/// <summary>
		/// A glossary has exactly the shared element attributes, with no glossary-specific values.
		/// </summary>
		public override void WriteXmiValueAttributes(GlossaryRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(GlossaryRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}
		
		public override void WriteFileStreamReferences(GlossaryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}
		
		public override void WriteFileStreams(GlossaryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
		
		public override void WriteXmiObjectElements(GlossaryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(GlossaryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Only the element's children are marked here, so WriteXmiObjectElements has no glossary
		/// child to look up.
		/// </summary>
		public override void MarkChildren(GlossaryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(GlossaryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}
		
		public override string GetOuid(GlossaryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}
		
		public override string GetCuid(GlossaryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
		
		/// <summary>
		/// GlossaryId is the identifier that GetXmiId joins to the type name.
		/// </summary>
		public override object GetEntityIdentifier(GlossaryRevision entity, RevisionExportContext context)
		{
			  return entity.GlossaryId;
		}
		
		/// <summary>
		/// The type name comes from the RevisionedEntityTypeAttribute on the runtime type. For
		/// example, a type named X with identifier 7 gives "X_7".
		/// </summary>
		public override string GetXmiId(GlossaryRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return $"{typeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}
		
		/// <summary>
		/// This writes xmi:type in the XMI namespace as a qualified name in
		/// context.EntitiesNamespace.
		/// </summary>
		public override void WriteTypeAttribute(GlossaryRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(typeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// The base loads the revision, and then it takes the export's revision point from the
		/// context before it is returned.
		/// </summary>
		public override GlossaryRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			GlossaryRevision entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

	}
}
