using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class CostCenterRevisionExport : EntityRevisionExportBase<CostCenterRevision, RevisionExportContext>
    {
        /// <summary>
        /// Wraps WriteXmiValueAttributes from the parent class and add the entity own attributes
        /// </summary>
        public override void WriteXmiValueAttributes(CostCenterRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("AssignUsersAutomatically", XmlConvert.ToString(entity.AssignUsersAutomatically));
            writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));
            if(this.ExportProperty("ShortName", context) && entity.ShortName != null)
            {
                writer.WriteAttributeString("ShortName", entity.ShortName);
            }
        }

        /// <summary>
        /// Wraps WriteXmiReferenceAttributes from the parent class.
        /// </summary>
        public override void WriteXmiReferenceAttributes(CostCenterRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(CostCenterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(CostCenterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Wraps WriteXmiObjectElements in the parent class  and add the entity own object element.
        /// </summary>
        public override void WriteXmiObjectElements(CostCenterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            foreach(EntityIdentifier entityItemIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CostCenterResources", context))
            {
                context.GetExporterInstance(entityItemIdentifier.Type).Write(entityItemIdentifier, "CostCenterResources", writer, context);
            }

            foreach(EntityIdentifier entityItemIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CostCenterWorkingTimes", context))
            {
                context.GetExporterInstance(entityItemIdentifier.Type).Write(entityItemIdentifier, "CostCenterWorkingTimes", writer, context);
            }
        }

        public override void MarkDependencies(CostCenterRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Wraps MarkChildren in the parent class and add the children.
        /// </summary>
        public override void MarkChildren(CostCenterRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
            foreach(EntityIdentifier childEntityIdentifier in this.GetChildCostCenterResourcesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "CostCenterResources", childEntityIdentifier, context);
            }

            foreach(EntityIdentifier childEntityIdentifier in this.GetChildCostCenterWorkingTimesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "CostCenterWorkingTimes", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Returns the App identifiers of all child entities that is referred to from the CostCenterResources collection.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCostCenterResourcesIdentifiers(CostCenterRevision entity, RevisionExportContext context)
        {
            var costCenterResources = entity.GetCostCenterResources(context.RevisionExportCache);
            Func<CostCenterResourceRevision, bool> condition = childEntityInstance => true;

            Collection<EntityIdentifier> entityIdentifiers = new Collection<EntityIdentifier>();
            foreach(var childEntityInstance in costCenterResources.Where(condition))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                entityIdentifiers.Add(entityIdentifier);
            }

            return entityIdentifiers;
        }

        public override string GetUuid(CostCenterRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Returns the App identifiers of all child entities that is referred to from the CostCenterWorkingTimes collection.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCostCenterWorkingTimesIdentifiers(CostCenterRevision entity, RevisionExportContext context)
        {
            var costCenterWorkingTimes = entity.GetCostCenterWorkingTimes(context.RevisionExportCache);
            Func<CostCenterWorkingTimeRevision, bool> condition = childEntityInstance => true;

            Collection<EntityIdentifier> entityIdentifiers = new Collection<EntityIdentifier>();
            foreach(var childEntityInstance in costCenterWorkingTimes.Where(condition))
            {
                EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                entityIdentifiers.Add(entityIdentifier);
            }

            return entityIdentifiers;
        }

        public override string GetOuid(CostCenterRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(CostCenterRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns the entity identifier
        /// </summary>
        public override object GetEntityIdentifier(CostCenterRevision entity, RevisionExportContext context)
        {
            return entity.CostCenterId;
        }

        public override string GetXmiId(CostCenterRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(CostCenterRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Get the CostCenter represented by the entityIdentifier.
        /// </summary>        
        public override CostCenterRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            CostCenterRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
