/*
 * Exports DocumentTemplateCompositionRevision objects as XMI through an XmlWriter. It follows the
 * same pattern as the other relationship revisions: the value and reference attributes, file
 * stream references, file streams, object elements, dependency and child marking and the uuid,
 * ouid and cuid lookups are all forwarded unchanged to the dependency-relationship exporter on
 * RevisionExportContext. Only identity and typing are handled locally:
 * DocumentTemplateCompositionId becomes the identifier, RevisionedEntityTypeAttribute on the
 * runtime type supplies the type name for both the XMI id and xmi:type, and GetEntity stamps each
 * loaded revision with the context's revision point id.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class DocumentTemplateCompositionRevisionExport : EntityRevisionExportBase<DocumentTemplateCompositionRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes no value attribute of its own; the shared exporter writes every attribute for
        /// this relationship, so any new attribute has to be added there or here.
        /// </summary>
        public override void WriteXmiValueAttributes(DocumentTemplateCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(DocumentTemplateCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(DocumentTemplateCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(DocumentTemplateCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(DocumentTemplateCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(DocumentTemplateCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(DocumentTemplateCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(DocumentTemplateCompositionRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(DocumentTemplateCompositionRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(DocumentTemplateCompositionRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The identifier is DocumentTemplateCompositionId, so revisions that share it get
        /// identical XMI ids, and XMI references to this entity use the same value.
        /// </summary>
        public override object GetEntityIdentifier(DocumentTemplateCompositionRevision entity, RevisionExportContext context)
        {
            return entity.DocumentTemplateCompositionId;
        }

        /// <summary>
        /// Takes the type name from the attribute on the runtime type and the identifier through
        /// the virtual GetEntityIdentifier: a type named Sample and identifier 15 produce
        /// Sample_15.
        /// </summary>
        public override string GetXmiId(DocumentTemplateCompositionRevision entity, RevisionExportContext context)
        {
            var revisionEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", revisionEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Written as a qualified name, so EntitiesNamespace must already be bound to a prefix in
        /// the writer's scope for a prefixed value to come out.
        /// </summary>
        public override void WriteTypeAttribute(DocumentTemplateCompositionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Opens the type attribute in the XMI namespace; the writer supplies the prefix bound
            // to that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Loads the revision through the base class, then adjusts it before any caller sees it.
        /// </summary>
        public override DocumentTemplateCompositionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Every entity fetched here carries the context's revision point id, replacing any
            // earlier value, so later export steps see the same point for every revision.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
