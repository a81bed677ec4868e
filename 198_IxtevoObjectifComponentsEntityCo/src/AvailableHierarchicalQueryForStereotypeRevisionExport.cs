/*
 * Exports one AvailableHierarchicalQueryForStereotypeRevision as an XMI element and marks the
 * revisions it depends on. MarkDependencies registers the entity as a child of its context element
 * configuration and marks the hierarchical query and stereotype for export. The write overrides
 * then emit the type attribute, the command attributes and the two reference attributes.
 * References use the xmi:id strings of the exporters stored on RevisionExportContext, and related
 * revisions are read through context.RevisionExportCache.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Concrete exporter for the hierarchical-query link type; the generic base drives the
    /// overrides below.
    /// </summary>
    public class AvailableHierarchicalQueryForStereotypeRevisionExport : EntityRevisionExportBase<AvailableHierarchicalQueryForStereotypeRevision, RevisionExportContext>
    {
        /// <summary>
        /// Command group name and weight are always written. Localizations and icon are written
        /// only when ExportProperty permits them for this context and they are non-null. Unlike the
        /// document template link, no export format attribute exists here.
        /// </summary>
        public override void WriteXmiValueAttributes(AvailableHierarchicalQueryForStereotypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("CommandContextMenuGroupName", entity.CommandContextMenuGroupName);
            writer.WriteAttributeString("CommandContextMenuWeight", XmlConvert.ToString(entity.CommandContextMenuWeight));
            if (ExportProperty("CommandLocalizations", context) && entity.CommandLocalizations != null)
            {
                writer.WriteAttributeString("CommandLocalizations", entity.CommandLocalizations);
            }
            if (ExportProperty("CommandIcon", context) && entity.CommandIcon != null)
            {
                // The icon bytes are encoded as Base64 so they fit in an XML attribute.
                writer.WriteAttributeString("CommandIcon", Convert.ToBase64String(entity.CommandIcon));
            }
        }

        /// <summary>
        /// Both associations are required here and are written unconditionally, each as the xmi:id
        /// from the referenced type's exporter.
        /// </summary>
        public override void WriteXmiReferenceAttributes(AvailableHierarchicalQueryForStereotypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("HierarchicalQuery", context.HierarchicalQueryRevisionExportInstance.GetXmiId(entity.GetHierarchicalQuery(context.RevisionExportCache), context));
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
        }

        /// <summary>
        /// No file streams, nested object elements or child marking apply to this entity; these
        /// overrides are empty.
        /// </summary>
        public override void WriteFileStreamReferences(AvailableHierarchicalQueryForStereotypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(AvailableHierarchicalQueryForStereotypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(AvailableHierarchicalQueryForStereotypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Marks the parent configuration and adds this entity to its
        /// "AvailableHierarchicalQueriesForStereotypes" child collection. It then marks the
        /// hierarchical query and the stereotype so that the referenced ids resolve within the
        /// export.
        /// </summary>
        public override void MarkDependencies(AvailableHierarchicalQueryForStereotypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentContextElementConfigurationIdentifier = GetParentContextElementConfigurationIdentifier(entity, context);
            // Setting HasParent places the entity as the parent's child rather than as a
            // standalone element.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentContextElementConfigurationIdentifier.Type).MarkForExport(parentContextElementConfigurationIdentifier, context);
            AddMarkedChildEntity(parentContextElementConfigurationIdentifier, "AvailableHierarchicalQueriesForStereotypes", entityIdentifier, context);
            EntityIdentifier hierarchicalQueryIdentifier = GetAssociatedHierarchicalQueryIdentifier(entity, context);
            context.GetExporterInstance(hierarchicalQueryIdentifier.Type).MarkForExport(hierarchicalQueryIdentifier, context);
            EntityIdentifier stereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            context.GetExporterInstance(stereoTypeIdentifier.Type).MarkForExport(stereoTypeIdentifier, context);
        }

        public override void MarkChildren(AvailableHierarchicalQueryForStereotypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are formatted with XmlConvert so the text does not depend on the
        /// current culture.
        /// </summary>
        public override string GetUuid(AvailableHierarchicalQueryForStereotypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns the identifier built from the parent's runtime type and EntityManager key, or
        /// null when no context element configuration is linked.
        /// </summary>
        private static EntityIdentifier GetParentContextElementConfigurationIdentifier(AvailableHierarchicalQueryForStereotypeRevision entity, RevisionExportContext context)
        {
            ContextElementConfigurationRevision contextElementConfigurationRevision = entity.GetContextElementConfiguration(context.RevisionExportCache);
            if (contextElementConfigurationRevision != null)
            {
                return new EntityIdentifier(contextElementConfigurationRevision.GetType(), EntityManager.GetIdentifier(contextElementConfigurationRevision, context));
            }

            return null;
        }

        public override string GetOuid(AvailableHierarchicalQueryForStereotypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(AvailableHierarchicalQueryForStereotypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Resolves the hierarchical query from the cache and builds its identifier, returning null
        /// when none is linked. The stereotype helper below follows the same pattern.
        /// </summary>
        private EntityIdentifier GetAssociatedHierarchicalQueryIdentifier(AvailableHierarchicalQueryForStereotypeRevision entity, RevisionExportContext context)
        {
            HierarchicalQueryRevision hierarchicalQueryRevision = entity.GetHierarchicalQuery(context.RevisionExportCache);
            if (!(hierarchicalQueryRevision != null))
            {
                return null;
            }

            return new EntityIdentifier(hierarchicalQueryRevision.GetType(), EntityManager.GetIdentifier(hierarchicalQueryRevision, context));
        }

        /// <summary>
        /// The raw primary key that GetXmiId appends after the type name.
        /// </summary>
        public override object GetEntityIdentifier(AvailableHierarchicalQueryForStereotypeRevision entity, RevisionExportContext context)
        {
            return entity.AvailableHierarchicalQueryForStereotypeId;
        }

        private EntityIdentifier GetAssociatedStereoTypeIdentifier(AvailableHierarchicalQueryForStereotypeRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision stereoTypeRevision = entity.GetStereoType(context.RevisionExportCache);
            if (!(stereoTypeRevision != null))
            {
                return null;
            }

            return new EntityIdentifier(stereoTypeRevision.GetType(), EntityManager.GetIdentifier(stereoTypeRevision, context));
        }

        /// <summary>
        /// For a type named Foo and key 12 the id is "Foo_12". This must agree with what other
        /// exporters compute when they reference this entity.
        /// </summary>
        public override string GetXmiId(AvailableHierarchicalQueryForStereotypeRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{fromType.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// Writes the type attribute in the XMI namespace as a qualified name within
        /// context.EntitiesNamespace.
        /// </summary>
        public override void WriteTypeAttribute(AvailableHierarchicalQueryForStereotypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// The revision loaded by the base class is given the context's ContextRevisionPointId
        /// before the export uses it.
        /// </summary>
        public override AvailableHierarchicalQueryForStereotypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            AvailableHierarchicalQueryForStereotypeRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
