/*
 * Exports one yearly holidays revision as an XMI element holding the year and, when enabled, the
 * holidays as iCal text. Unlike the product exporters, it hands nothing to an element exporter.
 * Its uuid, ouid and cuid come from its own fields, and the reference, file stream, object element
 * and child steps write nothing. Its one link is to its geographical region. MarkDependencies
 * marks that region for export and registers this revision under it as a YearlyHolidays child.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class YearlyHolidaysRevisionExport : EntityRevisionExportBase<YearlyHolidaysRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(YearlyHolidaysRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Year is always written. HolidaysAsICal is written only when ExportProperty allows it
            // and the text is not null.
            writer.WriteAttributeString("Year", XmlConvert.ToString(entity.Year));	
            if ( this.ExportProperty( "HolidaysAsICal", context ) && entity.HolidaysAsICal != null )
            {
                writer.WriteAttributeString("HolidaysAsICal", entity.HolidaysAsICal);	
            }
        }

        /// <summary>
        /// No reference attributes are written here; the link to the region is recorded in
        /// MarkDependencies instead.
        /// </summary>
        public override void WriteXmiReferenceAttributes(YearlyHolidaysRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(YearlyHolidaysRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(YearlyHolidaysRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(YearlyHolidaysRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(YearlyHolidaysRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The steps run in this order: the entity is flagged as having a parent, the region is
            // marked through the exporter for its runtime type, and this revision is then added as
            // a child of the region under the name "YearlyHolidays".
            var geographicalRegionIdentifier = GetParentGeographicalRegionIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            var exporter = context.GetExporterInstance(geographicalRegionIdentifier.Type);
            exporter.MarkForExport(geographicalRegionIdentifier,context);
            this.AddMarkedChildEntity( geographicalRegionIdentifier,"YearlyHolidays",entityIdentifier,context );
        }

        public override void MarkChildren(YearlyHolidaysRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {

        }
        private static EntityIdentifier GetParentGeographicalRegionIdentifier(YearlyHolidaysRevision entity, RevisionExportContext context)
        {
            // The region is looked up through the revision export cache. The method returns null
            // when there is none; otherwise it returns an identifier built from the region's
            // runtime type and EntityManager's id for it.
            var geographicalRegion = entity.GetGeographicalRegion(context.RevisionExportCache);
            return null != geographicalRegion ? new EntityIdentifier(geographicalRegion.GetType(), EntityManager.GetIdentifier(geographicalRegion, context)) : null;
        }

        public override string GetUuid(YearlyHolidaysRevision entity, RevisionExportContext context)
        {
            // These identifiers are taken from the revision's own Uuid, Ouid and Cuid fields and
            // converted with XmlConvert, rather than being delegated.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(YearlyHolidaysRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(YearlyHolidaysRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(YearlyHolidaysRevision entity, RevisionExportContext context)
        {
            // This YearlyHolidaysId is the identifier that GetXmiId appends after the type name.
            return entity.YearlyHolidaysId;
        }

        public override string GetXmiId(YearlyHolidaysRevision entity, RevisionExportContext context)
        {
            // For an EntityType named YearlyHolidays and an identifier of 3, the id is
            // "YearlyHolidays_3".
            var typeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format( "{0}_{1}",
                                  typeAttribute.EntityType.Name,
                                  this.GetEntityIdentifier( entity, context ) );
        }

        public override void WriteTypeAttribute(YearlyHolidaysRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var typeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The start, the qualified name in context.EntitiesNamespace and the end must stay
            // together to form one XMI "type" attribute.
            xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
            xmlWriter.WriteQualifiedName( typeAttribute.EntityType.Name, context.EntitiesNamespace );
            xmlWriter.WriteEndAttribute();
        }
        public override YearlyHolidaysRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The loaded revision is given the context's ContextRevisionPointId before it is
            // returned.
            YearlyHolidaysRevision entity = base.GetEntity( entityIdentifier, context );
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
