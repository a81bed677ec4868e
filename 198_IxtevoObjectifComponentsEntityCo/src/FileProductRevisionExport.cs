/*
 * Exports one file product revision as an XMI element, including its file content. Every override
 * first hands the same arguments to context.IElementRevisionExportInstance and then adds
 * file-specific output. Content is written in two passes. WriteFileStreamReferences writes a
 * Content element under a fresh Guid and registers it with context.FileStreamInformation.
 * WriteFileStreams later looks that entry up by entity identifier and writes the bytes as Base64
 * under the same id. The optional extension, found through the RevisionExportCache, is both
 * written as a reference attribute and marked for export.
 */
using System;
using System.IO;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class FileProductRevisionExport : EntityRevisionExportBase<FileProductRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(FileProductRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // All three timestamps use the Utc serialization mode, so they are written in UTC
            // form.
            writer.WriteAttributeString("FileCreationDate", XmlConvert.ToString(entity.FileCreationDate, XmlDateTimeSerializationMode.Utc));	
            writer.WriteAttributeString("FileModificationDate", XmlConvert.ToString(entity.FileModificationDate, XmlDateTimeSerializationMode.Utc));	
            writer.WriteAttributeString("FileAccessDate", XmlConvert.ToString(entity.FileAccessDate, XmlDateTimeSerializationMode.Utc));	
            writer.WriteAttributeString("FileSizeInBytes", XmlConvert.ToString(entity.FileSizeInBytes));	
            writer.WriteAttributeString("FileAttributes", XmlConvert.ToString(entity.FileAttributes));	
            // Checksum is written without an ExportProperty check, unlike FileDescription below.
            writer.WriteAttributeString("Checksum", entity.Checksum);	
            // A null description is omitted instead of being written as an empty attribute.
            if ( this.ExportProperty( "FileDescription", context ) && entity.FileDescription != null )
            {
                writer.WriteAttributeString("FileDescription", entity.FileDescription);	
            }
        }

        public override void WriteXmiReferenceAttributes(FileProductRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // No Extension attribute is written when the revision has no extension. Otherwise the
            // value is the XMI id that context.ExtensionRevisionExportInstance produces for it.
            var extension = entity.GetExtension( context.RevisionExportCache );
            if ( null != extension )
            {
                writer.WriteAttributeString( "Extension",
                                             context.ExtensionRevisionExportInstance.
                                                     GetXmiId( extension, context ) );
            }
        }

        public override void WriteFileStreamReferences(FileProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
            // A new Guid is made on each call and ties this Content element to the FileStream
            // element written later.
            var fileStreamContentIdentifier = Guid.NewGuid().ToString();
            writer.WriteStartElement( "Content" );
            writer.WriteAttributeString( "Id", fileStreamContentIdentifier );
            // Only an existing content stream is registered, under this Guid, the entity
            // identifier and the name "Content". Without one, the element gets nil="true" and
            // nothing is registered.
            if ( entity.ExistContentFileStream() )
            {
                context.FileStreamInformation.AddFileStream( fileStreamContentIdentifier, entityIdentifier, "Content" );
            }
            else
            {
                writer.WriteAttributeString( "nil", XmlConvert.ToString( true ) );
            }
            writer.WriteEndElement();
        }

        public override void WriteFileStreams(FileProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
            writer.WriteStartElement( "FileStream" );
            // The Id is read back from the entry registered by WriteFileStreamReferences for this
            // entity identifier, so that method must have run for it first.
            writer.WriteAttributeString( "Id", context.FileStreamInformation.GetFileStreamContent( entityIdentifier ).FileStreamIdentifier );
            // The content is opened for reading only and is disposed once the whole stream has
            // been written as Base64.
            using ( var fileStream = entity.GetContentFileStream( FileAccess.Read ) )
            {
                writer.WriteStreamAsBase64( fileStream );
            }
            writer.WriteEndElement();
        }

        public override void WriteXmiObjectElements(FileProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(FileProductRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // The extension referenced in WriteXmiReferenceAttributes is marked for export through
            // the exporter for its runtime type, so it is also included in the export. Nothing is
            // marked when there is no extension.
            var extensionIdentifier = GetAssociatedExtensionIdentifier(entity,context);
            if ( null != extensionIdentifier )
            {
                context.GetExporterInstance( extensionIdentifier.Type ).MarkForExport( extensionIdentifier, context );
            }
        }

        public override void MarkChildren(FileProductRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(FileProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid( entity,context );
        }

        public override string GetOuid(FileProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid( entity,context );
        }

        public override string GetCuid(FileProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid( entity,context );
        }

        /// <summary>
        /// Builds an identifier from the check-out user's runtime type and the id EntityManager
        /// returns for it. Returns null when no check-out user is set.
        /// </summary>
        private static EntityIdentifier GetAssociatedCheckOutUserIdentifier(FileProductRevision entity, RevisionExportContext context)
        {
            var checkOutUserRevision = entity.CheckOutUser;
            return checkOutUserRevision != null ? new EntityIdentifier(checkOutUserRevision.GetType(),EntityManager.GetIdentifier(checkOutUserRevision, context)) : null;
        }

        public override object GetEntityIdentifier(FileProductRevision entity, RevisionExportContext context)
        {
            return entity.FileProductId;
        }

        public override string GetXmiId(FileProductRevision entity, RevisionExportContext context)
        {
            // For an EntityType named FileProduct and an identifier of 7, this yields
            // "FileProduct_7". The name comes from the attribute's EntityType, not from the
            // revision class.
            var typeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format( "{0}_{1}",
                                  typeAttribute.EntityType.Name,
                                  this.GetEntityIdentifier( entity, context ) );
        }

        public override void WriteTypeAttribute(FileProductRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var typeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // These three calls must stay together and in this order to produce one qualified
            // "type" attribute in the XMI namespace.
            xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
            xmlWriter.WriteQualifiedName( typeAttribute.EntityType.Name, context.EntitiesNamespace );
            xmlWriter.WriteEndAttribute();
        }
        public override FileProductRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The loaded revision gets the context's ContextRevisionPointId before it is returned.
            FileProductRevision entity = base.GetEntity( entityIdentifier, context );
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
        /// <summary>
        /// Returns null when the revision has no extension, which MarkDependencies relies on to
        /// skip marking.
        /// </summary>
        private EntityIdentifier GetAssociatedExtensionIdentifier( FileProductRevision entity, RevisionExportContext context )
        {
            var extension = entity.GetExtension( context.RevisionExportCache );
            return null != extension ? new EntityIdentifier( extension.GetType(), EntityManager.GetIdentifier( extension, context ) ) : null;
        }
    }
}
