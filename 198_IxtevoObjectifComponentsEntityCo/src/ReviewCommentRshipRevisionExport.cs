using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System;
using System.Xml;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary> Exporter for ReviewCommentRshipRevision </summary>
    public class ReviewCommentRshipRevisionExport : EntityRevisionExportBase<ReviewCommentRshipRevision, RevisionExportContext>
    {
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XML tag for.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteXmiValueAttributes(ReviewCommentRshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared relationship attributes are written first, then this type's own
            // attributes, all on the same element.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // CumulativeReviewComments is written only if the context allows this property and the
            // value is not null. A null value leaves the attribute out rather than writing it
            // empty.
            if (ExportProperty("CumulativeReviewComments", context) && entity.CumulativeReviewComments != null)
            {
                writer.WriteAttributeString("CumulativeReviewComments", entity.CumulativeReviewComments);
            }
            // IsNecessary is always written, since a bool cannot be null and is not filtered by
            // ExportProperty. XmlConvert writes it in XML form, "true" or "false".
            writer.WriteAttributeString("IsNecessary", XmlConvert.ToString(entity.IsNecessary));
            // Comment follows the same rule as CumulativeReviewComments: it is left out when
            // filtered or null.
            if (ExportProperty("Comment", context) && entity.Comment != null)
            {
                writer.WriteAttributeString("Comment", entity.Comment);
            }
        }
    
        /// <summary>
        /// This method will be called by the export manager for every entity it wishes to produce
        /// an XML tag for.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="writer">The XmlWriter instance for exporter output</param>
        /// <param name="context">The context to use for the export</param>
        public override void WriteXmiReferenceAttributes(ReviewCommentRshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // After the shared references, MultiReviewComment is written as an XMI id reference.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            {
                // The linked comment is looked up through the export cache at this entity's
                // context revision point.
                var multiReviewCommentRevision = entity.GetMultiReviewComment(context.RevisionExportCache);
                if (multiReviewCommentRevision != null) 
                {
                	// The id comes from the MultiReviewComment exporter, so it matches the xmi:id
                	// written on that record's own element. If there is no link, the attribute is
                	// left out.
                	writer.WriteAttributeString("MultiReviewComment", context.MultiReviewCommentRevisionExportInstance.GetXmiId(multiReviewCommentRevision, context));
                }
            }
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
        public override void WriteFileStreamReferences(ReviewCommentRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Stream references are handed to the shared relationship exporter unchanged.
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
        public override void WriteFileStreams(ReviewCommentRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Streams are handed to the shared relationship exporter unchanged.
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
        public override void WriteXmiObjectElements(ReviewCommentRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child object elements come only from the shared relationship exporter.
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
        public override void MarkDependencies(ReviewCommentRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependencies from the shared relationship exporter are marked first. Then the linked
            // MultiReviewComment is marked, so the reference written in
            // WriteXmiReferenceAttributes points to a record that is also exported.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            {
                var multiReviewCommentRevisionIdentifier = GetAssociatedMultiReviewCommentIdentifier(entity, context);
                if (multiReviewCommentRevisionIdentifier != null)
                {
                    // The exporter is chosen by the identifier's runtime type, so a subtype of the
                    // linked comment is marked by its own exporter. Nothing is marked when there
                    // is no link.
                    context.GetExporterInstance(multiReviewCommentRevisionIdentifier.Type).MarkForExport(multiReviewCommentRevisionIdentifier, context);
                }
            }
        }
    
        /// <summary>
        /// This method is called during the export dependency analysis traversal. It is intended
        /// to traverse aggregation and composition (ownership) related navigation properties to
        /// entities of interest (and thus be exported as later well).
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="context">The context to use for the export</param>
        public override void MarkChildren(ReviewCommentRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Ownership traversal is handed off completely. MultiReviewComment is treated only as
            // a reference, not as a child.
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
        public override string GetUuid(ReviewCommentRshipRevision entity, RevisionExportContext context)
        {
            // The UUID comes from the shared exporter and may be null.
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
        public override string GetOuid(ReviewCommentRshipRevision entity, RevisionExportContext context)
        {
            // The OUID comes from the shared exporter and is meant to stay fixed once made.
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
        public override string GetCuid(ReviewCommentRshipRevision entity, RevisionExportContext context)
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
        public override object GetEntityIdentifier(ReviewCommentRshipRevision entity, RevisionExportContext context)
        {
            // The raw ReviewCommentRshipId is returned. GetXmiId formats this value.
            return (entity.ReviewCommentRshipId);
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs an XMI identifier for
        /// an entity when exporting. The identifier is intended to represent a stable way of
        /// identifying relevant entities within the XML file.
        /// </summary>
        /// <param name="entity">The relevant entity instance</param>
        /// <param name="context">The context to use for the export</param>
        public override string GetXmiId(ReviewCommentRshipRevision entity, RevisionExportContext context)
        {
            // As ReviewCommentRships are mutually exclusive, the identifier can be unambiguously represented
            // by an entity identifier of the relevant entity type.

            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // ReviewCommentRshipId 7 gives "<non-revisioned type name>_7", so the id is the same
            // whichever revision is exported.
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
        public override void WriteTypeAttribute(ReviewCommentRshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
             // Normally in RIA, non-revisioned and non-behavior types are derived from the revision counterpart.
             // In XMI, the type attribute for the XSI type instance cannot be taken from RevisionedEntityTypeAttribute,
             // but should be the type of the non-revisioned counterpart instead.
            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The xmi:type attribute is written in the XMI namespace so that WriteQualifiedName
            // can pick a prefix for the entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The name written is the non-revisioned type name, not the revision class name.
            xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
    
        /// <summary>
        /// This method will be called by the export manager when it needs the entity instance
        /// for the given entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier for the entity</param>
        /// <param name="context">The context to use for the export</param>
        public override ReviewCommentRshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The loaded entity is tied to the export's revision point before it is returned, so
            // the later GetMultiReviewComment lookups use that revision.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
        
        /// <summary>
        /// This returns null when there is no linked comment. Otherwise it builds an identifier
        /// from the linked entity's runtime type and its id from EntityManager, so it matches what
        /// that exporter expects.
        /// </summary>
        private EntityIdentifier GetAssociatedMultiReviewCommentIdentifier(ReviewCommentRshipRevision entity, RevisionExportContext context)
        {
            var associatedRevisionEntity = entity.GetMultiReviewComment(context.RevisionExportCache);
            // Returning null here makes MarkDependencies skip marking, so a missing link does not
            // cause an error.
            if (associatedRevisionEntity == null) return null;

            return new EntityIdentifier
                (
                    associatedRevisionEntity.GetType(),
                    EntityManager.GetIdentifier(associatedRevisionEntity, context)
                );
        }
    }
}
