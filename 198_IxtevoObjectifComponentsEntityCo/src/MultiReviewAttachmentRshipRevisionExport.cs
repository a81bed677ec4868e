namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Creates Xmi data of MultiReviewAttachmentRshipRevision to be exported.
    /// </summary>
    public class MultiReviewAttachmentRshipRevisionExport : EntityRevisionExportBase<MultiReviewAttachmentRshipRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the Xmi attributes for MultiReviewAttachmentRshipRevision with value type.
        /// </summary>
        /// <param name="entity">MultiReviewAttachmentRshipRevision entity that should be exported.</param>
        /// <param name="writer">Xmi-XmlWriter where the attributes should be written.</param>
        /// <param name="context">Properties used in export process.</param>
        public override void WriteXmiValueAttributes(MultiReviewAttachmentRshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Unlike the comment export, this relationship type has no value attributes of its own
            // beyond the shared dependency data.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }
        
        /// <summary>
        /// Writes the Xmi attributes for MultiReviewAttachmentRshipRevision with reference type.
        /// </summary>
        /// <param name="entity">MultiReviewAttachmentRshipRevision entity that should be exported.</param>
        /// <param name="writer">Xmi-XmlWriter where the attributes should be written.</param>
        /// <param name="context">Properties used in export process.</param>
        public override void WriteXmiReferenceAttributes(MultiReviewAttachmentRshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // All reference attributes come from the shared dependency-relationship exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
        
        /// <summary>
        /// Delegates WriteFileStreamReferences call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewAttachmentRshipRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">The xml writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreamReferences(MultiReviewAttachmentRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File-stream references are handled only by the shared exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Delegates WriteFileStreams call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewAttachmentRshipRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">The xml writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreams(MultiReviewAttachmentRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File-stream content is also written only by the shared exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Delegates WriteXmiObjectElements call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewAttachmentRshipRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">The xml writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiObjectElements(MultiReviewAttachmentRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Nested object elements come only from the shared exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Delegates MarkDependencies call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewAttachmentRshipRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Export context.</param>
        public override void MarkDependencies(MultiReviewAttachmentRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The shared relationship logic decides which related entities are marked for export.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Delegates MarkChildren call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewAttachmentRshipRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Export context.</param>
        public override void MarkChildren(MultiReviewAttachmentRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Children are marked by the shared exporter as well; this type adds none.
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the uuid of the exported entity.
        /// </summary>
        /// <param name="entity">Entity to get uuid of.</param>
        /// <param name="context">Export context.</param>
        /// <returns>The uuid of the exported entity.</returns>
        public override string GetUuid(MultiReviewAttachmentRshipRevision entity, RevisionExportContext context)
        {
            // The uuid, ouid and cuid are delegated, while the identifier and xmi id are computed
            // locally below.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the ouid of the exported entity.
        /// </summary>
        /// <param name="entity">Entity to get ouid of.</param>
        /// <param name="context">Export context.</param>
        /// <returns>The ouid of the exported entity.</returns>
        public override string GetOuid(MultiReviewAttachmentRshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the cuid of the exported entity.
        /// </summary>
        /// <param name="entity">Entity to get cuid of.</param>
        /// <param name="context">Export context.</param>
        /// <returns>The cuid of the exported entity.</returns>
        public override string GetCuid(MultiReviewAttachmentRshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the entity identifier.
        /// </summary>
        /// <param name="entity">Entity to identify.</param>
        /// <param name="context">Export context.</param>
        /// <returns>The identifier of the entity.</returns>
        public override object GetEntityIdentifier(MultiReviewAttachmentRshipRevision entity, RevisionExportContext context)
        {
            // The relationship id, not a revision-specific key, is used, so all revisions of the
            // same link share one identifier.
            return entity.MultiReviewAttachmentRshipId;
        }

        /// <summary>
        /// Returns a string that is the unique xmi id for the given entity.
        /// </summary>
        /// <param name="entity">The entity to use when computing the identity.</param>
        /// <param name="context">Export context.</param>
        /// <returns>Xmi id.</returns>
        public override string GetXmiId(MultiReviewAttachmentRshipRevision entity, RevisionExportContext context)
        {
            // The type name comes from the attribute on the runtime type, naming the revisioned
            // entity rather than the revision class.
            RevisionedEntityTypeAttribute verifiedEntityAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, a type name of MultiReviewAttachmentRship with id 7 gives
            // "MultiReviewAttachmentRship_7".
            return string.Format("{0}_{1}", verifiedEntityAttr.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute.
        /// </summary>
        /// <param name="entity">Entity in question.</param>
        /// <param name="xmlWriter">Xml writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteTypeAttribute(MultiReviewAttachmentRshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute verifiedEntityAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Written in the XMI namespace, so it appears with that namespace's prefix, as in
            // xmi:type.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // EntitiesNamespace must already be declared on the writer so that a prefix can be
            // resolved for the qualified name.
            xmlWriter.WriteQualifiedName(verifiedEntityAttr.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets the entity to be exported and then sets the ContextRevisionPointId to the one from the context.
        /// </summary>
        /// <param name="entityIdentifier">EntityIdentifier that points to the entity 
        /// that the corresponding entity is retrieved for.</param>
        /// <param name="context">Export context.</param>
        /// <returns>
        /// Entity to export.
        /// </returns>
        public override MultiReviewAttachmentRshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Loading is left to the base class; this override only adds the revision point
            // afterwards.
            var revision = base.GetEntity(entityIdentifier, context);

            // This ties the loaded revision to the export's chosen revision point, so related
            // lookups are made at the same point in history.
            revision.ContextRevisionPointId = context.ContextRevisionPointId;

            return revision;
        }
    }
}
