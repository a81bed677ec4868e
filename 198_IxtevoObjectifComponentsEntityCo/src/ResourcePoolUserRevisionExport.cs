/*
 * Exports a resource-pool member revision to XMI on top of the generic element exporter held in
 * the context. Beyond the element data it writes a RelativeAvailability value, a User reference
 * holding the associated user's XMI id, and nested calendar children. Marking comes before writing
 * through the shared context. MarkDependencies marks the associated user for export, and
 * MarkChildren records calendar identifiers under the "Calendars" key that WriteXmiObjectElements
 * reads back. Both users and calendars are read through context.RevisionExportCache.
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
    public class ResourcePoolUserRevisionExport : EntityRevisionExportBase<ResourcePoolUserRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ResourcePoolUserRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // RelativeAvailability is written after the base element attributes, using XmlConvert
            // so the text is culture-invariant.
            writer.WriteAttributeString("RelativeAvailability", XmlConvert.ToString(entity.RelativeAvailability));
        }

        public override void WriteXmiReferenceAttributes(ResourcePoolUserRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The user is looked up through the export cache. When there is none, the User
            // attribute is left out entirely rather than written empty.
            UserRevision user = entity.GetUser(context.RevisionExportCache);
            if (user != null)
            {
                // The reference value is the user's XMI id as computed by
                // context.UserRevisionExportInstance, not an id built in this class.
                writer.WriteAttributeString("User", context.UserRevisionExportInstance.GetXmiId(user, context));
            }
        }

        public override void WriteFileStreamReferences(ResourcePoolUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ResourcePoolUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ResourcePoolUserRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            // Only calendars recorded by MarkChildren under "Calendars" are returned, so that key
            // must match the one passed to AddMarkedChildEntity. Each calendar is written by the
            // exporter the context returns for its runtime type.
            var childCalendarsIdentifiers = GetMarkedChildrenIdentifiers(entityIdentifier, "Calendars", context);
            foreach (var childEntityIdentifier in childCalendarsIdentifiers)
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "Calendars", writer, context);
            }
        }

        public override void MarkDependencies(ResourcePoolUserRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // GetAssociatedUserIdentifier returns null when the member has no user, and then
            // no user is marked.
            var associatedUserIdentifier = GetAssociatedUserIdentifier(entity, context);
            if (associatedUserIdentifier != null)
            {
                // The user is marked with MarkForExport, while calendars use
                // MarkForExportWithChildren. This marks the user that the User reference attribute
                // points at.
                context.GetExporterInstance(associatedUserIdentifier.Type).MarkForExport(associatedUserIdentifier, context);
            }
        }

        public override void MarkChildren(ResourcePoolUserRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
            // Each calendar is marked with its own children and then recorded as a child of this
            // member, so WriteXmiObjectElements can write it later.
            foreach (var childIdentifier in GetChildCalendarsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "Calendars", childIdentifier, context);
            }
        }

        public override string GetUuid(ResourcePoolUserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ResourcePoolUserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ResourcePoolUserRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(ResourcePoolUserRevision entity, RevisionExportContext context)
        {
            // ResourcePoolUserId is the identifier that GetXmiId appends to the entity type name.
            return entity.ResourcePoolUserId;
        }

        public override string GetXmiId(ResourcePoolUserRevision entity, RevisionExportContext context)
        {
            var at = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, an attribute naming a type ResourcePoolUser and an id of 7 give the id
            // "ResourcePoolUser_7".
            return $"{at.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// Returns null when the revision has no ResourcePool. Otherwise it pairs the pool's
        /// runtime type with its id from EntityManager.
        /// </summary>
        private static EntityIdentifier GetParentResourcePoolIdentifier(ResourcePoolUserRevision entity, RevisionExportContext context)
        {
            var childEntityInstance = entity.ResourcePool;
            if (childEntityInstance != null)
            {
                return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
            }
            return null;
        }

        public override void WriteTypeAttribute(ResourcePoolUserRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var at = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This writes an xmi:type attribute in the XMI namespace, with the entity type name
            // qualified by context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(at.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Makes the same GetUser call on the export cache as WriteXmiReferenceAttributes. It
        /// returns null when that call finds no user, which MarkDependencies checks before marking.
        /// </summary>
        private EntityIdentifier GetAssociatedUserIdentifier(ResourcePoolUserRevision entity, RevisionExportContext context)
        {
            var associatedUser = entity.GetUser(context.RevisionExportCache);
            if (associatedUser != null)
            {
                return new EntityIdentifier(associatedUser.GetType(), EntityManager.GetIdentifier(associatedUser, context));
            }
            return null;
        }

        /// <summary>
        /// Collects an identifier for every calendar the export cache returns for this member,
        /// pairing each calendar's runtime type with its EntityManager id. The list is filled
        /// before it is returned.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildCalendarsIdentifiers(ResourcePoolUserRevision entity, RevisionExportContext context)
        {
            Func<CalendarRevision, bool> predicate = delegate (CalendarRevision childEntityInstance) { return true; };
            Collection<EntityIdentifier> childrenIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetCalendars(context.RevisionExportCache).Where(predicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childrenIdentifiers.Add(childEntityIdentifier);
            }
            return childrenIdentifiers;
        }

        public override ResourcePoolUserRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var ret = base.GetEntity(entityIdentifier, context);
            // The context's revision point is copied onto the entity from the base lookup before
            // it is returned.
            ret.ContextRevisionPointId = context.ContextRevisionPointId;
            return ret;
        }
    }
}
