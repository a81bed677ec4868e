/*
 * Exports revisions of an abstract diagram region to XMI, sending nearly every step to the shared
 * diagram element exporter held in the context. Its only data of its own are the region's X, Y, DX
 * and DY values, written after the common element attributes. It adds no references, child
 * elements or dependencies of its own. Identity comes from IAbstractDiagramRegionId, which
 * GetXmiId joins to the entity type name, and GetEntity stamps fetched revisions with the
 * context's revision point.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IAbstractDiagramRegionRevisionExport : EntityRevisionExportBase<IAbstractDiagramRegionRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IAbstractDiagramRegionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// X and Y are written before DX and DY, each through XmlConvert, so the values appear
			// in a culture-independent XML form.
			writer.WriteAttributeString("X", XmlConvert.ToString(entity.X));
			writer.WriteAttributeString("Y", XmlConvert.ToString(entity.Y));
			writer.WriteAttributeString("DX", XmlConvert.ToString(entity.DX));
			writer.WriteAttributeString("DY", XmlConvert.ToString(entity.DY));
		}

		public override void WriteXmiReferenceAttributes(IAbstractDiagramRegionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(IAbstractDiagramRegionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IAbstractDiagramRegionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IAbstractDiagramRegionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IAbstractDiagramRegionRevision entity,
			EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// This exporter adds nothing to the marking that is done for any diagram element.
			context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IAbstractDiagramRegionRevision entity, EntityIdentifier entityIdentifier,
			RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IAbstractDiagramRegionRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractDiagramRegionRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractDiagramRegionRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IAbstractDiagramRegionRevision entity, RevisionExportContext context)
		{
			// This value is what GetXmiId appends after the entity type name.
			return entity.IAbstractDiagramRegionId;
		}
		
		public override string GetXmiId(IAbstractDiagramRegionRevision entity, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// For an entity type named T and region id 7, the result is T_7. The type comes from
			// RevisionedEntityTypeAttribute on the runtime revision type.
			return $"{revisionedEntityType.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		public override void WriteTypeAttribute(IAbstractDiagramRegionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The xmi:type attribute, in the XMI namespace, names the entity type qualified by
			// context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IAbstractDiagramRegionRevision GetEntity(EntityIdentifier entityIdentifier,
			RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// The region handed back carries the context's ContextRevisionPointId, which is set
			// after the base lookup and overwrites any earlier value.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
