/*
 * Writes one directory product revision as an XMI element for a revision export. Nearly every step
 * is first handed, with the same arguments, to context.IElementRevisionExportInstance, so the
 * shared element data is written or marked before anything directory-specific. Only the value
 * attributes add output of their own. The XMI id and the type attribute are both built from the
 * RevisionedEntityTypeAttribute found on the revision's runtime type. GetEntity stamps the
 * context's revision point on each revision it loads.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class DirectoryProductRevisionExport : EntityRevisionExportBase<DirectoryProductRevision, RevisionExportContext>
    {
        /// <summary>
        /// The element's own attributes come first. CreationDate and UploadFileSizeLimit are then
        /// always written, while DirectoryDescription and MaxFileSize also depend on ExportProperty
        /// allowing that property name in this context.
        /// </summary>
        public override void WriteXmiValueAttributes(DirectoryProductRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // The Utc serialization mode makes the attribute hold the date in UTC form rather than
            // as local time.
            writer.WriteAttributeString("CreationDate", XmlConvert.ToString(entity.CreationDate, XmlDateTimeSerializationMode.Utc));	
            // A null description is left out entirely rather than written as an empty attribute.
            if ( this.ExportProperty( "DirectoryDescription", context ) && entity.DirectoryDescription != null )
            {
                writer.WriteAttributeString("DirectoryDescription", entity.DirectoryDescription);	
            }
            // The enum is converted by the context's XmlEnumConvert, not by XmlConvert, so its
            // text is whatever that converter produces.
            writer.WriteAttributeString("UploadFileSizeLimit", context.XmlEnumConvert.ToString(entity.UploadFileSizeLimit));	
            if ( this.ExportProperty( "MaxFileSize", context ) )
            {
	            // When the property is enabled but has no value, no MaxFileSize attribute appears,
	            // so its absence stands for null.
	            if ( entity.MaxFileSize.HasValue )
                {
                    writer.WriteAttributeString("MaxFileSize", XmlConvert.ToString(entity.MaxFileSize.Value));	
                }
            }
        }

        public override void WriteXmiReferenceAttributes(DirectoryProductRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(DirectoryProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(DirectoryProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(DirectoryProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(DirectoryProductRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(DirectoryProductRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(DirectoryProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid( entity,context );
        }

        public override string GetOuid(DirectoryProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid( entity,context );
        }

        public override string GetCuid(DirectoryProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid( entity,context );
        }

        public override object GetEntityIdentifier(DirectoryProductRevision entity, RevisionExportContext context)
        {
            // This DirectoryProductId is the identifier that GetXmiId appends after the type name.
            return entity.DirectoryProductId;
        }

        public override string GetXmiId(DirectoryProductRevision entity, RevisionExportContext context)
        {
            // The name comes from the attribute's EntityType, not from the revision class itself.
            // For an EntityType named DirectoryProduct and an identifier of 42, the id is
            // "DirectoryProduct_42".
            var typeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format( "{0}_{1}",
                                  typeAttribute.EntityType.Name,
                                  this.GetEntityIdentifier( entity, context ) );
        }

        public override void WriteTypeAttribute(DirectoryProductRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var typeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Start, qualified name and end must stay in this order. The type name is written as a
            // qualified name in context.EntitiesNamespace, inside a "type" attribute in the XMI
            // namespace.
            xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
            xmlWriter.WriteQualifiedName( typeAttribute.EntityType.Name, context.EntitiesNamespace );
            xmlWriter.WriteEndAttribute();
        }
        public override DirectoryProductRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base loads the revision, and the context's ContextRevisionPointId is set on it
            // before it is returned.
            DirectoryProductRevision entity = base.GetEntity( entityIdentifier, context );
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
