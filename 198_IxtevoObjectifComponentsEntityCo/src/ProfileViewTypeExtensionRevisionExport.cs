/*
 * Exports a profile view type extension revision whose only own data is ExtensionUuid. It writes
 * no references, file streams or child elements, and it marks no children. Its placement comes
 * from its owner: MarkDependencies flags the owning profile component for export, files this
 * extension under the component's ProfileViewTypeExtensions list, and sets HasParent on its
 * identifier. Uuid, Ouid and Cuid come directly from the entity's own fields.
 */
using System;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ProfileViewTypeExtensionRevisionExport : EntityRevisionExportBase<ProfileViewTypeExtensionRevision, RevisionExportContext>
    {

        public override void WriteXmiValueAttributes(ProfileViewTypeExtensionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // ExtensionUuid is written on every call and is not subject to ExportProperty.
            writer.WriteAttributeString("ExtensionUuid", XmlConvert.ToString(entity.ExtensionUuid));
        }

        public override void WriteXmiReferenceAttributes(ProfileViewTypeExtensionRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ProfileViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ProfileViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ProfileViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// The parent is marked for export, and then this entity's identifier is added as a marked
        /// child under ProfileViewTypeExtensions, the list name under which the parent's children
        /// are looked up. HasParent is set on the identifier object passed in, so the caller's
        /// instance is changed.
        /// </summary>
        public override void MarkDependencies(ProfileViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            EntityIdentifier parentProfileComponentIdentifier = GetParentProfileComponentIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentProfileComponentIdentifier.Type).MarkForExport(parentProfileComponentIdentifier, context);
            AddMarkedChildEntity(parentProfileComponentIdentifier, "ProfileViewTypeExtensions", entityIdentifier, context);
        }

        public override void MarkChildren(ProfileViewTypeExtensionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }        

        /// <summary>
        /// Unlike CustomizedViewTypeRevisionExport, which delegates to the element exporter, these
        /// methods format the entity's own Uuid, Ouid and Cuid with XmlConvert.
        /// </summary>
        public override string GetUuid(ProfileViewTypeExtensionRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ProfileViewTypeExtensionRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ProfileViewTypeExtensionRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(ProfileViewTypeExtensionRevision entity, RevisionExportContext context)
        {
            return entity.ProfileViewTypeExtensionId;
        }

        /// <summary>
        /// Uses the same scheme as the other exporter: the entity type name, an underscore, then
        /// ProfileViewTypeExtensionId. For example, a type named T with identifier 7 gives T_7.
        /// </summary>
        public override string GetXmiId(ProfileViewTypeExtensionRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ProfileViewTypeExtensionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Builds the identifier from the component's runtime type so the matching exporter is
        /// chosen, and returns null when the entity has no profile component.
        /// </summary>
        private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileViewTypeExtensionRevision entity, RevisionExportContext context)
        {
            var parentEntity = entity.GetProfileComponent(context.RevisionExportCache);
            return parentEntity != null ? new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context)) : null;
        }

        /// <summary>
        /// Entity wird aus der Datenbank geladen und anschliessend der Revisionspunkt direkt gesetzt. Somit 
        /// wird der Revisionspunkt nicht aufgelöst.
        /// </summary> 
        public override ProfileViewTypeExtensionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ProfileViewTypeExtensionRevision result = base.GetEntity(entityIdentifier, context);
            // As in CustomizedViewTypeRevisionExport, the loaded entity's revision point is
            // replaced with the one from the running export.
            result.ContextRevisionPointId = context.ContextRevisionPointId;
            return result;
        }
    }
}
