/*
 * Exports a project reference revision to XMI in the same forwarding style as the mail attachment
 * relationship exporter. The shared depends-relationship revision exporter in
 * RevisionExportContext writes all attributes, file stream references, streams and nested
 * elements, marks dependencies and children, and supplies the Uuid/Ouid/Cuid values. This class
 * adds nothing to the written content; it decides only the record's identity (ProjectReferenceId),
 * the XMI id and type attribute derived from RevisionedEntityTypeAttribute, and the revision point
 * placed on each loaded entity.
 */
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Every forwarded call hands the same entity, writer and context to the shared exporter, so
    /// changes to that exporter's output apply here too without edits to this class.
    /// </summary>
    public class ProjectReferenceRevisionExport : EntityRevisionExportBase<ProjectReferenceRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ProjectReferenceRevision entity, XmlWriter writer,
            RevisionExportContext context)
        {
            // No project-reference-specific attributes are written; the output is whatever the
            // shared exporter writes for a depends relationship.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(
                entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(ProjectReferenceRevision entity, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(
                entity, writer, context);
        }

        public override void WriteFileStreamReferences(ProjectReferenceRevision entity,
            EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(
                entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ProjectReferenceRevision entity,
            EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(
                entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ProjectReferenceRevision entity,
            EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(
                entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(ProjectReferenceRevision entity,
            EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Which related records join the export is left to the shared exporter's marking.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity,
                entityIdentifier, context);
        }

        public override void MarkChildren(ProjectReferenceRevision entity, EntityIdentifier entityIdentifier,
            RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity,
                entityIdentifier, context);
        }

        public override string GetUuid(ProjectReferenceRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity,
                context);
        }

        public override string GetOuid(ProjectReferenceRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity,
                context);
        }

        public override string GetCuid(ProjectReferenceRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity,
                context);
        }

        public override object GetEntityIdentifier(ProjectReferenceRevision entity, RevisionExportContext context)
        {
            // Returned boxed as object; GetXmiId formats it with string.Format, so its ToString
            // form is what appears in the id.
            return entity.ProjectReferenceId;
        }

        public override string GetXmiId(ProjectReferenceRevision entity, RevisionExportContext context)
        {
            // The name comes from the attribute's EntityType, not the revision class. Example:
            // type ProjectReference and identifier 15 give "ProjectReference_15".
            RevisionedEntityTypeAttribute fromType =
                RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", fromType.EntityType.Name,
                this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ProjectReferenceRevision entity, XmlWriter xmlWriter,
            RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType =
                RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Uses the same type name as GetXmiId, qualified by context.EntitiesNamespace, so the
            // id prefix and the type attribute name one type.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ProjectReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ProjectReferenceRevision entity = base.GetEntity(entityIdentifier, context);
            // The loaded revision is stamped with the context's revision point before being
            // returned.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
