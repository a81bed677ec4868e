namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    #region Using
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using System;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System.Xml;
    #endregion Using

    /// <summary>
    /// Definition of a  <see cref="ProjectGroupTransitionTypeAvailibilityRevision" /> export.
    /// </summary>
    public class ProjectGroupTransitionTypeAvailibilityRevisionExport : EntityRevisionExportBase<ProjectGroupTransitionTypeAvailibilityRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writing of value attribute information
        /// </summary>
        /// <param name="entity">Instance of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> to get value information from</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write information to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiValueAttributes(ProjectGroupTransitionTypeAvailibilityRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writing of reference attribute information
        /// </summary>
        /// <param name="entity">Instance of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> to get reference information from</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write references to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiReferenceAttributes(ProjectGroupTransitionTypeAvailibilityRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The availability record has no value attributes of its own; its whole content is the
            // ProjectGroup reference, plus its placement under the parent transition type.
            writer.WriteAttributeString("ProjectGroup", context.ProjectGroupRevisionExportInstance.GetXmiId(entity.GetProjectGroup(context.RevisionExportCache), context));
        }

        /// <summary>
        /// Writing of references to filestreams of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> to get filestream reference information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write references to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteFileStreamReferences(ProjectGroupTransitionTypeAvailibilityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writing all files and cuts for a set of specific of entity instances
        /// </summary>
        /// <param name="entity">Instances of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> to write cut and filestream information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to content to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteFileStreams(ProjectGroupTransitionTypeAvailibilityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writes the element of child objects to export
        /// </summary>
        /// <param name="entity">Instance of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> to return child element information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write child objects to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiObjectElements(ProjectGroupTransitionTypeAvailibilityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Marks for export all dependencies (relation but no composition to an <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/>) of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> to be checked for dependencies</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="context">Context, to be used for export</param>
        public override void MarkDependencies(ProjectGroupTransitionTypeAvailibilityRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The transition type is the composition parent; if it is missing, the result is null
            // and is dereferenced two lines below.
            EntityIdentifier parentIdentifier = GetParentTransitionTypeIdentifier(entity, context);
            // HasParent must be set so the record is written nested in its transition type.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
            // "ProjectGroupAvailabilities" has to match the transition type's child collection
            // name in the exchange format.
            AddMarkedChildEntity(parentIdentifier, "ProjectGroupAvailabilities", entityIdentifier, context);
            // The project group is a plain reference, marked for export so the ProjectGroup id
            // written in the references resolves.
            EntityIdentifier theAssociatedProjectGroupIdentifier = GetAssociatedProjectGroupIdentifier(entity, context);
            // There is no null check, unlike the optional join of a property; a missing project
            // group fails here.
            context.GetExporterInstance(theAssociatedProjectGroupIdentifier.Type).MarkForExport(theAssociatedProjectGroupIdentifier, context);
        }

        /// <summary>
        /// Marks for export all child entites (composition to an entity) of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> to be checked for child entities</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="context">Context, to be used for export</param>
        public override void MarkChildren(ProjectGroupTransitionTypeAvailibilityRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Gets unique identifier of an entity instance
        /// </summary>
        /// <param name="entity">Instance of entity to get unique identifier from</param>
        /// <param name="context">Context, this function is called in</param>
        /// <returns>Returns the unique identifier of entity instance</returns>
        public override string GetUuid(ProjectGroupTransitionTypeAvailibilityRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns the identifier of the parent entity instance of a specific entity instance
        /// </summary>
        /// <param name="entity">Entity instance to get parent identifier</param>
        /// <param name="context">Context to search parent entity for entity instance</param>
        /// <returns>Returns identifier information of parent entity</returns>
        private static EntityIdentifier GetParentTransitionTypeIdentifier(ProjectGroupTransitionTypeAvailibilityRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetTransitionType(context.RevisionExportCache);
            if (parent != null)
            {
                // The parent's runtime type is what GetExporterInstance dispatches on.
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }

        /// <summary>
        /// Gets non-unique identifier of an entity instance
        /// </summary>
        /// <param name="entity">Instance of entity to get non-unique identifier</param>
        /// <param name="context">Context, this function is called in</param>
        /// <returns>Returns the non-unique identifier of entity instance</returns>
        public override string GetOuid(ProjectGroupTransitionTypeAvailibilityRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets casual identifier of an entity instance
        /// </summary>
        /// <param name="entity">Instance of entity to get casual identifier</param>
        /// <param name="context">Context, this function is called in</param>
        /// <returns>Returns the casual identifier of entity instance</returns>
        public override string GetCuid(ProjectGroupTransitionTypeAvailibilityRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns the identifier of the associated ProjectGroup entity instance of a ProjectGroupTransitionTypeAvailibilityRevision entity<br/>
        /// May be null, if ProjectGroup entity instance is not attached to ProjectGroupTransitionTypeAvailibilityRevision
        /// </summary>
        /// <param name="entity">ProjectGroupTransitionTypeAvailibilityRevision entity instance to get associated ProjectGroup entity identifier</param>
        /// <param name="context">Context to search associated ProjectGroup entity type for ProjectGroupTransitionTypeAvailibilityRevision entity instance</param>
        /// <returns>Returns associated ProjectGroup entity instance of ProjectGroupTransitionTypeAvailibilityRevision entity instance</returns>
        private EntityIdentifier GetAssociatedProjectGroupIdentifier(ProjectGroupTransitionTypeAvailibilityRevision entity, RevisionExportContext context)
        {
            var projectGroup = entity.GetProjectGroup(context.RevisionExportCache);
            if (projectGroup == null)
            {
                return null;
            }

            // The runtime type of the project group picks its exporter when it is marked.
            return new EntityIdentifier(projectGroup.GetType(), EntityManager.GetIdentifier(projectGroup, context));
        }

        /// <summary>
        /// Gets identifier of entity instance based on type
        /// </summary>
        /// <param name="entity">Instance of entity to get identifier from</param>
        /// <param name="context">Context to search for entity identifier in</param>
        /// <returns>Returns identifier of entity</returns>
        public override object GetEntityIdentifier(ProjectGroupTransitionTypeAvailibilityRevision entity, RevisionExportContext context)
        {
            // This id becomes the suffix of the XMI id, for example
            // "ProjectGroupTransitionTypeAvailibility_5" for id 5.
            return entity.ProjectGroupTransitionTypeAvailibilityId;
        }

        /// <summary>
        /// Returns XMI identifier of  <see cref="ProjectGroupTransitionTypeAvailibilityRevision" /> entity
        /// </summary>
        /// <param name="entity">Entity instance to get XMI identifier of</param>
        /// <param name="context">Context to search entity ids in</param>
        /// <returns>Returns XMI identifier of entity instance</returns>
        public override string GetXmiId(ProjectGroupTransitionTypeAvailibilityRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute theRevisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The prefix is the attribute's entity type name, so revisions share ids with their
            // plain entity type.
            return string.Format("{0}_{1}", theRevisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writing type attribute for an entity instance
        /// </summary>
        /// <param name="entity">Entity instance to write type attribute information from</param>
        /// <param name="xmlWriter">The instance of the <see cref="System.Xml.XmlWriter" /> to write type attribute to</param>
        /// <param name="context">Context, this function is called in</param>
        public override void WriteTypeAttribute(ProjectGroupTransitionTypeAvailibilityRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute theRevisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The type is written as a QName in the entities namespace under the XMI type
            // attribute.
            xmlWriter.WriteQualifiedName(theRevisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Returns an instance of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> by an specific entity identifier
        /// </summary>
        /// <param name="entityIdentifier">Identifier of entity instace to be returned</param>
        /// <param name="context">Export context to search for <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/> in</param>
        /// <returns>Instance of <see cref="ProjectGroupTransitionTypeAvailibilityRevision"/></returns>
        public override ProjectGroupTransitionTypeAvailibilityRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var result = base.GetEntity(entityIdentifier, context);
            // Setting the context revision point keeps the GetProjectGroup and GetTransitionType
            // lookups on the revision that is being exported.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }
    }
}
