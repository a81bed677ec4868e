using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Xml;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary> Exporter for ReviewAttachmentRevision </summary>
    public class ReviewAttachmentRevisionExport : EntityRevisionExportBase<ReviewAttachmentRevision, RevisionExportContext>
    {
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XML tag for.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteXmiValueAttributes(ReviewAttachmentRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Every part of a review attachment's output comes from the IDependsRelationship
            // exporter, so value attributes, references, streams and dependency marking stay in
            // line with the other relationship types that share that exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XML tag for.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteXmiReferenceAttributes(ReviewAttachmentRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Review attachments write no reference attributes of their own, so whatever this
            // writes comes from the shared relationship exporter and shows up on the same element
            // as the value attributes.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XML file for. This method is intended for writing out any streams related to the
        /// object and nothing else.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteFileStreamReferences(ReviewAttachmentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Stream references go to the shared relationship exporter unchanged. The entity
            // identifier passed in must be the one the export manager gave for this record.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XML file for. This method is intended for writing out any streams related to the
        /// object and nothing else.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteFileStreams(ReviewAttachmentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Streams go to the shared exporter with the same identifier and writer, so any stream
            // output it makes lines up with the references written in the previous step.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XMl file for.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteXmiObjectElements(ReviewAttachmentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child object elements come only from the shared relationship exporter. A review
            // attachment adds no nested elements beyond those.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
    
        /// <summary>
        /// This method is called during the export dependency analysis traversal. It is intended
        /// to traverse reference related navigation properties to entities of interest (and thus be
        /// exported as later well). Note that if this entity has a designated identifier, that
        /// (and uuid), and explicit source identifiers and source uuids are intended to be declared
        /// here whenever the respective entity is referenced.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="context">The context to use for the export</param>        
        public override void MarkDependencies(ReviewAttachmentRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependency marking is handed off completely. Any linked record the shared exporter
            // does not mark will not be pulled into the export through a review attachment.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
    
        /// <summary>
        /// This method is called during the export dependency analysis traversal. It is intended
        /// to traverse aggregation and composition (ownership) related navigation properties to
        /// entities of interest (and thus be exported as later well).
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="context">The context to use for the export</param>
        public override void MarkChildren(ReviewAttachmentRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Ownership traversal is handed off, so children are marked for export only as far as
            // the shared relationship exporter marks them.
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs a UUID associated with
        /// an entity instance for export. If the relevant entity does not have a built-in UUID
        /// type, this function should fabricate a UUID that is unique to the relevant entity and
        /// its type, and return that. If none of these options are viable, returning NULL is also
        /// an option.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="context">The context to use for the export</param>        
        public override string GetUuid(ReviewAttachmentRevision entity, RevisionExportContext context)
        {
            // The UUID comes from the shared exporter and may be null, as the summary allows.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs an OUID associated with
        /// an entity instance for export. This will happen for all the entities whose type has
        /// the OuidAssociationAttribute. The Ouid is intended as long term stable way of referring
        /// to entities of interest, and Ouid values are intended to be immutable once generated.
        /// If the relevant entity does not have a built-in OUID type, this function should fabricate
        /// a OUID that is unique to the relevant entity and its type, and return that. If none of
        /// these options are viable, returning NULL is also an option.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="context">The context to use for the export</param>
        public override string GetOuid(ReviewAttachmentRevision entity, RevisionExportContext context)
        {
            // The OUID also comes from the shared exporter. Since OUIDs are meant to stay fixed
            // once made, changing this delegation would change identifiers that have already been
            // exported.
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs an CUID associated with
        /// an entity instance for export. This regards content files, and will happen for all the
        /// entities whose type has the StorageQualityAssociationAttribute. The Cuid is a concept for
        /// associating content identifier (for example, a SHA256 hash value) and its derived entities
        /// (for example, a deduplicated byte array) for lossless storage space reductions. If the
        /// relevant entity does not have a built-in CUID type, this function should fabricate a CUID
        /// that is unique to the relevant entity and its type, and return that. If none of these
        /// options are viable, returning NULL is also an option.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="context">The context to use for the export</param>
        public override string GetCuid(ReviewAttachmentRevision entity, RevisionExportContext context)
        {
            // The CUID comes from the shared exporter and may be null.
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }
   
        /// <summary>
        /// This method will be called by the export manager when it needs an ID associated with
        /// an entity instance for export.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="context">The context to use for the export</param>
        public override object GetEntityIdentifier(ReviewAttachmentRevision entity, RevisionExportContext context)
        {
            // The raw ReviewAttachmentId is returned as an object. GetXmiId formats this value, so
            // both methods must keep using the same key.
            return (entity.ReviewAttachmentId);
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs an XMI identifier for
        /// an entity when exporting. The identifier is intended to represent a stable way of
        /// identifying relevant entities within the XML file.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="context">The context to use for the export</param>
        public override string GetXmiId(ReviewAttachmentRevision entity, RevisionExportContext context)
        {
            // As ReviewAttachments are mutually exclusive, the identifier can be unambiguously represented
            // by an entity identifier of the relevant entity type.

            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // An attachment with ReviewAttachmentId 42 whose non-revisioned type is
            // ReviewAttachment gives "ReviewAttachment_42". Using the non-revisioned type name
            // keeps the id the same whichever revision is exported.
            return string.Format("{0}_{1}",
                revisionedEntityAttribute.EntityType.Name,
                GetEntityIdentifier(entity, context));
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs the 'type' attribute
        /// value for an xsi:type attribute written out for a specific entity instance. If no
        /// xsi:type attribute is to be written out, this function should do nothing.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="xmlWriter">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteTypeAttribute(ReviewAttachmentRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
             // Normally in RIA, non-revisioned and non-behavior types are derived from the revision counterpart.
             // In XMI, the type attribute for the XSI type instance cannot be taken from RevisionedEntityTypeAttribute,
             // but should be the type of the non-revisioned counterpart instead.
            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The xmi:type attribute lives in the XMI namespace. It is written in three steps so
            // that WriteQualifiedName can add or reuse a prefix for the entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The name written is the non-revisioned type name qualified by
            // context.EntitiesNamespace, not the revision class name, so importers see the entity
            // type.
            xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs the entity instance
        /// for the given entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="context">The context to use for the export</param>
        public override ReviewAttachmentRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base class loads the record. Its revision point is then set from the context, so
            // later lookups use the revision being exported.
            var entity = base.GetEntity(entityIdentifier, context);
            // This must happen before the entity is handed on. If it were dropped, the entity's
            // revision-dependent lookups would not be tied to the export's revision point.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            
            return entity;
        }
    }
}
