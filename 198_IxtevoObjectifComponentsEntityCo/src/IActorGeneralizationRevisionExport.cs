/*
 * Writes one actor-generalization revision into an XMI export and reports which other entities it
 * pulls in. Nearly every override first delegates to the element exporter held on the context,
 * which supplies the shared element attributes, streams, child elements and ids. This class adds
 * only the Note value, the GeneralizedActor reference and its own identity pieces. The generalized
 * actor is looked up through the context's revision cache both when its reference is written and
 * when it is marked as a dependency.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class IActorGeneralizationRevisionExport : EntityRevisionExportBase<IActorGeneralizationRevision, RevisionExportContext>
    {
        /// <summary>
        /// Element-level value attributes are written first, then Note. Note appears only when
        /// ExportProperty allows "Note" for this context and the value is non-null, so a null note
        /// leaves no attribute at all rather than an empty one.
        /// </summary>
        public override void WriteXmiValueAttributes(IActorGeneralizationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            if (ExportProperty("Note", context))
            {
                if (entity.Note != null)
                    writer.WriteAttributeString("Note", entity.Note.ToString());
            }
        }
        /// <summary>
        /// Writes the shared element references, then a GeneralizedActor attribute holding the XMI
        /// id produced by the context's actor exporter. When the cache lookup finds no actor, the
        /// attribute is omitted.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IActorGeneralizationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            IActorGeneralizationRevision entitytmp = entity;
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            IActorRevision generalizedActor = entitytmp.GetGeneralizedActor(context.RevisionExportCache);
            if (generalizedActor != null)
                writer.WriteAttributeString("GeneralizedActor", context.IActorRevisionExportInstance.GetXmiId(generalizedActor, context));
        }
        public override void WriteFileStreamReferences(IActorGeneralizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        public override void WriteFileStreams(IActorGeneralizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        public override void WriteXmiObjectElements(IActorGeneralizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        public override void MarkDependencies(IActorGeneralizationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The generalized actor's exporter is chosen by the actor's runtime type through
            // GetExporterInstance, not by the fixed actor exporter used for the reference
            // attribute.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // The identifier is null when no generalized actor is found, and then nothing is marked.
            EntityIdentifier sourceId = this.GetAssociatedGeneralizedActorIdentifier(entity, context);
            if (sourceId != null)
                context.GetExporterInstance(sourceId.Type).MarkForExport(sourceId, context);
        }
        public override void MarkChildren(IActorGeneralizationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        public override string GetUuid(IActorGeneralizationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }
        public override string GetOuid(IActorGeneralizationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }
        public override string GetCuid(IActorGeneralizationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        public override object GetEntityIdentifier(IActorGeneralizationRevision entity, RevisionExportContext context)
        {
            // GetXmiId appends this raw id after the type name.
            return entity.IActorGeneralizationId;
        }
        public override string GetXmiId(IActorGeneralizationRevision entity, RevisionExportContext context)
        {
            // The id is the entity-type name from RevisionedEntityTypeAttribute on the runtime
            // type, an underscore, then the identifier; for example, type name Foo and id 7 give
            // "Foo_7".
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }
        public override void WriteTypeAttribute(IActorGeneralizationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        private EntityIdentifier GetAssociatedGeneralizedActorIdentifier(IActorGeneralizationRevision entity, RevisionExportContext context)
        {
            // Yields an EntityIdentifier built from the actor's runtime type and the id from
            // EntityManager.GetIdentifier, or null when no actor is found.
            IActorRevision GeneralizedActor = entity.GetGeneralizedActor(context.RevisionExportCache);
            return GeneralizedActor != null ? new EntityIdentifier(GeneralizedActor.GetType(), EntityManager.GetIdentifier(GeneralizedActor, context)) : null;
        }
        public override IActorGeneralizationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Sets the context's revision point on the fetched revision before any caller sees it.
            IActorGeneralizationRevision obj = base.GetEntity(entityIdentifier, context);
            obj.ContextRevisionPointId = context.ContextRevisionPointId;
            return obj;
        }
    }
}
