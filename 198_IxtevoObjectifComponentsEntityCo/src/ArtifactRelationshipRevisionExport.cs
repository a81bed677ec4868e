namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Summary description for ArtifactRelationshipRevisionExport.
    /// </summary>
    public class ArtifactRelationshipRevisionExport : EntityRevisionExportBase<ArtifactRelationshipRevision, RevisionExportContext>
    {
        /// <summary>
        /// Write the value attributes
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="writer">     The writer.</param>
        /// <param name="context">    The context.</param>
        public override void WriteXmiValueAttributes(ArtifactRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // All but the Identifier is written by the depends-relationship exporter, so a link
            // revision carries the same value attributes as a depends relationship, written first.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Identifier is written after the delegated attributes, so it always follows them on
            // the element.
            writer.WriteAttributeString("Identifier", entity.Identifier);
        }

        /// <summary>
        /// Write the reference attributes (things like name refs instead of element refs)
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="writer">     The writer.</param>
        /// <param name="context">    The context.</param>
        public override void WriteXmiReferenceAttributes(ArtifactRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // References, such as the two ends of the link, come entirely from the
            // depends-relationship exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">         The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">         The writer.</param>
        /// <param name="context">        The context.</param>
        public override void WriteFileStreamReferences(ArtifactRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream references are handled entirely by the depends-relationship exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">         The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">         The writer.</param>
        /// <param name="context">        The context.</param>
        public override void WriteFileStreams(ArtifactRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream content is written by the depends-relationship exporter, not here.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Write child elements if any
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="writer">  The writer.</param>
        /// <param name="context"> The context.</param>
        public override void WriteXmiObjectElements(ArtifactRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child elements come only from the depends-relationship exporter; this class adds
            // none.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Mark dependancies that must be serialized before this index
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="context"> The context.</param>
        public override void MarkDependencies(ArtifactRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Which records must be exported first, such as the linked items, is decided by the
            // depends-relationship exporter.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Mark child elements that must be serialized
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="context"> The context.</param>
        public override void MarkChildren(ArtifactRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Child marking is left to the depends-relationship exporter unchanged.
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Get Uuid from entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetUuid(ArtifactRelationshipRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid all come from the depends-relationship exporter, so they match
            // what it would give for the same revision.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Get Ouid from ArtifactRelationshipRevision entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetOuid(ArtifactRelationshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Get Cuid from ArtifactRelationshipRevision entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetCuid(ArtifactRelationshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Get the entity identifier
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override object GetEntityIdentifier(ArtifactRelationshipRevision entity, RevisionExportContext context)
        {
            // ArtifactRelationshipId, not a revision-specific key, feeds the XMI id and the
            // identifier used to locate this record.
            return entity.ArtifactRelationshipId;
        }

        /// <summary>
        /// get the Xmi id
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="context">     The context.</param>
        /// <returns></returns>
        public override string GetXmiId(ArtifactRelationshipRevision entity, RevisionExportContext context)
        {
            // The XMI id uses the type named by the revisioned-entity attribute, not the runtime
            // revision class, so references to the link use the entity's name.
            RevisionedEntityTypeAttribute reType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Example: an EntityType named ArtifactRelationship with id 7 gives
            // "ArtifactRelationship_7".
            return string.Format("{0}_{1}", reType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Write the type attribute, 
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="xmlWriter">     The writer.</param>
        /// <param name="context">     The context.</param>
        public override void WriteTypeAttribute(ArtifactRelationshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The type attribute uses the same attributed entity type as the XMI id, keeping id
            // prefix and declared type in agreement.
            RevisionedEntityTypeAttribute reType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // The attribute sits in the XMI namespace and its value is a qualified name in the
            // entities namespace, so the writer emits a prefix bound to that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(reType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override ArtifactRelationshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var artifactRelationshipRevision = base.GetEntity(entityIdentifier, context);
            // Each fetched revision is stamped with the export's revision point before any
            // exporter method reads it, so later lookups resolve against that same point.
            artifactRelationshipRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return artifactRelationshipRevision;
        }
    }
}
