/*
 * Exports stereotype description template revisions to XMI, where each template has no value
 * attributes, file streams or nested elements of its own. Its only written data is the
 * DescriptionDocumentTemplate reference, which is the document template's XMI id taken from that
 * type's exporter. MarkDependencies links the template upward: it marks the owning stereotype
 * settings for export and registers this template as that parent's child under
 * "DescriptionTemplates". StereotypeSettingsRevisionExport.WriteXmiObjectElements later reads that
 * same role name to write the template inside its parent. It also marks the referenced document
 * template, so that template is exported as well. Both related entities are looked up through
 * context.RevisionExportCache.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class StereotypeDescriptionTemplateRevisionExport : EntityRevisionExportBase<StereotypeDescriptionTemplateRevision, RevisionExportContext>
    {
        /// <summary>
        /// Left empty, so a template writes no value attributes; its content is the reference
        /// below.
        /// </summary>
        public override void WriteXmiValueAttributes(StereotypeDescriptionTemplateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Fetches the document template from the export cache and writes that template's XMI id as
        /// built by context.DocumentTemplateRevisionExportInstance, so the value matches the id
        /// that exporter gives the template.
        /// </summary>
        public override void WriteXmiReferenceAttributes(StereotypeDescriptionTemplateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("DescriptionDocumentTemplate", context.DocumentTemplateRevisionExportInstance.GetXmiId(entity.GetDescriptionDocumentTemplate(context.RevisionExportCache), context));
        }

        public override void WriteFileStreamReferences(StereotypeDescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(StereotypeDescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(StereotypeDescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// The order matters: the parent is marked for export before this template is registered
        /// under it, and HasParent is set so the template is treated as nested under its parent.
        /// </summary>
        public override void MarkDependencies(StereotypeDescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentStereotypeSettings = GetParentStereotypeSettingsIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentStereotypeSettings.Type).MarkForExport(parentStereotypeSettings, context);
            // Uses the role name "DescriptionTemplates", the same string the stereotype settings
            // exporter uses when it writes its marked children.
            AddMarkedChildEntity(parentStereotypeSettings, "DescriptionTemplates", entityIdentifier, context);
            // The referenced document template is marked too, so the id written by
            // WriteXmiReferenceAttributes points at an element that is also exported.
            var associatedDescriptionDocumentTemplateIdentifier = GetAssociatedDescriptionDocumentTemplateIdentifier(entity, context);
            context.GetExporterInstance(associatedDescriptionDocumentTemplateIdentifier.Type).MarkForExport(associatedDescriptionDocumentTemplateIdentifier, context);
        }

        /// <summary>
        /// Left empty: a description template registers no children of its own.
        /// </summary>
        public override void MarkChildren(StereotypeDescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Converts the entity's Uuid with XmlConvert so it is written in XML form; GetOuid and
        /// GetCuid do the same for Ouid and Cuid.
        /// </summary>
        public override string GetUuid(StereotypeDescriptionTemplateRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Resolves the owning stereotype settings from the export cache and wraps its runtime type
        /// and its identifier from EntityManager; it returns null when the cache gives no parent.
        /// </summary>
        private static EntityIdentifier GetParentStereotypeSettingsIdentifier(StereotypeDescriptionTemplateRevision entity, RevisionExportContext context)
        {
            StereotypeSettingsRevision parent = entity.GetStereotypeSettings(context.RevisionExportCache);
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        public override string GetOuid(StereotypeDescriptionTemplateRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Builds the identifier of the referenced document template the same way as the parent
        /// lookup, returning null when the cache has no template.
        /// </summary>
        private EntityIdentifier GetAssociatedDescriptionDocumentTemplateIdentifier(StereotypeDescriptionTemplateRevision entity, RevisionExportContext context)
        {
            DocumentTemplateRevision type = entity.GetDescriptionDocumentTemplate(context.RevisionExportCache);
            if (type == null)
            {
                return null;
            }
            return new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context));
        }

        public override string GetCuid(StereotypeDescriptionTemplateRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Supplies StereotypeDescriptionTemplateId, the suffix used in GetXmiId.
        /// </summary>
        public override object GetEntityIdentifier(StereotypeDescriptionTemplateRevision entity, RevisionExportContext context)
        {
            return entity.StereotypeDescriptionTemplateId;
        }

        /// <summary>
        /// Prefixes the identifier with the entity type name from RevisionedEntityTypeAttribute;
        /// for example a type name Node and identifier 7 give "Node_7".
        /// </summary>
        public override string GetXmiId(StereotypeDescriptionTemplateRevision entity, RevisionExportContext context)
        {
            var att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", att.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the XMI type attribute as the entity type name qualified by
        /// context.EntitiesNamespace.
        /// </summary>
        public override void WriteTypeAttribute(StereotypeDescriptionTemplateRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(att.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Stamps each loaded template with the context's revision point id after the base class
        /// loads it.
        /// </summary>
        public override StereotypeDescriptionTemplateRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            StereotypeDescriptionTemplateRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
