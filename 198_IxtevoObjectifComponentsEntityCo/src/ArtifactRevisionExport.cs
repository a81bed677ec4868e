namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Overrides the base exporter
    /// </summary>
    public class ArtifactRevisionExport : EntityRevisionExportBase<ArtifactRevision, RevisionExportContext>
    {
        /// <summary>
        /// Write the value attributes
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="writer">     The writer.</param>
        /// <param name="context">    The context.</param>
        public override void WriteXmiValueAttributes(ArtifactRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Everything but the Identifier comes from the shared element-revision exporter, so an
            // artifact revision carries the same value attributes as any element revision, written
            // first.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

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
        public override void WriteXmiReferenceAttributes(ArtifactRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // No artifact-specific references exist; the element-revision exporter writes all of
            // them.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">         The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">         The writer.</param>
        /// <param name="context">        The context.</param>
        public override void WriteFileStreamReferences(ArtifactRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream references are handled entirely by the element-revision exporter.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">         The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">         The writer.</param>
        /// <param name="context">        The context.</param>
        public override void WriteFileStreams(ArtifactRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream content is written by the element-revision exporter, not here.
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Write child elements if any
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="writer">  The writer.</param>
        /// <param name="context"> The context.</param>
        public override void WriteXmiObjectElements(ArtifactRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child elements come only from the element-revision exporter; this class adds none.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Mark dependancies that must be serialized before this index
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="context"> The context.</param>
        public override void MarkDependencies(ArtifactRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Which records must be exported first is decided by the element-revision exporter, so
            // artifact revisions share its dependency rules.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Mark child elements that must be serialized
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="context"> The context.</param>
        public override void MarkChildren(ArtifactRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Child marking is left to the element-revision exporter unchanged.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Get Uuid from entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetUuid(ArtifactRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid all come from the element-revision exporter, so they match what
            // it would give for the same revision.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Get Ouid from ArtifactRevision entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetOuid(ArtifactRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Get Cuid from ArtifactRevision entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetCuid(ArtifactRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Get the entity identifier
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override object GetEntityIdentifier(ArtifactRevision entity, RevisionExportContext context)
        {
            // ArtifactId, not a revision-specific key, feeds the XMI id and the identifier used to
            // locate this record.
            return entity.ArtifactId;
        }

        /// <summary>
        /// get the Xmi id
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="context">     The context.</param>
        /// <returns></returns>
        public override string GetXmiId(ArtifactRevision entity, RevisionExportContext context)
        {
            // The XMI id uses the type named by the revisioned-entity attribute, not the runtime
            // revision class, so references to the item use the entity's name.
            RevisionedEntityTypeAttribute reType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Example: an EntityType named Artifact with ArtifactId 42 gives "Artifact_42".
            return string.Format("{0}_{1}", reType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Write the type attribute, 
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="xmlWriter">     The writer.</param>
        /// <param name="context">     The context.</param>
        public override void WriteTypeAttribute(ArtifactRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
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
        public override ArtifactRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var artifactRevision = base.GetEntity(entityIdentifier, context);
            // Each fetched revision is stamped with the export's revision point before any
            // exporter method reads it, so later lookups resolve against that same point.
            artifactRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return artifactRevision;
        }
    }
}
