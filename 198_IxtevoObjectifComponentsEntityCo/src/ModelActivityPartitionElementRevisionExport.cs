/*
 * Exports one revision of a model activity partition element as an XMI object. Its attributes,
 * file streams, child elements, dependency and child marking, and uuid, ouid and cuid all come
 * from the depends-relationship exporter held in the RevisionExportContext. It adds no attributes
 * or links of its own. Only identity is handled here: the XMI id and type attribute are built from
 * the revisioned entity type attribute on the runtime type and ModelActivityPartitionElementId,
 * and GetEntity stamps each loaded revision with the context's revision point.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;
    using System.Xml.XPath;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    public class ModelActivityPartitionElementRevisionExport : EntityRevisionExportBase<ModelActivityPartitionElementRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ModelActivityPartitionElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The entity itself is passed on, so the depends-relationship exporter writes every
            // value this revision inherits, and nothing specific to partitions is appended after
            // it.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(ModelActivityPartitionElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The reference attributes are the depends-relationship ones alone; no partition link
            // is written.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }


        public override void WriteFileStreamReferences(ModelActivityPartitionElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ModelActivityPartitionElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ModelActivityPartitionElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(ModelActivityPartitionElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // This class marks nothing extra, so the set of entities queued for export is exactly
            // what the depends-relationship exporter marks.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(ModelActivityPartitionElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Child marking is likewise passed through unchanged.
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ModelActivityPartitionElementRevision entity, RevisionExportContext context)
        {
            // The uuid, ouid and cuid getters return whatever the depends-relationship exporter
            // computes for this entity.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ModelActivityPartitionElementRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ModelActivityPartitionElementRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(ModelActivityPartitionElementRevision entity, RevisionExportContext context)
        {
            // GetXmiId appends this value after the type name.
            return entity.ModelActivityPartitionElementId;
        }

        public override string GetXmiId(ModelActivityPartitionElementRevision entity, RevisionExportContext context)
        {
            var entityType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, a type name of ModelActivityPartitionElement and identifier 5 format to
            // "ModelActivityPartitionElement_5".
            return string.Format("{0}_{1}", entityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ModelActivityPartitionElementRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute sits in the XMI namespace, and its value is the entity type name
            // qualified by the prefix bound to context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ModelActivityPartitionElementRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // The revision point on the loaded revision is overwritten with the context's, so the
            // returned object carries the point this export reads at.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
