namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    #region Using declarations

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Xml;

    #endregion //Using declarations

    /// <summary>
    /// XMI Export for <see cref="ModelActivityPartitionRevision"/> entities.
    /// </summary>
    public class ModelActivityPartitionRevisionExport : EntityRevisionExportBase<ModelActivityPartitionRevision, RevisionExportContext>
    {
        #region Methods

        /// <summary>
        /// Writes all inline values stored as XMI attributes.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteXmiValueAttributes(ModelActivityPartitionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared activity group attributes are written first, then the partition's own
            // ones on the same element.
            context.AbstractModelActivityGroupRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Both flags are always written through XmlConvert, which gives the lowercase XML
            // forms "true" and "false".
            writer.WriteAttributeString("IsDimension", XmlConvert.ToString(entity.IsDimension));
            writer.WriteAttributeString("IsExternal", XmlConvert.ToString(entity.IsExternal));
            // Note is written only when the context allows it and the value isn't null. A missing
            // note leaves the attribute out.
            if (ExportProperty("Note", context))
            {
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }
        }

        /// <summary>
        /// Writes all single reference values.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteXmiReferenceAttributes(ModelActivityPartitionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The partition has no single references of its own, so all of them come from the
            // activity group exporter.
            context.AbstractModelActivityGroupRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes all references to FileStreams.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteFileStreamReferences(ModelActivityPartitionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream references are handed to the activity group exporter. This partition
            // adds none.
            context.AbstractModelActivityGroupRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the file streams to strings property.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteFileStreams(ModelActivityPartitionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.AbstractModelActivityGroupRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes all XmiObject elements.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteXmiObjectElements(ModelActivityPartitionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child XMI objects are written only by the group exporter, for example the group's
            // contained elements, if it defines any.
            context.AbstractModelActivityGroupRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Mark all required dependencies.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="context">The revision export context</param>
        public override void MarkDependencies(ModelActivityPartitionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependencies are marked exactly as the activity group exporter decides, so this type
            // adds no extra required entities.
            context.AbstractModelActivityGroupRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Mark all required children.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="context">The revision export context</param>
        public override void MarkChildren(ModelActivityPartitionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Children are also marked by the group exporter, keeping the partition's contents in
            // line with those of any other activity group.
            context.AbstractModelActivityGroupRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// The UUID, OUID and CUID all come from the activity group exporter, so a partition and a
        /// plain group use the same identifiers.
        /// </summary>
        public override string GetUuid(ModelActivityPartitionRevision entity, RevisionExportContext context)
        {
            return context.AbstractModelActivityGroupRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ModelActivityPartitionRevision entity, RevisionExportContext context)
        {
            return context.AbstractModelActivityGroupRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ModelActivityPartitionRevision entity, RevisionExportContext context)
        {
            return context.AbstractModelActivityGroupRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The partition's own key is the identifier that the XMI id is built from.
        /// </summary>
        public override object GetEntityIdentifier(ModelActivityPartitionRevision entity, RevisionExportContext context)
        {
            return entity.ModelActivityPartitionId;
        }

        /// <summary>
        /// The id is "&lt;type name&gt;_&lt;key&gt;", e.g. "ModelActivityPartition_7". The name
        /// comes from the revisioned type attribute and not from the runtime class.
        /// </summary>
        public override string GetXmiId(ModelActivityPartitionRevision entity, RevisionExportContext context)
        {
            RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute classTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", classTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ModelActivityPartitionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute classTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // xmi:type is a qualified name in the entities namespace, so the writer supplies that
            // namespace's prefix.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(classTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ModelActivityPartitionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ModelActivityPartitionRevision entity = base.GetEntity(entityIdentifier, context);
            // The loaded entity takes the export's context revision point, so later resolution of
            // this entity matches the revision being exported.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;//using of export context for matching the context 
            return entity;
        }

        #endregion //Methods
    }
}
