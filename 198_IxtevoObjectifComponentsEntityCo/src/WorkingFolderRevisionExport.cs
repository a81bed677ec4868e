/*
 * Exports a working folder revision to XMI by delegating the shared parts to the
 * depends-relationship exporter that the context supplies, adding Path and IsRelative attributes.
 * It registers no children of its own, so marking and object elements come only from the delegate.
 * Identity uses WorkingFolderId together with the entity type name taken from the
 * RevisionedEntityTypeAttribute on the runtime type. Loaded entities are stamped with the
 * context's revision point.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using System.Xml;
	
	public class WorkingFolderRevisionExport : EntityRevisionExportBase<WorkingFolderRevision, RevisionExportContext>
	{
        public override void WriteXmiValueAttributes(WorkingFolderRevision entity, XmlWriter writer, RevisionExportContext context)
        {
			// The depends-relationship attributes come first. Path is added only when
			// ExportProperty allows it and the value is non-null.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			if (ExportProperty("Path", context) && entity.Path != null)
			{
				writer.WriteAttributeString("Path", entity.Path);
			}
			// IsRelative is written on every export with no ExportProperty check. XmlConvert
			// renders it as "true" or "false".
			writer.WriteAttributeString("IsRelative", XmlConvert.ToString(entity.IsRelative));
		}
		
		public override void WriteXmiReferenceAttributes(WorkingFolderRevision entity, XmlWriter writer, RevisionExportContext context)
        {
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(WorkingFolderRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(WorkingFolderRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}
		
		public override void WriteXmiObjectElements(WorkingFolderRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
			// Only the delegate's elements are written here, since this type adds no child
			// collections.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}
		
		public override void MarkDependencies(WorkingFolderRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}
		
		public override void MarkChildren(WorkingFolderRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
			// This marks nothing beyond what the depends-relationship exporter marks.
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}
		
		public override string GetUuid(WorkingFolderRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}
        
		public override string GetOuid(WorkingFolderRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(WorkingFolderRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}
        
		public override object GetEntityIdentifier(WorkingFolderRevision entity, RevisionExportContext context)
		{
			// WorkingFolderId, not a revision-specific id, identifies the entity in GetXmiId.
			return entity.WorkingFolderId;
		}
		
        public override string GetXmiId(WorkingFolderRevision entity, RevisionExportContext context)
        {
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// This uses the runtime type's entity type name and the folder id. For an entity type
			// named W and an id of 7, the result is "W_7".
			return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

		public override void WriteTypeAttribute(WorkingFolderRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// This writes xmi:type as a qualified name in context.EntitiesNamespace, with the
			// XmlWriter resolving the prefix.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override WorkingFolderRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			WorkingFolderRevision result = base.GetEntity(entityIdentifier, context);
			// Объекту выставляется ревизия точки подключения базы ревизий
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}
	}
}
