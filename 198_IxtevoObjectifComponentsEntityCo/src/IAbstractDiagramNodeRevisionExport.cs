namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Export component for <see cref="IAbstractDiagramNodeRevision"/>
    /// </summary>
    public class IAbstractDiagramNodeRevisionExport : EntityRevisionExportBase<IAbstractDiagramNodeRevision, RevisionExportContext>
    {
        /// <summary>
        /// Write XMI value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteXmiValueAttributes(IAbstractDiagramNodeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Inherited diagram element attributes are written first, so the node's own attributes
            // follow them on the same element; attributes must precede any child content written
            // on this writer.
            context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // XmlConvert gives culture-invariant text, so numbers and booleans read back the same
            // whatever the machine's locale; for example true becomes "true", not "True".
            writer.WriteAttributeString("ZIndex", XmlConvert.ToString(entity.ZIndex));
            writer.WriteAttributeString("IsExpanded", XmlConvert.ToString(entity.IsExpanded));

            // Written only when the property is selected for export and has a value; a null string
            // is omitted entirely rather than written as an empty attribute.
            if (this.ExportProperty("RelativeCompartmentHeightsAsString", context) && entity.RelativeCompartmentHeightsAsString != null)
            {
                writer.WriteAttributeString("RelativeCompartmentHeightsAsString", entity.RelativeCompartmentHeightsAsString);
            }

            // Width, X, Y and Height are always written, even when zero, so a reader can rely on
            // all four being present on every node.
            writer.WriteAttributeString("Width", XmlConvert.ToString(entity.Width));

            writer.WriteAttributeString("X", XmlConvert.ToString(entity.X));

            writer.WriteAttributeString("Y", XmlConvert.ToString(entity.Y));

            writer.WriteAttributeString("Height", XmlConvert.ToString(entity.Height));
        }

        /// <summary>
        /// Writes the references of XMI attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteXmiReferenceAttributes(IAbstractDiagramNodeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // A node adds no references of its own; the semantic element link and any inherited
            // references come from the diagram element exporter.
            context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteFileStreamReferences(IAbstractDiagramNodeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The node has no file streams of its own, so this and the following overrides hand
            // the work to the diagram element exporter, which in turn passes it on to the element
            // exporter.
            context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteFileStreams(IAbstractDiagramNodeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The revision export context.</param>
        public override void WriteXmiObjectElements(IAbstractDiagramNodeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child diagram element properties are written by the diagram element exporter, which
            // reads them from the children recorded during marking.
            context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marks the dependencies.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The revision export context.</param>
        public override void MarkDependencies(IAbstractDiagramNodeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Marks the children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The revision export context.</param>
        public override void MarkChildren(IAbstractDiagramNodeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Children must be marked before object elements are written, since writing reads back
            // only the children recorded here.
            context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(IAbstractDiagramNodeRevision entity, RevisionExportContext context)
        {
            // UUID, OUID and CUID come from the shared exporter chain, so a node and its diagram
            // element view report the same identifiers.
            return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the OUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(IAbstractDiagramNodeRevision entity, RevisionExportContext context)
        {
            return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the CUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(IAbstractDiagramNodeRevision entity, RevisionExportContext context)
        {
            return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the entity identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>The entity identifier.</returns>
        public override object GetEntityIdentifier(IAbstractDiagramNodeRevision entity, RevisionExportContext context)
        {
            // The node's own identifier is used here rather than the diagram element's, which
            // keeps the XMI ID specific to this node row.
            return entity.IAbstractDiagramNodeId;
        }

        /// <summary>
        /// Get XMI ID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The revision export context.</param>
        /// <returns>XMI ID.</returns>
        public override string GetXmiId(IAbstractDiagramNodeRevision entity, RevisionExportContext context)
        {
            // The type name comes from the attribute on the runtime type, so a derived revision
            // class is named after its revisioned entity type rather than the static parameter
            // type.
            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, an entity type named Foo with identifier 42 yields "Foo_42"; the same
            // pair always produces the same ID, which references elsewhere in the file rely on.
            return $"{revisionedEntityAttribute.EntityType.Name}_{this.GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// Writes type attribute to XML.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteTypeAttribute(IAbstractDiagramNodeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This produces xmi:type in the XMI namespace; WriteQualifiedName resolves or declares
            // the prefix for the entities namespace.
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
        public override IAbstractDiagramNodeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            IAbstractDiagramNodeRevision entity = base.GetEntity(entityIdentifier, context);

            // The loaded revision is stamped with the export's revision point, so later lookups
            // such as the semantic element and properties are resolved at that point in history.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }
    }
}
