/*
 * Serializes one activity resource working-time revision into an XMI element, following the same
 * delegation scheme as the activity resource exporter. Most overrides hand their arguments to
 * context.IElementRevisionExportInstance. This class adds two offsets, a planned working time with
 * its unit, and a single Activity reference. The activity is resolved through
 * context.RevisionExportCache both when the reference is written and when MarkDependencies queues
 * it, so written references and marked targets stay in step.
 */
using System;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ActivityResourceWorkingTimeRevisionExport : EntityRevisionExportBase<ActivityResourceWorkingTimeRevision, RevisionExportContext>
    {
        /// <summary>
        /// Shared element attributes come first, then four of this type's own. The offsets and the
        /// working time go through XmlConvert for culture-invariant text, and the unit enum goes
        /// through the context's XmlEnumConvert. Attribute names must not repeat those the shared
        /// exporter writes, and these calls are valid only while the start tag is open.
        /// </summary>
        public override void WriteXmiValueAttributes(ActivityResourceWorkingTimeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("OffsetFromStart", XmlConvert.ToString(entity.OffsetFromStart));
            writer.WriteAttributeString("OffsetFromFinish", XmlConvert.ToString(entity.OffsetFromFinish));
            writer.WriteAttributeString("PlannedWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.PlannedWorkingTimeUnit));
            writer.WriteAttributeString("PlannedWorkingTime", XmlConvert.ToString(entity.PlannedWorkingTime));
        }

        public override void WriteXmiReferenceAttributes(ActivityResourceWorkingTimeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // Like the activity resource exporter, the reference is written only when the activity
            // resolves at the exported point.
            var activity = entity.GetActivity(context.RevisionExportCache);
            if (activity != null)
            {
                // The id text is produced by the activity exporter held on the context, not by
                // this class.
                writer.WriteAttributeString("Activity", context.ActivityRevisionExportInstance.GetXmiId(activity, context));
            }
        }

        public override void WriteFileStreamReferences(ActivityResourceWorkingTimeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences( entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ActivityResourceWorkingTimeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ActivityResourceWorkingTimeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(ActivityResourceWorkingTimeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // A resolved activity is queued so the Activity reference has a target; an unresolved
            // one is skipped, as its reference is not written.
            var activityIdentifier = GetAssociatedActivityIdentifier(entity, context);
            if (activityIdentifier != null)
            {
                context.GetExporterInstance(activityIdentifier.Type).MarkForExport(activityIdentifier, context);
            }
        }

        public override void MarkChildren(ActivityResourceWorkingTimeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ActivityResourceWorkingTimeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ActivityResourceWorkingTimeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ActivityResourceWorkingTimeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returned boxed; GetXmiId formats it into the id text.
        /// </summary>
        public override object GetEntityIdentifier(ActivityResourceWorkingTimeRevision entity, RevisionExportContext context)
        {
            return entity.ActivityResourceWorkingTimeId;
        }

        /// <summary>
        /// Same scheme as the activity resource exporter: the type name from the runtime class's
        /// RevisionedEntityTypeAttribute, an underscore, then the identifier. For example, type
        /// name Foo and id 7 give "Foo_7".
        /// </summary>
        public override string GetXmiId(ActivityResourceWorkingTimeRevision entity, RevisionExportContext context)
        {
            var entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Null when no activity resolves, which makes MarkDependencies skip it. Otherwise the
        /// runtime type selects the exporter and EntityManager supplies the id.
        /// </summary>
        private EntityIdentifier GetAssociatedActivityIdentifier(ActivityResourceWorkingTimeRevision entity, RevisionExportContext context)
        {
            var activityEntity = entity.GetActivity(context.RevisionExportCache);
            return activityEntity != null ? new EntityIdentifier(activityEntity.GetType(), EntityManager.GetIdentifier(activityEntity, context)) : null;
        }

        /// <summary>
        /// Writes the type attribute in the OMG XMI namespace as a qualified name. The name is the
        /// entity type name in context.EntitiesNamespace, prefixed by the writer's binding for that
        /// namespace.
        /// </summary>
        public override void WriteTypeAttribute(ActivityResourceWorkingTimeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Each loaded entity is stamped with the context's revision point before it is returned,
        /// replacing any value the base set.
        /// </summary>
        public override ActivityResourceWorkingTimeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

    }
}
