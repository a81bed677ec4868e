/*
 * Serializes one AvailableDocumentTemplateForStereotypeRevision into XMI and tells the export run
 * which related revisions must be exported with it. The export framework calls MarkDependencies to
 * pull in the parent context element configuration, the document template, the optional target
 * directory product and the stereotype. It then writes the entity through WriteTypeAttribute,
 * WriteXmiValueAttributes and WriteXmiReferenceAttributes. References are written as the xmi:id
 * strings produced by the exporters held on the shared RevisionExportContext, so they match the
 * ids those exporters give the referenced elements. Lookups of related revisions all go through
 * context.RevisionExportCache.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Exporter bound to the revision type and RevisionExportContext through the generic base; the
    /// base calls the overrides below.
    /// </summary>
    public class AvailableDocumentTemplateForStereotypeRevisionExport : EntityRevisionExportBase<AvailableDocumentTemplateForStereotypeRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the scalar columns as attributes. Group name, weight and export format are always
        /// written. The localizations and icon are optional: each one is written only if
        /// ExportProperty allows it for this context and the value is not null.
        /// </summary>
        public override void WriteXmiValueAttributes(AvailableDocumentTemplateForStereotypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("CommandContextMenuGroupName", entity.CommandContextMenuGroupName);
            // XmlConvert gives culture-independent XML number text, so the weight reads back the
            // same on any locale.
            writer.WriteAttributeString("CommandContextMenuWeight", XmlConvert.ToString(entity.CommandContextMenuWeight));
            if (ExportProperty("CommandLocalizations", context) && entity.CommandLocalizations != null)
            {
                writer.WriteAttributeString("CommandLocalizations", entity.CommandLocalizations);
            }
            if (ExportProperty("CommandIcon", context) && entity.CommandIcon != null)
            {
                // The icon is a byte array, so it is stored as Base64 text inside the attribute.
                writer.WriteAttributeString("CommandIcon", Convert.ToBase64String(entity.CommandIcon));
            }
            // The enum goes through the context's converter rather than ToString, so the XML name
            // it writes comes from that converter.
            writer.WriteAttributeString("ExportFormat", context.XmlEnumConvert.ToString(entity.ExportFormat));
        }

        /// <summary>
        /// Writes each association as the xmi:id of the referenced revision. Those ids come from
        /// the target type's own exporter, so they match the ids that exporter writes on the
        /// referenced elements.
        /// </summary>
        public override void WriteXmiReferenceAttributes(AvailableDocumentTemplateForStereotypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("DocumentTemplate", context.DocumentTemplateRevisionExportInstance.GetXmiId(entity.GetDocumentTemplate(context.RevisionExportCache), context));
            // Target directory product is optional. When it is absent the attribute is left out
            // entirely rather than written empty.
            DirectoryProductRevision targetDirectoryProduct = entity.GetTargetDirectoryProduct(context.RevisionExportCache);
            if (targetDirectoryProduct != null)
            {
                writer.WriteAttributeString("TargetDirectoryProduct", context.DirectoryProductRevisionExportInstance.GetXmiId(targetDirectoryProduct, context));
            }
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
        }

        /// <summary>
        /// This entity has no file stream content, nested object elements or children, so these
        /// overrides write and mark nothing.
        /// </summary>
        public override void WriteFileStreamReferences(AvailableDocumentTemplateForStereotypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(AvailableDocumentTemplateForStereotypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(AvailableDocumentTemplateForStereotypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Marks the parent context element configuration and records this entity under its
        /// "AvailableDocumentTemplatesForStereotypes" collection. It then marks the document
        /// template, the target directory product (only when present) and the stereotype, so that
        /// every id written by WriteXmiReferenceAttributes also appears in the export.
        /// </summary>
        public override void MarkDependencies(AvailableDocumentTemplateForStereotypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentContextElementConfigurationIdentifier = GetParentContextElementConfigurationIdentifier(entity, context);
            // Flags the entity as owned by a parent, so it is placed as the parent's child rather
            // than as a top-level element.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentContextElementConfigurationIdentifier.Type).MarkForExport(parentContextElementConfigurationIdentifier, context);
            // The collection name given here is the parent property under which this entity is
            // registered as a child.
            AddMarkedChildEntity(parentContextElementConfigurationIdentifier, "AvailableDocumentTemplatesForStereotypes", entityIdentifier, context);
            EntityIdentifier documentTemplateIdentifier = GetAssociatedDocumentTemplateIdentifier(entity, context);
            context.GetExporterInstance(documentTemplateIdentifier.Type).MarkForExport(documentTemplateIdentifier, context);
            EntityIdentifier targetDirectoryProductIdentifier = GetAssociatedTargetDirectoryProductIdentifier(entity, context);
            if (targetDirectoryProductIdentifier != null)
            {
                context.GetExporterInstance(targetDirectoryProductIdentifier.Type).MarkForExport(targetDirectoryProductIdentifier, context);
            }
            EntityIdentifier stereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            context.GetExporterInstance(stereoTypeIdentifier.Type).MarkForExport(stereoTypeIdentifier, context);
        }

        public override void MarkChildren(AvailableDocumentTemplateForStereotypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are each formatted with XmlConvert for culture-independent text.
        /// </summary>
        public override string GetUuid(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Builds the identifier from the parent revision's runtime type and its EntityManager key.
        /// It returns null when the entity has no context element configuration.
        /// </summary>
        private static EntityIdentifier GetParentContextElementConfigurationIdentifier(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            ContextElementConfigurationRevision contextElementConfigurationRevision = entity.GetContextElementConfiguration(context.RevisionExportCache);
            if (contextElementConfigurationRevision != null)
            {
                return new EntityIdentifier(contextElementConfigurationRevision.GetType(), EntityManager.GetIdentifier(contextElementConfigurationRevision, context));
            }

            return null;
        }

        public override string GetOuid(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Same lookup pattern as the parent helper, applied to the document template. It returns
        /// null when none is linked.
        /// </summary>
        private EntityIdentifier GetAssociatedDocumentTemplateIdentifier(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            DocumentTemplateRevision documentTemplateRevision = entity.GetDocumentTemplate(context.RevisionExportCache);
            if (!(documentTemplateRevision != null))
            {
                return null;
            }

            return new EntityIdentifier(documentTemplateRevision.GetType(), EntityManager.GetIdentifier(documentTemplateRevision, context));
        }

        public override string GetCuid(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// The primary key alone. GetXmiId combines it with the entity type name.
        /// </summary>
        public override object GetEntityIdentifier(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            return entity.AvailableDocumentTemplateForStereotypeId;
        }

        private EntityIdentifier GetAssociatedTargetDirectoryProductIdentifier(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            DirectoryProductRevision directoryProductRevision = entity.GetTargetDirectoryProduct(context.RevisionExportCache);
            if (!(directoryProductRevision != null))
            {
                return null;
            }

            return new EntityIdentifier(directoryProductRevision.GetType(), EntityManager.GetIdentifier(directoryProductRevision, context));
        }

        /// <summary>
        /// Forms the id as the entity type name from the RevisionedEntityTypeAttribute, an
        /// underscore and the primary key. For example, a type named Foo with key 7 gives "Foo_7".
        /// </summary>
        public override string GetXmiId(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{fromType.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        private EntityIdentifier GetAssociatedStereoTypeIdentifier(AvailableDocumentTemplateForStereotypeRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision stereoTypeRevision = entity.GetStereoType(context.RevisionExportCache);
            if (!(stereoTypeRevision != null))
            {
                return null;
            }

            return new EntityIdentifier(stereoTypeRevision.GetType(), EntityManager.GetIdentifier(stereoTypeRevision, context));
        }

        /// <summary>
        /// Emits the type attribute in the XMI namespace. Its value is the entity type name
        /// qualified by context.EntitiesNamespace, and the writer supplies the prefix for that
        /// namespace.
        /// </summary>
        public override void WriteTypeAttribute(AvailableDocumentTemplateForStereotypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Loads the revision through the base class, then stamps it with the context's
        /// ContextRevisionPointId before returning it to the rest of the export.
        /// </summary>
        public override AvailableDocumentTemplateForStereotypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            AvailableDocumentTemplateForStereotypeRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
