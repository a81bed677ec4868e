using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Implements the XML export and import functionality for <see cref="PatternRevision"/> entities.
    /// </summary> 
    public class PatternRevisionExport : EntityRevisionExportBase<PatternRevision, RevisionExportContext>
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
        public override void WriteXmiValueAttributes(PatternRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Patterns extend elements, so the element attributes are written first. The
            // pattern-specific attributes below are then added to the same XML start tag.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Rationale
            if (this.ExportProperty("Rationale", context) && entity.Rationale != null)
            {
                // String properties are written only when they are enabled for this export and are
                // not null. On import, a missing attribute therefore stands for null or excluded.
                writer.WriteAttributeString("Rationale", entity.Rationale);
            }

            // PatternKind
            writer.WriteAttributeString("PatternKind", context.XmlEnumConvert.ToString(entity.PatternKind));

            // PlaceholderConfiguration
            if (this.ExportProperty("PlaceholderConfiguration", context) && entity.PlaceholderConfiguration != null)
            {
                writer.WriteAttributeString("PlaceholderConfiguration", entity.PlaceholderConfiguration);
            }

            // ApplyCommandIsTopLevelCommandInContextMenu
            writer.WriteAttributeString("ApplyCommandIsTopLevelCommandInContextMenu", XmlConvert.ToString(entity.ApplyCommandIsTopLevelCommandInContextMenu));

            // ApplyCommandContextMenuGroupName
            if (this.ExportProperty("ApplyCommandContextMenuGroupName", context) && entity.ApplyCommandContextMenuGroupName != null)
            {
                writer.WriteAttributeString("ApplyCommandContextMenuGroupName", entity.ApplyCommandContextMenuGroupName);
            }

            // ApplyCommandContextMenuWeight
            writer.WriteAttributeString("ApplyCommandContextMenuWeight", XmlConvert.ToString(entity.ApplyCommandContextMenuWeight));

            // ApplyCommandLocalizations
            if (this.ExportProperty("ApplyCommandLocalizations", context) && entity.ApplyCommandLocalizations != null)
            {
                writer.WriteAttributeString("ApplyCommandLocalizations", entity.ApplyCommandLocalizations);
            }

            // ApplyCommandIcon
            if (this.ExportProperty("ApplyCommandIcon", context) && entity.ApplyCommandIcon != null)
            {
                // The byte array is Base64-encoded so the binary icon can sit inside an XML
                // attribute value.
                writer.WriteAttributeString("ApplyCommandIcon", Convert.ToBase64String(entity.ApplyCommandIcon));
            }

            // ApplyWithoutDialog
            writer.WriteAttributeString("ApplyWithoutDialog", XmlConvert.ToString(entity.ApplyWithoutDialog));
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
        public override void WriteXmiReferenceAttributes(PatternRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The base element references are written first, on the same start tag. All reference
            // attributes must be written before any child element is opened.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // ContextStereoType
            var contextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
            if (contextStereoType != null)
            {
                // Each reference uses the XMI-ID from the exporter of the referenced type, so it
                // matches the ID on that entity's own node.
                writer.WriteAttributeString("ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(contextStereoType, context));
            }

            // ElementToEditAfterApplyPattern
            var associatedElementRevision = entity.GetElementToEditAfterApplyPattern(context.RevisionExportCache);
            if (associatedElementRevision != null)
            {
                writer.WriteAttributeString("ElementToEditAfterApplyPattern", context.IElementRevisionExportInstance.GetXmiId(associatedElementRevision, context));
            }
            // FormToEditAfterApplyPattern
            var associatedFormRevision = entity.GetFormToEditAfterApplyPattern(context.RevisionExportCache);
            if (associatedFormRevision != null)
            {
                writer.WriteAttributeString("FormToEditAfterApplyPattern", context.FormRevisionExportInstance.GetXmiId(associatedFormRevision, context));
            }
        }

        /// <summary>
        /// Write references to the file streams of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(PatternRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the file streams of the specified entity if their IDs have been determined in <see cref="WriteFileStreamReferences"/>.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(PatternRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the XML elements which represent 1:N relationships children.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(PatternRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // The element children come first, then the pattern configurations. The order follows
            // the same base-then-derived pattern as the attribute methods.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // PatternElementConfigurations
            foreach (var childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "PatternElementConfigurations", context))
            {
                // The child's exporter is chosen by its runtime type, and the role name becomes
                // the element name that wraps the nested child.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "PatternElementConfigurations", writer, context);
            }
        }

        /// <summary>
        /// Marks the entities for export to whom the specified entity has dependencies.
        /// </summary>
        /// <param name="entity">The entity. </param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(PatternRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependencies of the element part are marked first. Each optional reference below is
            // marked only when it is present.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var contextStereoTypeIdentifier = this.GetAssociatedContextStereoTypeIdentifier(entity, context);
            if (contextStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(contextStereoTypeIdentifier.Type).MarkForExport(contextStereoTypeIdentifier, context);
            }
            var associatedElementRevisionIdentifier = this.GetAssociatedElementToEditAfterApplyPatternIdentifier(entity, context);
            if (associatedElementRevisionIdentifier != null)
            {
                context.GetExporterInstance(associatedElementRevisionIdentifier.Type).MarkForExport(associatedElementRevisionIdentifier, context);
            }
            var associatedFormRevisionIdentifier = this.GetAssociatedFormToEditAfterApplyPatternIdentifier(entity, context);
            if (associatedFormRevisionIdentifier != null)
            {
                context.GetExporterInstance(associatedFormRevisionIdentifier.Type).MarkForExport(associatedFormRevisionIdentifier, context);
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
        public override void MarkChildren(PatternRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The element-level children are marked before the pattern's own configurations.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

            foreach (var childEntityIdentifier in this.GetChildPatternElementConfigurationsIdentifiers(entity, context))
            {
                // WithChildren makes the mark recursive, so the nested children of each
                // configuration are exported as well.
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                // The role name must match the one read in WriteXmiObjectElements. If the two
                // differ, the marked children are silently left out of the output.
                AddMarkedChildEntity(entityIdentifier, "PatternElementConfigurations", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Gets the UUID of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>
        /// The UUID of the given entity.
        /// </returns>
        public override string GetUuid(PatternRevision entity, RevisionExportContext context)
        {
            // The UUID, OUID and CUID come from the element exporter, so a pattern keeps the same
            // identity values that it has as an element.
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(PatternRevision entity, RevisionExportContext context)
        {
            var stereoTypeRevision = entity.GetContextStereoType(context.RevisionExportCache);
            if (stereoTypeRevision == null)
            {
                return null;
            }

            return new EntityIdentifier(stereoTypeRevision.GetType(), EntityManager.GetIdentifier(stereoTypeRevision, context));
        }

        /// <summary>
        /// Gets the original UUID of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>
        /// The original UUID of the given entity.
        /// </returns>
        public override string GetOuid(PatternRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the checkout UUID of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>
        /// The checkout UUID of the given entity.
        /// </returns>
        public override string GetCuid(PatternRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the entity identifier of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The entity identifier of the given entity.</returns>
        public override object GetEntityIdentifier(PatternRevision entity, RevisionExportContext context)
        {
            return entity.PatternId;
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
        public override string GetXmiId(PatternRevision entity, RevisionExportContext context)
        {
            // The XMI-ID is the entity name from the type attribute, then an underscore, then
            // PatternId. For example, PatternId 7 gives "<EntityName>_7".
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the XMI type attribute to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="xmlWriter">The <see cref="XmlWriter"/>.</param>
        /// <param name="context">The export context.</param>
        public override void WriteTypeAttribute(PatternRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override PatternRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The cast to IElementRevision is needed to set ContextRevisionPointId, so that later
            // lookups resolve at the export's revision point.
            var result = base.GetEntity(entityIdentifier, context);
            result.ContextRevisionPointId = context.ContextRevisionPointId;

            return result;
        }

        private EntityIdentifier GetAssociatedElementToEditAfterApplyPatternIdentifier(PatternRevision entity, RevisionExportContext context)
        {
            var associatedElementRevision = entity.GetElementToEditAfterApplyPattern(context.RevisionExportCache);
            if (associatedElementRevision == null)
            {
                return null;
            }

            return new EntityIdentifier(associatedElementRevision.GetType(), EntityManager.GetIdentifier(associatedElementRevision, context));
        }

        private EntityIdentifier GetAssociatedFormToEditAfterApplyPatternIdentifier(PatternRevision entity, RevisionExportContext context)
        {
            var associatedFormatRevision = entity.GetFormToEditAfterApplyPattern(context.RevisionExportCache);
            if (associatedFormatRevision == null)
            {
                return null;
            }

            return new EntityIdentifier(associatedFormatRevision.GetType(), EntityManager.GetIdentifier(associatedFormatRevision, context));
        }

        private IEnumerable<EntityIdentifier> GetChildPatternElementConfigurationsIdentifiers(PatternRevision entity, RevisionExportContext context)
        {
            // This predicate accepts every configuration, so all configurations are collected.
            Func<PatternElementConfigurationRevision, bool> childPredicate = (childEntityInstance) =>
            {
                return true;
            };

            // The results are collected into a list rather than yielded lazily, so the cache
            // lookups happen once, before the caller marks the children.
            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntity in entity.GetPatternElementConfigurations(context.RevisionExportCache).Where(childPredicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                childEntityIdentifiers.Add(childEntityIdentifier);
            }

            return childEntityIdentifiers;
        }
        #endregion
    }
}
