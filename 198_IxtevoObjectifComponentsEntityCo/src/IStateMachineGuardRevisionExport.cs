using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{

    /// <summary>
    /// Exports a saved guard revision, which always belongs to a transition type.
    /// </summary>
    public class IStateMachineGuardRevisionExport : EntityRevisionExportBase<IStateMachineGuardRevision, RevisionExportContext>
    {

        #region Xmi export

        /// <summary>
        /// Write values to the xmi file as this is the element defining a value.
        /// </summary>
        public override void WriteXmiValueAttributes(IStateMachineGuardRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // ErrorDescription is optional: it is left out when the context excludes the property
            // or when it is null.
            if (ExportProperty("ErrorDescription", context) && (entity.ErrorDescription != null))
            {
                writer.WriteAttributeString("ErrorDescription", entity.ErrorDescription);
            }
            // These two attributes are written unconditionally, unlike ErrorDescription.
            writer.WriteAttributeString("XmlConfiguration", entity.XmlConfiguration);
            writer.WriteAttributeString("FullTypeName", entity.FullTypeName);
        }

        /// <summary>
        /// Write references to other entities to the xmi file
        /// </summary>
        public override void WriteXmiReferenceAttributes(IStateMachineGuardRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(IStateMachineGuardRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        public override void WriteFileStreams(IStateMachineGuardRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {

        }

        public override void WriteXmiObjectElements(IStateMachineGuardRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
        }

        #endregion Xmi export

        #region Dependencies and Children

        /// <summary>
        /// Mark the entity and its dependencies for including them in the export.
        /// If an association class is not marked for export, the referencing element will be exported without reference to the association class. 
        /// </summary>
        public override void MarkDependencies(IStateMachineGuardRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            //Associations
            EntityIdentifier transitionType = GetParentTransitionTypeIdentifier(entity, context);

            // Unlike the event and action exporters, there is no null check: a guard without a
            // transition type makes transitionType null and the Type access below throws.
            entityIdentifier.HasParent = true;

            // The parent transition type is marked first so that it is in the export before the
            // guard is linked under it.
            context.GetExporterInstance(transitionType.Type).MarkForExport(transitionType, context);

            // Links the guard under the transition's "Guards" list; the name must match the
            // parent's member for the link to survive import.
            AddMarkedChildEntity(transitionType, "Guards", entityIdentifier, context);
            //Associations
        }

        /// <summary>
        /// Mark the children for inclusion in the export.
        /// Child classes references the parent class via a Parent reference or via a reference in the parent class that survives the export if a ReferenceAttribute is available.
        /// Otherwise referenceas to the parent is missing in the export. 
        /// These references are added into the list in the abstract base class.
        /// </summary>
        public override void MarkChildren(IStateMachineGuardRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(IStateMachineGuardRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(IStateMachineGuardRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(IStateMachineGuardRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(IStateMachineGuardRevision entity, RevisionExportContext context)
        {
            // The guard's key becomes the second half of its XMI id, so it must be unique among
            // guards.
            return entity.IStateMachineGuardId;
        }

        public override string GetXmiId(IStateMachineGuardRevision entity, RevisionExportContext context)
        {
            var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, type "StateMachineGuard" with key 7 gives "StateMachineGuard_7".
            return string.Format("{0}_{1}", revisionedEntityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(IStateMachineGuardRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The qualified name needs context.EntitiesNamespace declared in scope, or the writer
            // cannot find a prefix.
            xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        #endregion Dependencies and Children

        #region Parent Identifiers
        private static EntityIdentifier GetParentTransitionTypeIdentifier(IStateMachineGuardRevision entity, RevisionExportContext context)
        {
            ITransitionTypeRevision revisedEntity = entity.GetTransitionType(context.RevisionExportCache);
            return revisedEntity == null
                ? null
                : new EntityIdentifier(revisedEntity.GetType(), EntityManager.GetIdentifier(revisedEntity, context));
        }

        #endregion Parent Identifiers

        #region Get entities
        public override IStateMachineGuardRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var retEntity = base.GetEntity(entityIdentifier, context);
            // The revision point is set so that GetTransitionType on this entity resolves against
            // the exported revision.
            retEntity.ContextRevisionPointId = context.ContextRevisionPointId;
            return retEntity;
        }

        #endregion Get entities

    }

}
