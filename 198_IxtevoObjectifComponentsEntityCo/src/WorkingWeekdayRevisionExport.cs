/*
 * Exports working weekday revisions, sitting between calendars and working day time intervals in
 * the export tree. MarkDependencies marks the owning calendar and records the weekday under
 * "WorkingWeekdays", the same key the calendar exporter reads when it writes its children.
 * MarkChildren marks each time interval with its own children and records it under
 * "WorkingDayTimeIntervals". WriteXmiObjectElements later writes back exactly those recorded
 * intervals. GetEntity stamps each loaded weekday with the context's revision point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class WorkingWeekdayRevisionExport : EntityRevisionExportBase<WorkingWeekdayRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(WorkingWeekdayRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Weekday is the only value attribute, and it is written on every call through the
            // context's enum converter.
            writer.WriteAttributeString("Weekday", context.XmlEnumConvert.ToString(entity.Weekday));
        }

        public override void WriteXmiReferenceAttributes(WorkingWeekdayRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(WorkingWeekdayRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteFileStreams(WorkingWeekdayRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(WorkingWeekdayRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Only intervals recorded by MarkChildren under this key are written. Each interval is
            // written by the exporter for its runtime type.
            foreach (var childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingDayTimeIntervals", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "WorkingDayTimeIntervals", writer, context);
            }
        }

        public override void MarkDependencies(WorkingWeekdayRevision entity,
            EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentEntityIdentifier;
            // A weekday has a single parent relation. When no calendar is found, HasParent is left
            // unchanged and no parent is marked.
            parentEntityIdentifier = GetParentCalendarIdentifier(entity, context);
            if (parentEntityIdentifier != null)
            {
                // The flag is set before the calendar is marked, so the identifier already carries
                // it while marking continues from the parent.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
                this.AddMarkedChildEntity(parentEntityIdentifier, "WorkingWeekdays", entityIdentifier, context);
            }
        }

        public override void MarkChildren(WorkingWeekdayRevision entity,
            EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Each interval is marked together with its own children before it is recorded, which
            // extends marking down the whole subtree.
            foreach (var childIdentifier in this.GetChildWorkingDayTimeIntervalsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "WorkingDayTimeIntervals", childIdentifier, context);
            }
        }

        public override string GetUuid(WorkingWeekdayRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        private IEnumerable<EntityIdentifier> GetChildWorkingDayTimeIntervalsIdentifiers(WorkingWeekdayRevision entity, RevisionExportContext context)
        {
            // The predicate accepts every interval, so Where removes nothing.
            Func<WorkingDayTimeIntervalRevision, bool> predicate = childEntityInstance => true;
            // Results are gathered into a Collection, giving MarkChildren a fixed list rather than
            // a lazy query over the cache.
            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
            foreach (WorkingDayTimeIntervalRevision childEntityInstance in entity.GetWorkingDayTimeIntervals(context.RevisionExportCache).Where(predicate))
            {
                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(),
                    EntityManager.GetIdentifier(childEntityInstance, context));

                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }

        public override string GetOuid(WorkingWeekdayRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(WorkingWeekdayRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        private static EntityIdentifier GetParentCalendarIdentifier(WorkingWeekdayRevision entity, RevisionExportContext context)
        {
            // The calendar is looked up through the export cache. A null result returns null,
            // which makes MarkDependencies skip the parent.
            CalendarRevision parentEntityInstance = entity.GetCalendar(context.RevisionExportCache);
            if (parentEntityInstance != null)
            {
                return new EntityIdentifier(
                    parentEntityInstance.GetType(),
                   EntityManager.GetIdentifier(parentEntityInstance, context)
                );
            }
            return null;
        }

        public override object GetEntityIdentifier(WorkingWeekdayRevision entity, RevisionExportContext context)
        {
            // WorkingWeekdayId serves as the identifier that GetXmiId builds on.
            return entity.WorkingWeekdayId;

        }

        public override string GetXmiId(WorkingWeekdayRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, an entity type named WorkingWeekday with WorkingWeekdayId 7 gives
            // "WorkingWeekday_7". The name comes from the RevisionedEntityTypeAttribute, not from
            // the revision class.
            return string.Format("{0}_{1}", revisionEntityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(WorkingWeekdayRevision entity,
            XmlWriter xmlWriter, RevisionExportContext context)
        {
            // This writes the type attribute in the XMI namespace, with a value qualified by
            // context.EntitiesNamespace, in the same way as the calendar exporter.
            RevisionedEntityTypeAttribute revisionEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionEntityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override WorkingWeekdayRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The loaded weekday is stamped with the export run's ContextRevisionPointId,
            // overwriting any earlier value, before it is handed back.
            WorkingWeekdayRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
