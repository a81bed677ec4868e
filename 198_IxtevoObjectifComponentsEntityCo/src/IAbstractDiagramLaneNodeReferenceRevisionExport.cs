/*
 * Exports revisions of a diagram lane node reference to XMI. Almost every step is handed to the
 * shared diagram element exporter held in the context, and this exporter adds only the link to the
 * node's lane. The lane shows up in two places: WriteXmiReferenceAttributes writes the lane's XMI
 * id as an attribute, and MarkDependencies queues the lane itself for export. Both read the lane
 * through context.RevisionExportCache. Identity is built from the entity's own id property, and
 * GetEntity stamps each fetched revision with the context's revision point.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IAbstractDiagramLaneNodeReferenceRevisionExport : EntityRevisionExportBase<IAbstractDiagramLaneNodeReferenceRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IAbstractDiagramLaneNodeReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(IAbstractDiagramLaneNodeReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The AbstractDiagramLane attribute is written only when a lane is found, so a node
			// reference without a lane has no such attribute at all. Its value comes from the lane
			// exporter's GetXmiId, so it matches the EntityTypeName_id string that the lane's own
			// element uses.
			IAbstractDiagramLaneRevision abstractDiagramLane = entity.GetAbstractDiagramLane(context.RevisionExportCache);
			if (abstractDiagramLane != null)
			{
				writer.WriteAttributeString("AbstractDiagramLane", context.IAbstractDiagramLaneRevisionExportInstance.GetXmiId(abstractDiagramLane, context));
			}
		}

		public override void WriteFileStreamReferences(IAbstractDiagramLaneNodeReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IAbstractDiagramLaneNodeReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IAbstractDiagramLaneNodeReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IAbstractDiagramLaneNodeReferenceRevision entity,
			EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// This is null when the link has no lane, and then there is no lane to mark.
			var abstractDiagramLaneIdentifier = GetAssociatedAbstractDiagramLaneIdentifier(entity, context);
			// The exporter is chosen from the lane's runtime type, which is stored in the
			// identifier, so a lane subtype is marked by the exporter registered for that type.
			if (abstractDiagramLaneIdentifier != null)
				context.GetExporterInstance(abstractDiagramLaneIdentifier.Type)
					.MarkForExport(abstractDiagramLaneIdentifier, context);
		}

		public override void MarkChildren(IAbstractDiagramLaneNodeReferenceRevision entity, EntityIdentifier entityIdentifier,
			RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IAbstractDiagramLaneNodeReferenceRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractDiagramLaneNodeReferenceRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractDiagramLaneNodeReferenceRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IAbstractDiagramLaneNodeReferenceRevision entity, RevisionExportContext context)
		{
			return entity.IAbstractDiagramLaneNodeReferenceId;
		}
		
		public override string GetXmiId(IAbstractDiagramLaneNodeReferenceRevision entity, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The id joins two parts: the entity type named by RevisionedEntityTypeAttribute on
			// the runtime revision type, and the value of GetEntityIdentifier. For a type named T
			// and identifier 7, the result is T_7.
			return $"{revisionedEntityType.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		public override void WriteTypeAttribute(IAbstractDiagramLaneNodeReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Emits xmi:type in the XMI namespace, with the entity type name qualified by
			// context.EntitiesNamespace rather than the revision class name.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		
		private EntityIdentifier GetAssociatedAbstractDiagramLaneIdentifier(IAbstractDiagramLaneNodeReferenceRevision entity, RevisionExportContext context)
		{
			var associatedObject = entity.GetAbstractDiagramLane(context.RevisionExportCache);

			// Returns null instead of an identifier when the lane is absent. Otherwise it pairs
			// the lane's runtime type with the id that EntityManager resolves for it.
			return associatedObject != null 
				? new EntityIdentifier(associatedObject.GetType(), EntityManager.GetIdentifier(associatedObject, context))
				: null;
		}

		public override IAbstractDiagramLaneNodeReferenceRevision GetEntity(EntityIdentifier entityIdentifier,
			RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// Every entity returned here carries the context's ContextRevisionPointId, overwriting
			// whatever value the base lookup left on it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
