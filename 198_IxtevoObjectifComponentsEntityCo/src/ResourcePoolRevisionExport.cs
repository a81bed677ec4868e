/*
 * Exports a resource pool revision to XMI by adding pool-specific data on top of the generic
 * element exporter held in the context. Each write and mark step first delegates to
 * context.IElementRevisionExportInstance. It then adds two value attributes or the hourly-rate
 * children. Export runs in two phases through the shared context. MarkChildren records hourly-rate
 * identifiers under the "HourlyRates" key, and WriteXmiObjectElements later reads that same list
 * back and hands each child to the exporter registered for its runtime type.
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
    public class ResourcePoolRevisionExport : EntityRevisionExportBase<ResourcePoolRevision, RevisionExportContext>
    {
        /// <summary>
        /// The base element attributes come first, then OrgUnitRecursive and ResourcePoolType. Both
        /// are formatted with XmlConvert, so the attribute text does not depend on the current
        /// culture.
        /// </summary>
        public override void WriteXmiValueAttributes(ResourcePoolRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("OrgUnitRecursive", XmlConvert.ToString(entity.OrgUnitRecursive));
            writer.WriteAttributeString("ResourcePoolType", XmlConvert.ToString(entity.ResourcePoolType));
        }

        public override void WriteXmiReferenceAttributes(ResourcePoolRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(ResourcePoolRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ResourcePoolRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ResourcePoolRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Only children that MarkChildren recorded through AddMarkedChildEntity come back
            // here, so the "HourlyRates" key must match in both methods. Each child is written by
            // the exporter the context returns for its runtime type, under the same "HourlyRates"
            // role name.
            var childHourlyRatesIdentifiers = GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context);
            foreach (var childEntityIdentifier in childHourlyRatesIdentifiers)
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "HourlyRates", writer, context);
            }
        }

        public override void MarkDependencies(ResourcePoolRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(ResourcePoolRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
            // Each hourly rate is marked together with its own children and then recorded as a
            // child of this pool. That recording is what lets WriteXmiObjectElements find the rate
            // later.
            foreach (var childIdentifier in GetChildHourlyRatesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "HourlyRates", childIdentifier, context);
            }
        }

        public override string GetUuid(ResourcePoolRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ResourcePoolRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ResourcePoolRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(ResourcePoolRevision entity, RevisionExportContext context)
        {
            // The pool id is the identifier that GetXmiId appends to the entity type name.
            return entity.ResourcePoolId;
        }

        public override string GetXmiId(ResourcePoolRevision entity, RevisionExportContext context)
        {
            // The type name is taken from the RevisionedEntityTypeAttribute on the revision class,
            // not from the revision class's own name.
            var at = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, an attribute naming a type ResourcePool and a pool id of 42 give the id
            // "ResourcePool_42".
            return $"{at.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        public override void WriteTypeAttribute(ResourcePoolRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var at = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This writes an xmi:type attribute in the XMI namespace whose value is the same
            // entity type name as in GetXmiId. The name is qualified by context.EntitiesNamespace,
            // so the writer emits it with whatever prefix is bound to that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(at.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ResourcePoolRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var ret = base.GetEntity(entityIdentifier, context);
            // The base lookup's result gets the context's revision point copied onto it before it
            // is handed to the caller.
            ret.ContextRevisionPointId = context.ContextRevisionPointId;
            return ret;
        }

        /// <summary>
        /// Builds identifiers for every hourly rate the export cache returns for this pool, pairing
        /// each rate's runtime type with its id from EntityManager. The results go into a filled
        /// collection, so callers iterate a fixed list rather than a deferred query.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(ResourcePoolRevision entity, RevisionExportContext context)
        {
            Func<HourlyRateRevision, bool> predicate = delegate (HourlyRateRevision childEntityInstance) { return true; };
            Collection<EntityIdentifier> childrenIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetHourlyRates(context.RevisionExportCache).Where(predicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childrenIdentifiers.Add(childEntityIdentifier);
            }
            return childrenIdentifiers;
        }
    }
}
