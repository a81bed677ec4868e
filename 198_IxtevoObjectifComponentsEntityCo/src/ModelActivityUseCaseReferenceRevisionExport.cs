using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Export which serializes ModelActivityUseCaseReferenceRevision. Basic export for Revisions of ModelActivityUseCaseReference.
    /// </summary>
    public class ModelActivityUseCaseReferenceRevisionExport : EntityRevisionExportBase<ModelActivityUseCaseReferenceRevision, RevisionExportContext>
    {
        #region override public void WriteXmiValueAttributes(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Writes XMI Attributes for ValueType properties. Attributes are written by the XmlWriter writer.
        /// For writing Reference properties (IDs or UUIDs) use the WriteXmiReferenceAttributes method.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiValueAttributes(ModelActivityUseCaseReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }
        #endregion

        #region override public void WriteXmiReferenceAttributes(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Writes XMI Attributes for ReferenceType properties. Attributes are written by the XmlWriter writer.
        /// For writing Value properties (e.g. strings, numbers, enums) use the WriteXmiValueAttributes method.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiReferenceAttributes(ModelActivityUseCaseReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The use case is resolved through the revision cache and written by its XMI id.
            // Like the flow's step references it is null-guarded, so a reference with no
            // resolvable use case writes no UseCase attribute.
            IUseCaseRevision useCase = entity.GetUseCase(context.RevisionExportCache);
            if (useCase != null)
            {
                writer.WriteAttributeString("UseCase", context.IUseCaseRevisionExportInstance.GetXmiId(useCase, context));
            }
        }
        #endregion

        #region public override void WriteFileStreamReferences(ModelActivityUseCaseReferenceRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes FileStreamProperty references (if any).
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteFileStreamReferences(ModelActivityUseCaseReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        #endregion

        #region public override void WriteFileStreams(ModelActivityUseCaseReferenceRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes foreign files to FileStreams folder (if any).
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteFileStreams(ModelActivityUseCaseReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        #endregion

        #region public override void WriteXmiObjectElements(ModelActivityUseCaseReferenceRevision, EntityIdentifier, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes XMI ObjectElements for any collections and composite objects.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="entityIdentifier">EntityIdentifier of the entity to be serialized.</param>
        /// <param name="writer">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteXmiObjectElements(ModelActivityUseCaseReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        #endregion

        #region MarkDependencies(ModelActivityUseCaseReferenceRevision, EntityIdentifier, ExportContextBase)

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
        public override void MarkDependencies(ModelActivityUseCaseReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent activity identifier is null when GetModelActivity finds nothing. The
            // lines that follow read its Type without a check.
            EntityIdentifier parentEntityIdentifier = GetParentModelActivityIdentifier(entity, context);
            // Setting HasParent makes the exporter treat this reference as a child of its
            // activity, not as a top-level entity. MarkChildren relies on this and does nothing.
            entityIdentifier.HasParent = true;
            // The parent activity is marked first so that it is exported. The reference can then
            // be nested under it.
            context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
            // This registers the reference under the parent's "UseCaseReferences" collection, so
            // it is written inside the activity's element rather than on its own.
            base.AddMarkedChildEntity(parentEntityIdentifier, "UseCaseReferences", entityIdentifier, context);
            // The referenced use case is marked as well, so that the UseCase attribute written for
            // this reference points to an exported element.
            EntityIdentifier associatedUseCaseIdentifier = this.GetAssociatedUseCaseIdentifier(entity, context);
            // The exporter is selected by the use case's runtime type, because the reference is
            // held only as the IUseCaseRevision interface.
            if (associatedUseCaseIdentifier != null)
            {
                context.GetExporterInstance(associatedUseCaseIdentifier.Type).MarkForExport(associatedUseCaseIdentifier, context);
            }
        }
        #endregion

        #region override MarkChildren(ModelActivityUseCaseReferenceRevision, EntityIdentifier, ExportContextBase)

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
        public override void MarkChildren(ModelActivityUseCaseReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            //Since we have set HasParent in MarkDependencies, we don't need to do anything here.
        }
        #endregion

        #region public override string GetUuid(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Gets the UUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the UUID. Please note, that revisioning is only supported with UUIDs.
        /// The UUID may also be the primary key of the entity. If no UUID is available the key may use another algorithm.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(ModelActivityUseCaseReferenceRevision entity, RevisionExportContext context)
        {
            // Unlike the flow and step exporters, the identity values here come straight from the
            // revision's own Uuid, Ouid and Cuid, formatted with XmlConvert.
            return XmlConvert.ToString(entity.Uuid);
        }
        #endregion

        #region public override string GetOuid(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Gets the OUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the OUID. Please note, that revisioning is only supported with UUIDs.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(ModelActivityUseCaseReferenceRevision entity, RevisionExportContext context)
        {
            // The OUID is formatted the same way as the UUID.
            return XmlConvert.ToString(entity.Ouid);
        }
        #endregion

        #region public override string GetCuid(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Gets the CUID which has to be exported by this exporter with the specific type. This method may be overriden
        /// to provide a custom algorithm to create the CUID. Please note, that revisioning is only supported with UUIDs.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(ModelActivityUseCaseReferenceRevision entity, RevisionExportContext context)
        {
            // The CUID is formatted the same way as the UUID.
            return XmlConvert.ToString(entity.Cuid);
        }
        #endregion

        #region public override object GetEntityIdentifier(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Gets encapsulation information for the serialized entity.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The encapsulation information.</returns>
        public override object GetEntityIdentifier(ModelActivityUseCaseReferenceRevision entity, RevisionExportContext context)
        {
            // The identifier is the reference's own id, so the XMI id has the form
            // "ModelActivityUseCaseReference_5".
            return entity.ModelActivityUseCaseReferenceId;
        }
        #endregion

        #region GetXmiId(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Gets the Xmi ID, which will identify the entity in a XmiExport.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The Xmi ID.</returns>
        public override string GetXmiId(ModelActivityUseCaseReferenceRevision entity, RevisionExportContext context)
        {
            // The type name comes from the RevisionedEntityTypeAttribute, so the revision is
            // exported under its entity type's name.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
              RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The id is the type name and the reference id joined by an underscore, the same
            // pattern the other revision exporters use.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }
        #endregion

        #region public override void WriteTypeAttribute(ModelActivityUseCaseReferenceRevision, XmlWriter, ExportContextBase)

        /// <summary>
        /// Writes the XmiType attribute.
        /// </summary>
        /// <param name="entity">Entity to be serialized.</param>
        /// <param name="xmlWriter">Xml writer to be used.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        public override void WriteTypeAttribute(ModelActivityUseCaseReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The same attribute-derived type name is used for xmi:type.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
              RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute is written in the XMI namespace with a name qualified by the
            // entities namespace, which must already be bound on the writer.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        #endregion

        #region private static EntityIdentifier GetParentModelActivityIdentifier(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Builds the owning activity's identifier from its runtime type, or returns null when the
        /// reference has no activity.
        /// </summary>
        private static EntityIdentifier GetParentModelActivityIdentifier(ModelActivityUseCaseReferenceRevision entity, RevisionExportContext context)
        {
            // The parent activity is looked up through the revision cache, so it comes from the
            // same snapshot as the reference.
            ModelActivityRevision parentEntity = entity.GetModelActivity(context.RevisionExportCache);
            return (parentEntity != null)
              ? new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context))
              : null;
        }
        #endregion

        #region override public ModelActivityUseCaseReferenceRevision GetEntity(EntityIdentifier, ExportContextBase)

        /// <summary>
        /// Returns the revisioned entity for the specified entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">EntityIdentifier of the entity.</param>
        /// <param name="context">XmiExportContext to retrieve additional export informations.</param>
        /// <returns>The entity.</returns>
        public override ModelActivityUseCaseReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The revision is loaded, then stamped with the context's revision point before it is
            // used.
            ModelActivityUseCaseReferenceRevision entity = base.GetEntity(entityIdentifier, context);
            // GetModelActivity and GetUseCase are called on this entity later, so the revision
            // point has to be set here first.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
        #endregion

        #region private EntityIdentifier GetAssociatedUseCaseIdentifier(ModelActivityUseCaseReferenceRevision, ExportContextBase)

        /// <summary>
        /// Builds the identifier of the referenced use case, or returns null when the use case
        /// cannot be resolved.
        /// </summary>
        private EntityIdentifier GetAssociatedUseCaseIdentifier(ModelActivityUseCaseReferenceRevision entity, RevisionExportContext context)
        {
            // The use case is resolved through the same cache as the one used for the UseCase
            // attribute, so the mark and the written id agree.
            IUseCaseRevision relatedEntity = entity.GetUseCase(context.RevisionExportCache);
            return (relatedEntity != null)
              ? new EntityIdentifier(relatedEntity.GetType(), EntityManager.GetIdentifier(relatedEntity, context))
              : null;
        }
        #endregion
    }
}
