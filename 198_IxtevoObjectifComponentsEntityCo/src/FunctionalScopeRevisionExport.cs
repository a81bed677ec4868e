/*
 * Exports a functional scope revision to XMI. Most members hand off to the context's element
 * exporter. This class adds a Description attribute and two child collections. Export runs in two
 * phases. MarkChildren finds the included scopes and stereotype configurations, marks each one for
 * export with its own children, and records it under a role name on the parent's identifier.
 * WriteXmiObjectElements later reads the children back by the same role names and has each child's
 * exporter write it nested, so those role strings must match exactly between the two phases.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Collections.Generic;
    using System.Xml;
    using ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System.Linq;
    using System.Collections.ObjectModel;
    using EntityRevisions;

    public class FunctionalScopeRevisionExport : EntityRevisionExportBase<FunctionalScopeRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(FunctionalScopeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
           // The element-level value attributes are written first, so they come before Description
           // on the written element.
           context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Description is written only when the context's property selection allows it and the
            // value is non-null. A null description produces no attribute at all rather than an
            // empty one.
            if (this.ExportProperty("Description", context))
            {
                if (entity.Description != null)
                {
                    writer.WriteAttributeString("Description", entity.Description);
                }
            }
        }

        public override void WriteXmiReferenceAttributes(FunctionalScopeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(FunctionalScopeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(FunctionalScopeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(FunctionalScopeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // This reads back what MarkChildren recorded under "IncludedFunctionalScopes". If
            // nothing was recorded under that exact role, the sequence is empty and nothing is
            // written for this collection.
            IEnumerable<EntityIdentifier> includedFunctionalScopes = this.GetMarkedChildrenIdentifiers(entityIdentifier, "IncludedFunctionalScopes", context);
            foreach (EntityIdentifier includedFunctionalScope in includedFunctionalScopes)
            {
                // The exporter is chosen by the child's runtime type, so each concrete child class
                // is written by its own exporter. The role name is passed along so the child is
                // written under that collection.
                context.GetExporterInstance(includedFunctionalScope.Type).Write(includedFunctionalScope, "IncludedFunctionalScopes", writer, context);
            }

            // Stereotype configurations are written after the included scopes, which fixes their
            // order in the output.
            IEnumerable<EntityIdentifier> functionalScopeStereotypeConfigurations = this.GetMarkedChildrenIdentifiers(entityIdentifier, "FunctionalScopeStereotypeConfigurations", context);
            foreach (EntityIdentifier functionalScopeStereotypeConfiguration in functionalScopeStereotypeConfigurations)
            {
                context.GetExporterInstance(functionalScopeStereotypeConfiguration.Type).Write(functionalScopeStereotypeConfiguration, "FunctionalScopeStereotypeConfigurations", writer, context);
            }

        }

        public override void MarkDependencies(FunctionalScopeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(FunctionalScopeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

            // Each included scope is first marked with its own children, which recurses down its
            // subtree. It is then recorded under this entity's identifier so that the write phase
            // can find it by role.
            IEnumerable<EntityIdentifier> includedFunctionalScopes = this.GetChildIncludedFunctionalScopesIdentifiers(entity, context);
            foreach (EntityIdentifier includedFunctionalScope in includedFunctionalScopes)
            {
                context.GetExporterInstance(includedFunctionalScope.Type).MarkForExportWithChildren(includedFunctionalScope, context);
                this.AddMarkedChildEntity(entityIdentifier, "IncludedFunctionalScopes", includedFunctionalScope, context);
            }

            // The same mark-then-record steps run for stereotype configurations. The role string
            // here must equal the one WriteXmiObjectElements reads.
            IEnumerable<EntityIdentifier> functionalScopeStereotypeConfigurations = this.GetChildFunctionalScopeStereotypeConfigurationsIdentifiers(entity, context);
            foreach (EntityIdentifier functionalScopeStereotypeConfiguration in functionalScopeStereotypeConfigurations)
            {
                context.GetExporterInstance(functionalScopeStereotypeConfiguration.Type).MarkForExportWithChildren(functionalScopeStereotypeConfiguration, context);
                this.AddMarkedChildEntity(entityIdentifier, "FunctionalScopeStereotypeConfigurations", functionalScopeStereotypeConfiguration, context);
            }
        }

        /// <summary>
        /// The child identifiers are collected into a Collection, so the cache-backed query runs
        /// once per call. Each identifier pairs the child's runtime type with the key from
        /// EntityManager.GetIdentifier. If the scope has no included scopes, the result is empty
        /// and MarkChildren records nothing.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildIncludedFunctionalScopesIdentifiers(FunctionalScopeRevision entity, RevisionExportContext context)
        {
            Collection<EntityIdentifier> returnValue = new Collection<EntityIdentifier>();
            foreach (FunctionalScopeCompositionRevision includedFunctionalScope in entity.GetIncludedFunctionalScopes(context.RevisionExportCache).Where(childEntityInstance => true))
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier(
                  includedFunctionalScope.GetType(),
                  EntityManager.GetIdentifier(includedFunctionalScope, context));

                returnValue.Add(childEntityIdentifier);
            }

            return returnValue;
        }

        public override string GetUuid(FunctionalScopeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(FunctionalScopeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// This builds identifiers the same way as the included-scope helper, but for stereotype
        /// configurations.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildFunctionalScopeStereotypeConfigurationsIdentifiers(FunctionalScopeRevision entity, RevisionExportContext context)
        {
            Collection<EntityIdentifier> returnValue = new Collection<EntityIdentifier>();
            foreach (FunctionalScopeStereotypeConfigurationRevision functionalScopeStereotypeConfiguration in entity.GetFunctionalScopeStereotypeConfigurations(context.RevisionExportCache).Where(childEntityInstance => true))
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier(
                  functionalScopeStereotypeConfiguration.GetType(),
                  EntityManager.GetIdentifier(functionalScopeStereotypeConfiguration, context));

                returnValue.Add(childEntityIdentifier);
            }

            return returnValue;
        }

        public override string GetCuid(FunctionalScopeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The raw FunctionalScopeId serves as the identifier. GetXmiId also uses it.
        /// </summary>
        public override object GetEntityIdentifier(FunctionalScopeRevision entity, RevisionExportContext context)
        {
            return entity.FunctionalScopeId;
        }

        /// <summary>
        /// The XMI id is the entity type name taken from RevisionedEntityTypeAttribute on the
        /// runtime type, then an underscore, then the identifier. For example, a type name "Scope"
        /// with id 42 gives "Scope_42".
        /// </summary>
        public override string GetXmiId(FunctionalScopeRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// This writes the type attribute in the OMG XMI namespace. Its value is the entity type
        /// name, qualified by the context's entities namespace, and the writer supplies the prefix
        /// for that namespace.
        /// </summary>
        public override void WriteTypeAttribute(FunctionalScopeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// The entity is loaded through the base class, and then its ContextRevisionPointId is
        /// overwritten with the export context's. The returned entity therefore carries the
        /// revision point of the current export.
        /// </summary>
        public override FunctionalScopeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            FunctionalScopeRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
