/*
 * Exports one pattern element configuration revision as an XMI object. Value attributes carry the
 * label, description, position and two flags. Reference attributes carry the XMI ids of the
 * pattern element and, when set, the default target element and the stereotype restriction, each
 * id formed by the exporter registered for that reference's type. MarkDependencies marks the
 * owning pattern and every referenced entity for export, and it records this entity as a child of
 * the pattern under "PatternElementConfigurations". Related entities are looked up through
 * context.RevisionExportCache. GetEntity copies the context's revision point id onto each loaded
 * entity. No file streams, nested object elements or children are written.
 */
using System;
using System.Xml;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Fills the type-specific hooks of EntityRevisionExportBase; the base class decides when each
    /// hook runs and where its output lands in the XMI.
    /// </summary>
    public class PatternElementConfigurationRevisionExport : EntityRevisionExportBase<PatternElementConfigurationRevision, RevisionExportContext>
    {
        /// <inheritdoc />
        public override void WriteXmiValueAttributes(PatternElementConfigurationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("Label", entity.Label);
            writer.WriteAttributeString("Description", entity.Description);
            // XmlConvert formats Position and the booleans the same way under any culture, so
            // booleans come out as "true" or "false".
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
            writer.WriteAttributeString("IsNameReadOnly", XmlConvert.ToString(entity.IsNameReadOnly));
            writer.WriteAttributeString("ExcludeElementOnApplyPattern", XmlConvert.ToString(entity.ExcludeElementOnApplyPattern));
        }

        /// <inheritdoc />
        public override void WriteXmiReferenceAttributes(PatternElementConfigurationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The pattern element reference is written without a presence check, unlike the two
            // references below. Its id comes from the element exporter, so it matches the id that
            // exporter gives the element's own XMI object.
            writer.WriteAttributeString("PatternElement", context.IElementRevisionExportInstance.GetXmiId(entity.GetPatternElement(context.RevisionExportCache), context));
            {
                // Each reference sits in its own brace block, so the name klass can be reused with
                // a different type in each block.
                IElementRevision klass = entity.GetDefaultTargetElement(context.RevisionExportCache);
                // When there is no default target element, the attribute is omitted rather than
                // written empty.
                if (klass != null)
                {
                    writer.WriteAttributeString("DefaultTargetElement", context.IElementRevisionExportInstance.GetXmiId(klass, context));
                }
            }
            {
                // The stereotype id is formed by the stereotype exporter, not the element
                // exporter.
                IStereoTypeRevision klass = entity.GetStereotypeRestrictionForTargetElement(context.RevisionExportCache);
                if (klass != null)
                {
                    writer.WriteAttributeString("StereotypeRestrictionForTargetElement", context.IStereoTypeRevisionExportInstance.GetXmiId(klass, context));
                }
            }
        }

        /// <inheritdoc />
        public override void WriteFileStreamReferences(PatternElementConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(PatternElementConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(PatternElementConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <inheritdoc />
        public override void MarkDependencies(PatternElementConfigurationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent pattern identifier is used below without a null check.
            EntityIdentifier parentPatternIdentifier = GetParentPatternIdentifier(entity, context);
            // Sets HasParent before the entity is registered as a child of the pattern.
            entityIdentifier.HasParent = true;
            // The exporter is chosen by the identifier's Type, which holds the parent's runtime
            // type, so a subtype of PatternRevision gets its own exporter.
            context.GetExporterInstance(parentPatternIdentifier.Type).MarkForExport(parentPatternIdentifier, context);
            {
                // Records this entity as a marked child of the parent pattern under the collection
                // name "PatternElementConfigurations".
                base.AddMarkedChildEntity(parentPatternIdentifier, "PatternElementConfigurations", entityIdentifier, context);
            }
            EntityIdentifier associatedPatternElementIdentifier = GetAssociatedPatternElementIdentifier(entity, context);
            // The pattern element is marked without a presence check, which mirrors the
            // unconditional PatternElement attribute.
            context.GetExporterInstance(associatedPatternElementIdentifier.Type).MarkForExport(associatedPatternElementIdentifier, context);
            EntityIdentifier associatedDefaultTargetElementIdentifier = GetAssociatedDefaultTargetElementIdentifier(entity, context);
            // The optional references are marked only when present, matching the attributes that
            // are written conditionally.
            if (associatedDefaultTargetElementIdentifier != null)
            {
                context.GetExporterInstance(associatedDefaultTargetElementIdentifier.Type).MarkForExport(associatedDefaultTargetElementIdentifier, context);
            }
            EntityIdentifier associatedStereotypeRestrictionForTargetElementIdentifier = GetAssociatedStereotypeRestrictionForTargetElementIdentifier(entity, context);
            if (associatedStereotypeRestrictionForTargetElementIdentifier != null)
            {
                context.GetExporterInstance(associatedStereotypeRestrictionForTargetElementIdentifier.Type).MarkForExport(associatedStereotypeRestrictionForTargetElementIdentifier, context);
            }
        }

        /// <inheritdoc />
        public override void MarkChildren(PatternElementConfigurationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <inheritdoc />
        public override string GetUuid(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid are each turned into text through XmlConvert, so the output does
            // not depend on culture.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <inheritdoc />
        public override string GetOuid(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Get the parent pattern identifier for the given entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The parent pattern identifier.</returns>
        private static EntityIdentifier GetParentPatternIdentifier(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            // Resolves the owning pattern through the export cache, not through a direct property.
            PatternRevision klass = entity.GetPattern(context.RevisionExportCache);

            if (klass != null)
            {
                // Pairs the runtime type with the id from EntityManager; GetExporterInstance later
                // dispatches on that type.
                return new EntityIdentifier(klass.GetType(), EntityManager.GetIdentifier(klass, context));
            }

            // A null result here means the entity has no resolvable pattern.
            return null;
        }

        /// <inheritdoc />
        public override string GetCuid(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Get the identifier of the referenced patternelement.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The identifier for the PatternElement.</returns>
        private EntityIdentifier GetAssociatedPatternElementIdentifier(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            // Resolves the element through the same cache lookup that WriteXmiReferenceAttributes
            // uses, so marking and writing see the same element.
            IElementRevision klass = entity.GetPatternElement(context.RevisionExportCache);

            if (klass != null)
            {
                return new EntityIdentifier(klass.GetType(), EntityManager.GetIdentifier(klass, context));
            }

            return null;
        }

        /// <inheritdoc />
        public override object GetEntityIdentifier(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            // Supplies the raw id that GetXmiId appends after the entity type name.
            return entity.PatternElementConfigurationId;
        }

        /// <inheritdoc />
        public override string GetXmiId(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            // The type name comes from the RevisionedEntityTypeAttribute's EntityType, not from
            // the revision class itself.
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Example: for an EntityType named PatternElementConfiguration and an id of 42, the
            // XMI id is "PatternElementConfiguration_42".
            return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <inheritdoc />
        public override void WriteTypeAttribute(PatternElementConfigurationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Starts an attribute named type in the XMI namespace; the writer supplies the prefix
            // that is bound to that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // Writes the entity type name qualified by context.EntitiesNamespace, so the value
            // names a type in the entities namespace, not the revision class.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <inheritdoc />
        public override PatternElementConfigurationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            PatternElementConfigurationRevision patternElementConfiguration = base.GetEntity(entityIdentifier, context);
            // Every entity this exporter returns carries the export's revision point id; the value
            // is set after the base load, on the returned object.
            patternElementConfiguration.ContextRevisionPointId = context.ContextRevisionPointId;
            return patternElementConfiguration;
        }

        /// <summary>
        /// Get the identifier of the referenced defaulttargetelement.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The identifier for the DefaultTargetElement.</returns>
        private EntityIdentifier GetAssociatedDefaultTargetElementIdentifier(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            // Returns null when no default target element is set, which tells MarkDependencies to
            // skip it.
            IElementRevision klass = entity.GetDefaultTargetElement(context.RevisionExportCache);

            if (klass != null)
            {
                return new EntityIdentifier(klass.GetType(), EntityManager.GetIdentifier(klass, context));
            }

            return null;
        }

        /// <summary>
        /// Get the identifier of the referenced stereotyperestrictionfortargetelement.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The identifier for the StereotypeRestrictionForTargetElement.</returns>
        private EntityIdentifier GetAssociatedStereotypeRestrictionForTargetElementIdentifier(PatternElementConfigurationRevision entity, RevisionExportContext context)
        {
            // Reads the stereotype restriction through the cache and returns null when none is
            // set.
            IStereoTypeRevision klass = entity.GetStereotypeRestrictionForTargetElement(context.RevisionExportCache);

            if (klass != null)
            {
                return new EntityIdentifier(klass.GetType(), EntityManager.GetIdentifier(klass, context));
            }

            return null;
        }
    }
}
