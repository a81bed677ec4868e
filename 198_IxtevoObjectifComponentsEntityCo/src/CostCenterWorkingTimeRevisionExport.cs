/*
 * Exports one cost center working time revision as an XMI element. The export runs in two phases
 * that share a RevisionExportContext. First, MarkDependencies registers this revision as a child
 * of its cost center and marks both the cost center and the user for export. Later, the write
 * methods emit the value attributes, the xmi:type attribute and a User reference. Related entities
 * are resolved through context.RevisionExportCache, and every identifier comes from the revision's
 * own properties.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport {
    using System;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class CostCenterWorkingTimeRevisionExport : EntityRevisionExportBase<CostCenterWorkingTimeRevision, RevisionExportContext> {
        /// <summary>
        /// Dates use XmlDateTimeSerializationMode.Utc, so a local DateTime is converted to UTC
        /// before it is written. WorkingTime and the two cost values go through XmlConvert, which
        /// makes the text independent of the current thread culture.
        /// </summary>
        public override void WriteXmiValueAttributes(CostCenterWorkingTimeRevision entity, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionSetAttributes,Objectif.Business)-$>
            writer.WriteAttributeString("Date", XmlConvert.ToString(entity.Date, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("WorkingTime", XmlConvert.ToString(entity.WorkingTime));
            writer.WriteAttributeString("InternalCosts", XmlConvert.ToString(entity.InternalCosts));
            writer.WriteAttributeString("ExternalCosts", XmlConvert.ToString(entity.ExternalCosts));
            //<$END-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionSetAttributes)$>
        }

        /// <summary>
        /// User is written as the user's XMI id, taken from the user exporter, instead of as a
        /// nested element. MarkDependencies marks that same user for export, so the referenced
        /// object is queued in this export too.
        /// </summary>
        public override void WriteXmiReferenceAttributes(CostCenterWorkingTimeRevision entity, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionSetReferenceAttributes,Objectif.Business)-$>
            writer.WriteAttributeString("User", context.UserRevisionExportInstance.GetXmiId(entity.GetUser(context.RevisionExportCache), context));
            //<$END-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionSetReferenceAttributes)$>
        }

        public override void WriteFileStreamReferences(CostCenterWorkingTimeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionWriteFileStreamReferences,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionWriteFileStreamReferences)$>
        }

        public override void WriteFileStreams(CostCenterWorkingTimeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionWriteFileStreams,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionWriteFileStreams)$>
        }

        public override void WriteXmiObjectElements(CostCenterWorkingTimeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionWriteXmiObjectElements,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionWriteXmiObjectElements)$>
        }

        /// <summary>
        /// The revision must have a cost center and a user. Both helpers return null when the cache
        /// finds none, and reading Type from a null identifier throws NullReferenceException.
        /// </summary>
        public override void MarkDependencies(CostCenterWorkingTimeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionMarkDependencies,Objectif.Business)-$>
            var parentCostCenterEntityIdentifier = GetParentCostCenterIdentifier(entity, context);
            // This flags the identifier as having a parent; the next two lines mark and register
            // that parent.
            entityIdentifier.HasParent = true;
            // The parent is marked through the exporter found for its runtime type. A cost center
            // exported only because of this working time is still included.
            context.GetExporterInstance(parentCostCenterEntityIdentifier.Type).MarkForExport(parentCostCenterEntityIdentifier, context);
            // This files the revision under the cost center's "CostCenterWorkingTimes" list. A
            // parent writer reads that list back by the same name, as
            // EmployeePresenceRevisionExport does with "EmployeePresenceEntries", so the strings
            // on both sides must match exactly.
            AddMarkedChildEntity(parentCostCenterEntityIdentifier, "CostCenterWorkingTimes", entityIdentifier, context);
            // The user is only marked for export, not registered as a parent, because
            // WriteXmiReferenceAttributes refers to it by id.
            var associatedUserEntityIdentifier = GetAssociatedUserIdentifier(entity, context);
            context.GetExporterInstance(associatedUserEntityIdentifier.Type).MarkForExport(associatedUserEntityIdentifier, context);
            //<$END-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionMarkDependencies)$>
        }

        public override void MarkChildren(CostCenterWorkingTimeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionMarkChildren,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportCostCenterWorkingTimeRevisionMarkChildren)$>
        }

        public override string GetUuid(CostCenterWorkingTimeRevision entity, RevisionExportContext context) {
            // Uuid, Ouid and Cuid are each formatted with XmlConvert, so the output follows XML
            // Schema lexical rules rather than culture settings.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(CostCenterWorkingTimeRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// This looks up the cost center in the revision cache and pairs its runtime type with the
        /// EntityManager identifier. It returns null when the revision has no cost center.
        /// </summary>
        private static EntityIdentifier GetParentCostCenterIdentifier(CostCenterWorkingTimeRevision entity, RevisionExportContext context) {
            var childEntity = entity.GetCostCenter(context.RevisionExportCache);
            return childEntity != null ? new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context)) : null;
        }

        public override string GetCuid(CostCenterWorkingTimeRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// This value becomes the suffix of GetXmiId, so it also decides the id that other elements
        /// use to reference this one.
        /// </summary>
        public override object GetEntityIdentifier(CostCenterWorkingTimeRevision entity, RevisionExportContext context) {
            return entity.CostCenterWorkingTimeId;
        }

        private EntityIdentifier GetAssociatedUserIdentifier(CostCenterWorkingTimeRevision entity, RevisionExportContext context) {
            var childEntity = entity.GetUser(context.RevisionExportCache);
            return childEntity != null ? new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context)) : null;
        }

        /// <summary>
        /// The type name comes from the RevisionedEntityTypeAttribute on the revision class, not
        /// from the revision class itself. For example, a type named T and an identifier of 42 give
        /// "T_42".
        /// </summary>
        public override string GetXmiId(CostCenterWorkingTimeRevision entity, RevisionExportContext context) {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{this.GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// This writes xmi:type as a qualified name: the entity type name in
        /// context.EntitiesNamespace, with whatever prefix the writer maps to that namespace.
        /// </summary>
        public override void WriteTypeAttribute(CostCenterWorkingTimeRevision entity, XmlWriter xmlWriter, RevisionExportContext context) {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override CostCenterWorkingTimeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context) {
            // Note: This is ugly but EntityRevisionExport doesn't know the context revision point
            var entity = base.GetEntity(entityIdentifier, context);
            // base.GetEntity must return an entity, or this assignment throws. The context's
            // revision point overwrites any value the loaded revision carried.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
