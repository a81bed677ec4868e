/*
 * Exports one revision of a diagram edge as XMI attributes, and marks the elements the edge links
 * to for export. Each override first hands the same entity, writer and context to the diagram
 * element exporter taken from the context, so the shared element output comes first; the edge
 * override then adds its own data. Reference attributes and dependency marking both resolve the
 * edge's Source, Target and CommonElement through the context's export cache. The XMI id joins the
 * entity type name from RevisionedEntityTypeAttribute with the edge's own id.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IAbstractDiagramEdgeRevisionExport : EntityRevisionExportBase<IAbstractDiagramEdgeRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IAbstractDiagramEdgeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Base element attributes go first; all attributes must be written while the element's
			// start tag is still open, before any child content.
			context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("IsEdgeLabelVisible", XmlConvert.ToString(entity.IsEdgeLabelVisible));
			writer.WriteAttributeString("IsSourceLabelVisible", XmlConvert.ToString(entity.IsSourceLabelVisible));
			writer.WriteAttributeString("IsTargetLabelVisible", XmlConvert.ToString(entity.IsTargetLabelVisible));
			// The waypoints are already a string and are written without conversion, unlike the
			// typed values around it.
			writer.WriteAttributeString("WaypointsAsString", entity.WaypointsAsString);
			// XmlConvert gives locale-independent text, so a decimal separator in a coordinate
			// does not change with the machine's culture settings.
			writer.WriteAttributeString("EdgeLabelX", XmlConvert.ToString(entity.EdgeLabelX));
			writer.WriteAttributeString("EdgeLabelY", XmlConvert.ToString(entity.EdgeLabelY));
			writer.WriteAttributeString("SourceLabelX", XmlConvert.ToString(entity.SourceLabelX));
			writer.WriteAttributeString("SourceLabelY", XmlConvert.ToString(entity.SourceLabelY));
			writer.WriteAttributeString("TargetLabelX", XmlConvert.ToString(entity.TargetLabelX));
			writer.WriteAttributeString("TargetLabelY", XmlConvert.ToString(entity.TargetLabelY));
			// Enum values go through the context's converter rather than plain ToString, so every
			// exporter sharing the context formats enums the same way.
			writer.WriteAttributeString("SourceLabelAnchor", context.XmlEnumConvert.ToString(entity.SourceLabelAnchor));
			writer.WriteAttributeString("TargetLabelAnchor", context.XmlEnumConvert.ToString(entity.TargetLabelAnchor));
			writer.WriteAttributeString("EdgeLabelAnchor", context.XmlEnumConvert.ToString(entity.EdgeLabelAnchor));
			writer.WriteAttributeString("CurrentEdgeJoinKind", context.XmlEnumConvert.ToString(entity.CurrentEdgeJoinKind));
		}

		public override void WriteXmiReferenceAttributes(IAbstractDiagramEdgeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// A missing end is skipped, so no Source attribute is written at all rather than an
			// empty one; Target and CommonElement below follow the same rule.
			IDiagramElementRevision source = entity.GetSource(context.RevisionExportCache);
			if (source != null)
			{
				// The id text comes from the diagram element exporter, so the reference uses the
				// same id form that exporter produces for the referenced element.
				writer.WriteAttributeString("Source", context.IDiagramElementRevisionExportInstance.GetXmiId(source, context));
			}

			IDiagramElementRevision target = entity.GetTarget(context.RevisionExportCache);
			if (target != null)
			{
				writer.WriteAttributeString("Target", context.IDiagramElementRevisionExportInstance.GetXmiId(target, context));
			}

			IDiagramElementRevision commonElement = entity.GetCommonElement(context.RevisionExportCache);
			if (commonElement != null)
			{
				writer.WriteAttributeString("CommonElement", context.IDiagramElementRevisionExportInstance.GetXmiId(commonElement, context));
			}
		}

		public override void WriteFileStreamReferences(IAbstractDiagramEdgeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IAbstractDiagramEdgeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IAbstractDiagramEdgeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IAbstractDiagramEdgeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// These are the same three lookups as in WriteXmiReferenceAttributes, so each element
			// named in a Source, Target or CommonElement attribute is also marked for export.
			EntityIdentifier associatedSourceIdentifier = GetAssociatedSourceIdentifier(entity, context);
			if (associatedSourceIdentifier != null)
			{
				// The exporter is picked by the identifier's runtime type, because an end can be
				// any diagram element subtype with its own exporter.
				context.GetExporterInstance(associatedSourceIdentifier.Type).MarkForExport(associatedSourceIdentifier, context);
			}

			EntityIdentifier associatedTargetIdentifier = GetAssociatedTargetIdentifier(entity, context);
			if (associatedTargetIdentifier != null)
			{
				context.GetExporterInstance(associatedTargetIdentifier.Type).MarkForExport(associatedTargetIdentifier, context);
			}

			EntityIdentifier associatedCommonElementIdentifier = GetAssociatedCommonElementIdentifier(entity, context);
			if (associatedCommonElementIdentifier != null)
			{
				context.GetExporterInstance(associatedCommonElementIdentifier.Type).MarkForExport(associatedCommonElementIdentifier, context);
			}
		}

		public override void MarkChildren(IAbstractDiagramEdgeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		private static EntityIdentifier GetChildTopmostSharedPartIdentifier(object entityId, RevisionExportContext context)
		{
			IAbstractSharedEdgePartRevision topmostSharedPart = EntityManager.Load<IAbstractDiagramEdgeRevision>(entityId, context).TopmostSharedPart;
			if (topmostSharedPart != null)
			{
				Type type = topmostSharedPart.GetType();
				return new EntityIdentifier(type, EntityManager.GetIdentifier(topmostSharedPart, context), context.GetExporterInstance(type).GetIdentifier(topmostSharedPart, context));
			}

			return null;
		}

		public override string GetUuid(IAbstractDiagramEdgeRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractDiagramEdgeRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractDiagramEdgeRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IAbstractDiagramEdgeRevision entity, RevisionExportContext context)
		{
			// This edge-specific id is also the second half of the XMI id built in GetXmiId.
			return entity.IAbstractDiagramEdgeId;
		}

		public override string GetXmiId(IAbstractDiagramEdgeRevision entity, RevisionExportContext context)
		{
			// For an entity whose attribute names a type Edge and whose id is 42, the result is
			// "Edge_42".
			RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", fromType.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(IAbstractDiagramEdgeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The xmi:type value is a qualified name, so the writer emits it with the prefix bound
			// to the context's entities namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IAbstractDiagramEdgeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			IAbstractDiagramEdgeRevision entity = base.GetEntity(entityIdentifier, context);
			// The loaded entity is given the revision point this export runs for before any caller
			// reads from it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		private EntityIdentifier GetAssociatedSourceIdentifier(IAbstractDiagramEdgeRevision entity, RevisionExportContext context)
		{
			// The identifier is built from the element's runtime type and its EntityManager id; a
			// null return tells MarkDependencies there is nothing to mark. The Target and
			// CommonElement helpers below work the same way.
			IDiagramElementRevision source = entity.GetSource(context.RevisionExportCache);
			if (source != null)
			{
				return new EntityIdentifier(source.GetType(), EntityManager.GetIdentifier(source, context));
			}

			return null;
		}

		private EntityIdentifier GetAssociatedTargetIdentifier(IAbstractDiagramEdgeRevision entity, RevisionExportContext context)
		{
			IDiagramElementRevision target = entity.GetTarget(context.RevisionExportCache);
			if (target != null)
			{
				return new EntityIdentifier(target.GetType(), EntityManager.GetIdentifier(target, context));
			}

			return null;
		}

		private EntityIdentifier GetAssociatedCommonElementIdentifier(IAbstractDiagramEdgeRevision entity, RevisionExportContext context)
		{
			IDiagramElementRevision commonElement = entity.GetCommonElement(context.RevisionExportCache);
			if (commonElement != null)
			{
				return new EntityIdentifier(commonElement.GetType(), EntityManager.GetIdentifier(commonElement, context));
			}

			return null;
		}
	}
}
