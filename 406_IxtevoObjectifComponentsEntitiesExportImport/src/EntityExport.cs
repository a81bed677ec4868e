/*
 * Writes one entity as an XMI element by reading its NHibernate mapping through MappedEntity.
 * Unique ids come from Guid properties, value properties become attributes through ToXml, and
 * references become attributes holding space-separated xmi ids. Marking decides what else gets
 * exported: MarkDependencies marks every referenced entity, and MarkChildren marks the items of
 * owned collections for export with their own children. Owned entities are never nested, so
 * WriteXmiObjectElements writes nothing.
 */
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exports an entity of any mapped type as its mapping gives it (see MappedEntity): values as
    /// attributes, references as attributes holding the xmi ids of the referenced entities (which
    /// are exported as stubs), and the entities it owns marked for a full export. Each marked
    /// entity is one element of the file's content, so an owned entity is found again on import
    /// through its own reference to its owner.
    /// </summary>
    public class EntityExport<TEntity> : EntityExportBase<TEntity, ExportContextBase> where TEntity : class, new()
    {
        public override string GetUuid(TEntity entity, ExportContextBase context)
        {
            // GetUniqueId gives null when the type has no Uuid property or the value is
            // Guid.Empty, so such an entity carries no unique id.
            return MappedEntity.GetUniqueId(entity, MappedEntity.Uuid, context);
        }

        public override string GetOuid(TEntity entity, ExportContextBase context)
        {
            return MappedEntity.GetUniqueId(entity, MappedEntity.Ouid, context);
        }

        public override string GetCuid(TEntity entity, ExportContextBase context)
        {
            return MappedEntity.GetUniqueId(entity, MappedEntity.Cuid, context);
        }

        public override void WriteXmiValueAttributes(TEntity entity, XmlWriter xmlWriter, ExportContextBase context)
        {
            // Metadata is looked up by the runtime type rather than TEntity, so a subclass
            // instance is exported with its own mapped properties.
            var metadata = MappedEntity.Metadata(entity.GetType(), context);
            foreach (var property in MappedEntity.Values(metadata).Where(p => ExportProperty(p, context)))
            {
                var value = metadata.GetPropertyValue(entity, property);
                // A null value writes no attribute; on import an absent attribute leaves the
                // property as it is, since UpdateAttributes only sets the names it is given.
                if (value != null)
                {
                    xmlWriter.WriteAttributeString(property, MappedEntity.ToXml(value));
                }
            }
        }

        public override void WriteXmiReferenceAttributes(TEntity entity, XmlWriter xmlWriter, ExportContextBase context)
        {
            var metadata = MappedEntity.Metadata(entity.GetType(), context);
            foreach (var property in MappedEntity.References(metadata).Where(p => ExportReferenceEntity(entity, p, context)))
            {
                var referenced = metadata.GetPropertyValue(entity, property);
                if (referenced != null)
                {
                    // The xmi id is the type name and identifier, e.g. an entity of type Task with
                    // id 42 gives "Task_42".
                    xmlWriter.WriteAttributeString(property, MappedEntity.XmiId(referenced, context));
                }
            }
            foreach (var property in MappedEntity.ReferenceCollections(metadata, context).Where(p => ExportReferenceEntity(entity, p, context)))
            {
                // Items skips null elements and treats a null collection as empty, so an empty
                // collection writes no attribute at all.
                var xmiIds = MappedEntity.Items(metadata.GetPropertyValue(entity, property)).Select(e => MappedEntity.XmiId(e, context)).ToList();
                if (xmiIds.Count > 0)
                {
                    // Ids are joined by single spaces, e.g. "Task_1 Task_2"; import splits on
                    // spaces and drops empty parts.
                    xmlWriter.WriteAttributeString(property, string.Join(" ", xmiIds));
                }
            }
        }

        /// <summary>Owned entities are elements of the content like any other, not nested ones.</summary>
        public override void WriteXmiObjectElements(TEntity entity, EntityIdentifier entityIdentifier, XmlWriter xmlWriter, ExportContextBase context)
        {
        }

        public override void MarkDependencies(TEntity entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            var metadata = MappedEntity.Metadata(entity.GetType(), context);
            // The same filters as in WriteXmiReferenceAttributes are applied, so every xmi id
            // written there has its entity marked here.
            var referenced = MappedEntity.References(metadata).Where(p => ExportReferenceEntity(entity, p, context))
                .Select(p => metadata.GetPropertyValue(entity, p)).Where(e => e != null)
                .Concat(MappedEntity.ReferenceCollections(metadata, context).Where(p => ExportReferenceEntity(entity, p, context))
                    .SelectMany(p => MappedEntity.Items(metadata.GetPropertyValue(entity, p))));
            // ToList computes every identifier before the first MarkForExport call runs.
            foreach (var identifier in referenced.Select(e => MappedEntity.Identify(e, context)).ToList())
            {
                // The exporter is chosen by the referenced entity's own unproxied type, not by
                // TEntity.
                context.GetExporterInstance(identifier.Type).MarkForExport(identifier, context);
            }
        }

        public override void MarkChildren(TEntity entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            var metadata = MappedEntity.Metadata(entity.GetType(), context);
            var children = MappedEntity.ChildCollections(metadata, context).Where(p => ExportChildEntities(entity, p, context))
                .SelectMany(p => MappedEntity.Items(metadata.GetPropertyValue(entity, p)));
            foreach (var identifier in children.Select(e => MappedEntity.Identify(e, context)).ToList())
            {
                // MarkForExportWithChildren rather than MarkForExport, so an owned entity is
                // exported fully, like its owner, instead of as a stub.
                context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
            }
        }
    }
}
