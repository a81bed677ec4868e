/*
 * Exports a profile stereotype revision, a link entity with no value attributes, file streams or
 * object elements of its own. The only content it writes is a StereoType reference to the
 * associated stereotype's XMI id. During marking it registers itself as a child of its profile
 * under ProfileStereoTypes, and it queues both the profile and the stereotype for export, so both
 * ends of the link are marked. Unlike the generalisation exporter, its UUID, OUID and CUID come
 * straight from its own fields through XmlConvert.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class ProfileStereoTypeRevisionExport : EntityRevisionExportBase<ProfileStereoTypeRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ProfileStereoTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes(ProfileStereoTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The stereotype is resolved from the export cache and its id is taken from the
            // stereotype exporter. The attribute therefore names the same entity that
            // MarkDependencies queues.
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
        }

        public override void WriteFileStreamReferences(ProfileStereoTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ProfileStereoTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ProfileStereoTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(ProfileStereoTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentProfileIdentifier = GetParentProfileIdentifier(entity, context);
            // The identifier is flagged as having a parent before the profile is marked and this
            // entity is registered under it.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentProfileIdentifier.Type).MarkForExport(parentProfileIdentifier, context);
            // Registers this identifier in the profile's ProfileStereoTypes collection, so the
            // profile's marked children include this stereotype link.
            this.AddMarkedChildEntity(parentProfileIdentifier, "ProfileStereoTypes", entityIdentifier, context);

            EntityIdentifier associatedStereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            // The stereotype is marked too, so the StereoType reference written by
            // WriteXmiReferenceAttributes refers to a marked entity.
            context.GetExporterInstance(associatedStereoTypeIdentifier.Type).MarkForExport(associatedStereoTypeIdentifier, context);
        }

        /// <summary>
        /// Nothing is marked beneath a profile stereotype.
        /// </summary>
        public override void MarkChildren(ProfileStereoTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ProfileStereoTypeRevision entity, RevisionExportContext context)
        {
            // XmlConvert turns the stored value into its XML text form, and the same is done for
            // Ouid and Cuid below.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ProfileStereoTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ProfileStereoTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(ProfileStereoTypeRevision entity, RevisionExportContext context)
        {
            return entity.ProfileStereoTypeId;
        }

        public override string GetXmiId(ProfileStereoTypeRevision entity, RevisionExportContext context)
        {
            var revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Worked example: an entity type named Foo with ProfileStereoTypeId 12 gives Foo_12.
            return string.Format("{0}_{1}", revisionAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ProfileStereoTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes the type attribute in the OMG XMI namespace, qualified by the writer's prefix
            // for context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private static EntityIdentifier GetParentProfileIdentifier(ProfileStereoTypeRevision entity, RevisionExportContext context)
        {
            var profile = entity.GetProfile(context.RevisionExportCache);
            if (profile != null)
            {
                // The runtime type plus the identifier lets MarkDependencies look up the profile's
                // exporter. Null is returned when the profile does not resolve from the cache.
                return new EntityIdentifier(profile.GetType(), EntityManager.GetIdentifier(profile, context));
            }

            return null;
        }

        public override ProfileStereoTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ProfileStereoTypeRevision revision = base.GetEntity(entityIdentifier, context);
            // The loaded revision is stamped with the context's ContextRevisionPointId before it
            // is returned.
            revision.ContextRevisionPointId = context.ContextRevisionPointId;
            return revision;
        }

        private EntityIdentifier GetAssociatedStereoTypeIdentifier(ProfileStereoTypeRevision entity, RevisionExportContext context)
        {
            var stereoType = entity.GetStereoType(context.RevisionExportCache);
            if (stereoType != null)
            {
                // As with the profile, the runtime type of the stereotype selects the exporter
                // that MarkDependencies calls.
                return new EntityIdentifier(stereoType.GetType(), EntityManager.GetIdentifier(stereoType, context));
            }

            return null;
        }
    }
}
