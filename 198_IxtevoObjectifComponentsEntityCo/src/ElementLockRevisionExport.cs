/*
 * Writes an element lock revision into an XMI export as one element that carries the locked
 * element's id, the user's id and the user name as attributes. The base exporter drives the calls
 * and this class fills in the pieces for this entity type, leaving the hooks for references, file
 * streams, nested elements, dependencies and children empty. Three string identifiers come from
 * the entity's Uuid, Ouid and Cuid, while the export identity is the ElementLockId. The XMI id and
 * type attribute take their type name from the revisioned entity type attribute on the revision's
 * runtime type.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class ElementLockRevisionExport : EntityRevisionExportBase<ElementLockRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ElementLockRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The ids go through XmlConvert so their text follows XML formatting rules, while
            // UserName is written exactly as stored.
            writer.WriteAttributeString("ElementId", XmlConvert.ToString(entity.ElementId));
            writer.WriteAttributeString("UserId", XmlConvert.ToString(entity.UserId));
            writer.WriteAttributeString("UserName", entity.UserName);
        }

        /// <summary>
        /// Lock revisions have no references, file streams, nested elements, dependencies or
        /// children to export, so these overrides do nothing.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ElementLockRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ElementLockRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ElementLockRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ElementLockRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(ElementLockRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override void MarkChildren(ElementLockRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ElementLockRevision entity, RevisionExportContext context)
        {
            // Each of the three identifiers is turned into text by XmlConvert, giving
            // XML-formatted strings for the base exporter.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ElementLockRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ElementLockRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(ElementLockRevision entity, RevisionExportContext context)
        {
            return entity.ElementLockId;
        }

        public override string GetXmiId(ElementLockRevision entity, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // A type named ElementLock with ElementLockId 12 gives the id ElementLock_12; the
            // identifier part comes from GetEntityIdentifier, so both must stay in step.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ElementLockRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The XMI type attribute holds the revisioned entity type name qualified by the
            // context's entities namespace.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ElementLockRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // After the base class loads the revision, it is stamped with the context's revision
            // point so it matches the current export.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

    }
}
