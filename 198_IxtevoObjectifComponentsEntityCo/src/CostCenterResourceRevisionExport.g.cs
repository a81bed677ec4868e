using System;
using System.Xml;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class CostCenterResourceRevisionExport : EntityRevisionExportBase<CostCenterResourceRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(CostCenterResourceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Writes the reference to the assigned user.
        /// </summary>
        public override void WriteXmiReferenceAttributes(CostCenterResourceRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("User", context.UserRevisionExportInstance.GetXmiId(entity.GetUser(context.RevisionExportCache), context));
        }

        public override void WriteFileStreamReferences(CostCenterResourceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(CostCenterResourceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(CostCenterResourceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(CostCenterResourceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentEntityIdentifier = GetParentCostCenterIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
            this.AddMarkedChildEntity(parentEntityIdentifier, "CostCenterResources", entityIdentifier, context);
            EntityIdentifier associatedEntityIdentifier = GetAssociatedUserIdentifier(entity, context);
            context.GetExporterInstance(associatedEntityIdentifier.Type).MarkForExport(associatedEntityIdentifier, context);
        }

        public override void MarkChildren(CostCenterResourceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(CostCenterResourceRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        private static EntityIdentifier GetParentCostCenterIdentifier(CostCenterResourceRevision entity, RevisionExportContext context)
        {
            CostCenterRevision parentEntity = entity.GetCostCenter(context.RevisionExportCache);
            if(parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }

        public override string GetOuid(CostCenterResourceRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(CostCenterResourceRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        private EntityIdentifier GetAssociatedUserIdentifier(CostCenterResourceRevision entity, RevisionExportContext context)
        {
            UserRevision associatedEntity = entity.GetUser(context.RevisionExportCache);
            if(associatedEntity != null)
            {
                return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
            }

            return null;
        }

        /// <summary>
        /// Returns the entity identifier
        /// </summary>
        public override object GetEntityIdentifier(CostCenterResourceRevision entity, RevisionExportContext context)
        {
            return entity.CostCenterResourceId;
        }

        public override string GetXmiId(CostCenterResourceRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(CostCenterResourceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Get the CostCenterResource represented by the entityIdentifier.
        /// </summary>        
        public override CostCenterResourceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            CostCenterResourceRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
