/*
 * Exports a profile view type revision to XMI. It has no children, so MarkChildren and
 * WriteXmiObjectElements do nothing. Its only link is upward: MarkDependencies marks the owning
 * profile component and records this view type in that component's "ProfileViewTypes" role, the
 * name the component exporter reads when writing its nested elements. Ids and the type attribute
 * are built as in the component exporter, and GetEntity sets the context's revision point on each
 * revision it loads.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ProfileViewTypeRevisionExport : EntityRevisionExportBase<ProfileViewTypeRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ProfileViewTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The view type's only value attribute, formatted by XmlConvert so the text does not
            // depend on the current culture.
            writer.WriteAttributeString("ViewUuid", XmlConvert.ToString(entity.ViewUuid));
        }
        public override void WriteXmiReferenceAttributes(ProfileViewTypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteFileStreamReferences(ProfileViewTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteFileStreams(ProfileViewTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteXmiObjectElements(ProfileViewTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        /// <summary>
        /// Marks the parent only through MarkForExport, so exporting a view type brings in its
        /// component without that call requesting the component's other children.
        /// </summary>
        public override void MarkDependencies(ProfileViewTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
                // When the view type has no component the identifier is null and nothing is marked.
                var parentIdentifier = GetParentProfileComponentIdentifier(entity, context);
                if (parentIdentifier == null)
                {
                    return;
                }
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
                // This role name must stay "ProfileViewTypes", matching the name the component
                // exporter uses both when marking and when writing its children.
                AddMarkedChildEntity(parentIdentifier, "ProfileViewTypes", entityIdentifier, context);
        }
        public override void MarkChildren(ProfileViewTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }
        public override string GetUuid(ProfileViewTypeRevision entity, RevisionExportContext context)
        {
            
            return XmlConvert.ToString(entity.Uuid);
        }
        public override string GetOuid(ProfileViewTypeRevision entity, RevisionExportContext context)
        {
            
            return XmlConvert.ToString(entity.Ouid);
        }
        public override string GetCuid(ProfileViewTypeRevision entity, RevisionExportContext context)
        {
            
            return XmlConvert.ToString(entity.Cuid);
        }
        public override object GetEntityIdentifier(ProfileViewTypeRevision entity, RevisionExportContext context)
        {
            
            return entity.ProfileViewTypeId;
        }
        /// <summary>
        /// Combines the type name from RevisionedEntityTypeAttribute with ProfileViewTypeId; for
        /// example, a type named B with id 7 gives "B_7".
        /// </summary>
        public override string GetXmiId(ProfileViewTypeRevision entity, RevisionExportContext context)
        {
            var revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }
        public override void WriteTypeAttribute(ProfileViewTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        /// <summary>
        /// Pairs the component's runtime type with its EntityManager id, so the exporter looked up
        /// for it matches the actual class.
        /// </summary>
        private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileViewTypeRevision entity, RevisionExportContext context)
        {
            var parentEntity = entity.GetProfileComponent(context.RevisionExportCache);
            if (parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }
            return null;
        }
        /// <summary>
        /// Sets the context's ContextRevisionPointId on the revision loaded by the base class
        /// before returning it, as the component exporter does.
        /// </summary>
        public override ProfileViewTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
