/*
 * Exports one hierarchical query context element revision to XMI through the
 * EntityRevisionExportBase hooks. The only attribute it writes is a ContextElement reference,
 * built from the XMI id that the context's element-revision exporter gives the linked element; it
 * writes no value attributes, file streams or nested elements. During marking it ties the entity
 * to its owning hierarchical query under ContextElements and also marks the referenced context
 * element. Entities are read through context.RevisionExportCache, and GetEntity stamps the
 * context's revision point on each loaded entity.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System.Xml;

    public class HierarchicalQueryContextElementRevisionExport : EntityRevisionExportBase<HierarchicalQueryContextElementRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(HierarchicalQueryContextElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes(HierarchicalQueryContextElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The referenced element is resolved from the revision export cache, and its id comes
            // from the element-revision exporter rather than this class, so the id format is
            // whatever that exporter produces.
            writer.WriteAttributeString("ContextElement", context.IElementRevisionExportInstance.GetXmiId(entity.GetContextElement(context.RevisionExportCache), context));
        }

        public override void WriteFileStreamReferences(HierarchicalQueryContextElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(HierarchicalQueryContextElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(HierarchicalQueryContextElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(HierarchicalQueryContextElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Marking runs in two parts: first the owning query is marked and this entity is
            // registered in its ContextElements list, with HasParent set; then the linked context
            // element is marked, so the entity that the ContextElement reference attribute points
            // at is marked for export as well.
            var parentHierarchicalQueryIdentifier = GetParentHierarchicalQueryIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentHierarchicalQueryIdentifier.Type).MarkForExport(parentHierarchicalQueryIdentifier, context);
            this.AddMarkedChildEntity(parentHierarchicalQueryIdentifier, "ContextElements", entityIdentifier, context);

            var associatedContextElementIdentifier = this.GetAssociatedContextElementIdentifier(entity, context);
            context.GetExporterInstance(associatedContextElementIdentifier.Type).MarkForExport(associatedContextElementIdentifier, context);
        }

        public override void MarkChildren(HierarchicalQueryContextElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(HierarchicalQueryContextElementRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid are each turned into their XML Schema text form by
            // XmlConvert.ToString.
            return XmlConvert.ToString(entity.Uuid);
        }

        static private EntityIdentifier GetParentHierarchicalQueryIdentifier(HierarchicalQueryContextElementRevision entity, RevisionExportContext context)
        {
            // Returns null when the cache yields no hierarchical query; otherwise the identifier
            // pairs the runtime type, which picks the exporter in MarkDependencies, with the key
            // from EntityManager.GetIdentifier.
            var item = entity.GetHierarchicalQuery(context.RevisionExportCache);
            if (item != null)
            {
                return new EntityIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context));
            }
            return null;
        }

        public override string GetOuid(HierarchicalQueryContextElementRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private EntityIdentifier GetAssociatedContextElementIdentifier(HierarchicalQueryContextElementRevision entity, RevisionExportContext context)
        {
            var element = entity.GetContextElement(context.RevisionExportCache);
            if (element == null)
            {
                return null;
            }

            return new EntityIdentifier(element.GetType(),
                EntityManager.GetIdentifier(element, context));
        }

        public override string GetCuid(HierarchicalQueryContextElementRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(HierarchicalQueryContextElementRevision entity, RevisionExportContext context)
        {
            return entity.HierarchicalQueryContextElementId;
        }

        public override string GetXmiId(HierarchicalQueryContextElementRevision entity, RevisionExportContext context)
        {
            // The id prefix is the entity type named by the RevisionedEntityTypeAttribute on the
            // revision class, not the revision class itself; for a type named Q and an identifier
            // of 7 the result is Q_7.
            var revisionedAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionedAttr.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(HierarchicalQueryContextElementRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes the type attribute in the XMI namespace, with a qualified name resolved
            // against context.EntitiesNamespace and again taken from the attribute's entity type
            // name.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedAttr.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override HierarchicalQueryContextElementRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Copies the context's ContextRevisionPointId onto the entity the base class loaded,
            // so each entity returned here carries the revision point of this export.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
