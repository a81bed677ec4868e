/*
 * Exports one configurable AI assistant revision as XMI through an XmlWriter. Every write and mark
 * method first hands the entity to the element-level exporter in the context, so the inherited
 * element data is handled there, and then adds this entity's own data. Scalar properties become
 * attributes, references become attributes holding the target's XMI id, and contained prompt
 * revisions become child elements. Marking runs over the same data. MarkDependencies flags the
 * seven referenced entities for export, and MarkChildren flags the chain-of-thought children and
 * records them under a role key, which WriteXmiObjectElements later reads back to write them.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ConfigurableAiAssistantRevisionExport : EntityRevisionExportBase<ConfigurableAiAssistantRevision, RevisionExportContext>
    {
        // Write all value needed for storing the properties and attributes of this entity.
        public override void WriteXmiValueAttributes(ConfigurableAiAssistantRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The element-level attributes are written first, so they come before this entity's
            // attributes in the output; attribute order follows call order.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // This and the other type-name attributes are written without an ExportProperty check
            // or a null check, unlike the optional string properties below.
            writer.WriteAttributeString("ConfigurableAiAssistantTypeFullName", entity.ConfigurableAiAssistantTypeFullName);
            // Optional properties are filtered twice. ExportProperty decides by property name
            // whether the context wants the property, and the null check drops it when it has no
            // value. In both cases the attribute is simply absent, so the output does not tell
            // exclusion apart from null.
            if (ExportProperty("Description", context))
            {
                if (entity.Description != null)
                {
		            writer.WriteAttributeString("Description", entity.Description);
                }
            }
            writer.WriteAttributeString("ContextEntityOrWrapperTypeFullName", entity.ContextEntityOrWrapperTypeFullName);
            writer.WriteAttributeString("TargetEntityOrWrapperTypeFullName", entity.TargetEntityOrWrapperTypeFullName);
            writer.WriteAttributeString("RShipEntityOrWrapperTypeFullName", entity.RShipEntityOrWrapperTypeFullName);
            // XmlConvert.ToString writes a bool in XML Schema form, "true" or "false" in lower
            // case, not the "True"/"False" that Boolean.ToString gives.
            writer.WriteAttributeString("AiAssistantStorageLocationCanBeChanged", XmlConvert.ToString(entity.AiAssistantStorageLocationCanBeChanged));
            if (ExportProperty("ConfiguredInstruction", context))
            {
                if (entity.ConfiguredInstruction != null)
                {
		            writer.WriteAttributeString("ConfiguredInstruction", entity.ConfiguredInstruction);
                }
            }
            // This flag is written on every call, like the other bool, with no ExportProperty
            // filter.
            writer.WriteAttributeString("CanUserPromptsBeAppended", XmlConvert.ToString(entity.CanUserPromptsBeAppended));
            if (ExportProperty("PropertiesToGenerateForTargetElements", context))
            {
                if (entity.PropertiesToGenerateForTargetElements != null)
                {
		            writer.WriteAttributeString("PropertiesToGenerateForTargetElements", entity.PropertiesToGenerateForTargetElements);
                }
            }
            if (ExportProperty("GenerationTargetLanguage", context))
            {
                if (entity.GenerationTargetLanguage != null)
                {
		            writer.WriteAttributeString("GenerationTargetLanguage", entity.GenerationTargetLanguage);
                }
            }
            if (ExportProperty("AdditionalConfiguration", context))
            {
                if (entity.AdditionalConfiguration != null)
                {
		            writer.WriteAttributeString("AdditionalConfiguration", entity.AdditionalConfiguration);
                }
            }
            if (ExportProperty("ApiAssistantId", context))
            {
                if (entity.ApiAssistantId != null)
                {
		            writer.WriteAttributeString("ApiAssistantId", entity.ApiAssistantId);
                }
            }
            if (ExportProperty("ContextElementDescriptionPropertyName", context))
            {
                if (entity.ContextElementDescriptionPropertyName != null)
                {
		            writer.WriteAttributeString("ContextElementDescriptionPropertyName", entity.ContextElementDescriptionPropertyName);
                }
            }
            if (ExportProperty("TargetElementDescriptionPropertyName", context))
            {
                if (entity.TargetElementDescriptionPropertyName != null)
                {
		            writer.WriteAttributeString("TargetElementDescriptionPropertyName", entity.TargetElementDescriptionPropertyName);
                }
            }
        }

        // Write all references needed for storing the relationship of this entity.
        public override void WriteXmiReferenceAttributes(ConfigurableAiAssistantRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Reference attributes hold only the XMI id of the referenced revision, never its
            // data; that data is exported separately once MarkDependencies has flagged it.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // Each getter resolves its reference through the context's RevisionExportCache. A null
            // result means there is no reference, and the attribute is left out.
            var aiAssistantStorageLocation_iElementRevision = entity.GetAiAssistantStorageLocation(context.RevisionExportCache);
            if (aiAssistantStorageLocation_iElementRevision != null)
            {
		        // The id comes from the exporter for the referenced revision's kind. Storage
		        // locations use the element exporter, stereotypes the stereotype exporter, schemas
		        // the extension schema exporter and the initial state the state exporter.
		        writer.WriteAttributeString("AiAssistantStorageLocation", context.IElementRevisionExportInstance.GetXmiId(aiAssistantStorageLocation_iElementRevision, context));
            }
            var targetRshipStereoType_iStereoTypeRevision = entity.GetTargetRshipStereoType(context.RevisionExportCache);
            if (targetRshipStereoType_iStereoTypeRevision != null)
            {
		        writer.WriteAttributeString("TargetRshipStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(targetRshipStereoType_iStereoTypeRevision, context));
            }
            var targetElementStereoType_iStereoTypeRevision = entity.GetTargetElementStereoType(context.RevisionExportCache);
            if (targetElementStereoType_iStereoTypeRevision != null)
            {
		        writer.WriteAttributeString("TargetElementStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(targetElementStereoType_iStereoTypeRevision, context));
            }
            var contextElementStereoType_iStereoTypeRevision = entity.GetContextElementStereoType(context.RevisionExportCache);
            if (contextElementStereoType_iStereoTypeRevision != null)
            {
		        writer.WriteAttributeString("ContextElementStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(contextElementStereoType_iStereoTypeRevision, context));
            }
            var requestContextSchema_schemaRevision = entity.GetRequestContextSchema(context.RevisionExportCache);
            if (requestContextSchema_schemaRevision != null)
            {
		        // RequestContextSchema and ResponseSchema both resolve through the extension
		        // schema exporter, so their ids follow that exporter's format.
		        writer.WriteAttributeString("RequestContextSchema", context.ExtensionSchemaRevisionExportInstance.GetXmiId(requestContextSchema_schemaRevision, context));
            }
            var initialStateForTargetElements_iStateRevision = entity.GetInitialStateForTargetElements(context.RevisionExportCache);
            if (initialStateForTargetElements_iStateRevision != null)
            {
		        writer.WriteAttributeString("InitialStateForTargetElements", context.IStateRevisionExportInstance.GetXmiId(initialStateForTargetElements_iStateRevision, context));
            }
            var responseSchema_schemaRevision = entity.GetResponseSchema(context.RevisionExportCache);
            if (responseSchema_schemaRevision != null)
            {
		        writer.WriteAttributeString("ResponseSchema", context.ExtensionSchemaRevisionExportInstance.GetXmiId(responseSchema_schemaRevision, context));
            }
        }

        /// <summary>
        /// Only delegates; this entity adds no file stream references beyond those of the element
        /// level.
        /// </summary>
        public override void WriteFileStreamReferences(ConfigurableAiAssistantRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Only delegates, like WriteFileStreamReferences; no file streams of this entity's own are
        /// written.
        /// </summary>
        public override void WriteFileStreams(ConfigurableAiAssistantRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        // Write all child entities that are contained directly in this object.
        public override void WriteXmiObjectElements(ConfigurableAiAssistantRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The element-level children are written first, then the chain-of-thought prompts
            // nested directly under this entity's element.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            {
                // The role key "ConfiguredChainOfThought" must match the key passed to
                // AddMarkedChildEntity in MarkChildren. If they differ, the children recorded
                // there are not found here.
                var configuredChainOfThoughtIterator = GetMarkedChildrenIdentifiers(entityIdentifier, "ConfiguredChainOfThought", context);
                foreach (var childIdentifier in configuredChainOfThoughtIterator)
                {
                    // Each child is written by the exporter chosen from the runtime type stored in
                    // its identifier, with the role name passed along as the element context.
                    context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ConfiguredChainOfThought", writer, context);
                }
            }
        }

        // Mark the dependencies to all entities referenced from this entity.
        public override void MarkDependencies(ConfigurableAiAssistantRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // References are marked with MarkForExport only, while contained children in
            // MarkChildren use MarkForExportWithChildren and are also registered under this
            // entity.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // These seven checks follow, in the same order, the seven references written by
            // WriteXmiReferenceAttributes. A reference added or removed there needs the same
            // change here.
            EntityIdentifier associatedAiAssistantStorageLocationIdentifier = GetAssociatedAiAssistantStorageLocationIdentifier(entity, context);
            if (associatedAiAssistantStorageLocationIdentifier != null)
            {
                // The exporter is picked from the identifier's runtime type, so a subclass of the
                // referenced entity is marked by its own exporter.
                context.GetExporterInstance(associatedAiAssistantStorageLocationIdentifier.Type).MarkForExport(associatedAiAssistantStorageLocationIdentifier, context);
            }
            EntityIdentifier associatedTargetRshipStereoTypeIdentifier = GetAssociatedTargetRshipStereoTypeIdentifier(entity, context);
            if (associatedTargetRshipStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedTargetRshipStereoTypeIdentifier.Type).MarkForExport(associatedTargetRshipStereoTypeIdentifier, context);
            }
            EntityIdentifier associatedTargetElementStereoTypeIdentifier = GetAssociatedTargetElementStereoTypeIdentifier(entity, context);
            if (associatedTargetElementStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedTargetElementStereoTypeIdentifier.Type).MarkForExport(associatedTargetElementStereoTypeIdentifier, context);
            }
            EntityIdentifier associatedContextElementStereoTypeIdentifier = GetAssociatedContextElementStereoTypeIdentifier(entity, context);
            if (associatedContextElementStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedContextElementStereoTypeIdentifier.Type).MarkForExport(associatedContextElementStereoTypeIdentifier, context);
            }
            EntityIdentifier associatedRequestContextSchemaIdentifier = GetAssociatedRequestContextSchemaIdentifier(entity, context);
            if (associatedRequestContextSchemaIdentifier != null)
            {
                context.GetExporterInstance(associatedRequestContextSchemaIdentifier.Type).MarkForExport(associatedRequestContextSchemaIdentifier, context);
            }
            EntityIdentifier associatedInitialStateForTargetElementsIdentifier = GetAssociatedInitialStateForTargetElementsIdentifier(entity, context);
            if (associatedInitialStateForTargetElementsIdentifier != null)
            {
                context.GetExporterInstance(associatedInitialStateForTargetElementsIdentifier.Type).MarkForExport(associatedInitialStateForTargetElementsIdentifier, context);
            }
            EntityIdentifier associatedResponseSchemaIdentifier = GetAssociatedResponseSchemaIdentifier(entity, context);
            if (associatedResponseSchemaIdentifier != null)
            {
                context.GetExporterInstance(associatedResponseSchemaIdentifier.Type).MarkForExport(associatedResponseSchemaIdentifier, context);
            }
        }

        // Mark all children of this entity for export, and register them as a child of this entity.
        public override void MarkChildren(ConfigurableAiAssistantRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Children are taken fresh from the entity rather than from marked data, because this
            // is where the marked-child records are created.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
            {
                var childIdentifierIterator = GetChildConfiguredChainOfThoughtIdentifiers(entity, context);
                foreach (var childIdentifier in childIdentifierIterator)
                {
                    // Marking with children lets each prompt's own exporter go on to mark its
                    // descendants in turn.
                    context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                    // Registers the child under this parent and role key, which is what
                    // WriteXmiObjectElements later enumerates.
                    AddMarkedChildEntity(entityIdentifier, "ConfiguredChainOfThought", childIdentifier, context);
                }
            }
        }

        private IEnumerable<EntityIdentifier> GetChildConfiguredChainOfThoughtIdentifiers(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            // The predicate accepts every child, so the Where filter keeps all chain-of-thought
            // prompts; tightening it would drop those children from both marking and writing.
            Func<ConfigurableAiAssistantPromptRevision, bool> exportTestPredicate = delegate(ConfigurableAiAssistantPromptRevision childEntityInstance)
            {
                return true;
            };
            // The identifiers are collected eagerly into a Collection, so the cache lookup and the
            // identifier building run once, at the call, and not again on each enumeration.
            var result = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetConfiguredChainOfThought(context.RevisionExportCache).Where(exportTestPredicate))
            {
                // The identifier pairs the child's runtime type, used later to pick its exporter,
                // with the id that EntityManager gives for the context.
                var childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                result.Add(childIdentifier);
            }
            return result;
        }

        public override String GetUuid(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            // UUID, OUID and CUID come from the element-level exporter, so this entity shares
            // those identity rules with all element revisions.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override String GetOuid(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Same pattern as the other GetAssociated helpers: a null reference gives null, which
        /// MarkDependencies skips; otherwise the result is the runtime type plus the EntityManager
        /// id.
        /// </summary>
        private EntityIdentifier GetAssociatedAiAssistantStorageLocationIdentifier(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            var result = entity.GetAiAssistantStorageLocation(context.RevisionExportCache);
            if (result == null) return null;
            return new EntityIdentifier(result.GetType(), EntityManager.GetIdentifier(result, context));
        }

        /// <summary>
        /// Delegated like GetUuid and GetOuid.
        /// </summary>
        public override String GetCuid(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Resolves through the revision cache, as WriteXmiReferenceAttributes does for the same
        /// reference.
        /// </summary>
        private EntityIdentifier GetAssociatedTargetRshipStereoTypeIdentifier(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            var result = entity.GetTargetRshipStereoType(context.RevisionExportCache);
            if (result == null) return null;
            return new EntityIdentifier(result.GetType(), EntityManager.GetIdentifier(result, context));
        }

        /// <summary>
        /// The id comes straight from ConfigurableAiAssistantId and is the second part of the XMI
        /// id built in GetXmiId.
        /// </summary>
        public override object GetEntityIdentifier(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            return entity.ConfigurableAiAssistantId;
        }

        /// <summary>
        /// Same null-to-null pattern as the other reference helpers.
        /// </summary>
        private EntityIdentifier GetAssociatedTargetElementStereoTypeIdentifier(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            var result = entity.GetTargetElementStereoType(context.RevisionExportCache);
            if (result == null) return null;
            return new EntityIdentifier(result.GetType(), EntityManager.GetIdentifier(result, context));
        }

        /// <summary>
        /// The name comes from the RevisionedEntityTypeAttribute's EntityType, not from the
        /// revision class itself. For example, an EntityType named ConfigurableAiAssistant with
        /// identifier 42 gives "ConfigurableAiAssistant_42".
        /// </summary>
        public override String GetXmiId(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            var entityInfoAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", entityInfoAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ConfigurableAiAssistantRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The attribute's EntityType name is written as a qualified name, so the xmi:type
            // value names the entity type in the context's entities namespace.
            var entityInfoAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Start writing type attribute
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // Write type attribute value
            xmlWriter.WriteQualifiedName(entityInfoAttribute.EntityType.Name, context.EntitiesNamespace);
            // End of type attribute
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Same null-to-null pattern as the other reference helpers.
        /// </summary>
        private EntityIdentifier GetAssociatedContextElementStereoTypeIdentifier(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            var result = entity.GetContextElementStereoType(context.RevisionExportCache);
            if (result == null) return null;
            return new EntityIdentifier(result.GetType(), EntityManager.GetIdentifier(result, context));
        }

        /// <summary>
        /// Schema references resolve as entity identifiers like the others; the id format is set
        /// later by the extension schema exporter.
        /// </summary>
        private EntityIdentifier GetAssociatedRequestContextSchemaIdentifier(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            var result = entity.GetRequestContextSchema(context.RevisionExportCache);
            if (result == null) return null;
            return new EntityIdentifier(result.GetType(), EntityManager.GetIdentifier(result, context));
        }

        public override ConfigurableAiAssistantRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // After the base lookup, the entity gets the context's ContextRevisionPointId, so the
            // object returned here carries the revision point of the export in progress.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
        /// <summary>
        /// Same null-to-null pattern; the state found here is marked by the exporter for its
        /// runtime type.
        /// </summary>
        private EntityIdentifier GetAssociatedInitialStateForTargetElementsIdentifier(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            var result = entity.GetInitialStateForTargetElements(context.RevisionExportCache);
            if (result == null) return null;
            return new EntityIdentifier(result.GetType(), EntityManager.GetIdentifier(result, context));
        }

        /// <summary>
        /// The last of the seven reference helpers, matching the ResponseSchema attribute in
        /// WriteXmiReferenceAttributes.
        /// </summary>
        private EntityIdentifier GetAssociatedResponseSchemaIdentifier(ConfigurableAiAssistantRevision entity, RevisionExportContext context)
        {
            var result = entity.GetResponseSchema(context.RevisionExportCache);
            if (result == null) return null;
            return new EntityIdentifier(result.GetType(), EntityManager.GetIdentifier(result, context));
        }

    }
}
