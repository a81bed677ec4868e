/*
 * Exports a mail attachment relationship revision to XMI by handing nearly all work to the shared
 * depends-relationship revision exporter held in the RevisionExportContext. Attributes, file
 * stream references and streams, nested object elements, dependency and child marking, and the
 * Uuid/Ouid/Cuid lookups are all forwarded with the same entity, writer and context. Only identity
 * and typing stay local: the identifier is MailAttachmentRshipId, the XMI id and type attribute
 * come from the entity type named by RevisionedEntityTypeAttribute, and each loaded entity gets
 * the context's revision point.
 */
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Declares no fields, so every call depends on the context having
    /// IDependsRelationshipRevisionExportInstance set before any forwarded method runs.
    /// </summary>
    public class MailAttachmentRshipRevisionExport : EntityRevisionExportBase<MailAttachmentRshipRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(MailAttachmentRshipRevision entity, XmlWriter writer,
            RevisionExportContext context)
        {
            // Value attributes come entirely from the shared exporter; unlike the mail exporter,
            // this type appends nothing after delegating.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(
                entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(MailAttachmentRshipRevision entity, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(
                entity, writer, context);
        }

        public override void WriteFileStreamReferences(MailAttachmentRshipRevision entity,
            EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(
                entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(MailAttachmentRshipRevision entity,
            EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(
                entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(MailAttachmentRshipRevision entity,
            EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(
                entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(MailAttachmentRshipRevision entity,
            EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Which related records get pulled into the export is decided by the shared exporter's
            // marking, not here.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity,
                entityIdentifier, context);
        }

        public override void MarkChildren(MailAttachmentRshipRevision entity, EntityIdentifier entityIdentifier,
            RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity,
                entityIdentifier, context);
        }

        public override string GetUuid(MailAttachmentRshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity,
                context);
        }

        public override string GetOuid(MailAttachmentRshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity,
                context);
        }

        public override string GetCuid(MailAttachmentRshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity,
                context);
        }

        public override object GetEntityIdentifier(MailAttachmentRshipRevision entity, RevisionExportContext context)
        {
            // This value feeds GetXmiId, so returning a different property changes every XMI id
            // this exporter emits.
            return entity.MailAttachmentRshipId;
        }

        public override string GetXmiId(MailAttachmentRshipRevision entity, RevisionExportContext context)
        {
            // The name is taken from the EntityType recorded in the revision class's attribute,
            // not from the revision class itself. Example: an attribute naming type
            // MailAttachmentRship and an identifier of 42 give "MailAttachmentRship_42".
            RevisionedEntityTypeAttribute fromType =
                RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", fromType.EntityType.Name,
                this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(MailAttachmentRshipRevision entity, XmlWriter xmlWriter,
            RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType =
                RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The attribute value is a qualified name: the same entity type name used in GetXmiId,
            // qualified by context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override MailAttachmentRshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            MailAttachmentRshipRevision entity = base.GetEntity(entityIdentifier, context);
            // The revision returned here carries the context's revision point, whatever value the
            // base loader left on it.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
