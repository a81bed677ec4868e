using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Supplies support for exporting/importing IDomainElementRevisions. Actions depends on object state.
    /// If revision the targeted revision is examined for which IXXXRevision interface to cast.
    /// Properties targets the IXXXRevision interface of the object.
    /// Relations targets the concrete entities interface.
    /// </summary>
    public class IDomainElementRevisionExport : EntityRevisionExportBase<IDomainElementRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the simple properties.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(IDomainElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {      
            // Base element attributes are written first, so that shared attributes precede the
            // domain element's own ones on the same XML element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // TemplateName is written only when the context allows it and a value exists; on
            // import a missing attribute stands for null.
            if (ExportProperty("TemplateName", context) && entity.TemplateName != null)
            {
                writer.WriteAttributeString("TemplateName", entity.TemplateName);
            }
            // SubtypeName is always written, and is not filtered by ExportProperty.
            writer.WriteAttributeString("SubtypeName", entity.SubtypeName);
        }

        /// <summary>
        /// Writes the references (XmiIdRef) or nils.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(IDomainElementRevision entity, XmlWriter writer, RevisionExportContext context)
        {      
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes file stream references (external file stream).
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(IDomainElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes file streams (external file stream).
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(IDomainElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the child objects/references.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The output writer.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(IDomainElementRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // Base element children are written before the property children, so this order is
            // fixed in the output.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Only children recorded by MarkDependencies under "DomainElementProperties" are
            // written, so the role name must match the one used there.
            foreach (EntityIdentifier childItem in GetMarkedChildrenIdentifiers(entityIdentifier, "DomainElementProperties", context))
            {
                // Each child is written by the exporter for its own runtime type, as a nested
                // element under the same role name.
                context.GetExporterInstance(childItem.Type).Write(childItem, "DomainElementProperties", writer, context);
            }
        }

        /// <summary>
        /// Marks the dependencies for export.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(IDomainElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Base element dependencies are marked first, then every property revision of this
            // element.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);                    

            foreach (EntityIdentifier childEntityProxyId in GetChildDomainElementPropertiesIdentifiers(entity, context))
            {
                // Properties are marked with their children, so that their own dependencies
                // (parent and referenced element) are marked too.
                context.GetExporterInstance(childEntityProxyId.Type).MarkForExportWithChildren(childEntityProxyId, context);
                // This records the link that WriteXmiObjectElements later reads back; the role
                // string must stay the same in both places.
                AddMarkedChildEntity(entityIdentifier, "DomainElementProperties", childEntityProxyId, context);
            }
        }

        /// <summary>
        /// Marks child entities that should be marked for export without children.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(IDomainElementRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Returns the UUID for the entity.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(IDomainElementRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Returns the OUID for the entity.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(IDomainElementRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Returns the CUID for the entity.
        /// </summary>
        /// <param name="entity">The object to export.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(IDomainElementRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the primary entity identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The primary entity identifier.</returns>
        public override object GetEntityIdentifier(IDomainElementRevision entity, RevisionExportContext context)
        {
            // The key is the domain element id, which is also the suffix of the XMI ID.
            return entity.IDomainElementId;
        }

        /// <summary>
        /// Gets XMI ID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The XMI ID.</returns>
        public override string GetXmiId(IDomainElementRevision entity, RevisionExportContext context)
        {
            // The XMI ID uses the revisioned entity type name, not the runtime revision class
            // name, so references to the same element resolve alike; for example, type
            // "DomainElement" and id 42 give "DomainElement_42".
            RevisionedEntityTypeAttribute r = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return String.Format("{0}_{1}", r.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Builds identifiers for all property revisions of the element, read through the revision
        /// export cache.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildDomainElementPropertiesIdentifiers(IDomainElementRevision entity, RevisionExportContext context)
        {
            // This filter accepts every property; it is kept as the place to narrow the selection.
            Func<IDomainElementPropertyRevision, bool> included = childEntityInstance => true;

            Collection<EntityIdentifier> childEntityProxyIdentifiers = new Collection<EntityIdentifier>();

            foreach (IDomainElementPropertyRevision propertyItem in entity.GetDomainElementProperties(context.RevisionExportCache).Where(included))
            {
                // The identifier is built from the runtime type, so that GetExporterInstance can
                // find the matching exporter.
                var identifier = new EntityIdentifier(propertyItem.GetType(), EntityManager.GetIdentifier(propertyItem, context));
                
                childEntityProxyIdentifiers.Add(identifier);
            }

            return childEntityProxyIdentifiers;
        }

        public override void WriteTypeAttribute(IDomainElementRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // xmi:type is written as a qualified name in the entities namespace, using the same
            // type name as the XMI ID.
            RevisionedEntityTypeAttribute r = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // The XMI namespace has to match the one used elsewhere in the document so that the
            // prefix resolves.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(r.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override IDomainElementRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Loaded revisions are bound to the export's revision point, so that related lookups
            // through the cache resolve to the same point in time.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
