using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Export component for <see cref="IDiagramElementRevision"/>
    /// </summary>
    public class IDiagramElementRevisionExport : EntityRevisionExportBase<IDiagramElementRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the XMI value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteXmiValueAttributes(IDiagramElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Element-level attributes are written first and SubtypeName after them; both must be
            // written before any child element is started on this writer.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // WriteAttributeString writes an empty attribute value when SubtypeName is null, so
            // the attribute is present on every diagram element.
            writer.WriteAttributeString("SubtypeName", entity.SubtypeName);
        }

        /// <summary>
        /// Writes the XMI reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteXmiReferenceAttributes(IDiagramElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // The semantic element is looked up through the export cache so that repeated lookups
            // during one export return the same revision.
            IElementRevision semanticElement = entity.GetSemanticElement(context.RevisionExportCache);
            // A diagram element without a semantic element simply omits the attribute; no empty
            // reference is written.
            if (semanticElement != null)
            {
                // The reference uses the element exporter's XMI ID, which must match the ID
                // written on the referenced element; MarkDependencies makes sure that element is
                // exported too.
                writer.WriteAttributeString("SemanticElement", context.IElementRevisionExportInstance.GetXmiId(semanticElement, context));
            }
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteFileStreamReferences(IDiagramElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the stream files.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteFileStreams(IDiagramElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the XMI object elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteXmiObjectElements(IDiagramElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Only children recorded under "DiagramElementProperties" in MarkChildren are written,
            // so a property added after marking will not appear in the output.
            foreach (var childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "DiagramElementProperties", context))
            {
                // The exporter is chosen by the child's runtime type, so each property subtype is
                // written by its own exporter under the same role name.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "DiagramElementProperties", writer, context);
            }
        }

        /// <summary>
        /// Marks the dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The revision export context.</param>
        public override void MarkDependencies(IDiagramElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // Marking the semantic element as a dependency makes it part of the export, so the
            // SemanticElement reference written later points to an element that is present in the
            // file.
            EntityIdentifier semanticElementIdentifier = this.GetAssociatedSemanticElementIdentifier(entity, context);
            if (semanticElementIdentifier != null)
            {
                // MarkForExport is used here rather than the with-children variant: the semantic
                // element is only needed as a reference target, not as a child of this diagram
                // element.
                context.GetExporterInstance(semanticElementIdentifier.Type).MarkForExport(semanticElementIdentifier, context);
            }
        }

        /// <summary>
        /// Marks the children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The revision export context.</param>
        public override void MarkChildren(IDiagramElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

            // Each property is marked together with its own children and then recorded under this
            // entity, which is the list WriteXmiObjectElements later walks.
            foreach (EntityIdentifier childEntityIdentifier in this.GetChildDiagramElementPropertiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "DiagramElementProperties", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(IDiagramElementRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the OUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(IDiagramElementRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the CUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(IDiagramElementRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the entity identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The entity identifier.</returns>
        public override object GetEntityIdentifier(IDiagramElementRevision entity, RevisionExportContext context)
        {
            return entity.IDiagramElementId;
        }

        /// <summary>
        /// Get XMI ID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>XMI ID.</returns>
        public override string GetXmiId(IDiagramElementRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{revisionedEntityAttribute.EntityType.Name}_{this.GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// Gets the child diagram element properties identifiers.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The identifiers.</returns>
        private IEnumerable<EntityIdentifier> GetChildDiagramElementPropertiesIdentifiers(IDiagramElementRevision entity, RevisionExportContext context)
        {
            bool Predicate(IDiagramElementPropertyRevision childEntityInstance)
            {
                return true;
            }

            // The identifiers are collected into a list straight away, so the sequence is not
            // lazily re-evaluated against the cache while marking goes on.
            var entityIdentifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (IDiagramElementPropertyRevision childEntity in entity.GetDiagramElementProperties(context.RevisionExportCache).Where(Predicate))
            {
                // Identifiers pair the runtime type with the entity manager's key, so the exporter
                // chosen later matches the concrete property type.
                var childEntityIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                entityIdentifiers.Add(childEntityIdentifier);
            }

            return entityIdentifiers;
        }

        /// <summary>
        /// Writes type attribute to XML.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteTypeAttribute(IDiagramElementRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Retrieves the entity for persistence.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The revision export context including the identity information.</param>
        /// <returns>The entity.</returns>
        public override IDiagramElementRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            IDiagramElementRevision entity = base.GetEntity(entityIdentifier, context);

            // Fixing the revision point here keeps related lookups on this entity, such as the
            // semantic element and its properties, consistent with the revision being exported.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }

        private EntityIdentifier GetAssociatedSemanticElementIdentifier(IDiagramElementRevision entity, RevisionExportContext context)
        {
            IElementRevision semanticElement = entity.GetSemanticElement(context.RevisionExportCache);
            // Returns null when there is no semantic element, and callers skip marking in that
            // case; otherwise the identifier uses the runtime type so the matching exporter is
            // found.
            return semanticElement == null ? null : new EntityIdentifier(semanticElement.GetType(), EntityManager.GetIdentifier(semanticElement, context));
        }
    }
}
