/*
 * Exports a ViewGroupProjectGroupRevision link into XMI. It writes one reference attribute
 * pointing at the associated project group and leaves value attributes, file streams and nested
 * object elements empty. MarkDependencies marks the owning view group revision as this link's
 * parent, records the link under that parent's "ViewGroupProjectGroups" collection, and also marks
 * the project group revision, so both ends are queued for export. Uuid, Ouid and Cuid are written
 * as XML text, and the XMI id joins the revisioned entity type name with ViewGroupProjectGroupId.
 * On import, GetEntity overwrites the revision point id with the one held by the context.
 */
using System;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport {
    /// <summary>
    /// The generic arguments bind the base export pipeline to this revision type and to
    /// RevisionExportContext, which supplies the export cache, the exporter lookup and the entities
    /// namespace used below.
    /// </summary>
    public class ViewGroupProjectGroupRevisionExport : EntityRevisionExportBase<ViewGroupProjectGroupRevision, RevisionExportContext> {

        public override void WriteXmiValueAttributes(ViewGroupProjectGroupRevision entity, XmlWriter writer, RevisionExportContext context) {
        }

        public override void WriteXmiReferenceAttributes(ViewGroupProjectGroupRevision entity, XmlWriter writer, RevisionExportContext context) {
            // The project group is read through context.RevisionExportCache, and its XMI id comes
            // from the project group exporter held on the context.
            writer.WriteAttributeString("ProjectGroup",
                context.ProjectGroupRevisionExportInstance.GetXmiId(entity.GetProjectGroup(context.RevisionExportCache), context));
        }

        public override void WriteFileStreamReferences(ViewGroupProjectGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
        }

        public override void WriteFileStreams(ViewGroupProjectGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
        }

        public override void WriteXmiObjectElements(ViewGroupProjectGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
        }

        public override void MarkDependencies(ViewGroupProjectGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {

            /***************** Parent  *****************/
            EntityIdentifier entityViewGroupRevisionIdentifier = GetParentViewGroupIdentifier(entity, context);
            // Here the view group parent is set unconditionally, whereas the user relationship
            // exporter sets HasParent only for parents that exist.
            entityIdentifier.HasParent = true;
            // The exporter is picked by the parent's runtime type, taken from the identifier, not
            // by the declared ViewGroupRevision type.
            context.GetExporterInstance(entityViewGroupRevisionIdentifier.Type).MarkForExport(entityViewGroupRevisionIdentifier, context);
            // Records this link as a child of the view group under the "ViewGroupProjectGroups"
            // collection name.
            this.AddMarkedChildEntity(entityViewGroupRevisionIdentifier, "ViewGroupProjectGroups", entityIdentifier, context);


            /***************** Association  *****************/
            EntityIdentifier entityProjectGroupRevisionIdentifier = GetAssociatedProjectGroupIdentifier(entity, context);
            // The project group is only an association: it is marked for export, but no HasParent
            // flag or child entry is recorded for it.
            context.GetExporterInstance(entityProjectGroupRevisionIdentifier.Type).MarkForExport(entityProjectGroupRevisionIdentifier, context);
        }

        public override void MarkChildren(ViewGroupProjectGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
        }

        #region GetUuid

        public override string GetUuid(ViewGroupProjectGroupRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Uuid);
        }

        #endregion GetUuid

        #region GetParentIdentifier

        /// <summary>
        /// Returns null when the entity has no view group. Otherwise it pairs the parent's runtime
        /// type with the identifier EntityManager yields for it in this context.
        /// </summary>
        private static EntityIdentifier GetParentViewGroupIdentifier(ViewGroupProjectGroupRevision entity, RevisionExportContext context) {
            ViewGroupRevision relationParent = entity.GetViewGroup(context.RevisionExportCache);
            if (relationParent != null) {
                return new EntityIdentifier(relationParent.GetType(),
                    EntityManager.GetIdentifier(relationParent, context));
            } else {
                return null;
            }
        }

        #endregion GetParentIdentifier

        #region GetOuid

        public override string GetOuid(ViewGroupProjectGroupRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Ouid);
        }

        #endregion GetOuid

        #region GetAssociatedIdentifier

        /// <summary>
        /// Builds the association identifier the same way as the parent identifier, and also
        /// returns null when no project group is found in the cache.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectGroupIdentifier(ViewGroupProjectGroupRevision entity, RevisionExportContext context) {
            ProjectGroupRevision associated = entity.GetProjectGroup(context.RevisionExportCache);
            if (associated == null) {
                return null;
            }
            return new EntityIdentifier(associated.GetType(),
                EntityManager.GetIdentifier(associated, context));
        }

        #endregion GetAssociatedIdentifier

        #region GetCuid

        public override string GetCuid(ViewGroupProjectGroupRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Cuid);
        }

        #endregion GetCuid

        /**************** Identifiers ************/

        #region GetEntityIdentifier

        public override object GetEntityIdentifier(ViewGroupProjectGroupRevision entity, RevisionExportContext context) {
            return entity.ViewGroupProjectGroupId;
        }

        #endregion GetEntityIdentifier

        #region GetXmiId

        public override string GetXmiId(ViewGroupProjectGroupRevision entity, RevisionExportContext context) {
            RiaEntityAttributes.RevisionedEntityTypeAttribute revisionedAttribute =
                RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The name comes from the RevisionedEntityTypeAttribute on the revision's runtime
            // type, not from the revision class itself. For example, an EntityType named Foo and
            // an identifier of 42 give "Foo_42".
            return string.Format("{0}_{1}", revisionedAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        #endregion GetXmiId

        #region WriteTypeAttribute

        public override void WriteTypeAttribute(ViewGroupProjectGroupRevision entity, XmlWriter xmlWriter, RevisionExportContext context) {
            RiaEntityAttributes.RevisionedEntityTypeAttribute revisionedAttribute =
                RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes the XMI type attribute. Its value is the entity type name, qualified by
            // whatever prefix the writer has in scope for context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Import

        public override ViewGroupProjectGroupRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context) {
            // The base class rebuilds the entity from the identifier. This override changes only
            // the revision point id and returns the same instance.
            ViewGroupProjectGroupRevision entity = base.GetEntity(entityIdentifier, context);

            // set the refilled context revision point id, which might be different from the original value
            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }

        #endregion
    }
}
