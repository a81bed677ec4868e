/*
 * Exports state machine action revisions to XMI. During marking, MarkDependencies records the
 * action as an "Actions" child of whichever parent transition or state it resolves. It also marks
 * any extension, document template or AI assistant it references. During writing, scalar values
 * become attributes, and each resolved reference becomes an attribute holding the target's XmiId
 * from that target's own exporter. All related entities are resolved through
 * context.RevisionExportCache, and entities loaded through GetEntity carry the context's revision
 * point.
 */
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{

    /// <summary>
    /// Overrides the per-entity hooks of EntityRevisionExportBase for IStateMachineActionRevision.
    /// The file-stream, object-element and child-marking hooks are empty, so an action contributes
    /// only attributes and dependency marks.
    /// </summary>
    public class IStateMachineActionRevisionExport : EntityRevisionExportBase<IStateMachineActionRevision, RevisionExportContext>
    {

        #region Xmi export

        /// <summary>
        /// Write values to the xmi file as this is the element defining a value.
        /// </summary>
        public override void WriteXmiValueAttributes(IStateMachineActionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // InvokeType is turned into text by context.XmlEnumConvert, so the enum text follows
            // the context's mapping. Position goes through XmlConvert, so the number is written
            // culture-invariantly.
            writer.WriteAttributeString("InvokeType", context.XmlEnumConvert.ToString(entity.InvokeType));
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
            // Unlike the optional ErrorDescription of guards, these two values are written with no
            // ExportProperty check or null test.
            writer.WriteAttributeString("XmlConfiguration", entity.XmlConfiguration);
            writer.WriteAttributeString("FullTypeName", entity.FullTypeName);
        }

        /// <summary>
        /// Write references to other entities to the xmi file
        /// </summary>
        public override void WriteXmiReferenceAttributes(IStateMachineActionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Each reference is written only when the cache resolves it, so an unresolved
            // reference leaves its attribute out instead of writing an empty one.
            var extension = entity.GetExtension(context.RevisionExportCache);
            if (extension != null)
            {
                // The value comes from the extension exporter held on the context, so it matches
                // the XmiId that exporter gives the extension's own element.
                writer.WriteAttributeString("Extension", context.ExtensionRevisionExportInstance.GetXmiId(extension, context));
            }
            var availableDocumentTemplateForStereotype = entity.GetAvailableDocumentTemplateForStereotype(context.RevisionExportCache);
            if (availableDocumentTemplateForStereotype != null)
            {
                writer.WriteAttributeString("AvailableDocumentTemplateForStereotype", context.AvailableDocumentTemplateForStereotypeRevisionExportInstance.GetXmiId(availableDocumentTemplateForStereotype, context));
            }
            var configurableAiAssistant = entity.GetConfigurableAiAssistant(context.RevisionExportCache);
            if (configurableAiAssistant != null)
            {
                writer.WriteAttributeString("ConfigurableAiAssistant", context.ConfigurableAiAssistantRevisionExportInstance.GetXmiId(configurableAiAssistant, context));
            }
        }

        /// <summary>
        /// Actions carry no file streams or nested object elements, so these three hooks write
        /// nothing.
        /// </summary>
        public override void WriteFileStreamReferences(IStateMachineActionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        public override void WriteFileStreams(IStateMachineActionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        public override void WriteXmiObjectElements(IStateMachineActionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
        }

        #endregion Xmi export

        #region Dependencies and Children

        /// <summary>
        /// Mark the entity and its dependencies for including them in the export.
        /// If an association class is not marked for export, the referencing element will be exported without reference to the association class. 
        /// </summary>
        public override void MarkDependencies(IStateMachineActionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            //Associations
            EntityIdentifier transitionType = GetParentParentAsTransitionIdentifier(entity, context);
            // An action can sit under a transition or under a state. Both lookups run
            // independently, so if both resolve, the action is marked as a child of each.
            if (transitionType != null)
            {
                // HasParent is set only when a parent is actually found, so an action with neither
                // parent keeps its default value.
                entityIdentifier.HasParent = true;

                // The parent is marked through the exporter registered for its runtime type before
                // this action is added to it under the "Actions" role.
                context.GetExporterInstance(transitionType.Type).MarkForExport(transitionType, context);

                AddMarkedChildEntity(transitionType, "Actions", entityIdentifier, context);
            }
            EntityIdentifier state = GetParentParentAsStateIdentifier(entity, context);
            if (state != null)
            {
                entityIdentifier.HasParent = true;

                context.GetExporterInstance(state.Type).MarkForExport(state, context);

                AddMarkedChildEntity(state, "Actions", entityIdentifier, context);
            }
            //Associations
            //References
            EntityIdentifier extension = GetAssociatedExtensionIdentifier(entity, context);
            // References, unlike parents, neither set HasParent nor add child entries. They are
            // only marked so the targets named in WriteXmiReferenceAttributes are part of the same
            // export.
            if (extension != null)
            {
                context.GetExporterInstance(extension.Type).MarkForExport(extension, context);
            }
            EntityIdentifier availableDocumentTemplateForStereotype = GetAssociatedAvailableDocumentTemplateForStereotypeIdentifier(entity, context);
            if (availableDocumentTemplateForStereotype != null)
            {
                context.GetExporterInstance(availableDocumentTemplateForStereotype.Type).MarkForExport(availableDocumentTemplateForStereotype, context);
            }
            EntityIdentifier configurableAiAssistant = GetAssociatedConfigurableAiAssistantIdentifier(entity, context);
            if (configurableAiAssistant != null)
            {
                context.GetExporterInstance(configurableAiAssistant.Type).MarkForExport(configurableAiAssistant, context);
            }
            //References
        }

        /// <summary>
        /// Mark the children for inclusion in the export.
        /// Child classes references the parent class via a Parent reference or via a reference in the parent class that survives the export if a ReferenceAttribute is available.
        /// Otherwise referenceas to the parent is missing in the export. 
        /// These references are added into the list in the abstract base class.
        /// </summary>
        public override void MarkChildren(IStateMachineActionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Uuid, Ouid and Cuid all go through XmlConvert, giving the XML-standard text form of each
        /// value.
        /// </summary>
        public override string GetUuid(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            // This raw id is both the identifier handed to the export machinery and the suffix of
            // GetXmiId.
            return entity.IStateMachineActionId;
        }

        public override string GetXmiId(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The prefix is the entity type named by the RevisionedEntityType attribute on the
            // runtime type, not the CLR type name. For example, an attribute naming a type
            // StateMachineAction together with id 7 gives "StateMachineAction_7".
            return string.Format("{0}_{1}", revisionedEntityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(IStateMachineActionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes an attribute named type in the XMI namespace. WriteQualifiedName resolves the
            // prefix bound to context.EntitiesNamespace in the writer's scope and prefixes the
            // entity type name with it.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        #endregion Dependencies and Children

        #region Parent Identifiers
        /// <summary>
        /// Returns null when the action has no transition parent, which is how MarkDependencies
        /// skips that branch. Otherwise it pairs the runtime type with EntityManager's identifier
        /// for it.
        /// </summary>
        private static EntityIdentifier GetParentParentAsTransitionIdentifier(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            ITransitionTypeRevision revisedEntity = entity.GetParentAsTransition(context.RevisionExportCache);
            return revisedEntity == null
                ? null
                : new EntityIdentifier(revisedEntity.GetType(), EntityManager.GetIdentifier(revisedEntity, context));
        }
        /// <summary>
        /// Same pattern as the transition lookup, but it resolves the owning state instead.
        /// </summary>
        private static EntityIdentifier GetParentParentAsStateIdentifier(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            IStateRevision revisedEntity = entity.GetParentAsState(context.RevisionExportCache);
            return revisedEntity == null
                ? null
                : new EntityIdentifier(revisedEntity.GetType(), EntityManager.GetIdentifier(revisedEntity, context));
        }

        #endregion Parent Identifiers

        #region Get entities
        public override IStateMachineActionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base result is used without a null check, so the base is expected to always
            // return an entity for a marked identifier.
            var retEntity = base.GetEntity(entityIdentifier, context);
            // Every action loaded through this exporter is stamped with the export's
            // ContextRevisionPointId before any write or mark hook sees it.
            retEntity.ContextRevisionPointId = context.ContextRevisionPointId;
            return retEntity;
        }

        #region Reference Identifiers
        /// <summary>
        /// Instance counterparts of the parent helpers. Each returns null when the reference is
        /// absent, and MarkDependencies then skips marking that target.
        /// </summary>
        private EntityIdentifier GetAssociatedExtensionIdentifier(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            ExtensionRevision revisedEntity = entity.GetExtension(context.RevisionExportCache);
            return revisedEntity == null
                ? null
                : new EntityIdentifier(revisedEntity.GetType(), EntityManager.GetIdentifier(revisedEntity, context));
        }
        /// <summary>
        /// Resolves the same object that WriteXmiReferenceAttributes writes as the
        /// AvailableDocumentTemplateForStereotype attribute, so the marked target and the written
        /// reference come from the same cache lookup.
        /// </summary>
        private EntityIdentifier GetAssociatedAvailableDocumentTemplateForStereotypeIdentifier(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            AvailableDocumentTemplateForStereotypeRevision revisedEntity = entity.GetAvailableDocumentTemplateForStereotype(context.RevisionExportCache);
            return revisedEntity == null
                ? null
                : new EntityIdentifier(revisedEntity.GetType(), EntityManager.GetIdentifier(revisedEntity, context));
        }
        /// <summary>
        /// Mirrors the ConfigurableAiAssistant attribute written in WriteXmiReferenceAttributes.
        /// The returned identifier uses the runtime type so GetExporterInstance picks that type's
        /// exporter.
        /// </summary>
        private EntityIdentifier GetAssociatedConfigurableAiAssistantIdentifier(IStateMachineActionRevision entity, RevisionExportContext context)
        {
            ConfigurableAiAssistantRevision revisedEntity = entity.GetConfigurableAiAssistant(context.RevisionExportCache);
            return revisedEntity == null
                ? null
                : new EntityIdentifier(revisedEntity.GetType(), EntityManager.GetIdentifier(revisedEntity, context));
        }

        #endregion Reference Identifiers
        #endregion Get entities

    }

}
