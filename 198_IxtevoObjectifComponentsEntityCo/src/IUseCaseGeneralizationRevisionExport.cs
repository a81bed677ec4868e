/*
 * Writes one use-case-generalization revision into an XMI export and reports which other entities
 * it depends on. Most overrides only delegate to the element exporter on the context, which
 * handles the shared element attributes, streams, child elements, marks and ids. This class adds
 * the Note value, a GeneralizedUseCase reference and its identity pieces. The generalized use case
 * is resolved through the context's revision cache in two places: once to write its XMI id as a
 * reference, and once to mark it for export.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class IUseCaseGeneralizationRevisionExport : EntityRevisionExportBase<IUseCaseGeneralizationRevision, RevisionExportContext>
    {
        /// <summary>
        /// Element-level attributes come first. Note is added only when ExportProperty allows
        /// "Note" for this context and the note is non-null, so a missing note produces no
        /// attribute rather than an empty one.
        /// </summary>
        public override void WriteXmiValueAttributes(IUseCaseGeneralizationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            if (ExportProperty("Note", context))
            {
                if (entity.Note != null)
                    writer.WriteAttributeString("Note", entity.Note.ToString());
            }
        }
        /// <summary>
        /// After the shared element references, writes GeneralizedUseCase as the XMI id from the
        /// context's use-case exporter. When no generalized use case is found, the attribute is
        /// left out.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IUseCaseGeneralizationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            IUseCaseGeneralizationRevision entitytmp = entity;
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            IUseCaseRevision generalizedUseCase = entitytmp.GetGeneralizedUseCase(context.RevisionExportCache);
            if (generalizedUseCase != null)
                writer.WriteAttributeString("GeneralizedUseCase", context.IUseCaseRevisionExportInstance.GetXmiId(generalizedUseCase, context));
        }
        public override void WriteFileStreamReferences(IUseCaseGeneralizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        public override void WriteFileStreams(IUseCaseGeneralizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        public override void WriteXmiObjectElements(IUseCaseGeneralizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        public override void MarkDependencies(IUseCaseGeneralizationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Element-level dependencies are marked first. The generalized use case is then marked
            // through the exporter for its runtime type, which GetExporterInstance selects; the
            // reference attribute instead always uses the fixed use-case exporter.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // The identifier is null when no generalized use case is found, and then nothing is
            // marked.
            EntityIdentifier sourceId = this.GetAssociatedGeneralizedUseCaseIdentifier(entity, context);
            if (sourceId != null)
                context.GetExporterInstance(sourceId.Type).MarkForExport(sourceId, context);
        }
        public override void MarkChildren(IUseCaseGeneralizationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        public override string GetUuid(IUseCaseGeneralizationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }
        public override string GetOuid(IUseCaseGeneralizationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }
        public override string GetCuid(IUseCaseGeneralizationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        public override object GetEntityIdentifier(IUseCaseGeneralizationRevision entity, RevisionExportContext context)
        {
            // This raw id is the suffix that GetXmiId appends after the type name.
            return entity.IUseCaseGeneralizationId;
        }
        public override string GetXmiId(IUseCaseGeneralizationRevision entity, RevisionExportContext context)
        {
            // The XMI id joins the entity-type name from RevisionedEntityTypeAttribute on the
            // runtime type and the identifier with an underscore; for example, type name Foo and
            // id 3 give "Foo_3".
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }
        public override void WriteTypeAttribute(IUseCaseGeneralizationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // Produces the type attribute in the XMI namespace, whose value is the entity-type
            // name qualified for context.EntitiesNamespace. The start, qualified-name and end
            // calls must stay in this order.
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        private EntityIdentifier GetAssociatedGeneralizedUseCaseIdentifier(IUseCaseGeneralizationRevision entity, RevisionExportContext context)
        {
            // Returns an EntityIdentifier of the use case's runtime type and its EntityManager id,
            // or null when the cache lookup yields nothing.
            IUseCaseRevision GeneralizedUseCase = entity.GetGeneralizedUseCase(context.RevisionExportCache);
            return GeneralizedUseCase != null ? new EntityIdentifier(GeneralizedUseCase.GetType(), EntityManager.GetIdentifier(GeneralizedUseCase, context)) : null;
        }
        public override IUseCaseGeneralizationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base lookup supplies the revision, and the context's revision point is set on it
            // before it is returned.
            IUseCaseGeneralizationRevision obj = base.GetEntity(entityIdentifier, context);
            obj.ContextRevisionPointId = context.ContextRevisionPointId;
            return obj;
        }
    }
}
