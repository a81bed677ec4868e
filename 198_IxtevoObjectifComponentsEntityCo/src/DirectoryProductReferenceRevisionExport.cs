/*
 * Exports a directory product reference revision to XMI. Nearly every step is handed to the shared
 * element exporter held in the context. This type adds one thing of its own: the link to a
 * referenced directory product. MarkDependencies queues that product for export, and
 * WriteXmiReferenceAttributes writes its XMI id. Both resolve the product through the context's
 * RevisionExportCache. The entity's identifier, XMI id, type attribute and revision point are
 * built by local code rather than delegated.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System;
    using System.Xml;

    public class DirectoryProductReferenceRevisionExport : EntityRevisionExportBase<DirectoryProductReferenceRevision, RevisionExportContext>
    {
        /// <summary>
        /// Value attributes are only those written by the shared element exporter; this type adds
        /// none of its own.
        /// </summary>
        public override void WriteXmiValueAttributes(DirectoryProductReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// The shared element references are written first, then the ReferencedDirectoryProduct
        /// attribute. When the reference does not resolve in the cache, that attribute is left out
        /// rather than written empty.
        /// </summary>
        public override void WriteXmiReferenceAttributes(DirectoryProductReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            DirectoryProductRevision referencedDirectoryProduct = entity.GetReferencedDirectoryProduct(context.RevisionExportCache);
            if (referencedDirectoryProduct != null)
            {
                // The value comes from the directory product exporter's GetXmiId, so that
                // exporter, not this one, decides how the id is formatted.
                writer.WriteAttributeString("ReferencedDirectoryProduct", context.DirectoryProductRevisionExportInstance.GetXmiId(referencedDirectoryProduct, context));
            }
        }

        public override void WriteFileStreamReferences(DirectoryProductReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(DirectoryProductReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(DirectoryProductReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(DirectoryProductReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // Marking the referenced product exports it alongside this reference. The exporter is
            // chosen by the product's runtime type, which is carried in the identifier.
            EntityIdentifier referencedDirectoryProductIdentifier = GetAssociatedReferencedDirectoryProductIdentifier(entity, context);
            // A null identifier means there is no referenced product, so nothing more is marked.
            if (referencedDirectoryProductIdentifier != null)
            {
                context.GetExporterInstance(referencedDirectoryProductIdentifier.Type).MarkForExport(referencedDirectoryProductIdentifier, context);
            }
        }

        public override void MarkChildren(DirectoryProductReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(DirectoryProductReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(DirectoryProductReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Pairs the product's runtime type with EntityManager's identifier for it, so that
        /// GetExporterInstance can pick the matching exporter. Returns null when no product is
        /// referenced.
        /// </summary>
        private EntityIdentifier GetAssociatedReferencedDirectoryProductIdentifier(DirectoryProductReferenceRevision entity, RevisionExportContext context)
        {
            DirectoryProductRevision associated = entity.GetReferencedDirectoryProduct(context.RevisionExportCache);
            if (associated == null)
            {
                return null;
            }
            return new EntityIdentifier(associated.GetType(), EntityManager.GetIdentifier(associated, context));
        }

        public override string GetCuid(DirectoryProductReferenceRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The reference's own id is its export identity, and GetXmiId builds on it.
        /// </summary>
        public override Object GetEntityIdentifier(DirectoryProductReferenceRevision entity, RevisionExportContext context)
        {
            return entity.DirectoryProductReferenceId;
        }

        /// <summary>
        /// Joins the entity type name taken from RevisionedEntityTypeAttribute on the runtime type
        /// with the identifier. For example, a type named Widget with id 42 gives Widget_42. If the
        /// id were null, string.Format would print it as empty, giving Widget_.
        /// </summary>
        public override string GetXmiId(DirectoryProductReferenceRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", typeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes xmi:type in the XMI namespace as a qualified name in the context's entities
        /// namespace; the writer supplies the prefix for that namespace.
        /// </summary>
        public override void WriteTypeAttribute(DirectoryProductReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(typeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// The fetched entity is stamped with the context's revision point before the mark and
        /// write steps receive it.
        /// </summary>
        public override DirectoryProductReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            DirectoryProductReferenceRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
