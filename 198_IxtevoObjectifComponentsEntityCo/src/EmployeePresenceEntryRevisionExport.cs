/*
 * Exports one employee presence entry revision as an XMI element nested under its employee
 * presence. MarkDependencies marks the presence for export and files this entry under the
 * presence's "EmployeePresenceEntries" list. EmployeePresenceRevisionExport reads that list to
 * write the entry inside the presence element. The entry writes only value attributes and the
 * xmi:type attribute. Its identifiers come from its own properties, and the context's revision
 * point is stamped on each entity that GetEntity returns.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport {
    using System;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class EmployeePresenceEntryRevisionExport : EntityRevisionExportBase<EmployeePresenceEntryRevision, RevisionExportContext> {
        /// <summary>
        /// TimeFrom, TimeTo and Date are written in UTC mode, so local values are shifted to UTC.
        /// ActualWorkingTime and Break are formatted culture-invariantly by XmlConvert. Note is
        /// passed as a raw string, and the XmlWriter escapes characters such as ampersands and
        /// quotes.
        /// </summary>
        public override void WriteXmiValueAttributes(EmployeePresenceEntryRevision entity, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionSetAttributes,Objectif.Business)-$>
            writer.WriteAttributeString("TimeFrom", XmlConvert.ToString(entity.TimeFrom, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("TimeTo", XmlConvert.ToString(entity.TimeTo, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("ActualWorkingTime", XmlConvert.ToString(entity.ActualWorkingTime));
            writer.WriteAttributeString("Break", XmlConvert.ToString(entity.Break) );
            writer.WriteAttributeString("Date", XmlConvert.ToString(entity.Date, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("Note", entity.Note);
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionSetAttributes)$>
        }

        /// <summary>
        /// There are no reference attributes. The link to the presence is expressed by nesting,
        /// because the parent writes this entry as a child element.
        /// </summary>
        public override void WriteXmiReferenceAttributes(EmployeePresenceEntryRevision entity, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionSetReferenceAttributes,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionSetReferenceAttributes)$>
        }

        public override void WriteFileStreamReferences(EmployeePresenceEntryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionWriteFileStreamReferences,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionWriteFileStreamReferences)$>
        }

        public override void WriteFileStreams(EmployeePresenceEntryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionWriteFileStreams,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionWriteFileStreams)$>
        }

        public override void WriteXmiObjectElements(EmployeePresenceEntryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionWriteXmiObjectElements,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionWriteXmiObjectElements)$>
        }

        /// <summary>
        /// The entry must belong to a presence. The helper returns null when none is cached, and
        /// reading Type from that null identifier throws NullReferenceException.
        /// </summary>
        public override void MarkDependencies(EmployeePresenceEntryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionMarkDependencies,Objectif.Business)-$>
            var parentEmployeePresenceEntityIdentifier = GetParentEmployeePresenceIdentifier(entity, context);
            // This flags the identifier as having a parent; the parent is marked and linked on the
            // next two lines.
            entityIdentifier.HasParent = true;
            // The presence is marked through the exporter found for its runtime type, so exporting
            // a single entry also pulls in its presence.
            context.GetExporterInstance(parentEmployeePresenceEntityIdentifier.Type).MarkForExport(parentEmployeePresenceEntityIdentifier, context);
            // This name must match the "EmployeePresenceEntries" string that
            // EmployeePresenceRevisionExport uses in MarkChildren and WriteXmiObjectElements;
            // otherwise the entry is never written under its presence.
            AddMarkedChildEntity(parentEmployeePresenceEntityIdentifier, "EmployeePresenceEntries", entityIdentifier, context);
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionMarkDependencies)$>
        }

        public override void MarkChildren(EmployeePresenceEntryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionMarkChildren,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceEntryRevisionMarkChildren)$>
        }

        public override string GetUuid(EmployeePresenceEntryRevision entity, RevisionExportContext context) {
            // The three ids are formatted with XmlConvert, so their text follows XML Schema rules
            // and not the current culture.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(EmployeePresenceEntryRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(EmployeePresenceEntryRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(EmployeePresenceEntryRevision entity, RevisionExportContext context) {
            // GetXmiId appends this value, so it must stay the same for every call on the same
            // entity.
            return entity.EmployeePresenceEntryId;
        }

        /// <summary>
        /// This joins the attribute's entity type name and GetEntityIdentifier with an underscore.
        /// For example, a type named T and an identifier of 7 give "T_7".
        /// </summary>
        public override string GetXmiId(EmployeePresenceEntryRevision entity, RevisionExportContext context) {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{this.GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// The xmi:type value is the entity type name qualified by context.EntitiesNamespace. The
        /// writer supplies the prefix it has mapped for that namespace.
        /// </summary>
        public override void WriteTypeAttribute(EmployeePresenceEntryRevision entity, XmlWriter xmlWriter, RevisionExportContext context) {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override EmployeePresenceEntryRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context) {
            // Note: This is ugly but EntityRevisionExport doesn't know the context revision point
            var entity = base.GetEntity(entityIdentifier, context);
            // base.GetEntity must not return null here. The context's revision point replaces
            // whatever the loaded revision held.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// This resolves the presence through the revision cache and builds an identifier from its
        /// runtime type and EntityManager id. It returns null when the entry has no presence.
        /// </summary>
        private static EntityIdentifier GetParentEmployeePresenceIdentifier(EmployeePresenceEntryRevision entity, RevisionExportContext context) {
            var childEntity = entity.GetEmployeePresence(context.RevisionExportCache);
            return childEntity != null ? new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context)) : null;
        }
    }
}
