/*
 * Exports calendar revisions to XML in two phases that share the same string keys through the
 * context. In the marking phase, MarkDependencies marks every parent the calendar has and records
 * the calendar as a child of each one under "Calendars". MarkChildren marks each working weekday
 * together with its own children and records it under "WorkingWeekdays". In the writing phase,
 * WriteXmiObjectElements reads back the children recorded under "WorkingWeekdays", so both phases
 * must use the same key. Related entities are looked up through context.RevisionExportCache, and
 * GetEntity stamps each loaded calendar with the context's revision point.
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
    public class CalendarRevisionExport : EntityRevisionExportBase<CalendarRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(CalendarRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // These three values are written on every call, with no ExportProperty check. The two
            // enums go through the context's enum converter and the working time goes through
            // XmlConvert.
            writer.WriteAttributeString("AvailableWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.AvailableWorkingTimeUnit));
            writer.WriteAttributeString("CalendarType", context.XmlEnumConvert.ToString(entity.CalendarType));
            writer.WriteAttributeString("AvailableWorkingTime", XmlConvert.ToString(entity.AvailableWorkingTime));
            // A date attribute is written only when ExportProperty allows it and the value is set.
            // If either condition fails, the attribute is left out entirely rather than written
            // empty.
            if (this.ExportProperty("ValidFromDate", context))
            {
                if (entity.ValidFromDate != null)
                {
                    // XmlDateTimeSerializationMode.Utc serializes the value in UTC form, so a
                    // local-kind DateTime is converted before it is written.
                    writer.WriteAttributeString("ValidFromDate", XmlConvert.ToString(entity.ValidFromDate.Value, XmlDateTimeSerializationMode.Utc));
                }
            }
            if (this.ExportProperty("ValidToDate", context))
            {
                if (entity.ValidToDate != null)
                {
                    writer.WriteAttributeString("ValidToDate", XmlConvert.ToString(entity.ValidToDate.Value, XmlDateTimeSerializationMode.Utc));
                }
            }
        }

        /// <summary>
        /// Calendars have no reference attributes or file streams to write, so these overrides do
        /// nothing.
        /// </summary>
        public override void WriteXmiReferenceAttributes(CalendarRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(CalendarRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteFileStreams(CalendarRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(CalendarRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Only children that MarkChildren recorded under this key are returned here. Each
            // child is written by the exporter matching its runtime type, with the same key passed
            // along.
            foreach (var childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingWeekdays", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "WorkingWeekdays", writer, context);
            }
        }

        public override void MarkDependencies(CalendarRevision entity,
            EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The four parent relations are checked one after another, independently. Every parent
            // that exists is marked, and each one gets this calendar recorded under "Calendars".
            // For example, a calendar with a user and a project but no project user or resource
            // pool user ends up registered under two parents. If no parent exists, HasParent is
            // left unchanged.
            EntityIdentifier parentEntityIdentifier;
            parentEntityIdentifier = GetParentUserIdentifier(entity, context);
            if (parentEntityIdentifier != null)
            {
                // HasParent is set before the parent is marked, so the flag is already on the
                // identifier when marking continues from the parent.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
                this.AddMarkedChildEntity(parentEntityIdentifier, "Calendars", entityIdentifier, context);
            }

            parentEntityIdentifier = GetParentProjectUserIdentifier(entity, context);
            if (parentEntityIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
                this.AddMarkedChildEntity(parentEntityIdentifier, "Calendars", entityIdentifier, context);
            }

            parentEntityIdentifier = GetParentResourcePoolUserIdentifier(entity, context);
            if (parentEntityIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
                this.AddMarkedChildEntity(parentEntityIdentifier, "Calendars", entityIdentifier, context);
            }

            parentEntityIdentifier = GetParentProjectIdentifier(entity, context);
            if (parentEntityIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
                this.AddMarkedChildEntity(parentEntityIdentifier, "Calendars", entityIdentifier, context);
            }
        }

        public override void MarkChildren(CalendarRevision entity,
            EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // MarkForExportWithChildren also marks each weekday's own children, so the calendar's
            // whole subtree of weekdays and their time intervals is marked from here.
            foreach (var childIdentifier in this.GetChildWorkingWeekdaysIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "WorkingWeekdays", childIdentifier, context);
            }
        }

        public override string GetUuid(CalendarRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(CalendarRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(CalendarRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(CalendarRevision entity, RevisionExportContext context)
        {
            // CalendarId serves as the identifier that GetXmiId builds on.
            return entity.CalendarId;
        }

        public override string GetXmiId(CalendarRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The id uses the entity type named by the RevisionedEntityTypeAttribute, not the
            // revision class name. For example, an entity type named Calendar with CalendarId 42
            // gives "Calendar_42".
            return string.Format("{0}_{1}", revisionEntityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        private IEnumerable<EntityIdentifier> GetChildWorkingWeekdaysIdentifiers(CalendarRevision entity, RevisionExportContext context)
        {
            // The predicate accepts every weekday, so Where removes nothing.
            Func<WorkingWeekdayRevision, bool> predicate = childEntityInstance => true;
            // The identifiers are collected into a Collection, so MarkChildren gets a fixed list
            // rather than a lazy query over the cache.
            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
            foreach (WorkingWeekdayRevision childEntityInstance in entity.GetWorkingWeekdays(context.RevisionExportCache).Where(predicate))
            {
                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(),
                    EntityManager.GetIdentifier(childEntityInstance, context));

                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }

        private static EntityIdentifier GetParentUserIdentifier(CalendarRevision entity, RevisionExportContext context)
        {
            // A null result means the calendar has no user. The method then returns null, which
            // makes MarkDependencies skip this relation.
            UserRevision parentEntityInstance = entity.GetUser(context.RevisionExportCache);
            if (parentEntityInstance != null)
            {
                return new EntityIdentifier(
                    parentEntityInstance.GetType(),
                    EntityManager.GetIdentifier(parentEntityInstance, context)
                );
            }
            return null;
        }

        public override void WriteTypeAttribute(CalendarRevision entity,
            XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute is written in the XMI namespace, and its value is the entity type
            // name qualified by context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionEntityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private static EntityIdentifier GetParentProjectUserIdentifier(CalendarRevision entity, RevisionExportContext context)
        {
            // This follows the same pattern as the user lookup: a null project user yields null,
            // so the relation is skipped.
            ProjectUserRevision parentEntityInstance = entity.GetProjectUser(context.RevisionExportCache);
            if (parentEntityInstance != null)
            {
                return new EntityIdentifier(
                    parentEntityInstance.GetType(),
                    EntityManager.GetIdentifier(parentEntityInstance, context)
                );
            }
            return null;
        }

        public override CalendarRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The entity is loaded by the base class and then stamped with the export run's
            // ContextRevisionPointId, replacing any value it held before.
            CalendarRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        private static EntityIdentifier GetParentResourcePoolUserIdentifier(CalendarRevision entity, RevisionExportContext context)
        {
            // A missing resource pool user yields null, so MarkDependencies does not register the
            // calendar under any resource pool user.
            ResourcePoolUserRevision parentEntityInstance = entity.GetResourcePoolUser(context.RevisionExportCache);
            if (parentEntityInstance != null)
            {
                return new EntityIdentifier(
                    parentEntityInstance.GetType(),
                    EntityManager.GetIdentifier(parentEntityInstance, context)
                );
            }
            return null;
        }

        private static EntityIdentifier GetParentProjectIdentifier(CalendarRevision entity, RevisionExportContext context)
        {
            // A missing project yields null. Otherwise, the identifier combines the project's
            // runtime type with the identifier from EntityManager.
            ProjectRevision parentEntityInstance = entity.GetProject(context.RevisionExportCache);
            if (parentEntityInstance != null)
            {
                return new EntityIdentifier(
                    parentEntityInstance.GetType(),
                    EntityManager.GetIdentifier(parentEntityInstance, context)
                );
            }
            return null;
        }
    }
}
