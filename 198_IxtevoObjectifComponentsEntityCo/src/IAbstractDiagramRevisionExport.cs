/*
 * Exports one revision of a diagram as XMI, passing most of the work to the diagram element
 * exporter held by the context and adding the diagram's own attributes. Almost every override only
 * forwards the call unchanged. Value attributes add the routing strategy always, while the
 * template name and description appear only when ExportProperty selects them and they are not
 * null. The XMI id and the xmi:type attribute come from the entity type named by
 * RevisionedEntityTypeAttribute, together with the diagram's own id.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IAbstractDiagramRevisionExport : EntityRevisionExportBase<IAbstractDiagramRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IAbstractDiagramRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The base element attributes are written first, and the diagram attributes are added
			// to the same open start tag.
			context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("RoutingStrategy", context.XmlEnumConvert.ToString(entity.RoutingStrategy));
			// Two conditions must hold: the property is selected for this export, and it has a
			// value; a null name leaves the attribute out instead of writing it empty.
			if (ExportProperty("TemplateName", context) && entity.TemplateName != null)
			{
				writer.WriteAttributeString("TemplateName", entity.TemplateName);
			}
			if (ExportProperty("DiagramDescription", context) && entity.DiagramDescription != null)
			{
				writer.WriteAttributeString("DiagramDescription", entity.DiagramDescription);
			}
		}

		public override void WriteXmiReferenceAttributes(IAbstractDiagramRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(IAbstractDiagramRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IAbstractDiagramRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IAbstractDiagramRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(IAbstractDiagramRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IAbstractDiagramRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IAbstractDiagramRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IAbstractDiagramRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IAbstractDiagramRevision entity, RevisionExportContext context)
		{
			return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IAbstractDiagramRevision entity, RevisionExportContext context)
		{
			// The diagram-specific id is also the suffix of the XMI id built in GetXmiId.
			return entity.IAbstractDiagramId;
		}

		public override string GetXmiId(IAbstractDiagramRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// For an attribute naming a type Diagram and an id of 7, this gives "Diagram_7".
			return string.Format("{0}_{1}", fromType.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(IAbstractDiagramRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Written as a qualified name, so the prefix comes from the writer's binding for the
			// context's entities namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IAbstractDiagramRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			IAbstractDiagramRevision entity = base.GetEntity(entityIdentifier, context);
			// The revision point of the current export is set on the loaded entity before it is
			// handed back to the caller.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
	}
}
