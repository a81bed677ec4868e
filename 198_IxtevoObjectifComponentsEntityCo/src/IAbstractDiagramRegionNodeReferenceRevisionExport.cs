/*
 * Exports abstract-diagram-region node reference revisions to XMI. Almost every step is delegated
 * to the diagram-element exporter held on the shared RevisionExportContext; the only addition is
 * the link to the owning abstract diagram region. That region is written as a reference attribute,
 * and MarkDependencies passes it to the exporter for the region's runtime type. XMI ids combine
 * the revisioned entity type name with the reference's own id. GetEntity stamps each loaded
 * revision with the context's revision point id.
 */
using System;
using System.Xml;

using log4net;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{   
   /// <summary>
   /// Stateless exporter for one revision type; everything it needs, including the delegate
   /// exporters and the export cache, comes in through the context argument.
   /// </summary>
   public class IAbstractDiagramRegionNodeReferenceRevisionExport : EntityRevisionExportBase<EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision, RevisionExportContext>
    {
        #region Write Xmi

        public override void WriteXmiValueAttributes(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The node reference writes no value attributes of its own, so the diagram-element
            // attributes are the complete set.
            context.IDiagramElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IDiagramElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The region is resolved through the export cache, and its id comes from the region
            // exporter's GetXmiId, so this attribute carries the same id that exporter produces
            // for the region.
            writer.WriteAttributeString("AbstractDiagramRegion", context.IAbstractDiagramRegionRevisionExportInstance.GetXmiId(entity.GetAbstractDiagramRegion(context.RevisionExportCache), context));
        }

        public override void WriteFileStreamReferences(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IDiagramElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IDiagramElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IDiagramElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        #endregion Write Xmi

        #region Dependency Resolution
        
        public override void MarkDependencies(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The diagram-element dependencies are marked first; the owning region is then handed
            // to the exporter registered for its runtime type through MarkForExport.
            context.IDiagramElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            EntityIdentifier abstractDiagramRegionIdentifier = GetAssociatedAbstractDiagramRegionIdentifier(entity, context);
            context.GetExporterInstance(abstractDiagramRegionIdentifier.Type).MarkForExport(abstractDiagramRegionIdentifier, context);
        }

        public override void MarkChildren(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDiagramElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        #endregion Dependency Resolution

        #region "Identification"
        public override string GetUuid(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, RevisionExportContext context)
        {
            return context.IDiagramElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, RevisionExportContext context)
        {
            return context.IDiagramElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, RevisionExportContext context)
        {
            return context.IDiagramElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, RevisionExportContext context)
        {
            // This raw id is both the value inside the XMI id and the identifier returned to
            // EntityIdentifier-based callers.
            return entity.IAbstractDiagramRegionNodeReferenceId;
        }

        public override string GetXmiId(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, RevisionExportContext context)
        {
            // The name is taken from the RevisionedEntityTypeAttribute of the runtime type. For
            // example, an EntityType.Name of N and an id of 7 give "N_7".
            RevisionedEntityTypeAttribute entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }
        #endregion "Identification"

        #region Xmi elements

        public override void WriteTypeAttribute(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Emits an xmi:type attribute in the XMI namespace. Its value is the entity type name,
            // qualified with the prefix the writer has in scope for context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Load

        /// <summary>
        /// Wraps the region's runtime type and its EntityManager identifier into an
        /// EntityIdentifier, or returns null when the cache yields no region.
        /// </summary>
        private EntityIdentifier GetAssociatedAbstractDiagramRegionIdentifier(EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision entity, RevisionExportContext context)
        {
            EntityRevisions.IAbstractDiagramRegionRevision AbstractDiagramRegionRevision = entity.GetAbstractDiagramRegion(context.RevisionExportCache);
            return (AbstractDiagramRegionRevision != null) ? new EntityIdentifier(AbstractDiagramRegionRevision.GetType(), EntityManager.GetIdentifier(AbstractDiagramRegionRevision, context)) : null;
        }

        public override EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base class loads the revision; assigning ContextRevisionPointId here means every
            // entity handed to the write and mark methods carries the export's revision point.
            EntityRevisions.IAbstractDiagramRegionNodeReferenceRevision retval = base.GetEntity(entityIdentifier, context);
            retval.ContextRevisionPointId = context.ContextRevisionPointId;
            return retval;
        }

        #endregion
    }
}
