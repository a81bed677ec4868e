/*
 * Exports DocumentCompositionRevision objects as XMI through an XmlWriter. The value and reference
 * attributes, file stream references, file streams, object elements, dependency and child marking
 * and the uuid, ouid and cuid strings are all forwarded unchanged to the dependency-relationship
 * exporter on RevisionExportContext, so output for these revisions changes only when that exporter
 * changes. Identity is decided here: DocumentCompositionId is the identifier, the XMI id and
 * xmi:type come from the RevisionedEntityTypeAttribute of the runtime type, and GetEntity stamps
 * each loaded revision with the context's revision point id.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class DocumentCompositionRevisionExport : EntityRevisionExportBase<DocumentCompositionRevision, RevisionExportContext>
    {
        /// <summary>
        /// This revision type writes no value attribute of its own; everything comes from the
        /// shared exporter, which receives this entity as its relationship argument.
        /// </summary>
        public override void WriteXmiValueAttributes(DocumentCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(DocumentCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(DocumentCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(DocumentCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(DocumentCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(DocumentCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(DocumentCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(DocumentCompositionRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(DocumentCompositionRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(DocumentCompositionRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// DocumentCompositionId, not a revision-specific value, is the identifier, so revisions
        /// that share it share one XMI id.
        /// </summary>
        public override object GetEntityIdentifier(DocumentCompositionRevision entity, RevisionExportContext context)
        {
            return entity.DocumentCompositionId;
        }

        /// <summary>
        /// GetEntityIdentifier is virtual, so an override there changes this id too; a type named
        /// Sample with identifier 7 gives Sample_7.
        /// </summary>
        public override string GetXmiId(DocumentCompositionRevision entity, RevisionExportContext context)
        {
            var revisionEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", revisionEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// The type written is the entity type from RevisionedEntityTypeAttribute, not the revision
        /// class, so the output names the revisioned entity.
        /// </summary>
        public override void WriteTypeAttribute(DocumentCompositionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // Closing the attribute here is required before the writer can accept another
            // attribute or element content.
            xmlWriter.WriteQualifiedName(revisionEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Whatever base.GetEntity returns is changed in place before it is returned.
        /// </summary>
        public override DocumentCompositionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Overwrites any earlier revision point id, so every later export step on this entity
            // works against the context's point.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
