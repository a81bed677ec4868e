using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Supplies support for exporting/importing IDomainElementPropertyRevisions. Actions depends on object state.
    /// If revision the targeted revision is examined for which IXXXRevision interface to cast.
    /// Properties targets the IXXXRevision interface of the object.
    /// Relations targets the concrete entities interface.
    /// </summary>
    public class IDomainElementPropertyRevisionExport : EntityRevisionExportBase<IDomainElementPropertyRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the simple properties.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(IDomainElementPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {      
            // PropertyName is always written; the value attributes below are optional, and at most
            // those with a value are written.
            writer.WriteAttributeString("PropertyName", entity.PropertyName);
            if (ExportProperty("ValueAsString", context) && entity.ValueAsString != null) { writer.WriteAttributeString("ValueAsString", entity.ValueAsString); }
            // XmlConvert gives culture-independent XML forms, for example true becomes "true" and
            // 1.5 becomes "1.5", whatever the thread culture.
            if (ExportProperty("ValueAsBool", context) && entity.ValueAsBool.HasValue) { writer.WriteAttributeString("ValueAsBool", XmlConvert.ToString(entity.ValueAsBool.Value)); }
            if (ExportProperty("ValueAsLong", context) && entity.ValueAsLong.HasValue) { writer.WriteAttributeString("ValueAsLong", XmlConvert.ToString(entity.ValueAsLong.Value)); }
            if (ExportProperty("ValueAsDouble", context) && entity.ValueAsDouble.HasValue) { writer.WriteAttributeString("ValueAsDouble", XmlConvert.ToString(entity.ValueAsDouble.Value)); }
            // Byte arrays are stored as Base64 in an attribute; for example, bytes 1,2,3 become
            // "AQID".
            if (ExportProperty("ValueAsByteArray", context) && entity.ValueAsByteArray != null) { writer.WriteAttributeString("ValueAsByteArray", Convert.ToBase64String(entity.ValueAsByteArray)); }
            // Date-times are serialized as UTC, so a local value is converted and a reader gets a
            // "Z" suffixed timestamp.
            if (ExportProperty("ValueAsDateTime", context) && entity.ValueAsDateTime.HasValue) { writer.WriteAttributeString("ValueAsDateTime", XmlConvert.ToString(entity.ValueAsDateTime.Value, XmlDateTimeSerializationMode.Utc)); }
            if (ExportProperty("ValueAsRtf", context) && entity.ValueAsRtf != null) { writer.WriteAttributeString("ValueAsRtf", entity.ValueAsRtf); }
        }

        /// <summary>
        /// Writes the references (XmiIdRef) or nils.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(IDomainElementPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {      
            // A reference is written as the target element's XMI ID; when there is no target, the
            // attribute is omitted rather than nil.
            IElementRevision valueAsReferenceInstance = entity.GetValueAsReference(context.RevisionExportCache);
            if (valueAsReferenceInstance != null)
            {             
                // The element exporter builds the XMI ID, so it matches the xmi:id written for the
                // referenced element.
                writer.WriteAttributeString("ValueAsReference", context.IElementRevisionExportInstance.GetXmiId(valueAsReferenceInstance, context));
            }
        }

        /// <summary>
        /// Writes file stream references (external file stream).
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(IDomainElementPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // A fresh id links this placeholder to the FileStream element that WriteFileStreams
            // writes later; it differs on every export.
            string fileStreamId = Guid.NewGuid().ToString();
            writer.WriteStartElement("ValueAsFileStream");
            writer.WriteAttributeString("Id", fileStreamId);
            // Content is registered only if a file stream exists; otherwise the placeholder is
            // marked nil and no content is expected.
            if (entity.ExistValueAsFileStreamFileStream())
            {
                // The registered id is looked up again by entity identifier in WriteFileStreams,
                // so both must use the same identifier.
                context.FileStreamInformation.AddFileStream(fileStreamId, entityIdentifier, "ValueAsFileStream");
            }
            else
            {
                writer.WriteAttributeString("nil", XmlConvert.ToString(true));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes file streams (external file stream).
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(IDomainElementPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteStartElement("FileStream");
            // The id comes from the registration made in WriteFileStreamReferences; this relies on
            // that method having run first for this entity.
            writer.WriteAttributeString("Id", context.FileStreamInformation.GetFileStreamContent(entityIdentifier).FileStreamIdentifier);
            // The stream is opened read-only and is disposed even if writing fails.
            using (System.IO.Stream stream = entity.GetValueAsFileStreamFileStream(System.IO.FileAccess.Read))
            {
                // The content is streamed as Base64 without loading the whole file into memory.
                writer.WriteStreamAsBase64(stream);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the child objects/references.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(IDomainElementPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {          
        }

        /// <summary>
        /// Marks the dependencies for export.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(IDomainElementPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {                  
            // A property is never exported alone; its parent domain element is always marked, and
            // the property is registered as its child.
            EntityIdentifier parentDomainElementIdentifier = GetParentDomainElementIdentifier(entity, context);
            // HasParent flags the property as exported under its parent rather than at top level.
            entityIdentifier.HasParent = true;
            // The parent is marked without children, so marking a single property does not pull in
            // all of its siblings.
            context.GetExporterInstance(parentDomainElementIdentifier.Type).MarkForExport(parentDomainElementIdentifier, context);
            // The role string must match the one used by the domain element exporter when it
            // writes children.
            AddMarkedChildEntity(parentDomainElementIdentifier, "DomainElementProperties", entityIdentifier, context);

            // A referenced element is marked too, so that the ValueAsReference XMI ID resolves
            // within the same document.
            EntityIdentifier associatedValueAsReferenceIdentifier = GetAssociatedValueAsReferenceIdentifier(entity, context);
            if (associatedValueAsReferenceIdentifier != null)
            {                
                context.GetExporterInstance(associatedValueAsReferenceIdentifier.Type).MarkForExport(associatedValueAsReferenceIdentifier, context);                
            }            
        }

        /// <summary>
        /// Marks child entities that should be marked for export without children.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(IDomainElementPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {     
        }
        
        /// <summary>
        /// Returns the UUID for the entity.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(IDomainElementPropertyRevision entity, RevisionExportContext context)
        {
            // XmlConvert gives a culture-invariant string form of the identifier.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns the OUID for the entity.
        /// </summary>
        /// <param name="entity">The entity to export.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(IDomainElementPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns the CUID for the entity.
        /// </summary>
        /// <param name="entity">The entity to export.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(IDomainElementPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the primary entity identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context</param>
        /// <returns>The primary entity identifier.</returns>
        public override object GetEntityIdentifier(IDomainElementPropertyRevision entity, RevisionExportContext context)
        {
            return entity.IDomainElementPropertyId;
        }

        /// <summary>
        /// Gets XMI ID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The XMI ID.</returns>
        public override string GetXmiId(IDomainElementPropertyRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute r = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Same XMI ID scheme as the domain element exporter: revisioned type name, underscore,
            // property id.
            return String.Format("{0}_{1}", r.EntityType.Name, GetEntityIdentifier(entity, context));
        }
         
        public override void WriteTypeAttribute(IDomainElementPropertyRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute r = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(r.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Returns null when the property has no domain element; MarkDependencies dereferences the
        /// result without a check.
        /// </summary>
        private static EntityIdentifier GetParentDomainElementIdentifier(IDomainElementPropertyRevision entity, RevisionExportContext context)
        {
            // Despite its name, this variable holds the parent domain element.
            IDomainElementRevision childEntityInstance = entity.GetDomainElement(context.RevisionExportCache);
            if (childEntityInstance != null)
            {
                return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
            }
            return null;
        }

        public override IDomainElementPropertyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // This binds the revision point, as in the domain element exporter, so that parent and
            // reference lookups use the same point.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        private EntityIdentifier GetAssociatedValueAsReferenceIdentifier(IDomainElementPropertyRevision entity, RevisionExportContext context)
        {
            IElementRevision valueAsReferenceInstance = entity.GetValueAsReference(context.RevisionExportCache);
            if (valueAsReferenceInstance == null)
            {
                return null;
            }
            else
            {                
                // Identifier built from the runtime type, so the exporter of the concrete element
                // type is chosen.
                return new EntityIdentifier(valueAsReferenceInstance.GetType(), EntityManager.GetIdentifier(valueAsReferenceInstance, context));
            }
        }
    }
}
