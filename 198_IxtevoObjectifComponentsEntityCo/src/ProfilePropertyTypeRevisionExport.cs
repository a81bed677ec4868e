/*
 * Exports a ProfilePropertyTypeRevision to XMI within a revision export that shares one
 * RevisionExportContext. The only reference attribute written points at the associated property
 * type, using the XMI id from the context's property-type exporter. Dependency marking records the
 * entity as a child of its parent profile under "ProfilePropertyTypes" and queues both that
 * profile and the property type through exporters looked up by their runtime type. Identifiers
 * come from the revision's Uuid, Ouid, Cuid and ProfilePropertyTypeId, and entities loaded by
 * identifier are stamped with the context's revision point.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ProfilePropertyTypeRevisionExport
        : EntityRevisionExportBase<ProfilePropertyTypeRevision, RevisionExportContext>
    {
        #region Public methods

        /// <summary>
        /// No value attributes are written for this entity type, so the override is left empty.
        /// </summary>
        public override void WriteXmiValueAttributes(ProfilePropertyTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }


        /// <summary>
        /// The PropertyType value is whatever id the property-type exporter produces for the same
        /// revision, read through the export cache, so both sides of the reference agree.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ProfilePropertyTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            //Reference attributes of Entity
            writer.WriteAttributeString("PropertyType", context.IPropertyTypeRevisionExportInstance.GetXmiId(entity.GetPropertyType(context.RevisionExportCache), context));
        }


        public override void WriteFileStreamReferences(ProfilePropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }


        public override void WriteFileStreams(ProfilePropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }


        public override void WriteXmiObjectElements(ProfilePropertyTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }


        public override void MarkDependencies(ProfilePropertyTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // This path needs the revision to have a profile, since the identifier's Type is read
            // right below.
            EntityIdentifier entityParentProfileIdentifier = GetParentProfileIdentifier(entity, context);
            // The entity is flagged as parented, the profile is queued, and then the entity is
            // registered as a marked child of the profile under the ProfilePropertyTypes role.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(entityParentProfileIdentifier.Type).MarkForExport(entityParentProfileIdentifier, context);
            AddMarkedChildEntity(entityParentProfileIdentifier, "ProfilePropertyTypes", entityIdentifier, context);

            // The property type is only queued for export, with no parent-child link recorded,
            // because it is referenced by id rather than owned.
            EntityIdentifier entityAssociatedPropertyTypeIdentifier = GetAssociatedPropertyTypeIdentifier(entity, context);
            context.GetExporterInstance(entityAssociatedPropertyTypeIdentifier.Type).MarkForExport(entityAssociatedPropertyTypeIdentifier, context);
        }


        public override void MarkChildren(ProfilePropertyTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        
        public override string GetUuid(ProfilePropertyTypeRevision entity, RevisionExportContext context)
        {
            // XmlConvert renders the identifier values as culture-invariant XML text.
            return XmlConvert.ToString(entity.Uuid);
        }


        public override string GetOuid(ProfilePropertyTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }


        public override string GetCuid(ProfilePropertyTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }


        public override object GetEntityIdentifier(ProfilePropertyTypeRevision entity, RevisionExportContext context)
        {
            // The raw ProfilePropertyTypeId serves as the identifier and also forms the suffix of
            // the XMI id.
            return entity.ProfilePropertyTypeId;
        }


        public override string GetXmiId(ProfilePropertyTypeRevision entity, RevisionExportContext context)
        {
            var entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For an entity type named ProfilePropertyType and identifier 42, this yields
            // "ProfilePropertyType_42".
            return $"{entityType.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        public override void WriteTypeAttribute(ProfilePropertyTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes xmi:type as a qualified name in the context's entities namespace, so the
            // writer supplies the prefix bound to that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Private methods

        private static EntityIdentifier GetParentProfileIdentifier(ProfilePropertyTypeRevision entity, RevisionExportContext context)
        {
            ProfileRevision profileRevision = entity.GetProfile(context.RevisionExportCache);
            // Returns null when the revision has no profile; otherwise pairs the profile's runtime
            // type with its identifier from EntityManager.
            return profileRevision == null ? null : new EntityIdentifier(profileRevision.GetType(), EntityManager.GetIdentifier(profileRevision, context));
        }

        public override ProfilePropertyTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ProfilePropertyTypeRevision entity = base.GetEntity(entityIdentifier, context);
            // Every entity fetched by identifier carries the context's revision point before it is
            // returned to the caller.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        private EntityIdentifier GetAssociatedPropertyTypeIdentifier(ProfilePropertyTypeRevision entity, RevisionExportContext context)
        {
            IPropertyTypeRevision propertyTypeRevision = entity.GetPropertyType(context.RevisionExportCache);
            // Same rule as the profile lookup: null when no property type is found, else its
            // runtime type and identifier.
            return propertyTypeRevision == null ? null : new EntityIdentifier(propertyTypeRevision.GetType(), EntityManager.GetIdentifier(propertyTypeRevision, context));
        }
        #endregion
    }
}
