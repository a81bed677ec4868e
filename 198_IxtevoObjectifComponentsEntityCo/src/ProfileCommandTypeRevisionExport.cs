/*
 * Writes a profile command type revision into an XMI export, with the command's uuid as its only
 * value attribute. When dependencies are marked, it finds the profile component that owns the
 * command type, marks that component for export through its own exporter, and records this entity
 * as a child of it in the component's ProfileCommandTypes collection. Lookups of the component go
 * through the context's revision export cache. Three string identifiers come from Uuid, Ouid and
 * Cuid, the export identity is ProfileCommandTypeId, and the XMI id and type attribute take their
 * type name from the revisioned entity type attribute on the revision's runtime type.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class ProfileCommandTypeRevisionExport : EntityRevisionExportBase<ProfileCommandTypeRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ProfileCommandTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // CommandUuid is formatted by XmlConvert and is the only value attribute written for
            // this entity.
            writer.WriteAttributeString("CommandUuid", XmlConvert.ToString(entity.CommandUuid));
        }

        /// <summary>
        /// No reference attributes, file streams or nested elements are written here; the link to
        /// the owning component is made through MarkDependencies instead.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ProfileCommandTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ProfileCommandTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ProfileCommandTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ProfileCommandTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(ProfileCommandTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The owning profile component is resolved first because every later step of this
            // method works on its identifier.
            EntityIdentifier parentProfileComponentIdentifier = ProfileCommandTypeRevisionExport.GetParentProfileComponentIdentifier(entity, context);
            // The flag is set on the identifier passed in, so the export context sees this entity
            // as owned by a parent and not as a top-level element.
            entityIdentifier.HasParent = true;
            // The parent is marked by the exporter that the context holds for the parent's runtime
            // type, not by this exporter, so each type keeps its own export logic.
            context.GetExporterInstance(parentProfileComponentIdentifier.Type).MarkForExport(parentProfileComponentIdentifier, context);
            // The child is recorded under the parent's ProfileCommandTypes collection name, which
            // ties it to that collection of the parent's exported element.
            this.AddMarkedChildEntity(parentProfileComponentIdentifier, "ProfileCommandTypes", entityIdentifier, context);
        }

        /// <summary>
        /// Command types have no children of their own, so nothing is marked here.
        /// </summary>
        public override void MarkChildren(ProfileCommandTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ProfileCommandTypeRevision entity, RevisionExportContext context)
        {
            // The three identifiers are made into text with XmlConvert for the base exporter.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ProfileCommandTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ProfileCommandTypeRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(ProfileCommandTypeRevision entity, RevisionExportContext context)
        {
            return entity.ProfileCommandTypeId;
        }

        public override string GetXmiId(ProfileCommandTypeRevision entity, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, a type named ProfileCommandType with id 8 gives ProfileCommandType_8;
            // the number comes from GetEntityIdentifier.
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ProfileCommandTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityTypeAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The XMI type attribute holds the revisioned entity type name qualified by the
            // entities namespace from the context.
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileCommandTypeRevision entity, RevisionExportContext context)
        {
            // The component is fetched through the context's revision export cache and not loaded
            // directly.
            var childEntity = entity.GetProfileComponent(context.RevisionExportCache);
            if (childEntity != null)
            {
                // The identifier pairs the component's runtime type, which picks its exporter,
                // with the id that EntityManager gives for that component in this context.
                return new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
            }
            else
            {
                // Null means the command type has no profile component.
                return null;
            }
        }

        public override ProfileCommandTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The revision is loaded by the base class and stamped with the context's revision
            // point before it is returned.
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

    }
}
