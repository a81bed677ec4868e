using System.Linq;
using System.Xml;

using log4net;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Exports VariationConfigurationRevision entities to xmi format
    /// </summary>
    public class VariationConfigurationRevisionExport : EntityRevisionExportBase<VariationConfigurationRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes all value attributes to xml.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context to use</param>
        public override void WriteXmiValueAttributes(VariationConfigurationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Value attributes come entirely from the shared depends-relationship exporter held by
            // the context, so any change there changes this output too.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes all reference attributes to xml
        /// </summary>
        /// <param name="entity">The entity to process</param>
        /// <param name="writer">The xml writer to use</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiReferenceAttributes(VariationConfigurationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // References are delegated in the same way, so the attribute set stays identical to
            // other entities that use the shared exporter.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes references to file streams.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteFileStreamReferences(VariationConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // File stream references are delegated to the same shared exporter, which keeps them
            // consistent with the file streams written below.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes all file stream attributes and attached files to xml.
        /// </summary>
        /// <param name="entity">The entity to export.</param>
        /// <param name="entityIdentifier">The identifier of the entity to export.</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context for file stream identification</param>
        public override void WriteFileStreams(VariationConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Delegated to the same exporter as the file stream references, so the written streams
            // and their references are produced by one implementation.
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes all xmi object elements to xml.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="writer">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteXmiObjectElements(VariationConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Child elements are written by the shared exporter; this class adds no elements of
            // its own.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marks all dependencies for export.
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="entityIdentifier">Identifier for the entity to export</param>
        /// <param name="context">The export context to use</param>
        public override void MarkDependencies(VariationConfigurationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependency marking is delegated, so this type pulls in exactly the elements the
            // shared exporter marks.
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Marks all children for export
        /// </summary>
        /// <param name="entity">Current entity instance</param>
        /// <param name="entityIdentifier">Identifier for the current entity instance</param>
        /// <param name="context">Context for marking all children of the entity</param>
        public override void MarkChildren(VariationConfigurationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Children are marked by the shared exporter, which must match what its
            // WriteXmiObjectElements later writes for the marked children.
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the unique universal identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetUuid(VariationConfigurationRevision entity, RevisionExportContext context)
        {
            // The identifiers are read through the shared exporter rather than from this entity's
            // own properties as the other exporters do.
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the occurrence unique identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetOuid(VariationConfigurationRevision entity, RevisionExportContext context)
        {
            // Delegated like GetUuid so all three identifiers come from one source.
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the classification unique identifier from the entity
        /// </summary>
        /// <param name="entity">The entity to get the value from</param>
        /// <param name="context">The storage context</param>
        /// <returns>The value for the attribute</returns>
        public override string GetCuid(VariationConfigurationRevision entity, RevisionExportContext context)
        {
            // Delegated like GetUuid and GetOuid.
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the entity identifier from the entity
        /// </summary>
        /// <returns>The unique identifier of the entity</returns>
        public override object GetEntityIdentifier(VariationConfigurationRevision entity, RevisionExportContext context)
        {
            // This id forms the second part of the XMI id, so it must be unique within the entity
            // type.
            return entity.VariationConfigurationId;
        }

        /// <summary>
        /// Gets the XMI_ID value for the entity
        /// </summary>
        /// <returns>The XMI_ID on the XML format {EntityType.Name}_{EntityId}</returns>
        public override string GetXmiId(VariationConfigurationRevision entity, RevisionExportContext context)
        {
            // The type name comes from the attribute on the revision class, not the revision type
            // itself, so revisions and their entities share one id space. For example, entity type
            // name T and id 42 give "T_42".
            RevisionedEntityTypeAttribute original = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", original.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute for the entity
        /// </summary>
        /// <param name="entity">The entity to export</param>
        /// <param name="xmlWriter">The xml writer to use for export</param>
        /// <param name="context">The export context</param>
        public override void WriteTypeAttribute(VariationConfigurationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The XMI type is the entity type name qualified by the entities namespace, so
            // revision classes are written as their entity type.
            RevisionedEntityTypeAttribute original = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes the xmi:type attribute in the standard XMI namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(original.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Gets the entity for the specified entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The identifier to find entity for</param>
        /// <param name="context">The context to search for entity within</param>
        /// <returns>The entity</returns>
        public override VariationConfigurationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            VariationConfigurationRevision entity = base.GetEntity(entityIdentifier, context);
            // Stamps the export's revision point on the loaded entity so later lookups through the
            // revision cache resolve against that point.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
