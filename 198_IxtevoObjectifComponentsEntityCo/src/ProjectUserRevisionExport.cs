/*
 * Exports a project-member revision as XMI in two passes over a shared RevisionExportContext: a
 * marking pass, then a writing pass. MarkChildren hands each calendar, setting group, view-group
 * relationship and hourly-rate child to its own exporter and records it on the parent under a
 * collection name. MarkDependencies marks the linked user. WriteXmiObjectElements later reads
 * those recorded children back by the same names and has each child's exporter write it, so
 * marking has to run first. Most members first delegate to the context's IElement exporter and
 * then add this type's own attributes, references or children.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using ExportImportBaseComponent.XmiExportImport;
    using EntityComponent.EntityRevisions;
    using log4net;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Exporter for ProjectUserRevision; XMI identity and the type attribute come from the
    /// RevisionedEntityTypeAttribute found on the entity's runtime type.
    /// </summary>
    public class ProjectUserRevisionExport : EntityRevisionExportBase<ProjectUserRevision, RevisionExportContext>
    {
        /// <summary>
        /// Common element attributes are written first through the IElement exporter, then this
        /// type's own. Flags and Rights go through XmlConvert. The string properties LastLogin,
        /// RootPath and Note are written only when ExportProperty allows them and they are
        /// non-null, so an excluded or null value leaves the attribute out rather than writing it
        /// empty.
        /// </summary>
        public override void WriteXmiValueAttributes(ProjectUserRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));
            writer.WriteAttributeString("Rights", XmlConvert.ToString(entity.Rights));
            if (ExportProperty("LastLogin", context) && entity.LastLogin != null)
            {
                writer.WriteAttributeString("LastLogin", entity.LastLogin);
            }
            writer.WriteAttributeString("IsActive", XmlConvert.ToString(entity.IsActive));
            writer.WriteAttributeString("IsProjectAdministrator", XmlConvert.ToString(entity.IsProjectAdministrator));
            if (ExportProperty("RootPath", context) && entity.RootPath != null)
            {
                writer.WriteAttributeString("RootPath", entity.RootPath);
            }
            if (ExportProperty("Note", context) && entity.Note != null)
            {
                writer.WriteAttributeString("Note", entity.Note);
            }
            // These three values are converted with the context's XmlEnumConvert rather than
            // XmlConvert.
            writer.WriteAttributeString("InternalHourlyRateDefault", context.XmlEnumConvert.ToString(entity.InternalHourlyRateDefault));
            writer.WriteAttributeString("ExternalHourlyRateDefault", context.XmlEnumConvert.ToString(entity.ExternalHourlyRateDefault));
            writer.WriteAttributeString("ExportImportRights", context.XmlEnumConvert.ToString(entity.ExportImportRights));
            writer.WriteAttributeString("OverrideExportImportRights", XmlConvert.ToString(entity.OverrideExportImportRights));
        }

        public override void WriteXmiReferenceAttributes(ProjectUserRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The User reference is written as the user exporter's XMI id. A member without a
            // user writes no User attribute.
            UserRevision user = entity.GetUser(context.RevisionExportCache);
            if (user != null)
            {
                // The attribute value is whatever the user exporter's GetXmiId returns for that
                // user revision.
                writer.WriteAttributeString("User", context.UserRevisionExportInstance.GetXmiId(user, context));
            }
        }

        /// <summary>
        /// Adds no file-stream references of its own; only the IElement exporter's are written.
        /// </summary>
        public override void WriteFileStreamReferences(ProjectUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Adds no file streams of its own beyond the IElement exporter's.
        /// </summary>
        public override void WriteFileStreams(ProjectUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Child groups are written in the order of these loops: Calendars, SettingGroups,
        /// ViewGroupUserRelationships, HourlyRates. Only children recorded during MarkChildren are
        /// written, and each one goes through the exporter resolved from its identifier's type.
        /// </summary>
        public override void WriteXmiObjectElements(ProjectUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // The collection name passed here must match the one used with AddMarkedChildEntity in
            // MarkChildren, because the recorded children are looked up by that name.
            foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Calendars", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "Calendars", writer, context);
            }
            foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "SettingGroups", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "SettingGroups", writer, context);
            }
            foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ViewGroupUserRelationships", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ViewGroupUserRelationships", writer, context);
            }
            foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "HourlyRates", writer, context);
            }
        }

        /// <summary>
        /// The user is marked with MarkForExport rather than MarkForExportWithChildren, so only the
        /// user itself is pulled into the export, not anything below it.
        /// </summary>
        public override void MarkDependencies(ProjectUserRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // GetAssociatedUserIdentifier returns null when the member has no user. In that case
            // there is no user dependency to mark, so the step is skipped.
            EntityIdentifier associatedUserIdentifier = GetAssociatedUserIdentifier(entity, context);
            if (associatedUserIdentifier != null)
            {
                context.GetExporterInstance(associatedUserIdentifier.Type).MarkForExport(associatedUserIdentifier, context);
            }
        }

        public override void MarkChildren(ProjectUserRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

            // For each child, it is first marked together with its own children through its
            // exporter, then recorded under the parent so the writing pass can find it.
            foreach (EntityIdentifier childIdentifier in GetChildCalendarsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "Calendars", childIdentifier, context);
            }
            foreach (EntityIdentifier childIdentifier in GetChildSettingGroupsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "SettingGroups", childIdentifier, context);
            }
            foreach (EntityIdentifier childIdentifier in GetChildViewGroupUserRelationshipsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ViewGroupUserRelationships", childIdentifier, context);
            }
            foreach (EntityIdentifier childIdentifier in GetChildHourlyRatesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "HourlyRates", childIdentifier, context);
            }
        }

        /// <summary>
        /// The UUID, OUID and CUID all come from the IElement exporter unchanged.
        /// </summary>
        public override string GetUuid(ProjectUserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ProjectUserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ProjectUserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The ProjectUserId is the identity used for GetXmiId.
        /// </summary>
        public override object GetEntityIdentifier(ProjectUserRevision entity, RevisionExportContext context)
        {
            return entity.ProjectUserId;
        }

        public override string GetXmiId(ProjectUserRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The prefix is the EntityType name from the attribute, not the runtime class name.
            // For example, an EntityType named ProjectUser with ProjectUserId 42 gives
            // "ProjectUser_42".
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ProjectUserRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes a "type" attribute in the XMI namespace whose value is a qualified name. The
            // prefix for context.EntitiesNamespace is resolved from the namespaces in scope on the
            // writer.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Each calendar revision from the export cache becomes an identifier built from its
        /// runtime type and EntityManager's identifier. The results are collected into a
        /// Collection, so the full list exists before the caller starts marking. With no calendars,
        /// the result is empty.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildCalendarsIdentifiers(ProjectUserRevision entity, RevisionExportContext context)
        {
            Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();

            foreach (CalendarRevision childEntityInstance in entity.GetCalendars(context.RevisionExportCache).Where(childEntityInstance => true))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(entityIdentifier);
            }

            return identifiers;
        }
        /// <summary>
        /// The loaded revision is stamped with the context's ContextRevisionPointId before it is
        /// returned to the caller.
        /// </summary>
        public override ProjectUserRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ProjectUserRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// Same pattern as the calendar helper: setting-group revisions from the export cache, each
        /// keyed by runtime type and EntityManager identifier.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildSettingGroupsIdentifiers(ProjectUserRevision entity, RevisionExportContext context)
        {
            Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();

            foreach (SettingGroupRevision childEntityInstance in entity.GetSettingGroups(context.RevisionExportCache).Where(childEntityInstance => true))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(entityIdentifier);
            }

            return identifiers;
        }

        /// <summary>
        /// Same pattern for view-group user relationship revisions, collected eagerly from the
        /// export cache.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildViewGroupUserRelationshipsIdentifiers(ProjectUserRevision entity, RevisionExportContext context)
        {
            Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();

            foreach (ViewGroupUserRelationshipRevision childEntityInstance in entity.GetViewGroupUserRelationships(context.RevisionExportCache).Where(childEntityInstance => true))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(entityIdentifier);
            }

            return identifiers;
        }

        /// <summary>
        /// Returns null when the revision has no user; the caller in MarkDependencies skips marking
        /// in that case.
        /// </summary>
        private EntityIdentifier GetAssociatedUserIdentifier(ProjectUserRevision entity, RevisionExportContext context)
        {
            UserRevision referencedEntity = entity.GetUser(context.RevisionExportCache);
            // The identifier carries the user's runtime type, which MarkDependencies uses to pick
            // the exporter that marks it.
            return referencedEntity != null ? new EntityIdentifier(referencedEntity.GetType(), EntityManager.GetIdentifier(referencedEntity, context)) : null;
        }

        /// <summary>
        /// Same pattern for hourly-rate revisions. MarkChildren records them under "HourlyRates",
        /// and WriteXmiObjectElements writes them last.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(ProjectUserRevision entity, RevisionExportContext context)
        {
            Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();

            foreach (HourlyRateRevision childEntityInstance in entity.GetHourlyRates(context.RevisionExportCache).Where(childEntityInstance => true))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(entityIdentifier);
            }

            return identifiers;
        }
    }
}
