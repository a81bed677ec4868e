using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.IO;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Export component for <see cref="DocumentTemplateRevision"/> entities
    /// </summary>
    public class DocumentTemplateRevisionExport : EntityRevisionExportBase<DocumentTemplateRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the value attributes of an element. Will be overridden by deriving classes to add additional properties
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="writer">The Xml writer for the export</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiValueAttributes(DocumentTemplateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared element attributes are written first through the element revision
            // exporter; only the template-specific values follow.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("DataFormat", entity.DataFormat);
            // TemplateKind goes through the context's enum converter rather than ToString, so the
            // written value follows the export's own enum naming.
            writer.WriteAttributeString("TemplateKind", context.XmlEnumConvert.ToString(entity.TemplateKind));          
            writer.WriteAttributeString("Checksum", entity.Checksum);
        }


        /// <summary>
        /// Writes the reference attributes of an element.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="writer">The Xml writer for the export</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiReferenceAttributes(DocumentTemplateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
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
        public override void WriteFileStreamReferences(DocumentTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

            // A new GUID is made on each call; it only pairs this TemplateContent element with the
            // FileStream element written later for the same entity.
            string objectIdentifier = System.Guid.NewGuid().ToString();
            writer.WriteStartElement("TemplateContent");
            writer.WriteAttributeString("Id", objectIdentifier);
            // The stream is queued only when template content exists; otherwise the element is
            // marked nil and nothing is registered.
            if (entity.ExistTemplateContentFileStream())
            {
                context.FileStreamInformation.AddFileStream(objectIdentifier, entityIdentifier, "TemplateContent");
            }
            else
            {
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
        public override void WriteFileStreams(DocumentTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
            writer.WriteStartElement("FileStream");
            // This relies on the registration made in WriteFileStreamReferences for this entity
            // identifier.
            writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);

            // The template content stream is disposed by the using block even if base64 writing
            // fails.
            using (Stream fsContent = entity.GetTemplateContentFileStream(FileAccess.Read))
            {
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
        public override void WriteXmiObjectElements(DocumentTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }


        /// <summary>
        /// Mark all dependent entities that are referenced by the given entity. If these are marked for this export, they will get exported too
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="entityIdentifier">The identifier of the entity to mark dependencies for</param>
        /// <param name="context">The export context</param>
        public override void MarkDependencies(DocumentTemplateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // Templates link only to a context stereotype, so that is the sole dependency marked
            // beyond the base element ones.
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
        public override void MarkChildren(DocumentTemplateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }


        /// <summary>
        /// Retrieves the uuid from the given entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="context">The export context</param>
        /// <returns>The UUID of the entity</returns>
        public override string GetUuid(DocumentTemplateRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }


        /// <summary>
        /// Retrieves the ouid from the given entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="context">The export context</param>
        /// <returns>The OUID of the entity</returns>
        public override string GetOuid(DocumentTemplateRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }


        /// <summary>
        /// Retrieves the cuid from the given entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="context">The export context</param>
        /// <returns>The CUID of the entity</returns>
        public override string GetCuid(DocumentTemplateRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }


        /// <summary>
        /// Retrieves the entity identifier as it is stored in the repository from the entity.
        /// </summary>
        /// <param name="entity">The element to export</param> 
        /// <param name="context">The export context</param>
        /// <returns>The entity identifier of the entity as it is stored in the repository</returns>
        public override object GetEntityIdentifier(DocumentTemplateRevision entity, RevisionExportContext context)
        {
            // DocumentTemplateId names the template itself, so every revision of one template
            // shares this identifier.
            return entity.DocumentTemplateId;
        }


        /// <summary>
        /// Gets the XMI identifier to be used to reference the given entity.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="context">The export context</param>
        /// <returns>The XMI identifier to be used to reference the given entity.</returns>
        public override string GetXmiId(DocumentTemplateRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, an entity type named DocumentTemplate with identifier 7 gives
            // "DocumentTemplate_7".
            return string.Format("{0}_{1}", revisionTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }


        /// <summary>
        /// Writes the type attribute to the xmi file. Can be overridden by derived exporters to write customized type name.
        /// </summary>
        /// <param name="entity">The element to export</param>
        /// <param name="xmlWriter">The xml writer to write type to</param>
        /// <param name="context">The export context</param>
        public override void WriteTypeAttribute(DocumentTemplateRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute goes in the XMI namespace; its value is qualified by the entities
            // namespace from the context.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Retrieves the association from the entity to the context StereoType and returns it
        /// </summary>
        /// <param name="entity"> The entity to retrieve association from</param>
        /// <param name="context"> The export context</param>
        /// <returns>The association from the entity to the context StereoType</returns>
        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(DocumentTemplateRevision entity, RevisionExportContext context)
        {
            var contextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
            if (contextStereoType == null)
            {
                return null;
            }
            // The runtime type of the stereotype is kept so MarkDependencies picks the exporter
            // for that concrete type.
            return new EntityIdentifier(contextStereoType.GetType(), EntityManager.GetIdentifier(contextStereoType, context));
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <returns>DocumentTemplateRevision.</returns>
        public override DocumentTemplateRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var documentTemplateRevision = base.GetEntity(entityIdentifier, context);
            // Every loaded template revision gets the context revision point before it is written,
            // so stereotype lookups resolve against that revision point.
            documentTemplateRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return documentTemplateRevision;
        }
    }
}
