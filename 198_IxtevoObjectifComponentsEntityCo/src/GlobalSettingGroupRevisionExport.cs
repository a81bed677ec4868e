/*
 * Exports global setting group revisions to XMI XML, nesting child groups inside the element of
 * their parent group. Export runs in two phases. In the marking phase, MarkDependencies marks the
 * parent group for export and records this group as that parent's marked child under
 * "GlobalSettingGroups". MarkChildren then marks every child group together with its own children
 * and records each one under this group. In the writing phase, WriteXmiObjectElements emits only
 * the children recorded during marking. The shared RevisionExportContext carries the export cache,
 * the exporter lookup, the entities namespace and the revision point that gets stamped on each
 * fetched entity.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Type = System.Type;

    public class GlobalSettingGroupRevisionExport : EntityRevisionExportBase<GlobalSettingGroupRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(GlobalSettingGroupRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            // Each value attribute is written only when the context allows that property and the
            // value is non-null, so a null Name or Description is left out rather than written as
            // an empty string.
            if (this.ExportProperty("Name", context) && (entity.Name != null))
            {
                writer.WriteAttributeString("Name", entity.Name);
            }

            if (this.ExportProperty("Description", context) && (entity.Description != null))
            {
                writer.WriteAttributeString("Description", entity.Description);
            }
        }

        public override void WriteXmiReferenceAttributes(GlobalSettingGroupRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(GlobalSettingGroupRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(GlobalSettingGroupRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(GlobalSettingGroupRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            // Only children recorded by AddMarkedChildEntity under this identifier and the
            // "GlobalSettingGroups" role are written. Each one goes through the exporter
            // registered for its runtime type, so the nesting matches whatever was marked earlier.
            foreach (var markedChildIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "GlobalSettingGroups", context))
            {
                context.GetExporterInstance(markedChildIdentifier.Type).Write(markedChildIdentifier, "GlobalSettingGroups", writer, context);
            }
        }

        public override void MarkDependencies(GlobalSettingGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var parentParentGlobalSettingGroupIdentifier = GetParentParentGlobalSettingGroupIdentifier(entity, context);
            if (parentParentGlobalSettingGroupIdentifier != null)
            {
                // Flags that this group will appear inside its parent's element. Because it is
                // also recorded as the parent's marked child, the parent's WriteXmiObjectElements
                // writes it.
                entityIdentifier.HasParent = true;
                // The parent is marked without its children, so exporting one subgroup does not
                // pull in its sibling groups.
                context.GetExporterInstance(parentParentGlobalSettingGroupIdentifier.Type).MarkForExport(parentParentGlobalSettingGroupIdentifier, context);
                this.AddMarkedChildEntity(parentParentGlobalSettingGroupIdentifier, "GlobalSettingGroups", entityIdentifier, context);
            }
        }

        public override void MarkChildren(GlobalSettingGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var childGlobalSettingGroupsIdentifiers = GetChildGlobalSettingGroupsIdentifiers(entity, context);
            foreach (var childGlobalSettingGroupsIdentifier in childGlobalSettingGroupsIdentifiers)
            {
                // Each child is marked with its children, so marking recurses down the whole
                // subtree below this group.
                context.GetExporterInstance(childGlobalSettingGroupsIdentifier.Type).MarkForExportWithChildren(childGlobalSettingGroupsIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "GlobalSettingGroups", childGlobalSettingGroupsIdentifier, context);
            }
        }

        public override string GetUuid(GlobalSettingGroupRevision entity, RevisionExportContext context)
        {
            // XmlConvert gives the XML-compatible text form of the id.
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(GlobalSettingGroupRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(GlobalSettingGroupRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(GlobalSettingGroupRevision entity, RevisionExportContext context)
        {
            return entity.GlobalSettingGroupId;
        }

        public override string GetXmiId(GlobalSettingGroupRevision entity, RevisionExportContext context)
        {
            // The XMI id is the revisioned entity type name followed by GlobalSettingGroupId. For
            // example, a type named GlobalSettingGroup with id 7 gives "GlobalSettingGroup_7". The
            // setting exporter uses this id for its reference attribute.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        private IEnumerable<EntityIdentifier> GetChildGlobalSettingGroupsIdentifiers(GlobalSettingGroupRevision entity, RevisionExportContext context)
        {
            // This filter accepts every child, so the Where clause keeps all groups returned from
            // the cache.
            Func<GlobalSettingGroupRevision, bool> filteringFunction = childEntityInstance => true;

            var foundSettings = new Collection<EntityIdentifier>();

            // Children are read through the export cache. When there are none, the result is an
            // empty collection and MarkChildren marks nothing.
            foreach (var globalSettingGroup in entity.GetGlobalSettingGroups(context.RevisionExportCache).Where(filteringFunction))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(globalSettingGroup.GetType(), EntityManager.GetIdentifier(globalSettingGroup, context));
                foundSettings.Add(entityIdentifier);
            }

            return foundSettings;
        }

        public override void WriteTypeAttribute(GlobalSettingGroupRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes the type attribute in the XMI namespace. Its value is a qualified name in the
            // context's entities namespace, so the writer emits the prefix bound to that
            // namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override GlobalSettingGroupRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Every entity this exporter fetches carries the export's revision point before any
            // other method receives it.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
        private static EntityIdentifier GetParentParentGlobalSettingGroupIdentifier(GlobalSettingGroupRevision entity, RevisionExportContext context)
        {
            // When there is no parent, the result is null. MarkDependencies then leaves HasParent
            // unset and records no parent link.
            var parentParentGlobalSettingGroup = entity.GetParentGlobalSettingGroup(context.RevisionExportCache);

            return parentParentGlobalSettingGroup != null ? new EntityIdentifier(parentParentGlobalSettingGroup.GetType(), EntityManager.GetIdentifier(parentParentGlobalSettingGroup, context)) : null;
        }
    }
}
