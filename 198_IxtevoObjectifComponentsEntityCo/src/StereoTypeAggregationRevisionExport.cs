namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>Overrides the base exporter</summary>
    public class StereoTypeAggregationRevisionExport : EntityRevisionExportBase<StereoTypeAggregationRevision, RevisionExportContext>
    {
        #region Methods

        /// <summary>
        /// Write the value attributes
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="writer">     The writer.</param>
        /// <param name="context">    The context.</param>
        public override void WriteXmiValueAttributes(StereoTypeAggregationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // XmlConvert writes the flag in XML schema form, so it reads back in any culture.
            writer.WriteAttributeString("BuildIn", System.Xml.XmlConvert.ToString(entity.BuildIn));
        }

        /// <summary>
        /// Write the reference attributes (things like name refs instead of element refs)
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="writer">     The writer.</param>
        /// <param name="context">    The context.</param>
        public override void WriteXmiReferenceAttributes(StereoTypeAggregationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The reference is written as the XMI id that the stereotype exporter produces, so it
            // must match the id on that stereotype's own element; the stereotype is resolved
            // through the export cache.
            writer.WriteAttributeString("ParentElementStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetParentElementStereoType(context.RevisionExportCache), context));
        }

        /// <summary>
        /// Write references to file streams
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="writer">  The writer.</param>
        /// <param name="context"> The context.</param>
        public override void WriteFileStreamReferences(StereoTypeAggregationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Write file streams
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="writer">  The writer.</param>
        /// <param name="context"> The context.</param>
        public override void WriteFileStreams(StereoTypeAggregationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Write child elements if any
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="writer">  The writer.</param>
        /// <param name="context"> The context.</param>
        public override void WriteXmiObjectElements(StereoTypeAggregationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Mark dependancies that must be serialized before this entity is serialized
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="context"> The context.</param>
        public override void MarkDependencies(StereoTypeAggregationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The child-element stereotype acts as this grouping's owner; the grouping is nested
            // under it, not written at top level.
            EntityIdentifier parentChildElementStereoTypeIdentifier = GetParentChildElementStereoTypeIdentifier(entity, context);
            // Setting HasParent on this identifier marks the record as owned by the stereotype it
            // is nested under.
            entityIdentifier.HasParent = true;
            // The owning stereotype is marked through the exporter registered for its runtime
            // type, so it is exported too.
            context.GetExporterInstance(parentChildElementStereoTypeIdentifier.Type).MarkForExport(parentChildElementStereoTypeIdentifier, context);
            // Registering under "ParentElementStereoTypeAggregations" places this grouping inside
            // that collection of the owning stereotype.
            this.AddMarkedChildEntity(parentChildElementStereoTypeIdentifier, "ParentElementStereoTypeAggregations", entityIdentifier, context);

            // The stereotype named in the ParentElementStereoType reference is marked too, so the
            // id written in that attribute resolves within the file.
            EntityIdentifier associatedParentElementStereoTypeIdentifier = GetAssociatedParentElementStereoTypeIdentifier(entity, context);
            // Both identifiers may be null when no stereotype is found, and these calls
            // dereference them without a check.
            context.GetExporterInstance(associatedParentElementStereoTypeIdentifier.Type).MarkForExport(associatedParentElementStereoTypeIdentifier, context);
        }

        /// <summary>
        /// Mark child elements that must be serialized
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">  The entity identifier.</param>
        /// <param name="context"> The context.</param>
        public override void MarkChildren(StereoTypeAggregationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Get Uuid from entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetUuid(StereoTypeAggregationRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid are converted through XmlConvert, giving culture-independent
            // text for the XMI output.
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Get Ouid from StereoTypeAggregationRevision entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetOuid(StereoTypeAggregationRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Get Cuid from StereoTypeAggregationRevision entity instance
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string GetCuid(StereoTypeAggregationRevision entity, RevisionExportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Get the entity identifier
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns></returns>
        public override object GetEntityIdentifier(StereoTypeAggregationRevision entity, RevisionExportContext context)
        {
            // StereoTypeAggregationId feeds the XMI id and the identifier used to locate this
            // record.
            return entity.StereoTypeAggregationId;
        }

        /// <summary>
        /// get the Xmi id
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="context">     The context.</param>
        /// <returns></returns>
        public override string GetXmiId(StereoTypeAggregationRevision entity, RevisionExportContext context)
        {
            // Example: an EntityType named StereoTypeAggregation with id 3 gives
            // "StereoTypeAggregation_3".
            RevisionedEntityTypeAttribute reType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", reType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Write the type attribute
        /// </summary>
        /// <param name="entity">     The entity.</param>
        /// <param name="xmlWriter">     The writer.</param>
        /// <param name="context">     The context.</param>
        public override void WriteTypeAttribute(StereoTypeAggregationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute reType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // The attribute sits in the XMI namespace and its value is a qualified name in the
            // entities namespace, so the writer emits a prefix bound to that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(reType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override StereoTypeAggregationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            StereoTypeAggregationRevision stereoTypeAggregationRevision = base.GetEntity(entityIdentifier, context);
            // Each fetched revision is stamped with the export's revision point, so the stereotype
            // lookups through the export cache resolve against that same point.
            stereoTypeAggregationRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return stereoTypeAggregationRevision;
        }

        /// <summary>
        /// Gets the parent child element stereo type identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private static EntityIdentifier GetParentChildElementStereoTypeIdentifier(StereoTypeAggregationRevision entity, RevisionExportContext context)
        {
            // The child-element stereotype is resolved through the export cache and returns null
            // when none is found.
            IStereoTypeRevision parentChildElementStereoType = entity.GetChildElementStereoType(context.RevisionExportCache);

            if (parentChildElementStereoType != null)
            {
                // The identifier takes the stereotype's runtime type so the matching exporter can
                // be looked up from it.
                return new EntityIdentifier(parentChildElementStereoType.GetType(), EntityManager.GetIdentifier(parentChildElementStereoType, context));
            }

            // Null here means no owner; the caller dereferences the result, so a missing
            // stereotype ends in an exception.
            return null;
        }

        /// <summary>
        /// Gets the associated parent element stereo type identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private EntityIdentifier GetAssociatedParentElementStereoTypeIdentifier(StereoTypeAggregationRevision entity, RevisionExportContext context)
        {
            // Resolved the same way as the attribute written in the reference writer, so the
            // marked record and the written reference point at the same stereotype.
            IStereoTypeRevision associatedParentElementStereoType = entity.GetParentElementStereoType(context.RevisionExportCache);

            if (associatedParentElementStereoType == null)
            {
                return null;
            }

            return new EntityIdentifier(associatedParentElementStereoType.GetType(), EntityManager.GetIdentifier(associatedParentElementStereoType, context));
        }

        #endregion
    }
}
