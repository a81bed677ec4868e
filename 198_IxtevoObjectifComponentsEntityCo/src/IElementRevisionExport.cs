/*
 * Exports element revisions as XMI in two phases that share a RevisionExportContext. In the
 * marking phase, MarkDependencies and MarkChildren mark related entities through the exporter
 * registered for each runtime type, and record child links on the context under role names such as
 * "OwnedElements" or "Code". In the writing phase, the attribute writers emit scalar values and
 * XMI ids of referenced entities, and WriteXmiObjectElements reads the recorded links back by the
 * same role names and hands each child to its own exporter. A child reaches the output as a nested
 * element only if the marking phase recorded it first. Entities are read through
 * context.RevisionExportCache or at context.ContextRevisionPointId, so all navigation sees the
 * export's revision point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Fills in the type-specific hooks of EntityRevisionExportBase for IElementRevision, taking
    /// the cache, the revision point and the per-type exporter lookup from RevisionExportContext.
    /// </summary>
    public class IElementRevisionExport : EntityRevisionExportBase<IElementRevision, RevisionExportContext>
    {
        /// <summary>
        /// Name is always written. CalculatedPropertiesEnabled goes through XmlConvert, so it is
        /// written in XML boolean form. GeneratedAiAssistantId is written only when ExportProperty
        /// allows it for this context and the value is not null; otherwise the attribute is absent.
        /// </summary>
        public override void WriteXmiValueAttributes(IElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("CalculatedPropertiesEnabled", XmlConvert.ToString(entity.CalculatedPropertiesEnabled));
            if (this.ExportProperty("GeneratedAiAssistantId", context) && entity.GeneratedAiAssistantId != null)
            {
                writer.WriteAttributeString("GeneratedAiAssistantId", entity.GeneratedAiAssistantId);
            }
        }
        /// <summary>
        /// Each reference is written as the XMI id produced by the target type's exporter held on
        /// the context, so it matches the id that exporter gives the referenced object. StereoType
        /// is written without a null check. ReferencedElement, CurrentState and DescribingDocument
        /// are left out when absent.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
            IElementRevision referencedElement = entity.GetReferencedElement(context.RevisionExportCache);
            if (referencedElement != null)
            {
                writer.WriteAttributeString("ReferencedElement", context.IElementRevisionExportInstance.GetXmiId(referencedElement, context));
            }
            IStateRevision currentState = entity.GetCurrentState(context.RevisionExportCache);
            if (currentState != null)
            {
                writer.WriteAttributeString("CurrentState", context.IStateRevisionExportInstance.GetXmiId(currentState, context));
            }
            DocumentRevision describingDocument = entity.GetDescribingDocument(context.RevisionExportCache);
            if (describingDocument != null)
            {
                writer.WriteAttributeString("DescribingDocument", context.DocumentRevisionExportInstance.GetXmiId(describingDocument, context));
            }
        }
        /// <summary>
        /// Writes nothing: element revisions add no file stream references in this exporter.
        /// </summary>
        public override void WriteFileStreamReferences(IElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {            
        }
        /// <summary>
        /// Writes nothing: element revisions add no file stream content in this exporter.
        /// </summary>
        public override void WriteFileStreams(IElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {            
        }
        /// <summary>
        /// Emits nested elements in a fixed order: OwnedElements, AllProperties, Code,
        /// ElementPosition, ElementRank. Each role string must match the one passed to
        /// AddMarkedChildEntity during marking, or that child is not found and is not written. Each
        /// child is written by the exporter for its runtime type, with the role name passed along.
        /// </summary>
        public override void WriteXmiObjectElements(IElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "OwnedElements", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "OwnedElements", writer, context);
            }
            foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "AllProperties", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "AllProperties", writer, context);
            }
            EntityIdentifier childCodeIdentifier = this.GetMarkedChildIdentifier(entityIdentifier, "Code", context);
            if (childCodeIdentifier != null)
            {
                context.GetExporterInstance(childCodeIdentifier.Type).Write(childCodeIdentifier, "Code", writer, context);
            }
            EntityIdentifier childElementPositionIdentifier = this.GetMarkedChildIdentifier(entityIdentifier, "ElementPosition", context);
            if (childElementPositionIdentifier != null)            
            {
                context.GetExporterInstance(childElementPositionIdentifier.Type).Write(childElementPositionIdentifier, "ElementPosition", writer, context);
            }
            EntityIdentifier childElementRankIdentifier = this.GetMarkedChildIdentifier(entityIdentifier, "ElementRank", context);
            if (childElementRankIdentifier != null)
            {
                context.GetExporterInstance(childElementRankIdentifier.Type).Write(childElementRankIdentifier, "ElementRank", writer, context);
            }
            
        }
        /// <summary>
        /// The owner is marked on its own, without children, and this entity is recorded as one of
        /// the owner's OwnedElements, with HasParent set. ElementRank is marked with its subtree
        /// and recorded as a child here rather than in MarkChildren. Stereotype, referenced
        /// element, current state and describing document are only marked, never recorded as
        /// children, so they are exported as separate objects and referenced by XMI id from
        /// WriteXmiReferenceAttributes.
        /// </summary>
        public override void MarkDependencies(IElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentOwnerIdentifier = GetParentOwnerIdentifier(entity, context);
            if (parentOwnerIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentOwnerIdentifier.Type).MarkForExport(parentOwnerIdentifier, context);
                this.AddMarkedChildEntity(parentOwnerIdentifier, "OwnedElements", entityIdentifier, context);
            }
            EntityIdentifier childElementRankIdentifier = this.GetChildElementRankIdentifier(entity, context);
            if (childElementRankIdentifier != null)
            {
                context.GetExporterInstance(childElementRankIdentifier.Type).MarkForExportWithChildren(childElementRankIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ElementRank", childElementRankIdentifier, context);
            }
            
            EntityIdentifier iAssociatedStereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            context.GetExporterInstance(iAssociatedStereoTypeIdentifier.Type).MarkForExport(iAssociatedStereoTypeIdentifier, context);
            EntityIdentifier referencedElementAssociatedIdentifier = GetAssociatedReferencedElementIdentifier(entity, context);
            if (referencedElementAssociatedIdentifier != null)
            {
                context.GetExporterInstance(referencedElementAssociatedIdentifier.Type).MarkForExport(referencedElementAssociatedIdentifier, context);
            }            
            EntityIdentifier currentStateAssociatedIdentifier = GetAssociatedCurrentStateIdentifier(entity, context);
            if (currentStateAssociatedIdentifier != null)
            {
                context.GetExporterInstance(currentStateAssociatedIdentifier.Type).MarkForExport(currentStateAssociatedIdentifier, context);
            }            
            EntityIdentifier referencedDocumentAssociatedIdentifier = GetAssociatedDescribingDocumentIdentifier(entity, context);
            if (referencedDocumentAssociatedIdentifier != null)
            {
                context.GetExporterInstance(referencedDocumentAssociatedIdentifier.Type).MarkForExport(referencedDocumentAssociatedIdentifier, context);
            }

        }

        /// <summary>
        /// Marks each owned element, property, code and element position together with its subtree
        /// through MarkForExportWithChildren, and records it under its role name so
        /// WriteXmiObjectElements can find it later. Owned elements dropped by the filter in
        /// GetChildOwnedElementsIdentifiers are not marked, so their subtrees are not reached from
        /// here.
        /// </summary>
        public override void MarkChildren(IElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            foreach (EntityIdentifier childOwnedElementsIdentifier in GetChildOwnedElementsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childOwnedElementsIdentifier.Type).MarkForExportWithChildren(childOwnedElementsIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "OwnedElements", childOwnedElementsIdentifier, context);
            }
            foreach (EntityIdentifier childAllPropertiesIdentifier in GetChildAllPropertiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childAllPropertiesIdentifier.Type).MarkForExportWithChildren(childAllPropertiesIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "AllProperties", childAllPropertiesIdentifier, context);
            }
            // The argument is an IElementRevision, so C# overload resolution binds this call to
            // the instance overload that reads through the cache, not to the static overload
            // taking object.
            EntityIdentifier childCodeIdentifier = this.GetChildCodeIdentifier(entity, context);
            if (childCodeIdentifier != null)
            {
                context.GetExporterInstance(childCodeIdentifier.Type).MarkForExportWithChildren(childCodeIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "Code", childCodeIdentifier, context);
            }
            EntityIdentifier childElementPositionIdentifier = this.GetChildElementPositionIdentifier(entity, context);
            if (childElementPositionIdentifier != null)
            {
                context.GetExporterInstance(childElementPositionIdentifier.Type).MarkForExportWithChildren(childElementPositionIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ElementPosition", childElementPositionIdentifier, context);
            }
        }
        /// <summary>
        /// Converted with XmlConvert so the value is written in XML lexical form.
        /// </summary>
        public override string GetUuid(IElementRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        public override string GetOuid(IElementRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        public override string GetCuid(IElementRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        /// <summary>
        /// Returns IElementId, which GetXmiId appends after the type name.
        /// </summary>
        public override object GetEntityIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            return entity.IElementId;
        }
        /// <summary>
        /// Builds the id from the entity type named by the RevisionedEntityTypeAttribute on the
        /// runtime type, an underscore, then IElementId. For example, an attribute naming type
        /// Requirement and an IElementId of 42 give "Requirement_42". Because the attribute is read
        /// from the runtime type, each subclass gets its own prefix.
        /// </summary>
        public override string GetXmiId(IElementRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());            
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// Loads the entity by id through EntityManager and sets ContextRevisionPointId before
        /// reading Code, so the child is taken at the export's revision point. The returned
        /// identifier also carries the identifier from the child's own exporter, which the
        /// cache-based overload below does not add.
        /// </summary>
        private static EntityIdentifier GetChildCodeIdentifier(object entityId, RevisionExportContext context)
        {
            IElementRevision entityInstance = EntityManager.Load<IElementRevision>(entityId, context);
            entityInstance.ContextRevisionPointId = context.ContextRevisionPointId;
            ICodeRevision childCode = entityInstance.Code;
            if (childCode != null)
            {
                Type childEntityType = childCode.GetType();
                return new EntityIdentifier(childEntityType, EntityManager.GetIdentifier(childCode, context),
                    context.GetExporterInstance(childEntityType).GetIdentifier(childCode, context));
            }
            return null;
        }
        /// <summary>
        /// Writes the type attribute in the XMI namespace. Its value is a qualified name: the
        /// entity type name from RevisionedEntityTypeAttribute in context.EntitiesNamespace, with
        /// the prefix taken from the writer's namespace scope.
        /// </summary>
        public override void WriteTypeAttribute(IElementRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());            
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// After the base load, pins the entity to the export's revision point so that navigation
        /// during writing reads the same revision as marking did.
        /// </summary>
        public override IElementRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            IElementRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
        /// <summary>
        /// Works like the object-based code lookup: loads by id, pins the revision point, and adds
        /// the child exporter's identifier to the result.
        /// </summary>
        private static EntityIdentifier GetChildElementPositionIdentifier(object entityId, RevisionExportContext context)
        {
            IElementRevision entityInstance = EntityManager.Load<IElementRevision>(entityId, context);
            entityInstance.ContextRevisionPointId = context.ContextRevisionPointId;
            ElementPositionRevision childElementPosition = entityInstance.ElementPosition;
            if (childElementPosition != null)
            {
                Type childEntityType = childElementPosition.GetType();
                return new EntityIdentifier(childEntityType, EntityManager.GetIdentifier(childElementPosition, context),
                    context.GetExporterInstance(childEntityType).GetIdentifier(childElementPosition, context));
            }
            return null;
        }

        /// <summary>
        /// Skips some owned children: working folders, domain elements and domain dependencies with
        /// the listed SubtypeName values, and mailboxes. Each branch returns at once, so a child
        /// that matches an earlier type test is decided there and never reaches the mailbox test.
        /// The results are copied into a Collection, so the cache is enumerated once, here.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildOwnedElementsIdentifiers(IElementRevision entity, RevisionExportContext context)
        {
            Func<IElementRevision, bool> hasInfoForExportPredicate = childEntityInstance =>
            {
                if (childEntityInstance as WorkingFolderRevision != null)
                {
                    return false;
                }

                if (childEntityInstance is IDomainElementRevision domainElementRevision)
                {
                    return domainElementRevision.SubtypeName != "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint";
                }

                if (childEntityInstance is IDomainDependencyRevision domainDependencyRevision)
                {
                    return domainDependencyRevision.SubtypeName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp";
                }

                return childEntityInstance as MailboxRevision == null;
            };
            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();            
            foreach (IElementRevision childEntityInstance in entity.GetOwnedElements(context.RevisionExportCache).Where( hasInfoForExportPredicate))
            {
                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }            

            return childIdentifiers;
        }
        /// <summary>
        /// The predicate accepts every property, so every property from the cache is returned.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildAllPropertiesIdentifiers(IElementRevision entity, RevisionExportContext context)
        {
            Func<IPropertyRevision, bool> hasInfoForExportPredicate = childEntityInstance => true;
            Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
            foreach (IPropertyRevision childEntityInstance in entity.GetAllProperties(context.RevisionExportCache).Where( hasInfoForExportPredicate))
            {
                EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }
        /// <summary>
        /// Reads Code through the export cache and returns null when there is none, which makes
        /// MarkChildren skip the Code role.
        /// </summary>
        private EntityIdentifier GetChildCodeIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            ICodeRevision childEntity = entity.GetCode(context.RevisionExportCache);
            if (childEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
        }
        /// <summary>
        /// Reads ElementPosition through the export cache and returns null when it is absent.
        /// </summary>
        private EntityIdentifier GetChildElementPositionIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            ElementPositionRevision childEntity = entity.GetElementPosition(context.RevisionExportCache);
            if (childEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
        }
        /// <summary>
        /// Returns null when the entity has no owner. MarkDependencies then marks no parent and
        /// leaves HasParent unchanged.
        /// </summary>
        private static EntityIdentifier GetParentOwnerIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            IElementRevision parentOwner = entity.GetOwner(context.RevisionExportCache);
            if (parentOwner != null)
            {
                return new EntityIdentifier(parentOwner.GetType(), EntityManager.GetIdentifier(parentOwner, context));
            }
            return null;
        }
        /// <summary>
        /// Returns null when no stereotype is set.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision associatedEntity = entity.GetStereoType(context.RevisionExportCache);
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }
        /// <summary>
        /// Returns null when the element references nothing, so no referenced element is marked.
        /// </summary>
        private EntityIdentifier GetAssociatedReferencedElementIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            IElementRevision associatedEntity = entity.GetReferencedElement(context.RevisionExportCache);
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }
        /// <summary>
        /// Returns null when the element has no current state.
        /// </summary>
        private EntityIdentifier GetAssociatedCurrentStateIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            IStateRevision associatedEntity = entity.GetCurrentState(context.RevisionExportCache);
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }
        /// <summary>
        /// Reads ElementRank through the export cache. Returns null when it is absent, and
        /// MarkDependencies then records no rank child.
        /// </summary>
        private EntityIdentifier GetChildElementRankIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            ElementRankRevision childEntity = entity.GetElementRank(context.RevisionExportCache);
            if (childEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
        }
        /// <summary>
        /// Reads PatternElementConfiguration straight from the entity property, not through
        /// RevisionExportCache, and returns null when it is absent.
        /// </summary>
        private static EntityIdentifier GetAssociatedPatternElementConfigurationIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            PatternElementConfigurationRevision associatedEntity = entity.PatternElementConfiguration;
            if (associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }
            return null;
        }

        /// <summary>
        /// Returns null when no describing document is attached, so none is marked and no
        /// DescribingDocument attribute is written.
        /// </summary>
        private EntityIdentifier GetAssociatedDescribingDocumentIdentifier(IElementRevision entity, RevisionExportContext context)
        {
            DocumentRevision associatedEntity = entity.GetDescribingDocument(context.RevisionExportCache);
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

    }
}
