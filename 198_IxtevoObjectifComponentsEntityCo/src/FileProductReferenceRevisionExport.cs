/*
 * Exports file product reference revisions to XMI by handing almost every step to the shared
 * exporter held in context.IElementRevisionExportInstance, so this type's attributes, streams,
 * child elements, dependency and child marking and its three ids come from that exporter. Four
 * steps stay local: the entity identifier, the XMI id, the XMI type attribute and entity loading.
 * GetXmiId and WriteTypeAttribute both read the RevisionedEntityTypeAttribute on the runtime type,
 * so the id prefix and the written type name are the same entity type name. GetEntity stamps the
 * export context's revision point on every entity it loads.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class FileProductReferenceRevisionExport : EntityRevisionExportBase<FileProductReferenceRevision, RevisionExportContext>
    {
        /// <summary>
        /// Passes the revision unchanged, with the same writer and context, so the attributes
        /// written are whatever the shared exporter writes for it.
        /// </summary>
        public override void WriteXmiValueAttributes(FileProductReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(FileProductReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(FileProductReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(FileProductReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(FileProductReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(FileProductReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Children are marked by the shared exporter, not here, so any child marking for this type
        /// depends on that instance.
        /// </summary>
        public override void MarkChildren(FileProductReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(FileProductReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(FileProductReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(FileProductReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Supplies the raw FileProductReferenceId, which GetXmiId uses as the suffix of the XMI
        /// id.
        /// </summary>
        public override object GetEntityIdentifier(FileProductReferenceRevision entity, RevisionExportContext context)
        {
            return entity.FileProductReferenceId;
        }

        /// <summary>
        /// Builds the id from the entity type named by the attribute on the runtime type, not the
        /// revision class name; for example a type name Node and identifier 42 give "Node_42".
        /// </summary>
        public override string GetXmiId(FileProductReferenceRevision entity, RevisionExportContext context)
        {
            var att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", att.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes a type attribute in the XMI namespace whose value is the entity type name
        /// qualified by context.EntitiesNamespace, so the writer must map that namespace to a
        /// prefix for the qualified name to resolve.
        /// </summary>
        public override void WriteTypeAttribute(FileProductReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(att.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Loads through the base class, then sets ContextRevisionPointId from the context on the
        /// loaded revision before returning it.
        /// </summary>
        public override FileProductReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            FileProductReferenceRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
