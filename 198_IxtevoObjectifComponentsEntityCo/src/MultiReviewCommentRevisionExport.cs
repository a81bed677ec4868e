namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Creates Xmi data of MultiReviewCommentRevision to be exported.
    /// </summary>
    public class MultiReviewCommentRevisionExport : EntityRevisionExportBase<MultiReviewCommentRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the Xmi attributes for MultiReviewCommentRevision with value type.
        /// </summary>
        /// <param name="entity">MultiReviewCommentRevision entity that should be exported.</param>
        /// <param name="writer">Xmi-XmlWriter where the attributes should be written.</param>
        /// <param name="context">Properties used in export process.</param>
        public override void WriteXmiValueAttributes(MultiReviewCommentRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared dependency-relationship exporter writes its attributes first, so they
            // come before this type's own attributes on the element; the same instance is reused
            // for every delegated step below.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // IsNecessary is written on every export, without an ExportProperty check, and
            // XmlConvert renders the bool as "true" or "false" rather than the culture-dependent
            // ToString form.
            writer.WriteAttributeString("IsNecessary", XmlConvert.ToString(entity.IsNecessary));
            
            // An attribute is omitted both when the context excludes the property and when the
            // value is null, so an absent Comment cannot be told apart from a filtered one on
            // import.
            if (this.ExportProperty("Comment", context) && entity.Comment != null)
            {
                writer.WriteAttributeString("Comment", entity.Comment);
            }

            // Same rule as Comment: excluded or null means no attribute at all, never an empty
            // one.
            if (this.ExportProperty("CumulativeReviewComments", context) && entity.CumulativeReviewComments != null)
            {
                writer.WriteAttributeString("CumulativeReviewComments", entity.CumulativeReviewComments);
            }
        }
        
        /// <summary>
        /// Writes the Xmi attributes for MultiReviewCommentRevision with reference type.
        /// </summary>
        /// <param name="entity">MultiReviewCommentRevision entity that should be exported.</param>
        /// <param name="writer">Xmi-XmlWriter where the attributes should be written.</param>
        /// <param name="context">Properties used in export process.</param>
        public override void WriteXmiReferenceAttributes(MultiReviewCommentRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // This type adds no reference attributes of its own; all references come from the
            // shared dependency-relationship data.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
        
        /// <summary>
        /// Delegates WriteFileStreamReferences call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewCommentRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">The xml writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreamReferences(MultiReviewCommentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File-stream references are left entirely to the shared exporter, so this type
            // contributes none.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Delegates WriteFileStreams call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewCommentRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">The xml writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreams(MultiReviewCommentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Delegates WriteXmiObjectElements call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewCommentRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">The xml writer.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiObjectElements(MultiReviewCommentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Nested object elements also come only from the shared exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Delegates MarkDependencies call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewCommentRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Export context.</param>
        public override void MarkDependencies(MultiReviewCommentRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Marking dependencies is delegated, so the set of related entities pulled into the
            // export is decided by the shared relationship logic.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Delegates MarkChildren call to parent type.
        /// </summary>
        /// <param name="entity">MultiReviewCommentRevision entity that should be exported.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Export context.</param>
        public override void MarkChildren(MultiReviewCommentRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the uuid of the exported entity.
        /// </summary>
        /// <param name="entity">Entity to get uuid of.</param>
        /// <param name="context">Export context.</param>
        /// <returns>The uuid of the exported entity.</returns>
        public override string GetUuid(MultiReviewCommentRevision entity, RevisionExportContext context)
        {
            // The uuid, ouid and cuid all come from the shared exporter, while the entity
            // identifier and xmi id below are computed here.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the ouid of the exported entity.
        /// </summary>
        /// <param name="entity">Entity to get ouid of.</param>
        /// <param name="context">Export context.</param>
        /// <returns>The ouid of the exported entity.</returns>
        public override string GetOuid(MultiReviewCommentRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the cuid of the exported entity.
        /// </summary>
        /// <param name="entity">Entity to get cuid of.</param>
        /// <param name="context">Export context.</param>
        /// <returns>The cuid of the exported entity.</returns>
        public override string GetCuid(MultiReviewCommentRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the entity identifier.
        /// </summary>
        /// <param name="entity">Entity to identify.</param>
        /// <param name="context">Export context.</param>
        /// <returns>The identifier of the entity.</returns>
        public override object GetEntityIdentifier(MultiReviewCommentRevision entity, RevisionExportContext context)
        {
            // The raw comment id is used, not the revision's own key, so every revision of the
            // same comment yields the same identifier.
            return entity.MultiReviewCommentId;
        }

        /// <summary>
        /// Returns a string that is the unique xmi id for the given entity.
        /// </summary>
        /// <param name="entity">The entity to use when computing the identity.</param>
        /// <param name="context">Export context.</param>
        /// <returns>Xmi id.</returns>
        public override string GetXmiId(MultiReviewCommentRevision entity, RevisionExportContext context)
        {
            // The type name comes from the RevisionedEntityTypeAttribute on the runtime type, i.e.
            // the revisioned entity type, not the revision class itself.
            RevisionedEntityTypeAttribute verifiedEntityAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, a type name of MultiReviewComment with id 42 gives
            // "MultiReviewComment_42"; uniqueness rests on one revision per id in a single export.
            return string.Format("{0}_{1}", verifiedEntityAttr.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute.
        /// </summary>
        /// <param name="entity">Entity in question.</param>
        /// <param name="xmlWriter">Xml writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteTypeAttribute(MultiReviewCommentRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute verifiedEntityAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // The attribute lives in the XMI namespace, so the writer emits it with that
            // namespace's prefix, as in xmi:type.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // WriteQualifiedName looks up the prefix for EntitiesNamespace, so that namespace must
            // already be declared in scope on the writer.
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
        public override MultiReviewCommentRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base class loads the revision; the override only stamps it afterwards.
            var revision = base.GetEntity(entityIdentifier, context);

            // Each loaded revision is tied to the revision point chosen for this export, so later
            // steps resolve related data at that same point.
            revision.ContextRevisionPointId = context.ContextRevisionPointId;

            return revision;
        }
    }
}
