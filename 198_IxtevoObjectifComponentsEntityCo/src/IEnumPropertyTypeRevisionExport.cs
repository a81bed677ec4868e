/*
 * Exports one IEnumPropertyTypeRevision entity to XMI. Most steps are handed to the
 * IPropertyTypeRevision exporter held by the context, and this class adds the enum's values as
 * child elements. MarkChildren reads the values from the revision export cache, marks each one
 * together with its own children, and records it under the role "Values". WriteXmiObjectElements
 * later reads that recorded list back and has each child's exporter write it. Values show up in
 * the output only if MarkChildren has run for the entity before it is written.
 */
#pragma warning disable 1591
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Xml;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using log4net;

    using NHibernate.Proxy;

    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    public  class IEnumPropertyTypeRevisionExport : EntityRevisionExportBase<IEnumPropertyTypeRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(IEnumPropertyTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IPropertyTypeRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }
    
        public override void WriteXmiReferenceAttributes(IEnumPropertyTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IPropertyTypeRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
    
        public override void WriteFileStreamReferences(IEnumPropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IPropertyTypeRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
    
        public override void WriteFileStreams(IEnumPropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IPropertyTypeRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
    
        public override void WriteXmiObjectElements(IEnumPropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IPropertyTypeRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Reads only the children that MarkChildren recorded. The role name "Values" must
            // match the one used when recording, or the list comes back without them.
            foreach (EntityIdentifier child in this.GetMarkedChildrenIdentifiers(entityIdentifier, "Values", context))
            {
                // Each value is written by the exporter for its runtime type, under the element
                // name "Values".
                context.GetExporterInstance(child.Type).Write(child, "Values", writer, context);
            }
        }
    
        public override void MarkDependencies(IEnumPropertyTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IPropertyTypeRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(IEnumPropertyTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The base property type's children are marked first, then the enum values are added.
            context.IPropertyTypeRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        
            foreach (EntityIdentifier child in this.GetChildValuesIdentifiers(entity, context))
            {
                // MarkForExportWithChildren also marks the value's own children, so they are
                // exported along with it.
                context.GetExporterInstance(child.Type).MarkForExportWithChildren(child, context);
                // Records the child under "Values" on this entity, which is the list
                // WriteXmiObjectElements reads back.
                this.AddMarkedChildEntity(entityIdentifier, "Values", child, context);
            }
        }
        
        public override string GetUuid(IEnumPropertyTypeRevision entity, RevisionExportContext context)
        {
            return context.IPropertyTypeRevisionExportInstance.GetUuid(entity, context);
        }
        
        public override string GetOuid(IEnumPropertyTypeRevision entity, RevisionExportContext context)
        {
            return context.IPropertyTypeRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IEnumPropertyTypeRevision entity, RevisionExportContext context)
        {
            return context.IPropertyTypeRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(IEnumPropertyTypeRevision entity, RevisionExportContext context)
        {
            // IEnumPropertyTypeId is the identifier, and GetXmiId uses it as the id suffix.
            return entity.IEnumPropertyTypeId;
        }
        
        public override string GetXmiId(IEnumPropertyTypeRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute attr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, if the attribute's EntityType.Name is "Bar" and the identifier is 7,
            // the XMI id is "Bar_7".
            return string.Format("{0}_{1}", attr.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }
    
        private IEnumerable<EntityIdentifier> GetChildValuesIdentifiers(IEnumPropertyTypeRevision entity, RevisionExportContext context)
        {
            // This filter accepts every value, so every value GetValues returns becomes a child.
            Func<IEnumPropertyTypeValueRevision, bool> filterFunction = childEntityInstance => {
                return true;
            };

            // The identifiers are collected eagerly into a collection. If the enum has no values,
            // the result is empty and no child is marked.
            Collection<EntityIdentifier> result = new Collection<EntityIdentifier>();
            foreach (IEnumPropertyTypeValueRevision childEntityInstance in entity.GetValues(context.RevisionExportCache).Where(filterFunction))
            {
                // The runtime type of each value goes into its identifier, and MarkChildren uses
                // that type to pick the value's exporter.
                EntityIdentifier id = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                result.Add(id);
            }

            return result;
        }

        public override void WriteTypeAttribute(IEnumPropertyTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute attr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes the XMI type attribute as a name qualified by the context's entities
            // namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(attr.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override IEnumPropertyTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Just set the ContextRevisionPoint here
            var entity = base.GetEntity(entityIdentifier, context);
            // Sets the context's revision point id on the loaded entity before it is returned to
            // the caller.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
       
    }
}
#pragma warning restore 1591
