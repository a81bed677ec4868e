using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.IO;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Export component for <see cref="DocumentRevision"/> entities
    /// </summary>
    public class DocumentRevisionExport : EntityRevisionExportBase<DocumentRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the value attributes of an element. Will be overridden by deriving classes to add additional properties
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="writer">The Xml writer for the export</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiValueAttributes(DocumentRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared element attributes are written first through the element revision
            // exporter, so a document revision carries every base element attribute before its
            // own.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("DataFormat", entity.DataFormat);
            if (ExportProperty("DocumentTemplateUid", context))
            {
                if (entity.DocumentTemplateUid.HasValue)
                {
                    writer.WriteAttributeString("DocumentTemplateUid", XmlConvert.ToString(entity.DocumentTemplateUid.Value));
                }
            }
            writer.WriteAttributeString("Checksum", entity.Checksum);
        }


        /// <summary>
        /// Writes the reference attributes of an element.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="writer">The Xml writer for the export</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiReferenceAttributes(DocumentRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            var contextElement = entity.GetContextElement(context.RevisionExportCache);
            if (contextElement != null)
            {
                writer.WriteAttributeString("ContextElement", context.IElementRevisionExportInstance.GetXmiId(contextElement, context));
            }
            var contextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
            if (contextStereoType != null)
            {
                writer.WriteAttributeString("ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(contextStereoType, context));
            }
        }


        /// <summary>
        /// Writes references to file stream contents of an entity.
        /// If an entity has file streams, this should be reflected in the Xmi file by adding a reference to file stream contents
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="entityIdentifier">The identifier of the entity to write references for</param>
        /// <param name="context">The export context</param>
        /// <param name="writer">The Xml writer for the export</param>
        public override void WriteFileStreamReferences(DocumentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

            // A fresh GUID is made on every call, so this Id is never stable between exports; it
            // only links this Content element to the FileStream element written later for the same
            // entity.
            string objectIdentifier = System.Guid.NewGuid().ToString();
            writer.WriteStartElement("Content");
            writer.WriteAttributeString("Id", objectIdentifier);
            // The stream is registered only when content exists; otherwise the element is marked
            // nil and nothing is queued for this entity.
            if (entity.ExistContentFileStream())
            {
                // The registration made here is what WriteFileStreams later looks up by entity
                // identifier to write the matching FileStream Id.
                context.FileStreamInformation.AddFileStream(objectIdentifier, entityIdentifier, "Content");
            }
            else
            {
                // XmlConvert.ToString(true) gives the lowercase "true" that XML boolean values
                // use.
                writer.WriteAttributeString("nil", XmlConvert.ToString(true));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the file streams of an entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="entityIdentifier">The identifier of the entity to write file stream for</param>
        /// <param name="context">The export context</param>
        /// <param name="writer">The Xml writer for the export</param>
        public override void WriteFileStreams(DocumentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

            writer.WriteStartElement("FileStream");
            // This relies on AddFileStream having been called for this entity in
            // WriteFileStreamReferences, which happens only when content exists.
            writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);

            // The using block disposes the content stream even if base64 writing throws, so the
            // file handle is not left open.
            using (Stream fsContent = entity.GetContentFileStream(FileAccess.Read))
            {
                // The whole content is written inline as base64 text inside the FileStream
                // element, which makes the exported file about four thirds the size of the raw
                // content.
                writer.WriteStreamAsBase64(fsContent);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes any object elements that are necessary to serialize model specific properties and relations
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="entityIdentifier">The identifier of the entity to write elements for</param>
        /// <param name="writer">The Xml writer for the export</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiObjectElements(DocumentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }


        /// <summary>
        /// Mark all dependent entities that are referenced by the given entity. If these are marked for this export, they will get exported too
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="entityIdentifier">The identifier of the entity to mark dependencies for</param>
        /// <param name="context">The export context</param>
        public override void MarkDependencies(DocumentRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Base element dependencies are marked first, then the context element and context
            // stereotype, so linked entities are exported with the revision.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var connectedContextElementIdentifier = GetAssociatedContextElementIdentifier(entity, context);
            if (connectedContextElementIdentifier != null)
            {
                // The exporter is chosen by the runtime type of the linked entity, so each linked
                // entity is marked by its own type-specific exporter.
                context.GetExporterInstance(connectedContextElementIdentifier.Type).MarkForExport(connectedContextElementIdentifier, context);
            }

            var connectedContextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
            if (connectedContextStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(connectedContextStereoTypeIdentifier.Type).MarkForExport(connectedContextStereoTypeIdentifier, context);
            }
        }


        /// <summary>
        /// Mark all children and subevents
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="entityIdentifier">The identifier of the entity to mark as children</param>
        /// <param name="context">The export context</param>
        public override void MarkChildren(DocumentRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }


        /// <summary>
        /// Retrieves the uuid from the given entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="context">The export context</param>
        /// <returns>The UUID of the entity</returns>
        public override string GetUuid(DocumentRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }


        /// <summary>
        /// Retrieves the ouid from the given entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="context">The export context</param>
        /// <returns>The OUID of the entity</returns>
        public override string GetOuid(DocumentRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }


        /// <summary>
        /// Retrieves the cuid from the given entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="context">The export context</param>
        /// <returns>The CUID of the entity</returns>
        public override string GetCuid(DocumentRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }


        /// <summary>
        /// Retrieves the entity identifier as it is stored in the repository from the entity.
        /// </summary>
        /// <param name="entity">The element to export</param> 
        /// <param name="context">The export context</param>
        /// <returns>The entity identifier of the entity as it is stored in the repository</returns>
        public override object GetEntityIdentifier(DocumentRevision entity, RevisionExportContext context)
        {
            // DocumentId names the document itself rather than the revision, so every revision of
            // one document yields the same identifier.
            return entity.DocumentId;
        }


        /// <summary>
        /// Gets the XMI identifier to be used to reference the given entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="context">The export context</param>
        /// <returns>The XMI identifier to be used to reference the given entity.</returns>
        public override string GetXmiId(DocumentRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, an entity type named Document with identifier 42 gives "Document_42";
            // the name comes from the revisioned entity type, not the revision class.
            return string.Format("{0}_{1}", revisionTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }


        /// <summary>
        /// Writes the type attribute to the xmi file. Can be overridden by derived exporters to write customized type name.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="xmlWriter">The xml writer to write type to</param>
        /// <param name="context">The export context</param>
        public override void WriteTypeAttribute(DocumentRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute goes in the XMI namespace, and its value is a qualified name in
            // the entities namespace, so the writer emits or reuses a prefix for that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }


        /// <summary>
        /// Retrieves the association from the entity to the context element and returns it
        /// </summary>
        /// <param name="entity"> The document revision entity to retrieve association from</param>
        /// <param name="context"> The revision export context</param>
        /// <returns>The association from the entity to the context element</returns>
        private EntityIdentifier GetAssociatedContextElementIdentifier(DocumentRevision entity, RevisionExportContext context)
        {
            var contextElement = entity.GetContextElement(context.RevisionExportCache);
            if (contextElement == null)
            {
                return null;
            }
            // The identifier uses the runtime type of the context element, which is the type
            // MarkDependencies then uses to choose an exporter.
            return new EntityIdentifier(contextElement.GetType(), EntityManager.GetIdentifier(contextElement, context));
        }


        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <returns>DocumentRevision.</returns>
        public override DocumentRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var documentRevision = base.GetEntity(entityIdentifier, context);
            // The context revision point is copied onto each loaded revision before any writer
            // uses it, so context lookups during this export resolve against that revision point.
            documentRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return documentRevision;
        }


        /// <summary>
        /// Retrieves the association from the entity to the context StereoType and returns it
        /// </summary>
        /// <param name="entity"> The document revision entity to retrieve association from</param>
        /// <param name="context"> The revision export context</param> 
        /// <returns>The association from the entity to the context StereoType</returns>
        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(DocumentRevision entity, RevisionExportContext context)
        {
            var contextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
            if (contextStereoType == null)
            {
                return null;
            }
            return new EntityIdentifier(contextStereoType.GetType(), EntityManager.GetIdentifier(contextStereoType, context));
        }
    }
}
