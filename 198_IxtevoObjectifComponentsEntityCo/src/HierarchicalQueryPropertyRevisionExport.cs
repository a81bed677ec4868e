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
    /// Definition of a  <see cref="HierarchicalQueryPropertyRevision" /> export.
    /// </summary>
    public class HierarchicalQueryPropertyRevisionExport : EntityRevisionExportBase<HierarchicalQueryPropertyRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writing of value attribute information
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryPropertyRevision"/> to get value information from</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write information to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiValueAttributes(HierarchicalQueryPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Values that are always written (names, enums, position and flags) come first, so
            // every exported property has these attributes whatever the context allows.
            writer.WriteAttributeString("DisplayName", entity.DisplayName);
            writer.WriteAttributeString("PropertyName", entity.PropertyName);
            writer.WriteAttributeString("PropertyKind", context.XmlEnumConvert.ToString(entity.PropertyKind));
            // Optional values are written only when the context permits the property and the value
            // is not null; a missing attribute therefore means either "excluded" or "null".
            if (ExportProperty("SortIndex", context))
            {
                if (entity.SortIndex != null)
                {
                    // XmlConvert gives culture-independent text, so the number reads back the same
                    // on any machine locale.
                    writer.WriteAttributeString("SortIndex", XmlConvert.ToString(entity.SortIndex.Value));
                }
            }

            // Enum values go through the context's converter instead of ToString(), so the XML
            // names stay in step with the converter the context uses.
            writer.WriteAttributeString("SortOrder", context.XmlEnumConvert.ToString(entity.SortOrder));
            writer.WriteAttributeString("DateTimeFormat", context.XmlEnumConvert.ToString(entity.DateTimeFormat));
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
            if (ExportProperty("CalculatedPropertyFullTypeName", context))
            {
                if (entity.CalculatedPropertyFullTypeName != null)
                {
                    writer.WriteAttributeString("CalculatedPropertyFullTypeName", entity.CalculatedPropertyFullTypeName);
                }
            }

            if (ExportProperty("LayoutSettings", context))
            {
                if (entity.LayoutSettings != null)
                {
                    writer.WriteAttributeString("LayoutSettings", entity.LayoutSettings);
                }
            }

            // The booleans are written as "true" or "false" by XmlConvert, never in the locale's
            // form.
            writer.WriteAttributeString("IsReadOnly", XmlConvert.ToString(entity.IsReadOnly));
            writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
        }

        /// <summary>
        /// Writing of reference attribute information
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryPropertyRevision"/> to get reference information from</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write references to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiReferenceAttributes(HierarchicalQueryPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The query join is optional; when it is null, no QueryJoin attribute is written at
            // all, which keeps this in line with MarkDependencies, where it is also skipped.
            HierarchicalQueryJoinRevision theQueryJoin = entity.GetQueryJoin(context.RevisionExportCache);
            if (theQueryJoin != null)
            {
                // The reference holds the join's XMI id, so it resolves only if the join itself is
                // exported, which MarkDependencies makes sure of.
                writer.WriteAttributeString("QueryJoin", context.HierarchicalQueryJoinRevisionExportInstance.GetXmiId(theQueryJoin, context));
            }
        }

        /// <summary>
        /// Writing of references to filestreams of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryPropertyRevision"/> to get filestream reference information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write references to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteFileStreamReferences(HierarchicalQueryPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writing all files and cuts for a set of specific of entity instances
        /// </summary>
        /// <param name="entity">Instances of <see cref="HierarchicalQueryPropertyRevision"/> to write cut and filestream information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to content to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteFileStreams(HierarchicalQueryPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writes the element of child objects to export
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryPropertyRevision"/> to return child element information from</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="writer">Instance of <see cref="XmlWriter"/> to write child objects to</param>
        /// <param name="context">Context, to be used for export</param>
        public override void WriteXmiObjectElements(HierarchicalQueryPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Marks for export all dependencies (relation but no composition to an <see cref="HierarchicalQueryPropertyRevision"/>) of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryPropertyRevision"/> to be checked for dependencies</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="context">Context, to be used for export</param>
        public override void MarkDependencies(HierarchicalQueryPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent lookup returns null when no hierarchical query is found; the lines below
            // dereference it, so a property without a parent query fails here.
            EntityIdentifier parentIdentifier = GetParentHierarchicalQueryIdentifier(entity, context);
            // HasParent is set before the parent is marked, so this entity is written as a child
            // under "QueryProperties" and not as a top-level element.
            entityIdentifier.HasParent = true;
            // The parent is marked through the exporter registered for its runtime type, so the
            // revisioned parent type decides which exporter handles it.
            context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
            // The collection name must match the parent's child collection name in the exchange
            // format, or the child lands in the wrong place on import.
            AddMarkedChildEntity(parentIdentifier, "QueryProperties", entityIdentifier, context);
            EntityIdentifier theAssociatedQueryJoinIdentifier = GetAssociatedQueryJoinIdentifier(entity, context);
            // Only a join that is present is marked; this matches the null check in
            // WriteXmiReferenceAttributes.
            if (theAssociatedQueryJoinIdentifier != null)
            {
                context.GetExporterInstance(theAssociatedQueryJoinIdentifier.Type).MarkForExport(theAssociatedQueryJoinIdentifier, context);
            }
        }

        /// <summary>
        /// Marks for export all child entites (composition to an entity) of a specific entity instance
        /// </summary>
        /// <param name="entity">Instance of <see cref="HierarchicalQueryPropertyRevision"/> to be checked for child entities</param>
        /// <param name="entityIdentifier">Identifier of the entity instance</param>
        /// <param name="context">Context, to be used for export</param>
        public override void MarkChildren(HierarchicalQueryPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Gets unique identifier of an entity instance
        /// </summary>
        /// <param name="entity">Instance of entity to get unique identifier from</param>
        /// <param name="context">Context, this function is called in</param>
        /// <returns>Returns the unique identifier of entity instance</returns>
        public override string GetUuid(HierarchicalQueryPropertyRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid all go through XmlConvert so they have the same invariant text
            // form in every file.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns the identifier of the parent entity instance of a specific entity instance
        /// </summary>
        /// <param name="entity">Entity instance to get parent identifier</param>
        /// <param name="context">Context to search parent entity for entity instance</param>
        /// <returns>Returns identifier information of parent entity</returns>
        private static EntityIdentifier GetParentHierarchicalQueryIdentifier(HierarchicalQueryPropertyRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetHierarchicalQuery(context.RevisionExportCache);
            if (parent != null)
            {
                // The identifier holds the runtime type, which is what GetExporterInstance picks
                // the exporter by.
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
        public override string GetOuid(HierarchicalQueryPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns the identifier of the associated query join entity instance of a HierarchicalQueryPropertyRevision entity<br/>
        /// May be null, if query join entity instance is not attached to HierarchicalQueryPropertyRevision
        /// </summary>
        /// <param name="entity">HierarchicalQueryPropertyRevision entity instance to get associated query join entity identifier</param>
        /// <param name="context">Context to search associated query join entity type for HierarchicalQueryPropertyRevision entity instance</param>
        /// <returns>Returns associated query join entity instance of HierarchicalQueryPropertyRevision entity instance</returns>
        private EntityIdentifier GetAssociatedQueryJoinIdentifier(HierarchicalQueryPropertyRevision entity, RevisionExportContext context)
        {
            var joinExpr = entity.GetQueryJoin(context.RevisionExportCache);
            if (joinExpr == null)
            {
                return null;
            }

            return new EntityIdentifier(joinExpr.GetType(), EntityManager.GetIdentifier(joinExpr, context));
        }


        /// <summary>
        /// Gets casual identifier of an entity instance
        /// </summary>
        /// <param name="entity">Instance of entity to get casual identifier</param>
        /// <param name="context">Context, this function is called in</param>
        /// <returns>Returns the casual identifier of entity instance</returns>
        public override string GetCuid(HierarchicalQueryPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets identifier of entity instance based on type
        /// </summary>
        /// <param name="entity">Instance of entity to get identifier from</param>
        /// <param name="context">Context to search for entity identifier in</param>
        /// <returns>Returns identifier of entity</returns>
        public override object GetEntityIdentifier(HierarchicalQueryPropertyRevision entity, RevisionExportContext context)
        {
            // This id forms the suffix of the XMI id, so it has to be unique within the entity
            // type for references to resolve.
            return entity.HierarchicalQueryPropertyId;
        }

        /// <summary>
        /// Returns XMI identifier of  <see cref="HierarchicalQueryPropertyRevision" /> entity
        /// </summary>
        /// <param name="entity">Entity instance to get XMI identifier of</param>
        /// <param name="context">Context to search entity ids in</param>
        /// <returns>Returns XMI identifier of entity instance</returns>
        public override string GetXmiId(HierarchicalQueryPropertyRevision entity, RevisionExportContext context)
        {
            // The name comes from the RevisionedEntityTypeAttribute's entity type, not from the
            // revision class, so the XMI ids name the plain entity type.
            RevisionedEntityTypeAttribute theRevisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // An entity type named HierarchicalQueryProperty with id 42 gives
            // "HierarchicalQueryProperty_42".
            return string.Format("{0}_{1}", theRevisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writing type attribute for an entity instance
        /// </summary>
        /// <param name="entity">Entity instance to write type attribute information from</param>
        /// <param name="xmlWriter">The instance of the <see cref="System.Xml.XmlWriter" /> to write type attribute to</param>
        /// <param name="context">Context, this function is called in</param>
        public override void WriteTypeAttribute(HierarchicalQueryPropertyRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute theRevisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type attribute sits in the XMI namespace, and its value is a QName, so the
            // writer declares or reuses a prefix for the entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // As with GetXmiId, the type is the attribute's entity type, so revisions are typed as
            // their base entity.
            xmlWriter.WriteQualifiedName(theRevisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Returns an instance of <see cref="HierarchicalQueryPropertyRevision"/> by an specific entity identifier
        /// </summary>
        /// <param name="entityIdentifier">Identifier of entity instace to be returned</param>
        /// <param name="context">Export context to search for <see cref="HierarchicalQueryPropertyRevision"/> in</param>
        /// <returns>Instance of <see cref="HierarchicalQueryPropertyRevision"/></returns>
        public override HierarchicalQueryPropertyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The entity from the base lookup is stamped with the context's revision point, so the
            // getters called later on it resolve related records at that same point.
            var result = base.GetEntity(entityIdentifier, context);
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }
    }
}
