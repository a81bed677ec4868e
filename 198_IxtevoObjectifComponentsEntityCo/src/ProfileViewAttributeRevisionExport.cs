/*
 * Writes a profile view attribute revision into an XMI export, with the attribute's uuid as its
 * only value attribute. When dependencies are marked, it looks up the owning profile component
 * through the context's revision export cache; if one exists, it marks that component for export
 * through the component's own exporter and records this entity as a child in the component's
 * ProfileViewAttributes collection. An attribute with no component stays unparented. Three string
 * identifiers come from Uuid, Ouid and Cuid, the export identity is ProfileViewAttributeId, and
 * the XMI id and type attribute take their type name from the revisioned entity type attribute on
 * the revision's runtime type.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class ProfileViewAttributeRevisionExport : EntityRevisionExportBase<ProfileViewAttributeRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ProfileViewAttributeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // AttributeUuid is formatted by XmlConvert and is the only value attribute written for
            // this entity.
            writer.WriteAttributeString("AttributeUuid", XmlConvert.ToString(entity.AttributeUuid));
        }

        /// <summary>
        /// No reference attributes, file streams or nested elements are written; the tie to the
        /// owning component is made in MarkDependencies.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ProfileViewAttributeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ProfileViewAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ProfileViewAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ProfileViewAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(ProfileViewAttributeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // If the attribute has no profile component this is null, and nothing is marked.
            EntityIdentifier parentProfileComponentIdentifier = ProfileViewAttributeRevisionExport.GetParentProfileComponentIdentifier(entity, context);
            // Returning early also leaves HasParent unset, so an attribute without a component is
            // still exported as an element with no parent.
            if (parentProfileComponentIdentifier == null)
            {
                return;
            }
            // The flag is set only after a parent is known, on the identifier passed in, so the
            // context treats this entity as nested under that parent.
            entityIdentifier.HasParent = true;
            // The exporter chosen here is the one the context holds for the parent's runtime type,
            // so the parent is marked by its own export logic.
            context.GetExporterInstance(parentProfileComponentIdentifier.Type).MarkForExport(parentProfileComponentIdentifier, context);
            // The child is recorded under the ProfileViewAttributes collection name of the parent,
            // which links it to that collection of the parent's element.
            this.AddMarkedChildEntity(parentProfileComponentIdentifier, "ProfileViewAttributes", entityIdentifier, context);
        }

        /// <summary>
        /// View attributes have no children of their own, so nothing is marked here.
        /// </summary>
        public override void MarkChildren(ProfileViewAttributeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ProfileViewAttributeRevision entity, RevisionExportContext context)
        {
            // Each identifier is turned into text with XmlConvert for the base exporter.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ProfileViewAttributeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ProfileViewAttributeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(ProfileViewAttributeRevision entity, RevisionExportContext context)
        {
            return entity.ProfileViewAttributeId;
        }

        public override string GetXmiId(ProfileViewAttributeRevision entity, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, a type named ProfileViewAttribute with id 21 gives
            // ProfileViewAttribute_21, with the number taken from GetEntityIdentifier.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ProfileViewAttributeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The XMI type attribute holds the revisioned entity type name qualified by the
            // context's entities namespace.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileViewAttributeRevision entity, RevisionExportContext context)
        {
            // The component is read through the context's revision export cache, the same cache
            // the other revision exporters use for lookups.
            var childEntity = entity.GetProfileComponent(context.RevisionExportCache);
            if (childEntity != null)
            {
                // The identifier pairs the component's runtime type, used to pick its exporter,
                // with the id EntityManager gives for it in this context.
                return new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
            }
            else
            {
                // Null is what makes MarkDependencies return early for an attribute with no
                // profile component.
                return null;
            }
        }

        public override ProfileViewAttributeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The revision is loaded by the base class and stamped with the context's revision
            // point before the caller gets it.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

    }
}
