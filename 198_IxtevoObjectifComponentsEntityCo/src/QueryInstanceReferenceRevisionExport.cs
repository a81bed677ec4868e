using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// The type <see cref="QueryInstanceReferenceRevisionExport" /> 
    /// holds the export behavior for <see cref="QueryInstanceReferenceRevision" />,
    /// such as writing <see cref="QueryInstanceReferenceRevision" />s to Xmi and traversing its dependencies.
    /// </summary>
    public class QueryInstanceReferenceRevisionExport : EntityRevisionExportBase<QueryInstanceReferenceRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the XML-value-element <see cref="QueryInstanceReferenceRevision" />.
        /// </summary>
        /// <param name="entity">The instance to read from.</param>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(QueryInstanceReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // This type has no value attributes of its own; everything written here comes from the
            // shared relationship exporter, so a new attribute must be written after this call
            // while the start tag is still open.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes the XML-reference-elements of the <see cref="QueryInstanceReferenceRevision" />.
        /// </summary>
        /// <param name="entity">The instance to read from.</param>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(QueryInstanceReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // This type adds no reference attributes of its own; all references come from the
            // shared relationship exporter, so any new reference must be written here after that
            // call.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes XML file stream references.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="entityIdentifier">The entity identifier to use for value retrieval.</param>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(QueryInstanceReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream references are produced only by the shared relationship exporter; this
            // type has no file stream data of its own.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the actual file streams.
        /// </summary>
        /// <param name="entity">The entity to write.</param>
        /// <param name="entityIdentifier">The entity identifier to use for value retrieval.</param>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(QueryInstanceReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The actual file streams are written by the shared relationship exporter; keep this
            // in step with WriteFileStreamReferences so every written reference has a matching
            // stream.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the XMI-object-elements for dependent entities.
        /// Marks all dependencies.
        /// </summary>
        /// <param name="entity">The instance to read from.</param>
        /// <param name="entityIdentifier">The entityIdentifier.</param>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(QueryInstanceReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Dependent object elements and their marking come only from the shared relationship
            // exporter; this type defines no extra dependent entities.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marks the dependencies of a certain entity.
        /// </summary>
        /// <param name="entity">The entity to mark the dependencies for.</param>
        /// <param name="entityIdentifier">The EntityIdentifier pointing to the entity.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(QueryInstanceReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependency marking is left wholly to the shared relationship exporter, so the set of
            // exported dependencies matches that of any other relationship revision.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Marks the children of a certain entity.
        /// </summary>
        /// <param name="entity">The entity to mark the children for.</param>
        /// <param name="entityIdentifier">The EntityIdentifier pointing to the entity.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(QueryInstanceReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Child marking is left wholly to the shared relationship exporter; this type adds no
            // children.
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the UUID (unique identifier) for the entity.
        /// </summary>
        /// <param name="entity">The entity to get the UUID for.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The QueryInstanceReferenceRevision entity's UUID.</returns>
        public override string GetUuid(QueryInstanceReferenceRevision entity, RevisionExportContext context)
        {
            // The UUID comes from the shared relationship exporter, so a query instance reference
            // revision is identified the same way as other relationship revisions.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the unique identification for the entity.
        /// </summary>
        /// <param name="entity">The entity to get the OUID for.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The QueryInstanceReferenceRevision entity's OUID.</returns>
        public override string GetOuid(QueryInstanceReferenceRevision entity, RevisionExportContext context)
        {
            // The OUID also comes from the shared relationship exporter and is not derived here.
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the unique identification for the entity.
        /// </summary>
        /// <param name="entity">The entity to get the CUID for.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The QueryInstanceReferenceRevision entity's CUID.</returns>
        public override string GetCuid(QueryInstanceReferenceRevision entity, RevisionExportContext context)
        {
            // The CUID also comes from the shared relationship exporter and is not derived here.
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the entity identifier for an entity instance.
        /// </summary>
        /// <param name="entity">The instance.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The entity identifier.</returns>
        public override object GetEntityIdentifier(QueryInstanceReferenceRevision entity, RevisionExportContext context)
        {
            // The query instance reference id is the key for this record; GetXmiId uses it, so
            // changing it changes every XMI id written for this type.
            return entity.QueryInstanceReferenceId;
        }

        /// <summary>
        /// Gets the XMI identifier for an entity instance.
        /// </summary>
        /// <param name="entity">The instance.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The Xmi identifier.</returns>
        public override string GetXmiId(QueryInstanceReferenceRevision entity, RevisionExportContext context)
        {
            // The type name comes from the RevisionedEntityTypeAttribute on the runtime type, so a
            // subclass takes the entity type named by its own attribute.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, an entity type named QueryInstanceReference with id 7 gives
            // "QueryInstanceReference_7". The revision type name never appears, so ids line up
            // with those of the unrevisioned entity.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute describing the type of the downcast entity in the Xml document.
        /// </summary>
        /// <param name="entity">The instance.</param>
        /// <param name="xmlWriter">The XmlWriter to write to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteTypeAttribute(QueryInstanceReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // Uses the same attribute lookup as GetXmiId, so the written type name and the id
            // prefix always agree.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The attribute is xmi:type in the XMI namespace; the writer picks a prefix from the
            // namespaces already in scope.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // WriteQualifiedName needs EntitiesNamespace to be declared in scope, or a prefix to
            // be available for it; the value is written as prefix:TypeName.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets a QueryInstanceReferenceRevision instance represented by a EntityIdentifier. Performs a database lookup if required.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        /// <returns>A QueryInstanceReferenceRevision instance.</returns>
        public override QueryInstanceReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            QueryInstanceReferenceRevision entity = base.GetEntity(entityIdentifier, context);
            // The loaded record is tied to the current revision point of the export, so its later
            // reads use that revision and not the one it was loaded with.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

    }
}
