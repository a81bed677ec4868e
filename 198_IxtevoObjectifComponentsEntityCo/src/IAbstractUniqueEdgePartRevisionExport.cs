/*
 * Exports an IAbstractUniqueEdgePartRevision to XMI. The inherited diagram-element parts are
 * delegated to the IDiagramElementRevision exporter on the RevisionExportContext, and this class
 * adds the waypoint and label attributes itself. The edge part may point to a unique element,
 * resolved through the context's RevisionExportCache. When that element exists, it is written as a
 * UniqueElement reference carrying its XMI id, and dependency marking queues it for export through
 * the exporter for its runtime type. The identifier, XMI id and type attribute are built from this
 * type's own id, and GetEntity stamps the context's revision point onto each loaded entity.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IAbstractUniqueEdgePartRevisionExport : EntityRevisionExportBase<IAbstractUniqueEdgePartRevision, RevisionExportContext>
	{
		/// <summary>
		/// Base diagram-element attributes are written first, then this type's own. XmlConvert
		/// gives culture-independent text for the label flag and coordinates, while the anchor enum
		/// goes through the context's XmlEnumConvert.
		/// </summary>
		public override void WriteXmiValueAttributes(IAbstractUniqueEdgePartRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("WaypointsAsString", entity.WaypointsAsString);
			writer.WriteAttributeString("IsLabelVisible", XmlConvert.ToString(entity.IsLabelVisible));
			writer.WriteAttributeString("LabelX", XmlConvert.ToString(entity.LabelX));
			writer.WriteAttributeString("LabelY", XmlConvert.ToString(entity.LabelY));
			writer.WriteAttributeString("LabelAnchor", context.XmlEnumConvert.ToString(entity.LabelAnchor));
		}

		public override void WriteXmiReferenceAttributes(IAbstractUniqueEdgePartRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The unique element is optional. When the cache resolves none, the UniqueElement
			// attribute is left out entirely rather than written empty.
			IDiagramElementRevision uniqueElement = entity.GetUniqueElement(context.RevisionExportCache);
			if (uniqueElement != null)
			{
				// The value is the element's XMI id as computed by the diagram-element exporter.
				writer.WriteAttributeString("UniqueElement", context.IDiagramElementRevisionExportInstance.GetXmiId(uniqueElement, context));
			}
		}

		public override void WriteFileStreamReferences(IAbstractUniqueEdgePartRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IAbstractUniqueEdgePartRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IAbstractUniqueEdgePartRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IAbstractUniqueEdgePartRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// This marks the element named by the UniqueElement attribute for export too. Without
			// it, the reference could name an object absent from the output.
			var associatedEntityIdentifier = GetAssociatedUniqueElementIdentifier(entity, context);

			if (associatedEntityIdentifier != null)
				context.GetExporterInstance(associatedEntityIdentifier.Type).MarkForExport(associatedEntityIdentifier, context);
		}

		public override void MarkChildren(IAbstractUniqueEdgePartRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IAbstractUniqueEdgePartRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractUniqueEdgePartRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractUniqueEdgePartRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IAbstractUniqueEdgePartRevision entity, RevisionExportContext context)
		{
			return entity.IAbstractUniqueEdgePartId;
		}

		public override string GetXmiId(IAbstractUniqueEdgePartRevision entity, RevisionExportContext context)
		{
			var revisionType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Builds the id as the entity type name from the runtime type's attribute plus this
			// type's own id. For example, name Foo and id 7 give "Foo_7".
			return string.Format("{0}_{1}", revisionType.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(IAbstractUniqueEdgePartRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Returns null when the edge part has no unique element. Otherwise it pairs the element's
		/// runtime type with the identifier EntityManager derives for it, the form that
		/// GetExporterInstance and MarkForExport take.
		/// </summary>
		private EntityIdentifier GetAssociatedUniqueElementIdentifier(IAbstractUniqueEdgePartRevision entity, RevisionExportContext context)
		{
			var associatedEntity = entity.GetUniqueElement(context.RevisionExportCache);
			return (associatedEntity != null) ? new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context)) : null;
		}

		public override IAbstractUniqueEdgePartRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The context's revision point is stamped on before the entity is returned. Later
			// calls on it, including the unique-element lookups, then work on an entity that
			// carries the current revision point.
			IAbstractUniqueEdgePartRevision entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
