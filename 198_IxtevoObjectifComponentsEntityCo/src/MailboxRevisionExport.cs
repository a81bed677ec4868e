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
    /// <summary> Exporter for MailboxRevision </summary>
    public class MailboxRevisionExport : EntityRevisionExportBase<MailboxRevision, RevisionExportContext>
    {
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XML tag for.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteXmiValueAttributes(MailboxRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Every part of a mailbox's output comes from the IElement exporter, so mailboxes
            // export the same way as other elements.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XML tag for.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteXmiReferenceAttributes(MailboxRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Mailboxes write no reference attributes of their own, only those from the shared
            // element exporter.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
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
        public override void WriteFileStreamReferences(MailboxRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Stream references are handed to the element exporter unchanged.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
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
        public override void WriteFileStreams(MailboxRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Streams are handed to the element exporter unchanged.
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
    
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XMl file for.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteXmiObjectElements(MailboxRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child object elements come only from the element exporter.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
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
        public override void MarkDependencies(MailboxRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependency marking is handed off. Linked records are exported only if the element
            // exporter marks them.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
    
        /// <summary>
        /// This method is called during the export dependency analysis traversal. It is intended
        /// to traverse aggregation and composition (ownership) related navigation properties to
        /// entities of interest (and thus be exported as later well).
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="context">The context to use for the export</param>
        public override void MarkChildren(MailboxRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Ownership traversal is handed off to the element exporter.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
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
        public override string GetUuid(MailboxRevision entity, RevisionExportContext context)
        {
            // The UUID comes from the element exporter and may be null.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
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
        public override string GetOuid(MailboxRevision entity, RevisionExportContext context)
        {
            // The OUID comes from the element exporter and is meant to stay fixed once made.
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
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
        public override string GetCuid(MailboxRevision entity, RevisionExportContext context)
        {
            // The CUID comes from the element exporter and may be null.
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
   
        /// <summary>
        /// This method will be called by the export manager when it needs an ID associated with
        /// an entity instance for export.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="context">The context to use for the export</param>
        public override object GetEntityIdentifier(MailboxRevision entity, RevisionExportContext context)
        {
            // The raw MailboxId is returned. GetXmiId formats it, so both must use the same key.
            return (entity.MailboxId);
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs an XMI identifier for
        /// an entity when exporting. The identifier is intended to represent a stable way of
        /// identifying relevant entities within the XML file.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="context">The context to use for the export</param>
        public override string GetXmiId(MailboxRevision entity, RevisionExportContext context)
        {
            // As Mailboxes are mutually exclusive, the identifier can be unambiguously represented
            // by an entity identifier of the relevant entity type.

            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // MailboxId 3 with non-revisioned type Mailbox gives "Mailbox_3".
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
        public override void WriteTypeAttribute(MailboxRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
             // Normally in RIA, non-revisioned and non-behavior types are derived from the revision counterpart.
             // In XMI, the type attribute for the XSI type instance cannot be taken from RevisionedEntityTypeAttribute,
             // but should be the type of the non-revisioned counterpart instead.
            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The xmi:type attribute is written in the XMI namespace, with a prefix chosen for the
            // entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The name written is the non-revisioned type name qualified by
            // context.EntitiesNamespace.
            xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs the entity instance
        /// for the given entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="context">The context to use for the export</param>
        public override MailboxRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The loaded mailbox is tied to the export's revision point before it is handed on.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            
            return entity;
        }
    }
}
