/*
 * Exports KeyPerformanceIndicatorRevision entities to XMI, writing every value and reference
 * itself rather than delegating to a shared exporter. Each measure is a value attribute, and the
 * associated activity, when there is one, becomes a reference attribute holding the activity
 * exporter's XMI id. MarkDependencies repeats the same activity lookup through the export cache
 * and passes that activity to MarkForExport. File streams, object elements and children produce
 * nothing. Identity comes from the entity's own Uuid, Ouid and Cuid plus
 * KeyPerformanceIndicatorId.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class KeyPerformanceIndicatorRevisionExport : EntityRevisionExportBase<KeyPerformanceIndicatorRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes seventeen measures as attributes in fixed order. XmlConvert produces
        /// culture-independent text, so decimal separators do not follow the thread culture.
        /// </summary>
        public override void WriteXmiValueAttributes(KeyPerformanceIndicatorRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("PlannedValue", XmlConvert.ToString(entity.PlannedValue));
            writer.WriteAttributeString("EarnedValue", XmlConvert.ToString(entity.EarnedValue));
            writer.WriteAttributeString("StoriesCompletedWorkload", XmlConvert.ToString(entity.StoriesCompletedWorkload));
            writer.WriteAttributeString("ScheduledPerformanceIndex", XmlConvert.ToString(entity.ScheduledPerformanceIndex));
            // Only Date is formatted with an explicit mode: a local time is converted to UTC and
            // the text carries the UTC marker, so the exported instant does not depend on the
            // machine's time zone.
            writer.WriteAttributeString("Date", XmlConvert.ToString(entity.Date, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("EstimatedCompletion", XmlConvert.ToString(entity.EstimatedCompletion));
            writer.WriteAttributeString("EstimateAtComplete", XmlConvert.ToString(entity.EstimateAtComplete));
            writer.WriteAttributeString("WorkloadPerformanceIndex", XmlConvert.ToString(entity.WorkloadPerformanceIndex));
            writer.WriteAttributeString("ActualWorkload", XmlConvert.ToString(entity.ActualWorkload));
            writer.WriteAttributeString("StoriesPlannedWorkload", XmlConvert.ToString(entity.StoriesPlannedWorkload));
            writer.WriteAttributeString("PlannedValueCosts", XmlConvert.ToString(entity.PlannedValueCosts));
            writer.WriteAttributeString("EarnedValueCosts", XmlConvert.ToString(entity.EarnedValueCosts));
            writer.WriteAttributeString("ScheduledPerformanceIndexCosts", XmlConvert.ToString(entity.ScheduledPerformanceIndexCosts));
            writer.WriteAttributeString("EstimatedCompletionCosts", XmlConvert.ToString(entity.EstimatedCompletionCosts));
            writer.WriteAttributeString("EstimateAtCompleteCosts", XmlConvert.ToString(entity.EstimateAtCompleteCosts));
            writer.WriteAttributeString("ActualCosts", XmlConvert.ToString(entity.ActualCosts));
            writer.WriteAttributeString("CostsPerformanceIndex", XmlConvert.ToString(entity.CostsPerformanceIndex));
        }

        public override void WriteXmiReferenceAttributes(KeyPerformanceIndicatorRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The activity is resolved through the export cache. When there is none, the Activity
            // attribute is omitted entirely rather than written empty.
            var activity = entity.GetActivity(context.RevisionExportCache);
            if(activity != null)
            {
                // The id comes from the shared activity exporter, so it matches the XMI id that
                // exporter gives the activity itself.
                writer.WriteAttributeString("Activity", context.ActivityRevisionExportInstance.GetXmiId(activity, context));
            }
        }

        /// <summary>
        /// Empty overrides here and below: a key performance indicator writes no file stream
        /// references, streams or object elements, and marks no children.
        /// </summary>
        public override void WriteFileStreamReferences(KeyPerformanceIndicatorRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(KeyPerformanceIndicatorRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(KeyPerformanceIndicatorRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(KeyPerformanceIndicatorRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Performs the same lookup as WriteXmiReferenceAttributes, so any activity referenced
            // there is also passed to MarkForExport here.
            var activityIdentifier = GetAssociatedActivityIdentifier(entity, context);
            if(activityIdentifier != null)
            {
                // The exporter is chosen by the activity's runtime type, whereas the reference
                // attribute uses context.ActivityRevisionExportInstance.
                context.GetExporterInstance(activityIdentifier.Type).MarkForExport(activityIdentifier, context);
            }
        }

        public override void MarkChildren(KeyPerformanceIndicatorRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are read straight from the entity and formatted by XmlConvert,
        /// unlike the delegating exporters.
        /// </summary>
        public override string GetUuid(KeyPerformanceIndicatorRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(KeyPerformanceIndicatorRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private EntityIdentifier GetAssociatedActivityIdentifier(KeyPerformanceIndicatorRevision entity, RevisionExportContext context)
        {
            var activity = entity.GetActivity(context.RevisionExportCache);

            // Returns null when there is no activity; otherwise it pairs the activity's runtime
            // type with the identifier from EntityManager, which callers need to pick the
            // exporter.
            return activity != null ? new EntityIdentifier(activity.GetType(), EntityManager.GetIdentifier(activity, context)) : null;
        }

        public override string GetCuid(KeyPerformanceIndicatorRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(KeyPerformanceIndicatorRevision entity, RevisionExportContext context)
        {
            return entity.KeyPerformanceIndicatorId;
        }

        /// <summary>
        /// Produces "TypeName_KeyPerformanceIndicatorId". For example, a type named X with
        /// identifier 5 gives X_5.
        /// </summary>
        public override string GetXmiId(KeyPerformanceIndicatorRevision entity, RevisionExportContext context)
        {
            var revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", revisionedEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(KeyPerformanceIndicatorRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
                
            // This must run while the element's start tag is open. The value is the revisioned
            // type name qualified by the entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override KeyPerformanceIndicatorRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);

            // Stamps the export's revision point on the loaded entity. The base result is used
            // without a null check.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }
    }
}
