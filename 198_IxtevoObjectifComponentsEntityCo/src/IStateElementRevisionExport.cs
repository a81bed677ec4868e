/*
 * Exports state element revisions to XMI by passing nearly every step, from writing attributes,
 * file streams and nested elements to marking dependencies and children and returning the three id
 * strings, to the generic element exporter held on the context, so a state element writes what a
 * generic element writes. Identity and typing are computed here: the identifier is
 * IStateElementId, the XMI id joins the revisioned entity type name with that identifier, and the
 * type attribute is a qualified name in the context's entities namespace. Entities fetched through
 * GetEntity carry the context's revision point.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IStateElementRevisionExport : EntityRevisionExportBase<IStateElementRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IStateElementRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(IStateElementRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(IStateElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IStateElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IStateElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IStateElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IStateElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IStateElementRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IStateElementRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IStateElementRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
		
		/// <summary>
		/// The identifier is IStateElementId; GetXmiId builds on it, and the state machine exporter
		/// uses that XMI id for its InitialState reference.
		/// </summary>
		public override object GetEntityIdentifier(IStateElementRevision entity, RevisionExportContext context)
		{
			return entity.IStateElementId;
		}

		public override string GetXmiId(IStateElementRevision entity, RevisionExportContext context)
		{
			// The attribute is read from the runtime type, so a derived revision class resolves
			// its own attribute; with an entity type named StateElement and identifier 42 the
			// result is "StateElement_42".
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(IStateElementRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes the type attribute in the XMI namespace; its value is the entity type name
			// qualified by whatever prefix the writer has bound to EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IStateElementRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			IStateElementRevision entity = base.GetEntity(entityIdentifier, context);
			// The stamp is applied after the base lookup, so every caller of GetEntity gets a
			// revision carrying the export's revision point.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
