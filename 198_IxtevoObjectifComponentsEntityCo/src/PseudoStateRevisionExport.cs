/*
 * Exports a pseudo-state revision to XMI. Almost every step is forwarded to the context's
 * IStateElementRevisionExportInstance, so pseudo-states are written with only the shared state
 * element data. Unlike the full state exporter, it writes no extra value attributes and marks or
 * writes no child actions. It still builds its own XMI id from PseudoStateId and its own type
 * attribute. It also stamps the context's revision point on every revision it loads.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class PseudoStateRevisionExport : EntityRevisionExportBase<PseudoStateRevision, RevisionExportContext>
    {
        /// <inheritdoc />
        public override void WriteXmiValueAttributes(PseudoStateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Pseudo-states have no attributes of their own beyond the shared state element ones,
            // so delegating is the whole job.
            context.IStateElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <inheritdoc />
        public override void WriteXmiReferenceAttributes(PseudoStateRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <inheritdoc />
        public override void WriteFileStreamReferences(PseudoStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc />
        public override void WriteFileStreams(PseudoStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc />
        public override void WriteXmiObjectElements(PseudoStateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // No child elements are written beyond the shared ones, which matches MarkChildren
            // marking no extra children for this type.
            context.IStateElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <inheritdoc />
        public override void MarkDependencies(PseudoStateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IStateElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <inheritdoc />
        public override void MarkChildren(PseudoStateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // No extra children are marked, so the later write pass finds nothing more under this
            // pseudo-state than the shared exporter recorded.
            context.IStateElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <inheritdoc />
        public override string GetUuid(PseudoStateRevision entity, RevisionExportContext context)
        {
            return context.IStateElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <inheritdoc />
        public override string GetOuid(PseudoStateRevision entity, RevisionExportContext context)
        {
            return context.IStateElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <inheritdoc />
        public override string GetCuid(PseudoStateRevision entity, RevisionExportContext context)
        {
            return context.IStateElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <inheritdoc />
        public override object GetEntityIdentifier(PseudoStateRevision entity, RevisionExportContext context)
        {
            // PseudoStateId is the key used in the XMI id and in marking.
            return entity.PseudoStateId;
        }

        /// <inheritdoc />
        public override string GetXmiId(PseudoStateRevision entity, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, entity type name Foo and PseudoStateId 3 give "Foo_3". Two revisions of
            // one pseudo-state therefore share an id.
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <inheritdoc />
        public override void WriteTypeAttribute(PseudoStateRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var xsiNamespace = @"http://www.omg.org/XMI";

            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The attribute is written in the XMI namespace, and its value is the entity type name
            // qualified by the context's entities namespace.
            xmlWriter.WriteStartAttribute("type", xsiNamespace);
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <inheritdoc />
        public override PseudoStateRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            PseudoStateRevision result = base.GetEntity(entityIdentifier, context);
            // The loaded revision is changed in place to carry the context's revision point before
            // it is returned.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }
    }
}
