/*
 * Exports one AI assistant prompt revision as an XMI element, writing only its Position and Prompt
 * text as attributes. The prompt has no reference attributes. Its tie to the assistant is
 * expressed in MarkDependencies, which marks the assistant for export and registers the prompt in
 * the assistant's ConfiguredChainOfThought collection. GetEntity stamps the context's revision
 * point on each loaded revision, and XMI ids are built from the entity type name joined to the
 * prompt id.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ConfigurableAiAssistantPromptRevisionExport : EntityRevisionExportBase<ConfigurableAiAssistantPromptRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ConfigurableAiAssistantPromptRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Position goes through XmlConvert for culture-independent text, while the prompt text
            // is written as-is.
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
            writer.WriteAttributeString("Prompt", entity.Prompt);
        }

        /// <summary>
        /// Empty because the prompt's only link, to its owning assistant, is carried by the child
        /// registration in MarkDependencies.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ConfigurableAiAssistantPromptRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Prompts have no file streams, nested elements or children, so these overrides write and
        /// mark nothing.
        /// </summary>
        public override void WriteFileStreamReferences(ConfigurableAiAssistantPromptRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ConfigurableAiAssistantPromptRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ConfigurableAiAssistantPromptRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(ConfigurableAiAssistantPromptRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent lookup returns null when the revision has no assistant at this revision
            // point; such a prompt is not marked as owned and no parent is registered for it.
            EntityIdentifier parentConfigurableAiAssistantIdentifier = GetParentConfigurableAiAssistantIdentifier(entity, context);
            if (parentConfigurableAiAssistantIdentifier == null)
            {
                return;
            }
            // The flag is raised only after a parent was found, so it is set only for prompts that
            // do have an assistant.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentConfigurableAiAssistantIdentifier.Type).MarkForExport(parentConfigurableAiAssistantIdentifier, context);
            // Files the prompt under the assistant's ConfiguredChainOfThought collection, after
            // the assistant itself has been marked.
            AddMarkedChildEntity(parentConfigurableAiAssistantIdentifier, "ConfiguredChainOfThought", entityIdentifier, context);
        }

        public override void MarkChildren(ConfigurableAiAssistantPromptRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ConfigurableAiAssistantPromptRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Builds the assistant's identifier from its runtime type and its EntityManager key.
        /// Returns null when the lookup through the export cache finds no assistant.
        /// </summary>
        private static EntityIdentifier GetParentConfigurableAiAssistantIdentifier(ConfigurableAiAssistantPromptRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetConfigurableAiAssistant(context.RevisionExportCache);
            return parent != null
                ? new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context))
                : null;
        }

        public override string GetOuid(ConfigurableAiAssistantPromptRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ConfigurableAiAssistantPromptRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// The prompt id is the key that GetXmiId appends to the type name.
        /// </summary>
        public override object GetEntityIdentifier(ConfigurableAiAssistantPromptRevision entity, RevisionExportContext context)
        {
            return entity.ConfigurableAiAssistantPromptId;
        }

        /// <summary>
        /// For an entity type named T and prompt id 5, the id is "T_5".
        /// </summary>
        public override string GetXmiId(ConfigurableAiAssistantPromptRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttibute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", entityAttibute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute in the XMI namespace as the entity type name, qualified for
        /// context.EntitiesNamespace.
        /// </summary>
        public override void WriteTypeAttribute(ConfigurableAiAssistantPromptRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttibute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityAttibute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Stamps the export's revision point on the revision loaded by the base class, before the
        /// exporter uses it.
        /// </summary>
        public override ConfigurableAiAssistantPromptRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
