/*
 * Writes a database schema revision into an XMI export as one element whose data sits only in
 * attributes: schema name, schema number, last upgrade time and, when allowed, product name. The
 * base exporter drives the calls, and this class only supplies the pieces for this entity type, so
 * the hooks for references, file streams, nested elements, dependencies and children are all
 * empty. The revision is identified by its schema id rather than by the three string identifiers,
 * which are returned as null. The XMI id and the type attribute both take their type name from the
 * revisioned entity type attribute found on the revision's runtime type.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class DatabaseSchemaRevisionExport : EntityRevisionExportBase<DatabaseSchemaRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(DatabaseSchemaRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("SchemaName", entity.SchemaName);
            writer.WriteAttributeString("SchemaNumber", XmlConvert.ToString(entity.SchemaNumber));
            // The time is written in UTC mode, so a local value is converted to UTC before it is
            // written and the text carries a UTC marker.
            writer.WriteAttributeString("LastUpgradedAt", XmlConvert.ToString(entity.LastUpgradedAt, XmlDateTimeSerializationMode.Utc));
            // ProductName is optional: the attribute is left out when the context excludes the
            // property or the value is null, so readers must cope with it being absent.
            if (this.ExportProperty("ProductName", context) && entity.ProductName != null)
            {
                writer.WriteAttributeString("ProductName", entity.ProductName);
            }
        }

        /// <summary>
        /// Schema revisions have no references, file streams, nested elements, dependencies or
        /// children to export, so these overrides write and mark nothing.
        /// </summary>
        public override void WriteXmiReferenceAttributes(DatabaseSchemaRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(DatabaseSchemaRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(DatabaseSchemaRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(DatabaseSchemaRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(DatabaseSchemaRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override void MarkChildren(DatabaseSchemaRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Schema revisions carry no such identifiers, so all three getters return null and the
        /// entity is known only through GetEntityIdentifier.
        /// </summary>
        public override string GetUuid(DatabaseSchemaRevision entity, RevisionExportContext context)
        {
            return null;
        }

        public override string GetOuid(DatabaseSchemaRevision entity, RevisionExportContext context)
        {
            return null;
        }

        public override string GetCuid(DatabaseSchemaRevision entity, RevisionExportContext context)
        {
            return null;
        }

        public override object GetEntityIdentifier(DatabaseSchemaRevision entity, RevisionExportContext context)
        {
            return entity.DatabaseSchemaId;
        }

        public override string GetXmiId(DatabaseSchemaRevision entity, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The id is the revisioned entity type name, an underscore and the identifier, so a
            // type named DatabaseSchema with id 3 gives DatabaseSchema_3; changing
            // GetEntityIdentifier changes every id built here.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(DatabaseSchemaRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The entity type name, not the revision class name, is qualified by the context's
            // entities namespace and written inside the XMI type attribute.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override DatabaseSchemaRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The revision is loaded by the base class and then stamped with the context's
            // revision point, so the caller gets it tied to the revision point of the current
            // export.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

    }
}
