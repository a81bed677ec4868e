/*
 * Exports a single global setting revision as an XMI element with Name and Value attributes, an
 * xmi type attribute and a GlobalSettingGroup reference attribute. That attribute holds the
 * group's XMI id, obtained from the group exporter. A setting has no child elements or file
 * streams. Its only dependency is its group, which MarkDependencies marks for export so the
 * referenced id has a matching element in the output. Unlike groups, a setting is never recorded
 * as a marked child and never gets HasParent set, so it is written on its own rather than nested
 * inside the group element.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Type = System.Type;

    public class GlobalSettingRevisionExport : EntityRevisionExportBase<GlobalSettingRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(GlobalSettingRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            // Null values are skipped, so a setting without a Value has no Value attribute at all.
            if (this.ExportProperty("Name", context) && (entity.Name != null))
            {
                writer.WriteAttributeString("Name", entity.Name);
            }

            if (this.ExportProperty("Value", context) && (entity.Value != null))
            {
                writer.WriteAttributeString("Value", entity.Value);
            }
        }

        public override void WriteXmiReferenceAttributes(GlobalSettingRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            // The group is read through the export cache, and the reference attribute is omitted
            // when the setting has no group.
            var associatedEntity = entity.GetGlobalSettingGroup(context.RevisionExportCache);

            if (associatedEntity != null)
            {
                // The id comes from the group exporter held by the context, so it has the same
                // form as the id that exporter writes, such as "GlobalSettingGroup_7".
                writer.WriteAttributeString("GlobalSettingGroup", context.GlobalSettingGroupRevisionExportInstance.GetXmiId(associatedEntity, context));
            }
        }

        public override void WriteFileStreamReferences(GlobalSettingRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(GlobalSettingRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }


        public override void WriteXmiObjectElements(GlobalSettingRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(GlobalSettingRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var associatedGlobalSettingGroupIdentifier = GetAssociatedGlobalSettingGroupIdentifier(entity, context);
            if (associatedGlobalSettingGroupIdentifier != null)
            {
                // Marks only the group, not its children, and records no child link, which keeps
                // the setting outside the group's nested elements.
                context.GetExporterInstance(associatedGlobalSettingGroupIdentifier.Type).MarkForExport(associatedGlobalSettingGroupIdentifier, context);
            }
        }

        public override void MarkChildren(GlobalSettingRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(GlobalSettingRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(GlobalSettingRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(GlobalSettingRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(GlobalSettingRevision entity, RevisionExportContext context)
        {
            // GlobalSettingId is the identifier used in this setting's XMI id.
            return entity.GlobalSettingId;
        }


        public override string GetXmiId(GlobalSettingRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Same id scheme as groups: entity type name, an underscore, then GlobalSettingId.
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        public override void WriteTypeAttribute(GlobalSettingRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute is a qualified name that resolves against the entities namespace
            // held by the context.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private EntityIdentifier GetAssociatedGlobalSettingGroupIdentifier(GlobalSettingRevision entity, RevisionExportContext context)
        {
            GlobalSettingGroupRevision globalSettingGroup = entity.GetGlobalSettingGroup(context.RevisionExportCache);
            // Returns null for a setting without a group, and MarkDependencies then marks nothing.
            return globalSettingGroup == null ? null : new EntityIdentifier(globalSettingGroup.GetType(), EntityManager.GetIdentifier(globalSettingGroup, context));
        }

        public override GlobalSettingRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Stamps the export's revision point on each fetched setting, as the group exporter
            // does.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
