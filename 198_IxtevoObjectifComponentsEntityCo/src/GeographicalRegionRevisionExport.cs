using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

using log4net;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Exports GeographicalRegionRevision entities to xmi format
    /// </summary>
    public class GeographicalRegionRevisionExport : EntityRevisionExportBase<GeographicalRegionRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes all value attributes to xml.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context to use</param>
        public override void WriteXmiValueAttributes(GeographicalRegionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Name and Culture are always written, even when null.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Culture", entity.Culture);
            // The URL is written only when the context allows that property and a value is
            // present, so the attribute is omitted rather than written empty.
            if (ExportProperty("DefaultWebserviceAccessUrl", context) && entity.DefaultWebserviceAccessUrl != null)
            {
                writer.WriteAttributeString("DefaultWebserviceAccessUrl", entity.DefaultWebserviceAccessUrl);
            }
        }

        /// <summary>
        /// Writes all reference attributes to xml
        /// </summary>
        /// <param name="entity">The entity to process</param>
        /// <param name="writer">The xml writer to use</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiReferenceAttributes(GeographicalRegionRevision entity, XmlWriter writer, RevisionExportContext context)
        {

        }

        /// <summary>
        /// Writes references to file streams.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteFileStreamReferences(GeographicalRegionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        /// <summary>
        /// Writes all file stream attributes and attached files to xml.
        /// </summary>
        /// <param name="entity">The entity to export.</param>
        /// <param name="entityIdentifier">The identifier of the entity to export.</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context for file stream identification</param>
        public override void WriteFileStreams(GeographicalRegionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        /// <summary>
        /// Writes all xmi object elements to xml.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiObjectElements(GeographicalRegionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Only holidays registered by MarkChildren are written, each as a nested
            // "YearlyHolidays" element, so this must run after marking.
            foreach(EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "YearlyHolidays", context))
            {
                // Each child is written by the exporter for its runtime type, so derived holiday
                // types keep their own output.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "YearlyHolidays", writer, context);
            }
        }

        /// <summary>
        /// Marks all dependencies for export.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="context">The export context to use</param>
        public override void MarkDependencies(GeographicalRegionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {

        }

        /// <summary>
        /// Gets child identifiers of type Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.YearlyHolidaysRevision
        /// </summary>
        /// <param name="entity">The entity to get dependencies from</param>
        /// <param name="context">Context used to find child entity</param>
        /// <returns>Collection of identifier of the child entities</returns>
        private IEnumerable<EntityIdentifier> GetChildYearlyHolidaysIdentifiers(GeographicalRegionRevision entity, RevisionExportContext context)
        {
            // The filter accepts every child, so all yearly holidays of the region are included.
            Func<YearlyHolidaysRevision, bool> filter = new Func<YearlyHolidaysRevision, bool>((YearlyHolidaysRevision childEntityInstance) => true);
            Collection<EntityIdentifier> collection = new Collection<EntityIdentifier>();
            // Children are read through the export cache so they match the context revision point
            // set in GetEntity.
            foreach(YearlyHolidaysRevision childEntity in (from p in entity.GetYearlyHolidays(context.RevisionExportCache) where filter(p) == true select p))
            {
                EntityIdentifier identifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                collection.Add(identifier);
            }

            return collection;
        }

        /// <summary>
        /// Marks all children for export
        /// </summary>
        /// <param name="entity">Current entity instance</param>
        /// <param name="entityIdentifier">Identifier for the current entity instance</param>
        /// <param name="context">Context for marking all children of the entity</param>
        public override void MarkChildren(GeographicalRegionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            foreach(EntityIdentifier childEntityIdentifier in GetChildYearlyHolidaysIdentifiers(entity, context))
            {
                // Each holiday is marked together with its own children, so whole subtrees go into
                // the export.
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                // Registering under "YearlyHolidays" is what lets WriteXmiObjectElements find and
                // nest the child.
                this.AddMarkedChildEntity(entityIdentifier, "YearlyHolidays", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Gets the unique universal identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetUuid(GeographicalRegionRevision entity, RevisionExportContext context)
        {
            // XmlConvert gives the culture-independent XML-schema text form.
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Gets the occurrence unique identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetOuid(GeographicalRegionRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the classification unique identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetCuid(GeographicalRegionRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the entity identifier from the entity
        /// </summary>
        /// <returns>The unique identifier of the entity</returns>
        public override object GetEntityIdentifier(GeographicalRegionRevision entity, RevisionExportContext context)
        {
            // This id forms the second part of the XMI id, so it must be unique within the entity
            // type.
            return entity.GeographicalRegionId;
        }

        /// <summary>
        /// Gets the XMI_ID value for the entity
        /// </summary>
        /// <returns>The XMI_ID on the XML format {EntityType.Name}_{EntityId}</returns>
        public override string GetXmiId(GeographicalRegionRevision entity, RevisionExportContext context)
        {
            // For type name T and id 3 the result is "T_3".
            RevisionedEntityTypeAttribute original = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", original.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute for the entity
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="xmlWriter">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteTypeAttribute(GeographicalRegionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The XMI type is the entity type name qualified by the entities namespace.
            RevisionedEntityTypeAttribute original = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(original.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets the entity for the specified entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The identifier to find entity for</param>
        /// <param name="context">The context to search for entity within</param>
        /// <returns>The entity</returns>
        public override GeographicalRegionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            GeographicalRegionRevision entity = base.GetEntity(entityIdentifier, context);
            // Stamps the revision point so holiday lookups through the cache resolve against it.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
