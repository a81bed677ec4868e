/*
 * Writes a software product revision as an XMI element during revision export. Most export steps
 * are handed to the element-revision exporter that the context carries, so the shared element data
 * comes from that one place. This class adds the product-specific value attributes. It derives the
 * entity identifier and XMI id from the product id and copies the context's revision point onto
 * each entity it fetches. The product attributes are written after the shared ones, so their order
 * in the output follows that call order.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Binds the generic revision export base to SoftwareProductRevision and RevisionExportContext;
    /// the overrides below fill in the type-specific steps.
    /// </summary>
    public class SoftwareProductRevisionExport: EntityRevisionExportBase<SoftwareProductRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(SoftwareProductRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared element-revision attributes go first, so the product attributes that
            // follow land on the same element after them.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // UpgradeCode, IsRelativePath, AllowMajorStartAtZero and RevisionsEnabled skip the
            // ExportProperty filter and are written every time; XmlConvert gives culture-invariant
            // text, for example booleans become "true" or "false".
            writer.WriteAttributeString("UpgradeCode", XmlConvert.ToString(entity.UpgradeCode));
            // An optional property is written only when ExportProperty allows its name and its
            // value is non-null; a null value leaves the attribute out entirely rather than
            // writing an empty string.
            if (ExportProperty("Path", context)  && entity.Path != null )
            {
                writer.WriteAttributeString("Path", entity.Path);
            }
            writer.WriteAttributeString("IsRelativePath", XmlConvert.ToString(entity.IsRelativePath));
            writer.WriteAttributeString("AllowMajorStartAtZero", XmlConvert.ToString(entity.AllowMajorStartAtZero));
            writer.WriteAttributeString("RevisionsEnabled", XmlConvert.ToString(entity.RevisionsEnabled));
            if (ExportProperty("ClientAppIcon", context)  && entity.ClientAppIcon != null )
            {
                // Byte arrays are Base64-encoded because attribute values must be text; for
                // example the bytes 1, 2, 3 become "AQID".
                writer.WriteAttributeString("ClientAppIcon", Convert.ToBase64String(entity.ClientAppIcon));
            }
            if (ExportProperty("ServerAppIcon", context)  && entity.ServerAppIcon != null )
            {
                writer.WriteAttributeString("ServerAppIcon", Convert.ToBase64String(entity.ServerAppIcon));
            }
            if (ExportProperty("ClientAppFlavourIcon", context)  && entity.ClientAppFlavourIcon != null )
            {
                writer.WriteAttributeString("ClientAppFlavourIcon", Convert.ToBase64String(entity.ClientAppFlavourIcon));
            }
            if (ExportProperty("ClientAppFlavour", context)  && entity.ClientAppFlavour != null )
            {
                writer.WriteAttributeString("ClientAppFlavour", entity.ClientAppFlavour);
            }
            if (ExportProperty("LicenseFile", context)  && entity.LicenseFile != null )
            {
                writer.WriteAttributeString("LicenseFile", Convert.ToBase64String(entity.LicenseFile));
            }
            // LicenseFirmCode is nullable, so the filter and HasValue are checked in turn, and no
            // attribute is written when it is empty.
            if (ExportProperty("LicenseFirmCode", context))
            {
                if (entity.LicenseFirmCode.HasValue)
                {
                    writer.WriteAttributeString("LicenseFirmCode", XmlConvert.ToString(entity.LicenseFirmCode.Value));
                }
            }
            if (ExportProperty("WebClientAppFlavour", context)  && entity.WebClientAppFlavour != null )
            {
                writer.WriteAttributeString("WebClientAppFlavour", entity.WebClientAppFlavour);
            }
            if (ExportProperty("AndroidAppFlavour", context)  && entity.AndroidAppFlavour != null )
            {
                writer.WriteAttributeString("AndroidAppFlavour", entity.AndroidAppFlavour);
            }
            if (ExportProperty("SignCertificate", context)  && entity.SignCertificate != null )
            {
                writer.WriteAttributeString("SignCertificate", Convert.ToBase64String(entity.SignCertificate));
            }
            if (ExportProperty("LicenseFileEN", context)  && entity.LicenseFileEN != null )
            {
                writer.WriteAttributeString("LicenseFileEN", Convert.ToBase64String(entity.LicenseFileEN));
            }
            if (ExportProperty("WixDialogBackground", context)  && entity.WixDialogBackground != null )
            {
                writer.WriteAttributeString("WixDialogBackground", Convert.ToBase64String(entity.WixDialogBackground));
            }
            if (ExportProperty("WixTopBanner", context)  && entity.WixTopBanner != null )
            {
                writer.WriteAttributeString("WixTopBanner", Convert.ToBase64String(entity.WixTopBanner));
            }
        }
        
        
        /// <summary>
        /// This method and the overrides after it pass straight through to the element-revision
        /// exporter, so references, file streams, child elements, dependency and child marking and
        /// the three id strings add nothing specific to software products.
        /// </summary>
        public override void WriteXmiReferenceAttributes(SoftwareProductRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
        
        
        public override void WriteFileStreamReferences(SoftwareProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        
        
        public override void WriteFileStreams(SoftwareProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        
        
        public override void WriteXmiObjectElements(SoftwareProductRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        
        
        public override void MarkDependencies(SoftwareProductRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
        
        
        public override void MarkChildren(SoftwareProductRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        
        
        public override string GetUuid(SoftwareProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }
        
        
        public override string GetOuid(SoftwareProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }
        
        
        public override string GetCuid(SoftwareProductRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        
        
        public override object GetEntityIdentifier(SoftwareProductRevision entity, RevisionExportContext context)
        {
            // The identifier is the product's SoftwareProductId, not any revision-specific value,
            // and GetXmiId below builds on it.
            return entity.SoftwareProductId;
        }
        
        
        public override string GetXmiId(SoftwareProductRevision entity, RevisionExportContext context)
        {
            // The type name comes from the RevisionedEntityTypeAttribute on the runtime type; if
            // that attribute's entity type is named SoftwareProduct and the product id is 42, the
            // XMI id is "SoftwareProduct_42".
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }
        
        
        public override void WriteTypeAttribute(SoftwareProductRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Emits a type attribute in the XMI namespace whose value is the entity type name
            // qualified by the context's entities namespace; the writer supplies the prefixes for
            // both namespaces.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        
        public override SoftwareProductRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base lookup resolves the entity from its identifier; this override only adds the
            // revision point stamp.
            var entity = base.GetEntity(entityIdentifier, context);
            // Copies the export's revision point id onto the fetched entity so the entity carries
            // the same revision point as the context it is exported under.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
