/*
 * Writes one activity budget revision as an XMI element and links it to the activity it belongs
 * to. The exporter fills the element with optional validity dates and the budget value. It writes
 * no references, file streams or nested elements. During dependency marking it finds the parent
 * activity through the export cache, queues that activity for export and registers this budget
 * under the parent's "Budgets" collection. Entities loaded through it are stamped with the export
 * context's revision point.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System;
    using System.Xml;

    public class ActivityBudgetRevisionExport : EntityRevisionExportBase<ActivityBudgetRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ActivityBudgetRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Each validity date is written only when the context allows that property and the
            // date has a value. It is serialized in UTC form, so the XML always carries a UTC
            // timestamp whatever the stored kind.
            if (ExportProperty("ValidFrom", context))
            {
                if (entity.ValidFrom.HasValue)
                {
                    writer.WriteAttributeString("ValidFrom", XmlConvert.ToString(entity.ValidFrom.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            if (ExportProperty("ValidTo", context))
            {
                if (entity.ValidTo.HasValue)
                {
                    writer.WriteAttributeString("ValidTo", XmlConvert.ToString(entity.ValidTo.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            // Budget has no property check or null guard and is written on every export.
            writer.WriteAttributeString("Budget", XmlConvert.ToString(entity.Budget));
        }

        /// <summary>
        /// Budget revisions contribute no reference attributes, file streams or child object
        /// elements, so these overrides write nothing.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ActivityBudgetRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ActivityBudgetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ActivityBudgetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteXmiObjectElements(ActivityBudgetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// The activity is found through the context's revision export cache. The parent is marked
        /// through the exporter registered for its runtime type, so that type's own dependency
        /// rules also run.
        /// </summary>
        public override void MarkDependencies(ActivityBudgetRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentActivityIdentifier = GetParentActivityIdentifier(entity, context);
            // Flagging the identifier as parented before the parent link is recorded tells the
            // export that this budget is written inside its activity's "Budgets" collection.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentActivityIdentifier.Type).MarkForExport(parentActivityIdentifier, context);
            AddMarkedChildEntity(parentActivityIdentifier, "Budgets", entityIdentifier, context);
        }

        public override void MarkChildren(ActivityBudgetRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ActivityBudgetRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ActivityBudgetRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private static EntityIdentifier GetParentActivityIdentifier(ActivityBudgetRevision entity, RevisionExportContext context)
        {
            // The lookup goes through the export cache, so it reads the activity as the cache
            // holds it for this export. Null is returned when no activity is found.
            ActivityRevision entityInstance = entity.GetActivity(context.RevisionExportCache);
            if (entityInstance != null)
            {
                return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
            }

            return null;
        }

        public override string GetCuid(ActivityBudgetRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(ActivityBudgetRevision entity, RevisionExportContext context)
        {
            return entity.ActivityBudgetId;
        }

        /// <summary>
        /// The id joins the revisioned entity type name from the attribute with the budget id. A
        /// type name T with ActivityBudgetId 42 gives "T_42".
        /// </summary>
        public override string GetXmiId(ActivityBudgetRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ActivityBudgetRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
                RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes an xmi:type attribute whose value is the entity type name qualified by the
            // prefix bound to the context's entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(
                revisionedEntityTypeAttribute.EntityType.Name,
                context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ActivityBudgetRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ActivityBudgetRevision result = base.GetEntity(entityIdentifier, context);
            // Copies the export run's revision point onto the loaded revision, so the entity
            // carries that point during the rest of the export.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }
    }
}
