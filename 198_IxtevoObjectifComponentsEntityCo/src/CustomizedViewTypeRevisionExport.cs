/*
 * Exports a customized view type revision to XMI by adding its own data on top of the generic
 * element exporter held in the context. Nearly every override first calls
 * context.IElementRevisionExportInstance and then writes this type's attributes, references or
 * children. Export runs in two phases that share marks kept in the context. MarkDependencies and
 * MarkChildren flag referenced elements, stereotypes, and owned paths and attributes for export,
 * and record the children under a list name. WriteXmiObjectElements later reads those same list
 * names back, so a child is written only if it was marked first. GetEntity loads an entity and
 * sets it to the export's revision point.
 */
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
    /// The exporter keeps no fields of its own. Every lookup goes through
    /// context.RevisionExportCache and EntityManager, so all state lives in the context passed to
    /// each call.
    /// </summary>
    public class CustomizedViewTypeRevisionExport : EntityRevisionExportBase<CustomizedViewTypeRevision, RevisionExportContext>
    {
        /// <summary>
        /// The element's base attributes come first, then this type's own. ViewUuid and
        /// CustomizedViewUuid are always written. Filter, AdditionalSettings,
        /// ContextMenuConfiguration and Icon are written only when ExportProperty allows the name
        /// and the value is not null, so a null value leaves its attribute out rather than writing
        /// it empty.
        /// </summary>
        public override void WriteXmiValueAttributes(CustomizedViewTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("ViewUuid", XmlConvert.ToString(entity.ViewUuid));
            writer.WriteAttributeString("CustomizedViewUuid", XmlConvert.ToString(entity.CustomizedViewUuid));
            if (ExportProperty("Filter", context))
                if (entity.Filter != null)
                {
                    writer.WriteAttributeString("Filter", entity.Filter);
                }

            // WorkloadUnit and TimeUnit bypass ExportProperty and are written on every call,
            // converted to text by context.XmlEnumConvert.
            writer.WriteAttributeString("WorkloadUnit", context.XmlEnumConvert.ToString(entity.WorkloadUnit));

            writer.WriteAttributeString("TimeUnit", context.XmlEnumConvert.ToString(entity.TimeUnit));
            if (ExportProperty("AdditionalSettings", context))
                if (entity.AdditionalSettings != null)
                {
                    writer.WriteAttributeString("AdditionalSettings", entity.AdditionalSettings);
                }

            if (ExportProperty("ContextMenuConfiguration", context))
                if (entity.ContextMenuConfiguration != null)
                {
                    writer.WriteAttributeString("ContextMenuConfiguration", entity.ContextMenuConfiguration);
                }

            if (ExportProperty("Icon", context))
                if (entity.Icon != null)
                {
                    // The icon bytes are stored as a Base64 string; for example, the bytes 0x01
                    // 0x02 0x03 become AQID.
                    writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
                }
        }

        /// <summary>
        /// Each reference is written as the XMI id that the exporter for its kind (element or
        /// stereotype) produces for the target. An absent reference leaves its attribute out.
        /// </summary>
        public override void WriteXmiReferenceAttributes(CustomizedViewTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            IElementRevision contextElement = entity.GetContextElement(context.RevisionExportCache);
            if (contextElement != null) writer.WriteAttributeString("ContextElement", context.IElementRevisionExportInstance.GetXmiId(contextElement, context));
            IStereoTypeRevision sourceContextElementStereoType = entity.GetSourceContextElementStereoType(context.RevisionExportCache);
            if (sourceContextElementStereoType != null) writer.WriteAttributeString("SourceContextElementStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(sourceContextElementStereoType, context));
            IStereoTypeRevision targetContextElementStereoType = entity.GetTargetContextElementStereoType(context.RevisionExportCache);
            if (targetContextElementStereoType != null) writer.WriteAttributeString("TargetContextElementStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(targetContextElementStereoType, context));
        }

        public override void WriteFileStreamReferences(CustomizedViewTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(CustomizedViewTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// These list names must equal the ones MarkChildren passes to AddMarkedChildEntity; a
        /// child recorded under another name is not found here. Each child is written by the
        /// exporter that the context returns for that child's runtime type.
        /// </summary>
        public override void WriteXmiObjectElements(CustomizedViewTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CustomizedViewTypePaths", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CustomizedViewTypePaths", writer, context);
            }

            foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CustomizedViewAttributes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CustomizedViewAttributes", writer, context);
            }
        }

        /// <summary>
        /// Referenced items are flagged with MarkForExport, while the owned children in
        /// MarkChildren use MarkForExportWithChildren. Each helper returns null when its reference
        /// is unset, and the null check then skips that item.
        /// </summary>
        public override void MarkDependencies(CustomizedViewTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            EntityIdentifier associatedContextElementIdentifier = GetAssociatedContextElementIdentifier(entity, context);
            if (associatedContextElementIdentifier != null)
            {
                context.GetExporterInstance(associatedContextElementIdentifier.Type).MarkForExport(associatedContextElementIdentifier, context);
            }
            EntityIdentifier associatedSourceContextElementStereoTypeIdentifier = GetAssociatedSourceContextElementStereoTypeIdentifier(entity, context);
            if (associatedSourceContextElementStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedSourceContextElementStereoTypeIdentifier.Type).MarkForExport(associatedSourceContextElementStereoTypeIdentifier, context);
            }
            EntityIdentifier associatedTargetContextElementStereoTypeIdentifier = GetAssociatedTargetContextElementStereoTypeIdentifier(entity, context);
            if (associatedTargetContextElementStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedTargetContextElementStereoTypeIdentifier.Type).MarkForExport(associatedTargetContextElementStereoTypeIdentifier, context);
            }
        }

        /// <summary>
        /// Each owned path and attribute is marked together with its own children and then recorded
        /// under this entity's identifier. WriteXmiObjectElements finds them there later.
        /// </summary>
        public override void MarkChildren(CustomizedViewTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

            foreach (EntityIdentifier childIdentifier in GetChildCustomizedViewTypePathsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "CustomizedViewTypePaths", childIdentifier, context);
            }
            foreach (EntityIdentifier childIdentifier in GetChildCustomizedViewAttributesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "CustomizedViewAttributes", childIdentifier, context);
            }
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are taken from the generic element exporter, not from fields of this
        /// type.
        /// </summary>
        public override string GetUuid(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The CustomizedViewTypeId returned here is the number that GetXmiId appends to the type
        /// name.
        /// </summary>
        public override object GetEntityIdentifier(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            return entity.CustomizedViewTypeId;
        }

        /// <summary>
        /// The id joins the entity type name from the runtime type's RevisionedEntityTypeAttribute
        /// with the identifier. For example, a type named T with identifier 42 gives T_42.
        /// </summary>
        public override string GetXmiId(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the type attribute in the XMI namespace. Its value is the entity type name,
        /// qualified by the prefix the writer has for context.EntitiesNamespace.
        /// </summary>
        public override void WriteTypeAttribute(CustomizedViewTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Collects an identifier for every path the cache returns; the filter accepts every child,
        /// so none is dropped. Each identifier pairs the child's runtime type with EntityManager's
        /// identifier. The runtime type is what GetExporterInstance uses to pick the child's
        /// exporter. The list is built eagerly, so later callers do not repeat the cache query.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCustomizedViewTypePathsIdentifiers(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            Func<CustomizedViewTypePathRevision, bool> filterFunc = childEntityInstance => true;
            Collection<EntityIdentifier> result = new Collection<EntityIdentifier>();

            foreach (CustomizedViewTypePathRevision childEntity in entity.GetCustomizedViewTypePaths(context.RevisionExportCache).Where(filterFunc))
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                result.Add(childEntityIdentifier);
            }
            return result;
        }

        /// <summary>
        /// Entity wird aus der Datenbank geladen und anschliessend der Revisionspunkt direkt gesetzt. Somit 
        /// wird der Revisionspunkt nicht aufgelöst.
        /// </summary> 
        public override CustomizedViewTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            CustomizedViewTypeRevision result = base.GetEntity(entityIdentifier, context);
            // Replaces whatever revision point base.GetEntity left with the one from the running
            // export, so every entity handed out by this exporter carries the same
            // ContextRevisionPointId.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }

        /// <summary>
        /// Works the same way as the path collector, but for view attributes; the always-true
        /// filter keeps all of them.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCustomizedViewAttributesIdentifiers(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            Func<CustomizedViewAttributeRevision, bool> filterFunc = childEntityInstance => true;
            Collection<EntityIdentifier> result = new Collection<EntityIdentifier>();

            foreach (CustomizedViewAttributeRevision childEntity in entity.GetCustomizedViewAttributes(context.RevisionExportCache).Where(filterFunc))
            {
                EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
                result.Add(childEntityIdentifier);
            }
            return result;
        }

        /// <summary>
        /// Returns null when no source stereotype is set, which MarkDependencies treats as nothing
        /// to mark.
        /// </summary>
        private EntityIdentifier GetAssociatedSourceContextElementStereoTypeIdentifier(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision reference = entity.GetSourceContextElementStereoType(context.RevisionExportCache);
            if (reference == null) return null;
            EntityIdentifier referenceIdentifier = new EntityIdentifier(reference.GetType(), EntityManager.GetIdentifier(reference, context));
            return referenceIdentifier;
        }

        /// <summary>
        /// Returns null when no context element is set; otherwise pairs the element's runtime type
        /// with its EntityManager identifier.
        /// </summary>
        private EntityIdentifier GetAssociatedContextElementIdentifier(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            IElementRevision reference = entity.GetContextElement(context.RevisionExportCache);
            if (reference == null) return null;
            EntityIdentifier referenceIdentifier = new EntityIdentifier(reference.GetType(), EntityManager.GetIdentifier(reference, context));
            return referenceIdentifier;
        }

        /// <summary>
        /// Returns null when no target stereotype is set, which mirrors the source stereotype
        /// helper.
        /// </summary>
        private EntityIdentifier GetAssociatedTargetContextElementStereoTypeIdentifier(CustomizedViewTypeRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision reference = entity.GetTargetContextElementStereoType(context.RevisionExportCache);
            if (reference == null) return null;
            EntityIdentifier referenceIdentifier = new EntityIdentifier(reference.GetType(), EntityManager.GetIdentifier(reference, context));
            return referenceIdentifier;
        }
    }
}
