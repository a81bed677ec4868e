/*
 * Exports one user revision as an XMI element by filling the hooks of the generic revision-export
 * base, with each hook first delegating to the IElement exporter held by the context so inherited
 * content comes before the user's own. Export runs in two phases that share state through the
 * context: MarkDependencies and MarkChildren flag related entities and record each child under a
 * role name, then the Write methods emit attributes and nested elements. Related entities are
 * loaded through the context's revision export cache and dispatched by their runtime type to the
 * matching exporter. The child role names used when marking must equal those used when writing, or
 * marked children are not written.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Exporter for UserRevision. Calls through the context into the exporters of the related types
    /// and of the IElement base, so the context must carry all of those instances.
    /// </summary>
    public class UserRevisionExport : EntityRevisionExportBase<UserRevision, RevisionExportContext>
    {
        /// <summary>
        /// Optional string properties (Password, LastLogin, DefaultRootPath) are written only when
        /// ExportProperty allows them and the value is non-null; otherwise the attribute is left
        /// out. The other properties are always written, through XmlConvert's invariant formatting,
        /// so a true LockedOut becomes "true".
        /// </summary>
        public override void WriteXmiValueAttributes(UserRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Inherited attributes go first, so the user's attributes follow them on the same
            // element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            if (ExportProperty("Password", context))
                if (entity.Password != null)
                    writer.WriteAttributeString("Password", entity.Password);
            writer.WriteAttributeString("LockedOut", XmlConvert.ToString(entity.LockedOut));
            writer.WriteAttributeString("UserType", XmlConvert.ToString(entity.UserType));
            writer.WriteAttributeString("Rights", XmlConvert.ToString(entity.Rights));
            if (ExportProperty("LastLogin", context))
                if (entity.LastLogin != null)
                    writer.WriteAttributeString("LastLogin", entity.LastLogin);
            writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));
            writer.WriteAttributeString("IsAdministrator", XmlConvert.ToString(entity.IsAdministrator));
            if (ExportProperty("DefaultRootPath", context))
                if (entity.DefaultRootPath != null)
                    writer.WriteAttributeString("DefaultRootPath", entity.DefaultRootPath);
            // ExportImportRights is formatted by the context's own enum converter rather than
            // XmlConvert, so its text form depends on that converter.
            writer.WriteAttributeString("ExportImportRights", context.XmlEnumConvert.ToString(entity.ExportImportRights));
            writer.WriteAttributeString("OverrideExportImportRights", XmlConvert.ToString(entity.OverrideExportImportRights));
        }

        /// <summary>
        /// References are written as attributes holding the target's xmi id, produced by the target
        /// type's own exporter so it equals the id that target carries in the output.
        /// </summary>
        public override void WriteXmiReferenceAttributes(UserRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // DatabaseUser is written without a null check, unlike GeographicalRegion below.
            writer.WriteAttributeString("DatabaseUser", context.DatabaseUserRevisionExportInstance.GetXmiId(entity.GetDatabaseUser(context.RevisionExportCache), context));
            // GeographicalRegion is optional: with no region loaded from the cache, the attribute
            // is omitted.
            var tempGeographicalRegion = entity.GetGeographicalRegion(context.RevisionExportCache);
            if (tempGeographicalRegion != null)
                writer.WriteAttributeString("GeographicalRegion", context.GeographicalRegionRevisionExportInstance.GetXmiId(tempGeographicalRegion, context));
        }

        /// <summary>
        /// The user adds no file-stream references of its own; only the inherited ones are written.
        /// </summary>
        public override void WriteFileStreamReferences(UserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// As with the references, only inherited file streams are written.
        /// </summary>
        public override void WriteFileStreams(UserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes nested child elements from the identifiers that MarkChildren recorded under each
        /// role name, in a fixed role order: Calendars, WorkingDays, SettingGroups,
        /// ViewGroupUserRelationships, HourlyRates. A role with nothing recorded writes nothing.
        /// </summary>
        public override void WriteXmiObjectElements(UserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // The exporter is chosen by each identifier's stored runtime type, so a subtype child
            // is written by its own exporter under the role name given here.
            foreach (var identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Calendars", context))
                context.GetExporterInstance(identifier.Type).Write(identifier, "Calendars", writer, context);
            foreach (var identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingDays", context))
                context.GetExporterInstance(identifier.Type).Write(identifier, "WorkingDays", writer, context);
            foreach (var identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "SettingGroups", context))
                context.GetExporterInstance(identifier.Type).Write(identifier, "SettingGroups", writer, context);
            foreach (var identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ViewGroupUserRelationships", context))
                context.GetExporterInstance(identifier.Type).Write(identifier, "ViewGroupUserRelationships", writer, context);
            foreach (var identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
                context.GetExporterInstance(identifier.Type).Write(identifier, "HourlyRates", writer, context);
        }

        /// <summary>
        /// Marks the entities this user refers to so they are exported as well and its reference
        /// attributes point at exported elements. Runs before writing.
        /// </summary>
        public override void MarkDependencies(UserRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            var associatedDatabaseUserIdentifier = GetAssociatedDatabaseUserIdentifier(entity, context);
            context.GetExporterInstance(associatedDatabaseUserIdentifier.Type).MarkForExport(associatedDatabaseUserIdentifier, context);
            var associatedGeographicalRegionIdentifier = GetAssociatedGeographicalRegionIdentifier(entity, context);
            // The region is optional, so it is marked only when one is found.
            if (associatedGeographicalRegionIdentifier != null)
                context.GetExporterInstance(associatedGeographicalRegionIdentifier.Type).MarkForExport(associatedGeographicalRegionIdentifier, context);
        }

        /// <summary>
        /// Marks each child collection together with its own children, then records every child
        /// under this user's identifier and role name. That record is what WriteXmiObjectElements
        /// later reads, so the role strings here and there must stay identical.
        /// </summary>
        public override void MarkChildren(UserRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
            foreach (var identifier in GetChildCalendarsIdentifiers(entity, context))
            {
                context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
                AddMarkedChildEntity(entityIdentifier, "Calendars", identifier, context);
            }
            foreach (var identifier in GetChildWorkingDaysIdentifiers(entity, context))
            {
                context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
                AddMarkedChildEntity(entityIdentifier, "WorkingDays", identifier, context);
            }
            foreach (var identifier in GetChildSettingGroupsIdentifiers(entity, context))
            {
                context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
                AddMarkedChildEntity(entityIdentifier, "SettingGroups", identifier, context);
            }
            foreach (var identifier in GetChildViewGroupUserRelationshipsIdentifiers(entity, context))
            {
                context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
                AddMarkedChildEntity(entityIdentifier, "ViewGroupUserRelationships", identifier, context);
            }
            foreach (var identifier in GetChildHourlyRatesIdentifiers(entity, context))
            {
                context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
                AddMarkedChildEntity(entityIdentifier, "HourlyRates", identifier, context);
            }
        }

        /// <summary>
        /// The three identifier strings all come from the IElement exporter, so a user gets the
        /// same ids as any other IElement-derived entity.
        /// </summary>
        public override string GetUuid(UserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(UserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(UserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The user's key is UserId; GetXmiId builds on it.
        /// </summary>
        public override object GetEntityIdentifier(UserRevision entity, RevisionExportContext context)
        {
            return entity.UserId;
        }

        /// <summary>
        /// Combines the entity type named by the revision's RevisionedEntityTypeAttribute with the
        /// key. For example, an entity type named User and UserId 42 give "User_42". The type comes
        /// from that attribute, not from the revision class itself.
        /// </summary>
        public override string GetXmiId(UserRevision entity, RevisionExportContext context)
        {
            var entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the XMI type attribute as a qualified name: the entity type's name in the
        /// context's entities namespace, with the writer supplying the prefix.
        /// </summary>
        public override void WriteTypeAttribute(UserRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Lists identifiers for the user's calendars read through the export cache. The filter
        /// accepts every child, so every calendar gets an identifier. The list is built right away,
        /// so the cache is read when this method is called, not when the result is enumerated.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildCalendarsIdentifiers(UserRevision entity, RevisionExportContext context)
        {
            var whereFunction = new System.Func<CalendarRevision, bool>(childEntityInstance =>
            {
                return true;
            });
            var identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetCalendars(context.RevisionExportCache).Where(whereFunction))
            {
                // The identifier pairs the child's runtime type with the key from EntityManager;
                // that type later picks the exporter through GetExporterInstance.
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(childEntityIdentifier);
            }
            return identifiers;
        }

        /// <summary>
        /// Loads the revision through the base class and stamps it with the context's revision
        /// point before any exporter method reads from it.
        /// </summary>
        public override UserRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var instance = base.GetEntity(entityIdentifier, context);
            instance.ContextRevisionPointId = context.ContextRevisionPointId;
            return instance;
        }

        /// <summary>
        /// Same pattern as the calendars: every working day passes the filter and gets an
        /// identifier built from its runtime type and key.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildWorkingDaysIdentifiers(UserRevision entity, RevisionExportContext context)
        {
            var whereFunction = new System.Func<WorkingDayRevision, bool>(childEntityInstance =>
            {
                return true;
            });
            var identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetWorkingDays(context.RevisionExportCache).Where(whereFunction))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(childEntityIdentifier);
            }
            return identifiers;
        }

        /// <summary>
        /// Same pattern for setting groups: all pass the filter, and the list is built eagerly from
        /// the cache.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildSettingGroupsIdentifiers(UserRevision entity, RevisionExportContext context)
        {
            var whereFunction = new System.Func<SettingGroupRevision, bool>(childEntityInstance =>
            {
                return true;
            });
            var identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetSettingGroups(context.RevisionExportCache).Where(whereFunction))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(childEntityIdentifier);
            }
            return identifiers;
        }

        /// <summary>
        /// Same pattern for view-group/user relationship records.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildViewGroupUserRelationshipsIdentifiers(UserRevision entity, RevisionExportContext context)
        {
            var whereFunction = new System.Func<ViewGroupUserRelationshipRevision, bool>(childEntityInstance =>
            {
                return true;
            });
            var identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetViewGroupUserRelationships(context.RevisionExportCache).Where(whereFunction))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(childEntityIdentifier);
            }
            return identifiers;
        }

        /// <summary>
        /// Resolves the database user through the cache and returns its identifier, or null when
        /// none is found.
        /// </summary>
        private EntityIdentifier GetAssociatedDatabaseUserIdentifier(UserRevision entity, RevisionExportContext context)
        {
            var associatedParentInstance = entity.GetDatabaseUser(context.RevisionExportCache);
            if (associatedParentInstance != null)
            {
                var associatedDatabaseUserIdentifier = new EntityIdentifier(associatedParentInstance.GetType(), EntityManager.GetIdentifier(associatedParentInstance, context));
                return associatedDatabaseUserIdentifier;
            }
            return null;
        }

        /// <summary>
        /// Same lookup for the geographical region; null means the user has none, and callers skip
        /// marking and writing it.
        /// </summary>
        private EntityIdentifier GetAssociatedGeographicalRegionIdentifier(UserRevision entity, RevisionExportContext context)
        {
            var associatedParentInstance = entity.GetGeographicalRegion(context.RevisionExportCache);
            if (associatedParentInstance != null)
            {
                var associatedGeographicalRegionIdentifier = new EntityIdentifier(associatedParentInstance.GetType(), EntityManager.GetIdentifier(associatedParentInstance, context));
                return associatedGeographicalRegionIdentifier;
            }
            return null;
        }

        /// <summary>
        /// Same eager, accept-all pattern for hourly rates, the last role that MarkChildren and
        /// WriteXmiObjectElements handle.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(UserRevision entity, RevisionExportContext context)
        {
            var whereFunction = new System.Func<HourlyRateRevision, bool>(childEntityInstance =>
            {
                return true;
            });
            var identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetHourlyRates(context.RevisionExportCache).Where(whereFunction))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                identifiers.Add(childEntityIdentifier);
            }
            return identifiers;
        }
    }
}
