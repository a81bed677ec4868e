using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Export which serializes UseCaseFlowRevision. Basic export for Revisions of UseCaseFlow.
    /// </summary>
    public class UseCaseFlowRevisionExport : EntityRevisionExportBase<UseCaseFlowRevision, RevisionExportContext>
    {
        #region override public void WriteXmiValueAttributes(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// Writes XMI Attributes for ValueType properties. Attributes are written by the XmlWriter writer.
        /// For writing Reference properties (IDs or UUIDs) use the WriteXmiReferenceAttributes method.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiValueAttributes(UseCaseFlowRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Shared element data is written first through the element revision exporter, so the
            // common element attributes come before StartCondition and FlowPosition. Removing this
            // call would drop every inherited attribute from the flow's XMI element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            //StartCondition
            if (this.ExportProperty("StartCondition", context) && entity.StartCondition != null)
            {
                // A null StartCondition is left out rather than written as an empty attribute. An
                // absent attribute and an empty string therefore stay distinct in the file.
                // ExportProperty must also allow the property, so a context can suppress it even
                // when a value is set.
                writer.WriteAttributeString("StartCondition", entity.StartCondition);
            }

            //FlowPosition
            writer.WriteAttributeString("FlowPosition", XmlConvert.ToString(entity.FlowPosition));
        }
        #endregion

        #region override public void WriteXmiReferenceAttributes(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// Writes XMI Attributes for ReferenceType properties. Attributes are written by the XmlWriter writer.
        /// For writing Value properties (e.g. strings, numbers, enums) use the WriteXmiValueAttributes method.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiReferenceAttributes(UseCaseFlowRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Inherited reference attributes are written before the flow's own step references.
            // Every override in this class delegates to the same element revision exporter for the
            // shared part, so a change there reaches flows, steps and other element revisions
            // alike.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            //ResumeStep
            UseCaseFlowStepRevision resumeStep = entity.GetResumeStep(context.RevisionExportCache);

            // A flow may have no resume step, and then the ResumeStep attribute is omitted
            // altogether. The lookup goes through RevisionExportCache, so the step returned
            // belongs to the same revision snapshot as the flow.
            if (resumeStep != null)
            {
                // The value is the step's XMI id, built by the step exporter as entity type name
                // plus step id, for example "UseCaseFlowStep_42". This must match the id that
                // exporter writes on the step element itself, or the reference will not resolve.
                writer.WriteAttributeString("ResumeStep", context.UseCaseFlowStepRevisionExportInstance.GetXmiId(resumeStep, context));
            }

            //StartStep
            UseCaseFlowStepRevision startStep = entity.GetStartStep(context.RevisionExportCache);

            // The StartStep attribute is also optional and is omitted when the flow has no start
            // step.
            if (startStep != null)
            {
                // The start step is resolved through the step exporter's GetXmiId, so the format
                // stays consistent with ResumeStep and with the step element's own id.
                writer.WriteAttributeString("StartStep", context.UseCaseFlowStepRevisionExportInstance.GetXmiId(startStep, context));
            }
        }
        #endregion

        #region public override void WriteFileStreamReferences(UseCaseFlowRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes FileStreamProperty references (if any).
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteFileStreamReferences(UseCaseFlowRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // A flow has no file streams of its own. Both file-stream methods only pass through to
            // the element revision exporter.
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        #endregion

        #region public override void WriteFileStreams(UseCaseFlowRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes foreign files to FileStreams folder (if any).
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteFileStreams(UseCaseFlowRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Writing any foreign files is left entirely to the element revision exporter. Nothing
            // here is specific to flows.
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        #endregion

        #region public override void WriteXmiObjectElements(UseCaseFlowRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes XMI ObjectElements for any collections and composite objects.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiObjectElements(UseCaseFlowRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Flows add no object elements of their own, so the shared element exporter writes all
            // of them.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        #endregion

        #region MarkDependencies(UseCaseFlowRevision, EntityIdentifier, ExportContextBase)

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
        public override void MarkDependencies(UseCaseFlowRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The shared element dependencies are marked first. The resume and start steps are
            // marked next so that the step ids written as ResumeStep and StartStep point to
            // elements that are also exported.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // The identifier is null when the flow has no resume step. That is the same case in
            // which WriteXmiReferenceAttributes writes no ResumeStep attribute.
            EntityIdentifier resumeStepIdentifier = this.GetAssociatedResumeStepIdentifier(entity, context);

            // Nothing is marked when there is no resume step. Passing null here would fail when
            // the code reads Type.
            if (resumeStepIdentifier != null)
            {
                // The exporter is chosen by the step's runtime type rather than hard-wired to the
                // step exporter. Subclasses of the step revision therefore get their own exporter.
                context.GetExporterInstance(resumeStepIdentifier.Type).MarkForExport(resumeStepIdentifier, context);
            }

            // The start step gets the same null-aware treatment as the resume step.
            EntityIdentifier startStepIdentifier = this.GetAssociatedStartStepIdentifier(entity, context);

            // When there is no start step nothing is marked and no StartStep attribute is written,
            // so the marks and the references stay in line.
            if (startStepIdentifier != null)
            {
                // When a flow's resume step and start step are the same step, it is marked twice.
                // This relies on MarkForExport accepting a step that is already marked.
                context.GetExporterInstance(startStepIdentifier.Type).MarkForExport(startStepIdentifier, context);
            }
        }
        #endregion

        #region override MarkChildren(UseCaseFlowRevision, EntityIdentifier, ExportContextBase)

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
        public override void MarkChildren(UseCaseFlowRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The flow adds no child aggregations of its own, so only the element's children are
            // marked.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        #endregion

        #region public override string GetUuid(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// Gets the UUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the UUID. Please note, that revisioning is only supported with UUIDs.
        /// The UUID may also be the primary key of the entity. If no UUID is available the key may use another algorithm.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(UseCaseFlowRevision entity, RevisionExportContext context)
        {
            // UUID, OUID and CUID all come from the element revision exporter, so flows share one
            // identity scheme with other element revisions.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }
        #endregion

        #region public override string GetOuid(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// Gets the OUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the OUID. Please note, that revisioning is only supported with UUIDs.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(UseCaseFlowRevision entity, RevisionExportContext context)
        {
            // The OUID is delegated the same way as the UUID.
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }
        #endregion

        #region public override string GetCuid(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// Gets the CUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the CUID. Please note, that revisioning is only supported with UUIDs.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(UseCaseFlowRevision entity, RevisionExportContext context)
        {
            // The CUID is delegated the same way as the UUID.
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }
        #endregion

        #region public override object GetEntityIdentifier(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// Gets encapsulation information for the serialized entity.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The encapsulation information.</returns>
        public override object GetEntityIdentifier(UseCaseFlowRevision entity, RevisionExportContext context)
        {
            // The identifier is the id of the flow itself, not of the revision. All revisions of
            // one flow therefore share this identifier and the XMI id built from it.
            return entity.UseCaseFlowId;
        }
        #endregion

        #region GetXmiId(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// Gets the Xmi ID, which will identify the entity in a XmiExport.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The Xmi ID.</returns>
        public override string GetXmiId(UseCaseFlowRevision entity, RevisionExportContext context)
        {
            // The type name comes from the RevisionedEntityTypeAttribute on the revision class, so
            // the exported name is the revisioned entity's, not the revision wrapper's.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
              RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The XMI id is the entity type name followed by the flow id, for example
            // "UseCaseFlow_17". Step references elsewhere are built in the same format.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }
        #endregion

        #region public override void WriteTypeAttribute(UseCaseFlowRevision, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes the XmiType attribute.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="xmlWriter">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteTypeAttribute(UseCaseFlowRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The type attribute uses the same revisioned entity type name as the XMI id, so the
            // id and xmi:type always name the same type.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
              RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute lives in the XMI namespace. WriteQualifiedName then adds the
            // prefix of the entities namespace to the type name.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The entities namespace must already be in scope on the writer, because
            // WriteQualifiedName needs a prefix bound to it.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        #endregion

        #region private EntityIdentifier GetAssociatedResumeStepIdentifier(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// Builds the resume step's identifier from the step's runtime type and its export
        /// identifier. It returns null when the flow has no resume step.
        /// </summary>
        private EntityIdentifier GetAssociatedResumeStepIdentifier(UseCaseFlowRevision entity, RevisionExportContext context)
        {
            // This reads through RevisionExportCache, the same way WriteXmiReferenceAttributes
            // does, so marking and writing see the same step.
            UseCaseFlowStepRevision relatedEntity = entity.GetResumeStep(context.RevisionExportCache);
            return (relatedEntity != null)
              ? new EntityIdentifier(relatedEntity.GetType(), EntityManager.GetIdentifier(relatedEntity, context))
              : null;
        }
        #endregion

        #region override public UseCaseFlowRevision GetEntity(EntityIdentifier, ExportContextBase)

        /// <summary>
        /// Returns the revisioned entity for the specified entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">EntityIdentifier of the entity.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The entity.</returns>
        public override UseCaseFlowRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base lookup loads the revision. Stamping the context's revision point on it
            // afterwards makes later step lookups resolve against that point.
            UseCaseFlowRevision revisionEntity = base.GetEntity(entityIdentifier, context);
            // This must run before the entity is returned, because GetResumeStep and GetStartStep
            // are called on this entity later in the export.
            revisionEntity.ContextRevisionPointId = context.ContextRevisionPointId;
            return revisionEntity;
        }
        #endregion

        #region private EntityIdentifier GetAssociatedStartStepIdentifier(UseCaseFlowRevision, ExportContextBase)

        /// <summary>
        /// This is the start-step counterpart of GetAssociatedResumeStepIdentifier and returns null
        /// when the flow has no start step.
        /// </summary>
        private EntityIdentifier GetAssociatedStartStepIdentifier(UseCaseFlowRevision entity, RevisionExportContext context)
        {
            // The start step is looked up through the same cache, so its identifier matches the
            // StartStep reference that gets written.
            UseCaseFlowStepRevision relatedEntity = entity.GetStartStep(context.RevisionExportCache);
            return (relatedEntity != null)
              ? new EntityIdentifier(relatedEntity.GetType(), EntityManager.GetIdentifier(relatedEntity, context))
              : null;
        }
        #endregion
    }
}
