/*
 * Exports one AI assistant command revision as an XMI element through the overrides of
 * EntityRevisionExportBase. GetEntity loads the revision and stamps the context's revision point
 * on it. MarkDependencies then queues the owning project, registering the command in the project's
 * ConfigurableAiAssistantCommands collection, and also queues the assistant and stereotype the
 * command refers to. The write methods emit scalar values as attributes, and emit the two
 * references as the XMI ids produced by the assistant and stereotype exporters held on the
 * context. Related revisions are resolved through context.RevisionExportCache.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ConfigurableAiAssistantCommandRevisionExport : EntityRevisionExportBase<ConfigurableAiAssistantCommandRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the command's own values as attributes. Name, IsTopLevelCommandInContextMenu,
        /// ContextMenuGroupName and Weight are always written. Icon and Localizations are left out
        /// entirely when ExportProperty rejects them for this context or when their value is null.
        /// </summary>
        public override void WriteXmiValueAttributes(ConfigurableAiAssistantCommandRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            // XmlConvert renders the flag as lowercase "true" or "false", independent of culture.
            writer.WriteAttributeString("IsTopLevelCommandInContextMenu", XmlConvert.ToString(entity.IsTopLevelCommandInContextMenu));
            writer.WriteAttributeString("ContextMenuGroupName", entity.ContextMenuGroupName);
            if (this.ExportProperty("Icon", context) && entity.Icon != null)
            {
                // The icon bytes become a single base64 attribute value, so a 3-byte icon yields a
                // 4-character string.
                writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
            }
            if (this.ExportProperty("Localizations", context) && entity.Localizations != null)
            {
                writer.WriteAttributeString("Localizations", entity.Localizations);
            }
            writer.WriteAttributeString("Weight", XmlConvert.ToString(entity.Weight));
        }

        /// <summary>
        /// References are written as the XMI ids computed by the assistant and stereotype exporters
        /// on the context, not as raw keys. MarkDependencies queues these same two entities for
        /// export.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ConfigurableAiAssistantCommandRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("ConfigurableAiAssistant", context.ConfigurableAiAssistantRevisionExportInstance.GetXmiId(entity.GetConfigurableAiAssistant(context.RevisionExportCache), context));
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
        }

        /// <summary>
        /// The command has no file streams, nested object elements or child entities of its own, so
        /// these overrides write and mark nothing.
        /// </summary>
        public override void WriteFileStreamReferences(ConfigurableAiAssistantCommandRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ConfigurableAiAssistantCommandRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ConfigurableAiAssistantCommandRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Registers what the command needs in the export. HasParent flags the command as owned
        /// before the project is marked, and AddMarkedChildEntity then files the command under the
        /// project's ConfigurableAiAssistantCommands collection. The assistant and stereotype are
        /// only marked for export, not linked as parents. Each target's exporter is looked up by
        /// the runtime type stored in its identifier.
        /// </summary>
        public override void MarkDependencies(ConfigurableAiAssistantCommandRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
            AddMarkedChildEntity(parentProjectIdentifier, "ConfigurableAiAssistantCommands", entityIdentifier, context);
            EntityIdentifier configurableAiAssistantIdentifier = GetAssociatedConfigurableAiAssistantIdentifier(entity, context);
            context.GetExporterInstance(configurableAiAssistantIdentifier.Type).MarkForExport(configurableAiAssistantIdentifier, context);
            EntityIdentifier stereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            context.GetExporterInstance(stereoTypeIdentifier.Type).MarkForExport(stereoTypeIdentifier, context);
        }

        public override void MarkChildren(ConfigurableAiAssistantCommandRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are each turned into XML text with XmlConvert.
        /// </summary>
        public override string GetUuid(ConfigurableAiAssistantCommandRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Builds the project's identifier from its runtime type and the key EntityManager gives it
        /// in this context. Returns null when the revision has no project at the cached revision
        /// point.
        /// </summary>
        private static EntityIdentifier GetParentProjectIdentifier(ConfigurableAiAssistantCommandRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetProject(context.RevisionExportCache);
            return parent != null
                ? new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context))
                : null;
        }

        public override string GetOuid(ConfigurableAiAssistantCommandRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ConfigurableAiAssistantCommandRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Same pattern as the project lookup, applied to the referenced assistant; returns null
        /// when none is found.
        /// </summary>
        private EntityIdentifier GetAssociatedConfigurableAiAssistantIdentifier(ConfigurableAiAssistantCommandRevision entity, RevisionExportContext context)
        {
            var associatedEntity = entity.GetConfigurableAiAssistant(context.RevisionExportCache);
            return associatedEntity != null
                ? new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context))
                : null;
        }

        /// <summary>
        /// The command id is the key that GetXmiId appends to the type name.
        /// </summary>
        public override object GetEntityIdentifier(ConfigurableAiAssistantCommandRevision entity, RevisionExportContext context)
        {
            return entity.ConfigurableAiAssistantCommandId;
        }

        /// <summary>
        /// Same pattern as the project lookup, applied to the referenced stereotype; returns null
        /// when none is found.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(ConfigurableAiAssistantCommandRevision entity, RevisionExportContext context)
        {
            var associatedEntity = entity.GetStereoType(context.RevisionExportCache);
            return associatedEntity != null
                ? new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context))
                : null;
        }

        /// <summary>
        /// Joins the entity type name, taken from the RevisionedEntityTypeAttribute on the runtime
        /// type, with the command id. For a type named T and id 42 this yields "T_42".
        /// </summary>
        public override string GetXmiId(ConfigurableAiAssistantCommandRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttibute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", entityAttibute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute in the XMI namespace. Its value is the entity type name,
        /// qualified with the prefix the writer holds for context.EntitiesNamespace.
        /// </summary>
        public override void WriteTypeAttribute(ConfigurableAiAssistantCommandRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttibute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityAttibute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Loads the revision through the base class and stamps the export's revision point on it.
        /// The revision then carries that point when its relation getters are later called with the
        /// export cache.
        /// </summary>
        public override ConfigurableAiAssistantCommandRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
