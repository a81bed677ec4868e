using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Export which serializes UseCaseFlowStepRevision. Basic export for Revisions of UseCaseFlowStep.
    /// </summary>
    public class UseCaseFlowStepRevisionExport : EntityRevisionExportBase<UseCaseFlowStepRevision, RevisionExportContext>
    {
        #region override public void WriteXmiValueAttributes(UseCaseFlowStepRevision, ExportContextBase)

        /// <summary>
        /// Writes XMI Attributes for ValueType properties. Attributes are written by the XmlWriter writer.
        /// For writing Reference properties (IDs or UUIDs) use the WriteXmiReferenceAttributes method.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiValueAttributes(UseCaseFlowStepRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The common element attributes are written first, and the step-specific attributes
            // are then appended to the same element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            //StepDescription
            if (this.ExportProperty("StepDescription", context) && entity.StepDescription != null)
            {
                // StepDescription is written only when ExportProperty allows it and the value is
                // not null. A null description produces no attribute at all.
                writer.WriteAttributeString("StepDescription", entity.StepDescription);
            }

            //StepNumber
            writer.WriteAttributeString("StepNumber", XmlConvert.ToString(entity.StepNumber));

            //StepPosition
            writer.WriteAttributeString("StepPosition", XmlConvert.ToString(entity.StepPosition));
        }
        #endregion

        #region override public void WriteXmiReferenceAttributes(UseCaseFlowStepRevision, ExportContextBase)

        /// <summary>
        /// Writes XMI Attributes for ReferenceType properties. Attributes are written by the XmlWriter writer.
        /// For writing Value properties (e.g. strings, numbers, enums) use the WriteXmiValueAttributes method.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiReferenceAttributes(UseCaseFlowStepRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Steps have no reference attributes of their own. Links from a flow to its steps are
            // written by the flow exporter as ResumeStep and StartStep.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
        #endregion

        #region public override void WriteFileStreamReferences(UseCaseFlowStepRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes FileStreamProperty references (if any).
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteFileStreamReferences(UseCaseFlowStepRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The step has no file-stream references of its own. Any there are come from the
            // shared element part.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        #endregion

        #region public override void WriteFileStreams(UseCaseFlowStepRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes foreign files to FileStreams folder (if any).
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteFileStreams(UseCaseFlowStepRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Writing files is delegated in full to the element revision exporter.
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        #endregion

        #region public override void WriteXmiObjectElements(UseCaseFlowStepRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes XMI ObjectElements for any collections and composite objects.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiObjectElements(UseCaseFlowStepRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Steps add no object elements of their own, so the element exporter writes all of
            // them.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        #endregion

        #region MarkDependencies(UseCaseFlowStepRevision, EntityIdentifier, ExportContextBase)

        /// <summary>
        /// Marks references (association, inheritance, interface relations and imports) to other entities for exporting.
        /// The ExportManager ensures that every marked entity is exported. Marking an entity causes it's exporter to write
        /// encapsulation information about the entity (ID, UUID and Type) in that place where the entity is referenced.
        /// So for an association from Entity A to Entity B the AssociatedEntityExport will write the encapsulation information
        /// for Entity B in an Object Element of Entity As exported XML area in the generated XMI file.
        /// The base version of this method marks all properties (collections and fields of composite types) that can be marked
        /// for export by serializing the attribute encapsulation information. Be sure to call the base version to mark
        /// attribute encapsulation informations.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void MarkDependencies(UseCaseFlowStepRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // A step marks only the shared element dependencies. It does not mark its flow. A step
            // reaches the export through flow marking or element marking.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
        #endregion

        #region override MarkChildren(UseCaseFlowStepRevision, EntityIdentifier, ExportContextBase)

        /// <summary>
        /// Marks aggregations (parent/child relations) to other entities for exporting. The ExportManager ensures that
        /// every marked entity will and can be exported. So for an aggregation from Entity A to Entity B both entitities
        /// will be exported. Marking has lower priority than dependency marks (see MarkDependencies). This method is
        /// therefore only called, when an entity was not before exported without its parent. (Base classes e.g. are requested
        /// before the dependent entity is requested, so the dependent entity is exported as top-level entity [without parent]).
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void MarkChildren(UseCaseFlowStepRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The step adds no aggregations of its own.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        #endregion

        #region public override string GetUuid(UseCaseFlowStepRevision, ExportContextBase)

        /// <summary>
        /// Gets the UUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the UUID. Please note, that revisioning is only supported with UUIDs.
        /// The UUID may also be the primary key of the entity. If no UUID is available the key may use another algorithm.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(UseCaseFlowStepRevision entity, RevisionExportContext context)
        {
            // The step's identity attributes come from the shared element exporter, the same as
            // for flows.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }
        #endregion

        #region public override string GetOuid(UseCaseFlowStepRevision, ExportContextBase)

        /// <summary>
        /// Gets the OUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the OUID. Please note, that revisioning is only supported with UUIDs.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(UseCaseFlowStepRevision entity, RevisionExportContext context)
        {
            // The OUID is delegated the same way.
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }
        #endregion

        #region public override string GetCuid(UseCaseFlowStepRevision, ExportContextBase)

        /// <summary>
        /// Gets the CUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the CUID. Please note, that revisioning is only supported with UUIDs.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(UseCaseFlowStepRevision entity, RevisionExportContext context)
        {
            // The CUID is delegated the same way.
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        #endregion

        #region public override object GetEntityIdentifier(UseCaseFlowStepRevision, ExportContextBase)

        /// <summary>
        /// Gets encapsulation information for the serialized entity.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The encapsulation information.</returns>
        public override object GetEntityIdentifier(UseCaseFlowStepRevision entity, RevisionExportContext context)
        {
            // The identifier is the step id, not a revision id. It is the value the flow exporter
            // embeds in its ResumeStep and StartStep references.
            return entity.UseCaseFlowStepId;
        }
        #endregion

        #region GetXmiId(UseCaseFlowStepRevision, ExportContextBase)

        /// <summary>
        /// Gets the Xmi ID, which will identify the entity in a XmiExport.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The Xmi ID.</returns>
        public override string GetXmiId(UseCaseFlowStepRevision entity, RevisionExportContext context)
        {
            // The type name comes from the RevisionedEntityTypeAttribute, so a step revision is
            // exported under the name of the step entity.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
              RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This yields, for example, "UseCaseFlowStep_42". This string must match the one
            // UseCaseFlowRevisionExport writes when it refers to the step.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }
        #endregion

        #region public override void WriteTypeAttribute(UseCaseFlowStepRevision, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes the XmiType attribute.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="xmlWriter">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteTypeAttribute(UseCaseFlowStepRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The type attribute uses the same attribute-derived name as the XMI id.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
              RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute is written in the XMI namespace, and the type name is qualified
            // by the entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // WriteQualifiedName needs a prefix for EntitiesNamespace to be declared on the writer
            // already.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        #endregion

        #region override public UseCaseFlowStepRevision GetEntity(EntityIdentifier, ExportContextBase)

        /// <summary>
        /// Returns the revisioned entity for the specified entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">EntityIdentifier of the entity.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The entity.</returns>
        public override UseCaseFlowStepRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base lookup returns the revision, which is then pinned to the revision point
            // currently being exported.
            UseCaseFlowStepRevision revisionEntity = base.GetEntity(entityIdentifier, context);
            // Without this, later lookups made through this step revision would not be tied to the
            // context's revision point.
            revisionEntity.ContextRevisionPointId = context.ContextRevisionPointId;
            return revisionEntity;
        }
        #endregion
    }
}
