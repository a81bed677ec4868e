/*
 * Exports a ViewGroupUserRelationshipRevision into XMI. It writes the IsHidden flag as a value
 * attribute and the view group as a reference attribute, with no file streams or nested elements.
 * MarkDependencies treats the user and the project user as optional parents: each one present is
 * marked for export, gets this relationship recorded under "ViewGroupUserRelationships", and sets
 * HasParent. The view group is an association and is marked without any parent link. The XMI id
 * joins the revisioned type name with ViewGroupUserRelationshipId, and GetEntity on import
 * replaces the revision point id with the context's value.
 */
using System;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport {
    /// <summary>
    /// Uses the same base pipeline and context as the other revision exporters. The difference lies
    /// in how parents are chosen in MarkDependencies.
    /// </summary>
    public class ViewGroupUserRelationshipRevisionExport : EntityRevisionExportBase<ViewGroupUserRelationshipRevision, RevisionExportContext> {

        public override void WriteXmiValueAttributes(ViewGroupUserRelationshipRevision entity, XmlWriter writer, RevisionExportContext context) {
            // XmlConvert writes the boolean in XML Schema form, so the value is "true" or "false"
            // in lowercase regardless of culture.
            writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
        }

        public override void WriteXmiReferenceAttributes(ViewGroupUserRelationshipRevision entity, XmlWriter writer, RevisionExportContext context) {
            // The view group is fetched through the export cache. The reference value is the XMI
            // id produced by the view group exporter held on the context.
            writer.WriteAttributeString("ViewGroup",
                context.ViewGroupRevisionExportInstance.GetXmiId(entity.GetViewGroup(context.RevisionExportCache), context));
        }

        public override void WriteFileStreamReferences(ViewGroupUserRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
        }

        public override void WriteFileStreams(ViewGroupUserRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
        }

        public override void WriteXmiObjectElements(ViewGroupUserRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context) {
        }

        public override void MarkDependencies(ViewGroupUserRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {

            /***************** Parent/s (Optional)  *****************/


            // Export only if User specified, otherwise ProjectUser must be derived and refilled on Import
            EntityIdentifier entityUserRevisionIdentifier = GetParentUserIdentifier(entity, context);
            // Each parent is handled on its own. If both a user and a project user exist, the
            // relationship is registered under both and HasParent is set twice. If neither exists,
            // HasParent keeps whatever value it had on entry.
            if (entityUserRevisionIdentifier != null) {
                entityIdentifier.HasParent = true;
                // The user's exporter is chosen by the runtime type carried in its identifier.
                context.GetExporterInstance(entityUserRevisionIdentifier.Type).MarkForExport(entityUserRevisionIdentifier, context);
                this.AddMarkedChildEntity(entityUserRevisionIdentifier, "ViewGroupUserRelationships", entityIdentifier, context);
            }

            // Export only if ProjectUser specified
            EntityIdentifier entityProjectUserRevisionIdentifier = GetParentProjectUserIdentifier(entity, context);
            // This check runs even when a user was already found, so the project user is never
            // skipped because of the user.
            if (entityProjectUserRevisionIdentifier != null) {
                entityIdentifier.HasParent = true;
                // The project user gets the same treatment as the user: marked for export and
                // given this relationship as a child under the same collection name.
                context.GetExporterInstance(entityProjectUserRevisionIdentifier.Type).MarkForExport(entityProjectUserRevisionIdentifier, context);
                this.AddMarkedChildEntity(entityProjectUserRevisionIdentifier, "ViewGroupUserRelationships", entityIdentifier, context);
            }

            /***************** Association  *****************/

            EntityIdentifier entityViewGroupRevisionIdentifier = GetAssociatedViewGroupIdentifier(entity, context);
            // The view group is marked after both parents, whichever of them were found, and no
            // child entry is added for it.
            context.GetExporterInstance(entityViewGroupRevisionIdentifier.Type).MarkForExport(entityViewGroupRevisionIdentifier, context);
        }

        public override void MarkChildren(ViewGroupUserRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context) {
        }

        #region GetUuid

        public override string GetUuid(ViewGroupUserRelationshipRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Uuid);
        }

        #endregion GetUuid

        #region Get(Parent Identifier) User

        /// <summary>
        /// A null return is how MarkDependencies learns that no user is linked, and it then skips
        /// the user branch.
        /// </summary>
        private static EntityIdentifier GetParentUserIdentifier(ViewGroupUserRelationshipRevision entity, RevisionExportContext context) {
            UserRevision relationParent = entity.GetUser(context.RevisionExportCache);
            if (relationParent == null) {
                return null;
            }
            // Pairs the user's runtime type with the identifier EntityManager yields for it in
            // this context.
            return new EntityIdentifier(relationParent.GetType(),
                EntityManager.GetIdentifier(relationParent, context));
        }

        #endregion Get(Parent Identifier) User

        #region GetOuid

        public override string GetOuid(ViewGroupUserRelationshipRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Ouid);
        }

        #endregion GetOuid

        #region GetCuid

        public override string GetCuid(ViewGroupUserRelationshipRevision entity, RevisionExportContext context) {
            return XmlConvert.ToString(entity.Cuid);
        }

        #endregion GetCuid

        #region  GetParentIdentifier ProjectUser

        /// <summary>
        /// Mirrors GetParentUserIdentifier for the project user. A null return skips the project
        /// user branch in MarkDependencies.
        /// </summary>
        private static EntityIdentifier GetParentProjectUserIdentifier(ViewGroupUserRelationshipRevision entity, RevisionExportContext context) {
            ProjectUserRevision relationParent = entity.GetProjectUser(context.RevisionExportCache);
            if (relationParent == null) {
                return null;
            }
            return new EntityIdentifier(relationParent.GetType(),
                EntityManager.GetIdentifier(relationParent, context));
        }

        #endregion

        /**************** Identifiers ************/

        #region GetEntityIdentifier

        public override object GetEntityIdentifier(ViewGroupUserRelationshipRevision entity, RevisionExportContext context) {
            return entity.ViewGroupUserRelationshipId;
        }

        #endregion GetEntityIdentifier

        #region GetAssociatedIdentifier

        /// <summary>
        /// Returns null when the cache yields no view group. Otherwise it builds the identifier
        /// from the view group's runtime type.
        /// </summary>
        private EntityIdentifier GetAssociatedViewGroupIdentifier(ViewGroupUserRelationshipRevision entity, RevisionExportContext context) {
            ViewGroupRevision associated = entity.GetViewGroup(context.RevisionExportCache);
            if (associated == null) {
                return null;
            }
            return new EntityIdentifier(associated.GetType(),
                EntityManager.GetIdentifier(associated, context));
        }

        #endregion GetAssociatedIdentifier

        #region GetXmiId

        public override string GetXmiId(ViewGroupUserRelationshipRevision entity, RevisionExportContext context) {
            RiaEntityAttributes.RevisionedEntityTypeAttribute revisionedAttribute =
                RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The type name comes from RevisionedEntityTypeAttribute on the runtime type. For
            // example, an EntityType named Foo with a relationship id of 7 gives "Foo_7".
            return string.Format("{0}_{1}", revisionedAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        #endregion GetXmiId

        #region WriteTypeAttribute

        public override void WriteTypeAttribute(ViewGroupUserRelationshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context) {
            RiaEntityAttributes.RevisionedEntityTypeAttribute revisionedAttribute =
                RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // The prefix for context.EntitiesNamespace is resolved by the writer from the
            // namespaces in scope when the qualified name is written.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Import

        public override ViewGroupUserRelationshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context) {
            // The entity is rebuilt by the base class. Only its revision point id is replaced
            // before the same instance is returned.
            ViewGroupUserRelationshipRevision entity = base.GetEntity(entityIdentifier, context);
            // set the refilled context revision point id, which might be different from the original value
            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }

        #endregion

    }
}
