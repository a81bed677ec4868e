namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    #region Using declarations

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Xml;

    #endregion //Using declarations

    /// <summary>
    /// XMI Export for <see cref="ModelActivityFlowRevision"/> entities.
    /// </summary>
    public class ModelActivityFlowRevisionExport : EntityRevisionExportBase<ModelActivityFlowRevision, RevisionExportContext>
    {
        #region Methods

        /// <summary>
        /// Writes all inline values stored as XMI attributes.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteXmiValueAttributes(ModelActivityFlowRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared attributes of the depends relationship go first, so the flow's own
            // attributes follow them on the same element.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // Kind is written on every export, through the context's enum converter, so the text
            // stays the same for every exporter that uses that converter.
            writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));
            // Guard is written only when the context lets this property through, and then only
            // when it holds a value. A null guard leaves the attribute out instead of writing an
            // empty string.
            if (ExportProperty("Guard", context))
            {
                if (entity.Guard != null)
                {
                    writer.WriteAttributeString("Guard", entity.Guard);
                }
            }
        }

        /// <summary>
        /// Writes all single reference values.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteXmiReferenceAttributes(ModelActivityFlowRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // A flow adds no single references of its own, so all of them come from the depends
            // relationship exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes all references to FileStreams.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteFileStreamReferences(ModelActivityFlowRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream references are left entirely to the depends relationship exporter. This
            // flow adds none.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the file streams to strings property.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteFileStreams(ModelActivityFlowRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes all XmiObject elements.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">The Xml writer</param>
        /// <param name="context">The revision export context</param>
        public override void WriteXmiObjectElements(ModelActivityFlowRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Nested XMI objects are written only by the shared exporter. This type adds no child
            // elements of its own.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Mark all required dependencies.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="context">The revision export context</param>
        public override void MarkDependencies(ModelActivityFlowRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependency marking is passed on unchanged, so whatever that exporter marks is
            // exactly what gets exported alongside the flow.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Mark all required children.
        /// </summary>
        /// <param name="entity">The entity to write</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="context">The revision export context</param>
        public override void MarkChildren(ModelActivityFlowRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// The UUID, OUID and CUID all come from the depends relationship exporter, so a flow gets
        /// the same identifiers it would get there.
        /// </summary>
        public override string GetUuid(ModelActivityFlowRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ModelActivityFlowRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ModelActivityFlowRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The flow's own key is the identifier that the XMI id is built from.
        /// </summary>
        public override object GetEntityIdentifier(ModelActivityFlowRevision entity, RevisionExportContext context)
        {
            return entity.ModelActivityFlowId;
        }

        /// <summary>
        /// The id joins the entity type name from the attribute and the key, e.g. type name
        /// "ModelActivityFlow" with key 42 gives "ModelActivityFlow_42". It uses the attribute's
        /// type, not the runtime class, so every runtime subclass gets the same prefix.
        /// </summary>
        public override string GetXmiId(ModelActivityFlowRevision entity, RevisionExportContext context)
        {
            RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute classTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", classTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ModelActivityFlowRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute classTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // xmi:type is written as a qualified name in the entities namespace. The writer then
            // resolves or declares that namespace's prefix.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(classTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ModelActivityFlowRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ModelActivityFlowRevision entity = base.GetEntity(entityIdentifier, context);
            // The entity takes the export's context revision point, so later lookups made for this
            // entity match the revision being exported.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;//using of export context for matching the context 
            return entity;
        }

        #endregion //Methods
    }
}
