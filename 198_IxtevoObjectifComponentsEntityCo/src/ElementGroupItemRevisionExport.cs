namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Implements the XML export and import functionality for <see cref="ElementGroupItemRevision"/> entities.
    /// </summary> 
    public class ElementGroupItemRevisionExport : EntityRevisionExportBase<ElementGroupItemRevision, RevisionExportContext>
    {
        #region Implementation of XmiEntityExport

        /// <summary>
        /// Writes the XML attributes which have link kind value (simple types) to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="entity">The entity copy.</param>
        /// <param name="writer">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        /// <remarks>
        /// Through this method entities can add own attributes using the XmlWriter.
        /// Base attribute Parent has to be written with the ID of the parent node. 
        /// It has to be written optional, as 1:N relationships can
        /// be defined by writing the ID of the parent node at the child node as well.
        /// In this case the parent Id for each node has to be empty CompareAs if it has children.
        /// If the tag is not optional base.WriteParentAttribute(element, entity.Parent) has to be called.
        /// For simple attributes use the XmlWriter which will be given as a parameter to the method.
        /// </remarks>  
        public override void WriteXmiValueAttributes(ElementGroupItemRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writes the XML attributes which have linksingle or linkmulti kind value (reference types) using IDs to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        /// <remarks>
        /// For each property that has an link kind value (single or multi) (reference types) the referenced nodes have to be stored in an array
        /// of string values. After writing the array by use of base.WriteReferenceArray, the array will be cleared. It then can be reused for the
        /// next attribute export.
        /// </remarks>  
        public override void WriteXmiReferenceAttributes(ElementGroupItemRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The target is resolved through the element exporter, so the attribute holds the same
            // XMI-ID that the target's own node carries, and the file's references stay
            // consistent.
            IElementRevision groupItemTarget = entity.GetGroupItemTarget(context.RevisionExportCache);
            if (groupItemTarget != null)
            {
                writer.WriteAttributeString("GroupItemTarget", context.IElementRevisionExportInstance.GetXmiId(groupItemTarget, context));
            }
        }

        /// <summary>
        /// Write references to the file streams of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(ElementGroupItemRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writes the file streams of the specified entity if their IDs have been determined in <see cref="WriteFileStreamReferences"/>.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(ElementGroupItemRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writes the XML elements which represent 1:N relationships children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(ElementGroupItemRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Marks the entities for export to whom the specified entity has dependencies.
        /// </summary>
        /// <param name="entity">The entity. </param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(ElementGroupItemRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // No null check is made, because a group item always belongs to a group. An item
            // without a group would fail here when groupIdentifier.Type is read.
            var groupIdentifier = GetParentGroupIdentifier(entity, context); // Parent
            // This is set before the group is marked, so the item is treated as a child of its
            // group and not as a standalone root node.
            entityIdentifier.HasParent = true;
            // The parent group must be in the export. Otherwise the item would be written with no
            // container and could not be imported again.
            context.GetExporterInstance(groupIdentifier.Type).MarkForExport(groupIdentifier, context);
            // The item is registered under the group's "GroupItems" role so that the group's
            // exporter can write it as a nested child element.
            AddMarkedChildEntity(groupIdentifier, "GroupItems", entityIdentifier, context);

            // The target can be null, because the helper returns null when no target is found.
            // Like the pattern exporter, a missing target is skipped.
            var groupItemTargetIdentifier = this.GetAssociatedGroupItemTargetIdentifier(entity, context);
            if (groupItemTargetIdentifier != null)
            {
                context.GetExporterInstance(groupItemTargetIdentifier.Type).MarkForExport(groupItemTargetIdentifier, context);
            }
        }

        /// <summary>
        /// Marks the children of the specified entity for export.
        /// All entities who are children of the specified entity are marked for export. The children itsself have
        /// to mark their children for export too.
        /// </summary>
        /// <param name="entity">The entity. </param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(ElementGroupItemRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Gets the UUID of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>
        /// The UUID of the given entity.
        /// </returns>
        public override string GetUuid(ElementGroupItemRevision entity, RevisionExportContext context)
        {
            // XmlConvert gives the invariant, culture-independent XML form of the value, so
            // exports taken on different machines produce the same text.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Gets the original UUID of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>
        /// The original UUID of the given entity.
        /// </returns>
        public override string GetOuid(ElementGroupItemRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the checkout UUID of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>
        /// The checkout UUID of the given entity.
        /// </returns>
        public override string GetCuid(ElementGroupItemRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the entity identifier of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The entity identifier of the given entity.</returns>
        public override object GetEntityIdentifier(ElementGroupItemRevision entity, RevisionExportContext context)
        {
            // This raw identifier is also the suffix of the XMI-ID built in GetXmiId, so it must
            // be unique within the entity type.
            return entity.ElementGroupItemId;
        }

        /// <summary>
        /// Gets the XMI identifier of the specified entity.
        /// Note: The XMI-ID must be unique in the XMI file.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>
        /// The XMI-ID of the given entity.
        /// </returns>
        public override string GetXmiId(ElementGroupItemRevision entity, RevisionExportContext context)
        {
            // The name comes from the revisioned entity type attribute and not from the runtime
            // class, so the ID uses the entity name and not the revision class name.
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Example: entity name "ElementGroupItem" with identifier 42 gives
            // "ElementGroupItem_42". Uniqueness depends on the pair of type name and identifier.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the XMI type attribute to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="xmlWriter">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        public override void WriteTypeAttribute(ElementGroupItemRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes the attribute as xmi:type. The prefix is resolved from the XMI namespace
            // already declared on the writer.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // WriteQualifiedName looks up the prefix for EntitiesNamespace, so that namespace must
            // be declared in scope before this point.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Gets the parent group identifier.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="context">The context.</param>
        /// <returns>The parent group identifier</returns>
        private static EntityIdentifier GetParentGroupIdentifier(ElementGroupItemRevision entity, RevisionExportContext context)
        {
            // Note: ElementGroupItemRevision can never be used as a standalone item, but as part of ElementGroupRevision.
            // Thus callers do not check the result for null.
            var groupRevision = entity.GetGroup(context.RevisionExportCache);
            // A null result is passed on to the caller. MarkDependencies does not guard against
            // it.
            if (groupRevision != null)
            {
                return new EntityIdentifier(groupRevision.GetType(), EntityManager.GetIdentifier(groupRevision, context));
            }

            return null;
        }

        /// <summary>
        /// Loads the entity through the base class, then stamps it with the export's revision
        /// point. Later calls to the cache getters resolve related revisions against that point.
        /// </summary>
        public override ElementGroupItemRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var result = base.GetEntity(entityIdentifier, context);
            // This runs before the entity is returned, so every reference resolved afterwards sees
            // the same revision point.
            result.ContextRevisionPointId = context.ContextRevisionPointId;

            return result;
        }

        /// <summary>
        /// Returns null when the item has no target, so callers can skip marking that target.
        /// </summary>
        private EntityIdentifier GetAssociatedGroupItemTargetIdentifier(ElementGroupItemRevision entity, RevisionExportContext context)
        {
            var groupItemTargetRevision = entity.GetGroupItemTarget(context.RevisionExportCache);
            if (groupItemTargetRevision == null)
            {
                return null;
            }

            return new EntityIdentifier(groupItemTargetRevision.GetType(), EntityManager.GetIdentifier(groupItemTargetRevision, context));
        }
        #endregion
    }
}
