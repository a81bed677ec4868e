/*
 * Writes one actor revision into an XMI export. Each override begins by delegating to the element
 * exporter on the context, which supplies the shared element attributes, references, streams,
 * child elements, marks and ids. This class adds the Abstract, ActorDescription and Identifier
 * values and its identity pieces. Unlike the generalization exporters, it adds no references or
 * dependencies of its own, so an actor brings nothing into the export beyond what the element
 * exporter marks.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class IActorRevisionExport : EntityRevisionExportBase<IActorRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(IActorRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Abstract is always written. XmlConvert formats it by XML schema rules rather than by
            // culture-dependent ToString.
            writer.WriteAttributeString("Abstract", XmlConvert.ToString(entity.Abstract));
            // ActorDescription is gated twice: ExportProperty must allow it for this context and
            // the value must be non-null. Otherwise no attribute is written.
            if (ExportProperty("ActorDescription", context))
            {
                if (entity.ActorDescription != null)
                    writer.WriteAttributeString("ActorDescription", entity.ActorDescription.ToString());
            }
            // Identifier is written with no property gate or null check, unlike ActorDescription.
            writer.WriteAttributeString("Identifier", entity.Identifier);
        }
        public override void WriteXmiReferenceAttributes(IActorRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
        public override void WriteFileStreamReferences(IActorRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        public override void WriteFileStreams(IActorRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        public override void WriteXmiObjectElements(IActorRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        public override void MarkDependencies(IActorRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
        public override void MarkChildren(IActorRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        public override string GetUuid(IActorRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }
        public override string GetOuid(IActorRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }
        public override string GetCuid(IActorRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        public override object GetEntityIdentifier(IActorRevision entity, RevisionExportContext context)
        {
            // This id feeds GetXmiId, so two revisions with the same IActorId and type name get
            // the same XMI id.
            return entity.IActorId;
        }
        public override string GetXmiId(IActorRevision entity, RevisionExportContext context)
        {
            // The id is the entity-type name from RevisionedEntityTypeAttribute on the runtime
            // type, an underscore, then IActorId; for example, type name Foo and id 12 give
            // "Foo_12".
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }
        public override void WriteTypeAttribute(IActorRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // Emits the type attribute in the XMI namespace as a qualified name within
            // context.EntitiesNamespace; the start, value and end calls must run in this order.
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        public override IActorRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Stamps the context's ContextRevisionPointId onto the revision from the base lookup
            // before returning it.
            IActorRevision obj = base.GetEntity(entityIdentifier, context);
            obj.ContextRevisionPointId = context.ContextRevisionPointId;
            return obj;
        }
    }
}
