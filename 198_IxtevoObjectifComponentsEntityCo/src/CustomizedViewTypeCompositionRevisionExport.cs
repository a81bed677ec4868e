using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// CustomizedViewTypeCompositionRevisionExport class is used to write the Xmi File.
    /// </summary>
    public class CustomizedViewTypeCompositionRevisionExport : EntityRevisionExportBase<CustomizedViewTypeCompositionRevision, RevisionExportContext>
    {
        /// <summary>
        /// Write the xmi value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(CustomizedViewTypeCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Shared element attributes are written before the composition attributes, so they
            // come first in the element's attribute list.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Composition identifiers use XmlConvert, as the path exporter does for its
            // identifiers.
            writer.WriteAttributeString("CompositionUuid", XmlConvert.ToString(entity.CompositionUuid));

            writer.WriteAttributeString("CustomizedCompositionUuid", XmlConvert.ToString(entity.CustomizedCompositionUuid));
        }

        /// <summary>
        /// Write the xmi reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(CustomizedViewTypeCompositionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // This type writes no reference attributes of its own; all of them come from the
            // shared element exporter.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Write the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(CustomizedViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream references are handled entirely by the shared element exporter.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Write the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(CustomizedViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File streams are likewise written only by the shared element exporter.
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Write the xmi object elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XmlWriter object to be used.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(CustomizedViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Nested object elements are decided by the shared element exporter; a composition
            // adds none here.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Mark the dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(CustomizedViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependency marking, including parents and HasParent, is left to the shared element
            // exporter, unlike the path exporter, which marks its parents itself.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Mark the children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(CustomizedViewTypeCompositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Children are marked by the shared element exporter; this type has no child
            // collection of its own.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override string GetUuid(CustomizedViewTypeCompositionRevision entity, RevisionExportContext context)
        {
            // The uuid, ouid and cuid all come from the shared element exporter, so compositions
            // get the same identifier format as other elements.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override string GetOuid(CustomizedViewTypeCompositionRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override string GetCuid(CustomizedViewTypeCompositionRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the entity identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override object GetEntityIdentifier(CustomizedViewTypeCompositionRevision entity, RevisionExportContext context)
        {
            // The XMI id is built from this composition's own id, not from an id supplied by the
            // shared element exporter.
            return entity.CustomizedViewTypeCompositionId;
        }

        /// <summary>
        /// Gets the XMI id.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override string GetXmiId(CustomizedViewTypeCompositionRevision entity, RevisionExportContext context)
        {
            // For type name "CustomizedViewTypeComposition" and id 7 the id is
            // "CustomizedViewTypeComposition_7".
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteTypeAttribute(CustomizedViewTypeCompositionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute is written the same way as in the path exporter: an
            // XMI-namespaced qualified name in EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override CustomizedViewTypeCompositionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The revision point is set through the IElementRevision interface, the same view used
            // when the entity is passed to the shared element exporter.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
