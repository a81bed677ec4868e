/*
 * Exports a use case attach relationship revision to XMI by passing most of the work to the
 * depends-relationship exporter held on the context. That exporter handles value and reference
 * attributes, file stream references and streams, object elements, dependency and child marking,
 * and the three uuid values. Only the identity parts belong to this class: the entity id is the
 * attach relationship id, and the XMI id and type attribute use the revisioned entity type name.
 * GetEntity stamps the context's revision point on each loaded revision.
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

	public class UseCaseAttachRshipRevisionExport : EntityRevisionExportBase<UseCaseAttachRshipRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(UseCaseAttachRshipRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The revision is handed to the shared exporter as it is, so any change to how that
			// exporter writes depends relationships also changes this type's output.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(UseCaseAttachRshipRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(UseCaseAttachRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(UseCaseAttachRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(UseCaseAttachRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(UseCaseAttachRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Which related entities get queued for export is decided entirely by the shared
			// exporter; this class adds no dependencies of its own.
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(UseCaseAttachRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(UseCaseAttachRshipRevision entity, RevisionExportContext context)
		{
			// The uuid, ouid and cuid strings all come from the shared exporter, unlike the XMI
			// id, which is built locally.
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(UseCaseAttachRshipRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(UseCaseAttachRshipRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(UseCaseAttachRshipRevision entity, RevisionExportContext context)
		{
			// The attach relationship id is the only identity value specific to this class, and
			// GetXmiId appends it after the type name.
			return entity.UseCaseAttachRshipId;
		}

		public override string GetXmiId(UseCaseAttachRshipRevision entity, RevisionExportContext context)
		{
            // If this entity is a revision, the name of the entity type has to be used
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Example: with an entity type named Attach and an id of 15, this gives Attach_15, and
            // the revision class name never appears.
            return String.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(UseCaseAttachRshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			// If this entity is a revision, the name of the entity type has to be used
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// Writes the XMI type attribute as the entity type name, qualified with the writer's
			// prefix for context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override UseCaseAttachRshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var elementRevision = base.GetEntity(entityIdentifier, context);
			// Sets the export's revision point on the loaded revision before returning it.
			elementRevision.ContextRevisionPointId = context.ContextRevisionPointId;
			return elementRevision;

		}
	}
}
