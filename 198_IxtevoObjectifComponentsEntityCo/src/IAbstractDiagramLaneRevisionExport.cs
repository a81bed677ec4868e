/*
 * Exports revisions of an abstract diagram lane to XMI by delegating to the shared diagram element
 * exporter in the context. Its only addition is the lane's own orientation and extent, written as
 * value attributes. It marks no dependencies or children beyond those of a diagram element. Node
 * references that point at a lane mark it through their own MarkDependencies. GetXmiId here
 * defines the string that node references write in their AbstractDiagramLane attribute.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IAbstractDiagramLaneRevisionExport : EntityRevisionExportBase<IAbstractDiagramLaneRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IAbstractDiagramLaneRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// The common diagram element attributes come first. Orientation then goes through the
			// context's enum converter, while Start and Width go through XmlConvert, which writes
			// numbers in a culture-independent form.
			writer.WriteAttributeString("Orientation", context.XmlEnumConvert.ToString(entity.Orientation));
			writer.WriteAttributeString("Start", XmlConvert.ToString(entity.Start));
			writer.WriteAttributeString("Width", XmlConvert.ToString(entity.Width));
		}

		public override void WriteXmiReferenceAttributes(IAbstractDiagramLaneRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(IAbstractDiagramLaneRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IAbstractDiagramLaneRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IAbstractDiagramLaneRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IAbstractDiagramLaneRevision entity,
			EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IAbstractDiagramLaneRevision entity, EntityIdentifier entityIdentifier,
			RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IAbstractDiagramLaneRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractDiagramLaneRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractDiagramLaneRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IAbstractDiagramLaneRevision entity, RevisionExportContext context)
		{
			// Only this id and the entity type name go into the XMI id; nothing else about the
			// revision is part of it.
			return entity.IAbstractDiagramLaneId;
		}
		
		public override string GetXmiId(IAbstractDiagramLaneRevision entity, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Gives EntityTypeName_IAbstractDiagramLaneId; for example, a type named T with id 7
			// becomes T_7. The node reference exporter calls this method for its lane attribute,
			// so changing the format changes both sides together.
			return $"{revisionedEntityType.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		public override void WriteTypeAttribute(IAbstractDiagramLaneRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes xmi:type as a name qualified by context.EntitiesNamespace, using the entity
			// type from the attribute rather than the revision class.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IAbstractDiagramLaneRevision GetEntity(EntityIdentifier entityIdentifier,
			RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// Each lane returned here carries the context's ContextRevisionPointId, which replaces
			// any value the base lookup left on it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
