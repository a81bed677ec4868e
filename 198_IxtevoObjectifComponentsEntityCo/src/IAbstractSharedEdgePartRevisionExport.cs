/*
 * Exports an IAbstractSharedEdgePartRevision to XMI by forwarding nearly every step to the
 * IDiagramElementRevision exporter held on the RevisionExportContext. That exporter produces the
 * inherited diagram-element attributes, references, file streams, child and dependency marking and
 * the uuid/ouid/cuid. This class produces only the waypoint attribute, the entity identifier, the
 * XMI id and the xmi:type attribute. GetEntity stamps the context's revision point onto each
 * loaded entity, so the entity carries it through the later write and mark calls.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IAbstractSharedEdgePartRevisionExport : EntityRevisionExportBase<IAbstractSharedEdgePartRevision, RevisionExportContext>
	{
		/// <summary>
		/// Writes the inherited diagram-element value attributes first, then the waypoint string.
		/// Both are written as attributes, so they must go out while the element's start tag is
		/// still open, before any child content.
		/// </summary>
		public override void WriteXmiValueAttributes(IAbstractSharedEdgePartRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("WaypointsAsString", entity.WaypointsAsString);
		}

		public override void WriteXmiReferenceAttributes(IAbstractSharedEdgePartRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(IAbstractSharedEdgePartRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IAbstractSharedEdgePartRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IAbstractSharedEdgePartRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IAbstractSharedEdgePartRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IAbstractSharedEdgePartRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IAbstractSharedEdgePartRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractSharedEdgePartRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractSharedEdgePartRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Unlike the other members, this is not forwarded. The identifier is this type's own
		/// IAbstractSharedEdgePartId, which GetXmiId then embeds.
		/// </summary>
		public override object GetEntityIdentifier(IAbstractSharedEdgePartRevision entity, RevisionExportContext context)
		{
			return entity.IAbstractSharedEdgePartId;
		}

		public override string GetXmiId(IAbstractSharedEdgePartRevision entity, RevisionExportContext context)
		{
			// The entity type name comes from the RevisionedEntityTypeAttribute on the runtime
			// type, so a derived revision class yields its own entity name. For example, name Foo
			// with identifier 42 gives "Foo_42".
			var revisionType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisionType.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(IAbstractSharedEdgePartRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// Writes the type attribute in the XMI namespace. Its value is the entity type name
			// qualified with context.EntitiesNamespace, found by the same attribute lookup as
			// GetXmiId.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IAbstractSharedEdgePartRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The base loader supplies the entity, and the revision point is copied on afterwards.
			// Every later call made with this entity then sees the revision point of the current
			// export context.
			IAbstractSharedEdgePartRevision entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
