/*
 * Exports a use case flow relationship revision to XMI in the same way as the attach relationship
 * exporter. Attribute writing, file streams, object elements, dependency and child marking, and
 * the uuid values are all delegated to the depends-relationship exporter on the context. This
 * class supplies only identity: the flow relationship id, an XMI id and type attribute built from
 * the revisioned entity type name, and a GetEntity that stamps the context's revision point on
 * each loaded revision.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	using System;
	using System.Xml;
	
	using log4net;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;

	public class UseCaseFlowRshpRevisionExport : EntityRevisionExportBase<UseCaseFlowRshpRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(UseCaseFlowRshpRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The flow relationship revision is passed unchanged to the shared exporter, so its
			// XMI content follows whatever that exporter writes for depends relationships.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(UseCaseFlowRshpRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(UseCaseFlowRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(UseCaseFlowRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(UseCaseFlowRshpRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(UseCaseFlowRshpRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Dependency marking comes wholly from the shared exporter; nothing flow-specific is
			// queued here.
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(UseCaseFlowRshpRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(UseCaseFlowRshpRevision entity, RevisionExportContext context)
		{
			// All three uuid strings are delegated, while the XMI id below is formed locally from
			// the type name and id.
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(UseCaseFlowRshpRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(UseCaseFlowRshpRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(UseCaseFlowRshpRevision entity, RevisionExportContext context)
		{
			// This id is what distinguishes the flow relationship in its XMI id, appended after
			// the entity type name.
			return entity.UseCaseFlowRshpId;
		}

		public override string GetXmiId(UseCaseFlowRshpRevision entity, RevisionExportContext context)
		{
            // If this entity is a revision, the name of the entity type has to be used
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Example: with an entity type named Flow and an id of 3, this yields Flow_3, the same
            // shape the other revision exporters use.
            return String.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(UseCaseFlowRshpRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			// If this entity is a revision, the name of the entity type has to be used
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The type attribute lives in the XMI namespace, and its value is the entity type name
			// qualified by the prefix bound to context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override UseCaseFlowRshpRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var elementRevision = base.GetEntity(entityIdentifier, context);
			// Applies the export's revision point to the loaded revision so that it carries the
			// same point as the rest of the export.
			elementRevision.ContextRevisionPointId = context.ContextRevisionPointId;
			return elementRevision;

		}
	}
}
