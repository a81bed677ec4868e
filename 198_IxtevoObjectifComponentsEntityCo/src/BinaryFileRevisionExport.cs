/*
 * Exports BinaryFileRevision objects as XMI through an XmlWriter. Nearly every override hands the
 * call unchanged to the element-revision exporter on RevisionExportContext, so attributes,
 * references, file streams, nested elements, dependency and child marking and the uuid, ouid and
 * cuid strings all come from that one object. Locally the class adds the Base64 Content attribute,
 * builds the XMI id and type from the RevisionedEntityTypeAttribute of the runtime type plus
 * BinaryFileId, and stamps each loaded entity with the context's revision point id.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class BinaryFileRevisionExport : EntityRevisionExportBase<BinaryFileRevision, RevisionExportContext>
    {
        /// <summary>
        /// Must run while the element's start tag is still open, because XmlWriter accepts
        /// attributes only before child content; the shared element attributes are written first
        /// and Content comes after them.
        /// </summary>
        public override void WriteXmiValueAttributes(BinaryFileRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Convert.ToBase64String throws ArgumentNullException for a null Content, gives an
            // empty value for an empty array, and turns every three bytes into four characters.
            writer.WriteAttributeString("Content", Convert.ToBase64String(entity.Content));
        }

        public override void WriteXmiReferenceAttributes(BinaryFileRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(BinaryFileRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(BinaryFileRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(BinaryFileRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(BinaryFileRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(BinaryFileRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(BinaryFileRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(BinaryFileRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(BinaryFileRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The identifier is BinaryFileId, not a value unique to this revision object, so two
        /// revisions with the same BinaryFileId also get the same XMI id.
        /// </summary>
        public override object GetEntityIdentifier(BinaryFileRevision entity, RevisionExportContext context)
        {
            return entity.BinaryFileId;
        }

        /// <summary>
        /// Joins the entity type named by RevisionedEntityTypeAttribute and the result of the
        /// virtual GetEntityIdentifier with an underscore: a type named Sample and an identifier of
        /// 42 give Sample_42.
        /// </summary>
        public override string GetXmiId(BinaryFileRevision entity, RevisionExportContext context)
        {
            var revisionEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", revisionEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(BinaryFileRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The prefix comes from the writer's in-scope binding for EntitiesNamespace, and the
            // name is the attribute's entity type, not the revision class.
            xmlWriter.WriteQualifiedName(revisionEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override BinaryFileRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Replaces any revision point id the loaded entity already had, so later export steps
            // on it use the context's point.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
