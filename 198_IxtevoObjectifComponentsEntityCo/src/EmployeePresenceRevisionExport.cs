/*
 * Exports one employee presence revision as an XMI element that sits under its database user and
 * contains its presence entries. Marking goes both ways. MarkDependencies marks the database user
 * and registers this presence under the user's "EmployeePresence" list. MarkChildren marks every
 * entry and registers each one under this presence's "EmployeePresenceEntries" list. When the
 * element is written, WriteXmiObjectElements reads that list back and hands each entry to its own
 * exporter. The presence itself writes no value or reference attributes.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class EmployeePresenceRevisionExport : EntityRevisionExportBase<EmployeePresenceRevision, RevisionExportContext> {
        public override void WriteXmiValueAttributes(EmployeePresenceRevision entity, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceRevisionSetAttributes,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceRevisionSetAttributes)$>
        }

        public override void WriteXmiReferenceAttributes(EmployeePresenceRevision entity, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceRevisionSetReferenceAttributes,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceRevisionSetReferenceAttributes)$>
        }

        public override void WriteFileStreamReferences(EmployeePresenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceRevisionWriteFileStreamReferences,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceRevisionWriteFileStreamReferences)$>
        }

        public override void WriteFileStreams(EmployeePresenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceRevisionWriteFileStreams,Objectif.Business)-$>
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceRevisionWriteFileStreams)$>
        }

        /// <summary>
        /// Children are written through the exporter found for each child's runtime type, in the
        /// order GetMarkedChildrenIdentifiers returns them. Each child element is named
        /// "EmployeePresenceEntries". If nothing was marked under that name, no child elements are
        /// written.
        /// </summary>
        public override void WriteXmiObjectElements(EmployeePresenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceRevisionWriteXmiObjectElements,Objectif.Business)-$>
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "EmployeePresenceEntries", context)) {
                // The same collection name that MarkChildren and
                // EmployeePresenceEntryRevisionExport use to register entries is passed on as the
                // element name.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "EmployeePresenceEntries", writer, context);
            }
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceRevisionWriteXmiObjectElements)$>
        }

        /// <summary>
        /// The presence must belong to a database user. The helper returns null when the cache has
        /// none, and reading Type from a null identifier throws NullReferenceException.
        /// </summary>
        public override void MarkDependencies(EmployeePresenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceRevisionMarkDependencies,Objectif.Business)-$>
            var parentDatabaseUserEntityIdentifier = GetParentDatabaseUserIdentifier(entity, context);
            // This flags the identifier as having a parent; the user is marked and linked on the
            // next two lines.
            entityIdentifier.HasParent = true;
            // Marking the database user through its own exporter means that exporting a single
            // presence also brings in its user.
            context.GetExporterInstance(parentDatabaseUserEntityIdentifier.Type).MarkForExport(parentDatabaseUserEntityIdentifier, context);
            // This files the presence under the user's "EmployeePresence" list. The user's writer
            // has to read the same name to nest it.
            AddMarkedChildEntity(parentDatabaseUserEntityIdentifier, "EmployeePresence", entityIdentifier, context);
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceRevisionMarkDependencies)$>
        }

        public override void MarkChildren(EmployeePresenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
            //<$-BLOCK(EntityRevisionsExportEmployeePresenceRevisionMarkChildren,Objectif.Business)-$>
            var childEmployeePresenceEntriesEntityIdentifier = GetChildEmployeePresenceEntriesIdentifiers(entity, context);
            // Each entry is marked with its own children and then registered under this presence.
            // An empty entry list marks nothing, and the presence is then written with no child
            // elements.
            foreach (var childEmployeePresenceEntryEntityIdentifier in childEmployeePresenceEntriesEntityIdentifier) {
                context.GetExporterInstance(childEmployeePresenceEntryEntityIdentifier.Type).MarkForExportWithChildren(childEmployeePresenceEntryEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "EmployeePresenceEntries", childEmployeePresenceEntryEntityIdentifier, context);
            }
            //<$END-BLOCK(EntityRevisionsExportEmployeePresenceRevisionMarkChildren)$>
        }

        //<$-BLOCK(EntityRevisionsExportEmployeePresenceRevisionGetChildEmployeePresenceEntriesIdentifiers,Objectif.Business)-$>
        
        private IEnumerable<EntityIdentifier> GetChildEmployeePresenceEntriesIdentifiers(EmployeePresenceRevision entity, RevisionExportContext context) {
            // The predicate accepts every entry, so no entry is filtered out.
            Func<EmployeePresenceEntryRevision, bool> predicate = childEntityInstance => true;
            // Identifiers are collected into a list before they are returned, so the cache query
            // runs to the end before MarkChildren starts marking.
            var marked = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetEmployeePresenceEntries(context.RevisionExportCache).Where(predicate)) {
                // Each identifier pairs the entry's runtime type with its EntityManager id, which
                // is the pair GetExporterInstance and the marking calls work from.
                var identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                marked.Add(identifier);
            }
            return marked;
        }
        
        //<$END-BLOCK(EntityRevisionsExportEmployeePresenceRevisionGetChildEmployeePresenceEntriesIdentifiers)$>
        public override string GetUuid(EmployeePresenceRevision entity, RevisionExportContext context) {
            // Uuid, Ouid and Cuid are formatted with XmlConvert, which gives culture-independent
            // XML Schema text.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(EmployeePresenceRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(EmployeePresenceRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// This resolves the database user through the revision cache and returns null when the
        /// presence has none.
        /// </summary>
        private static EntityIdentifier GetParentDatabaseUserIdentifier(EmployeePresenceRevision entity, RevisionExportContext context) {
            var childEntity = entity.GetDatabaseUser(context.RevisionExportCache);
            return childEntity != null ? new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context)) : null;
        }

        public override object GetEntityIdentifier(EmployeePresenceRevision entity, RevisionExportContext context) {
            // GetXmiId uses this value as its suffix.
            return entity.EmployeePresenceId;
        }

        /// <summary>
        /// This joins the attribute's entity type name with GetEntityIdentifier. For example, a
        /// type named T and an identifier of 3 give "T_3".
        /// </summary>
        public override string GetXmiId(EmployeePresenceRevision entity, RevisionExportContext context) {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{this.GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// This writes xmi:type with the entity type name qualified by context.EntitiesNamespace,
        /// using the prefix the writer has in scope.
        /// </summary>
        public override void WriteTypeAttribute(EmployeePresenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context) {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override EmployeePresenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context) {
            // Note: This is ugly but EntityRevisionExport doesn't know the context revision point
            var entity = base.GetEntity(entityIdentifier, context);
            // base.GetEntity must return an entity, or this assignment throws. The context's
            // revision point replaces any value already on the revision.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
