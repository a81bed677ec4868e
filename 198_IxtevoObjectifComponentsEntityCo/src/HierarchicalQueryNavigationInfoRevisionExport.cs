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
    /// Definition of a  <see cref="HierarchicalQueryNavigationInfoRevision" /> export.
    /// </summary>
    public class HierarchicalQueryNavigationInfoRevisionExport : EntityRevisionExportBase<HierarchicalQueryNavigationInfoRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writing of value attribute information
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryNavigationInfoRevision"/> to get value information from</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write information to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiValueAttributes(HierarchicalQueryNavigationInfoRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // NavigationPath is always written, even when other values are left out by the
            // context.
            writer.WriteAttributeString("NavigationPath", entity.NavigationPath);
            if (ExportProperty("SourceArtifactPropertyName", context))
            {
                if (entity.SourceArtifactPropertyName != null)
                {
                    // Optional values appear only when the context permits them and they are not
                    // null; a missing attribute means excluded or null.
                    writer.WriteAttributeString("SourceArtifactPropertyName", entity.SourceArtifactPropertyName);
                }
            }

            if (ExportProperty("Color", context))
            {
                if (entity.Color != null)
                {
                    // Color is written as a number through XmlConvert, in invariant form.
                    writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color.Value));
                }
            }

            if (ExportProperty("WhereConditions", context))
            {
                if (entity.WhereConditions != null)
                {
                    writer.WriteAttributeString("WhereConditions", entity.WhereConditions);
                }
            }
        }

        /// <summary>
        /// Writing of reference attribute information
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryNavigationInfoRevision"/> to get reference information from</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write references to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiReferenceAttributes(HierarchicalQueryNavigationInfoRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The target query is written without a null check, unlike the optional query join of
            // a property; MarkDependencies also treats it as always present.
            writer.WriteAttributeString("TargetQuery", context.HierarchicalQueryRevisionExportInstance.GetXmiId(entity.GetTargetQuery(context.RevisionExportCache), context));
        }

        /// <summary>
        /// Writing of references to filestreams of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryNavigationInfoRevision"/> to get filestream reference information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write references to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteFileStreamReferences(HierarchicalQueryNavigationInfoRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writing all files and cuts for a set of specific of entity instances
        /// </summary>
        /// <param name="entity">Instances of <see cref="HierarchicalQueryNavigationInfoRevision"/> to write cut and filestream information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to content to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteFileStreams(HierarchicalQueryNavigationInfoRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writes the element of child objects to export
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryNavigationInfoRevision"/> to return child element information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write child objects to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiObjectElements(HierarchicalQueryNavigationInfoRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Marks for export all dependencies (relation but no composition to an <see cref="HierarchicalQueryNavigationInfoRevision"/>) of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryNavigationInfoRevision"/> to be checked for dependencies</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="context">Context, to be used for export</param>
        public override void MarkDependencies(HierarchicalQueryNavigationInfoRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // A navigation info without a parent hierarchical query gets a null identifier here,
            // and the next lines dereference it.
            EntityIdentifier parentIdentifier = GetParentHierarchicalQueryIdentifier(entity, context);
            // HasParent tells the exporter to write this entity inside its parent and not at top
            // level.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
            // "QueryNavigationInfos" has to match the parent query's child collection name in the
            // exchange format.
            AddMarkedChildEntity(parentIdentifier, "QueryNavigationInfos", entityIdentifier, context);
            // The target query is marked so the TargetQuery reference written by
            // WriteXmiReferenceAttributes resolves inside the same export file.
            EntityIdentifier theAssociatedTargetQueryIdentifier = GetAssociatedTargetQueryIdentifier(entity, context);
            // With no null check here, a null target query fails on the next dereference.
            context.GetExporterInstance(theAssociatedTargetQueryIdentifier.Type).MarkForExport(theAssociatedTargetQueryIdentifier, context);
        }

        /// <summary>
        /// Marks for export all child entites (composition to an entity) of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryNavigationInfoRevision"/> to be checked for child entities</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="context">Context, to be used for export</param>
        public override void MarkChildren(HierarchicalQueryNavigationInfoRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Gets unique identifier of an entity instance
        /// </summary>
        /// <param name="entity">Instance of entity to get unique identifier from</param>
        /// <param name="context">Context, this function is called in</param>
        /// <returns>Returns the unique identifier of entity instance</returns>
        public override string GetUuid(HierarchicalQueryNavigationInfoRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns the identifier of the parent entity instance of a specific entity instance
        /// </summary>
        /// <param name="entity">Entity instance to get parent identifier</param>
        /// <param name="context">Context to search parent entity for entity instance</param>
        /// <returns>Returns identifier information of parent entity</returns>
        private static EntityIdentifier GetParentHierarchicalQueryIdentifier(HierarchicalQueryNavigationInfoRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetHierarchicalQuery(context.RevisionExportCache);
            if (parent != null)
            {
                // The runtime type is stored so GetExporterInstance can select the right exporter.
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
        public override string GetOuid(HierarchicalQueryNavigationInfoRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns the identifier of the associated TargetQuery entity instance of a HierarchicalQueryNavigationInfoRevision entity<br/>
        /// May be null, if TargetQuery entity instance is not attached to HierarchicalQueryNavigationInfoRevision
        /// </summary>
        /// <param name="entity">HierarchicalQueryNavigationInfoRevision entity instance to get associated TargetQuery entity identifier</param>
        /// <param name="context">Context to search associated TargetQuery entity type for HierarchicalQueryNavigationInfoRevision entity instance</param>
        /// <returns>Returns associated TargetQuery entity instance of HierarchicalQueryNavigationInfoRevision entity instance</returns>
        private EntityIdentifier GetAssociatedTargetQueryIdentifier(HierarchicalQueryNavigationInfoRevision entity, RevisionExportContext context)
        {
            var targetQuery = entity.GetTargetQuery(context.RevisionExportCache);
            if (targetQuery == null)
            {
                return null;
            }

            // The identifier holds the runtime type of the target query, which selects its
            // exporter.
            return new EntityIdentifier(targetQuery.GetType(), EntityManager.GetIdentifier(targetQuery, context));
        }

        /// <summary>
        /// Gets casual identifier of an entity instance
        /// </summary>
        /// <param name="entity">Instance of entity to get casual identifier</param>
        /// <param name="context">Context, this function is called in</param>
        /// <returns>Returns the casual identifier of entity instance</returns>
        public override string GetCuid(HierarchicalQueryNavigationInfoRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets identifier of entity instance based on type
        /// </summary>
        /// <param name="entity">Instance of entity to get identifier from</param>
        /// <param name="context">Context to search for entity identifier in</param>
        /// <returns>Returns identifier of entity</returns>
        public override object GetEntityIdentifier(HierarchicalQueryNavigationInfoRevision entity, RevisionExportContext context)
        {
            // This id supplies the suffix of the XMI id, so it must be unique within the entity
            // type.
            return entity.HierarchicalQueryNavigationInfoId;
        }

        /// <summary>
        /// Returns XMI identifier of  <see cref="HierarchicalQueryNavigationInfoRevision" /> entity
        /// </summary>
        /// <param name="entity">Entity instance to get XMI identifier of</param>
        /// <param name="context">Context to search entity ids in</param>
        /// <returns>Returns XMI identifier of entity instance</returns>
        public override string GetXmiId(HierarchicalQueryNavigationInfoRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute theRevisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, a HierarchicalQueryNavigationInfo entity type with id 7 gives
            // "HierarchicalQueryNavigationInfo_7".
            return string.Format("{0}_{1}", theRevisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writing type attribute for an entity instance
        /// </summary>
        /// <param name="entity">Entity instance to write type attribute information from</param>
        /// <param name="xmlWriter">The instance of the <see cref="System.Xml.XmlWriter" /> to write type attribute to</param>
        /// <param name="context">Context, this function is called in</param>
        public override void WriteTypeAttribute(HierarchicalQueryNavigationInfoRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute theRevisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute uses the XMI namespace, and its value is a QName in the entities
            // namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(theRevisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Returns an instance of <see cref="HierarchicalQueryNavigationInfoRevision"/> by an specific entity identifier
        /// </summary>
        /// <param name="entityIdentifier">Identifier of entity instace to be returned</param>
        /// <param name="context">Export context to search for <see cref="HierarchicalQueryNavigationInfoRevision"/> in</param>
        /// <returns>Instance of <see cref="HierarchicalQueryNavigationInfoRevision"/></returns>
        public override HierarchicalQueryNavigationInfoRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var result = base.GetEntity(entityIdentifier, context);
            // The revision point of the context is set on the loaded entity so the related lookups
            // done through the cache read the same revision.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }
    }
}
