/*
 * Exports project group member revisions as XMI: it writes the member's value attributes and its
 * references to a member group or member user, using XMI ids produced by the sibling exporters
 * held in the context. MarkDependencies marks the parent project group, the member group and the
 * member user for export, and records this member under the parent's "ChildProjectGroupMembers"
 * list. Related revisions are resolved through the context's RevisionExportCache. XMI ids combine
 * the revisioned entity type name with the member id.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System;
    using System.Xml;

    public class ProjectGroupMemberRevisionExport : EntityRevisionExportBase<ProjectGroupMemberRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(ProjectGroupMemberRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // XmlConvert produces culture-invariant text, so the flag becomes "true" or "false"
            // and the numbers are written with a period as the decimal separator whatever the
            // current culture.
            writer.WriteAttributeString("IsDefaultRoleMembership", XmlConvert.ToString(entity.IsDefaultRoleMembership));
            writer.WriteAttributeString("RoleWeight", XmlConvert.ToString(entity.RoleWeight));
            writer.WriteAttributeString("RelativeAvailability", XmlConvert.ToString(entity.RelativeAvailability));
        }

        public override void WriteXmiReferenceAttributes(ProjectGroupMemberRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Each reference attribute is written only when the related revision resolves through
            // the cache; otherwise the attribute is omitted. The id comes from the matching
            // exporter instance, so it equals the id that exporter produces for the referenced
            // entity.
            ProjectGroupRevision memberProjectGroup = entity.GetMemberProjectGroup(context.RevisionExportCache);
            if (memberProjectGroup != null)
            {
                writer.WriteAttributeString("MemberProjectGroup", context.ProjectGroupRevisionExportInstance.GetXmiId(memberProjectGroup, context));
            }
            ProjectUserRevision memberProjectUser = entity.GetMemberProjectUser(context.RevisionExportCache);
            if (memberProjectUser != null)
            {
                writer.WriteAttributeString("MemberProjectUser", context.ProjectUserRevisionExportInstance.GetXmiId(memberProjectUser, context));
            }
        }

        /// <summary>
        /// Members carry no file streams, nested object elements or children, so this override and
        /// the others like it do nothing.
        /// </summary>
        public override void WriteFileStreamReferences(ProjectGroupMemberRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ProjectGroupMemberRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ProjectGroupMemberRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(ProjectGroupMemberRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent group is marked for export first. The member is then flagged as having a
            // parent and recorded under the parent's ChildProjectGroupMembers property.
            EntityIdentifier parentProjectGroupIdentifier = GetParentProjectGroupIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            // The exporter is chosen by the identifier's Type, which is the runtime type of the
            // related revision, so a derived revision type gets its own exporter.
            context.GetExporterInstance(parentProjectGroupIdentifier.Type).MarkForExport(parentProjectGroupIdentifier, context);
            AddMarkedChildEntity(parentProjectGroupIdentifier, "ChildProjectGroupMembers", entityIdentifier, context);
            // The member group and the member user are each optional, and only the identifiers
            // that resolve are marked for export.
            EntityIdentifier memberProjectGroupIdentifier = GetAssociatedMemberProjectGroupIdentifier(entity, context);
            if (memberProjectGroupIdentifier != null)
            {
                context.GetExporterInstance(memberProjectGroupIdentifier.Type).MarkForExport(memberProjectGroupIdentifier, context);
            }
            EntityIdentifier memberProjectUserIdentifier = GetAssociatedMemberProjectUserIdentifier(entity, context);
            if (memberProjectUserIdentifier != null)
            {
                context.GetExporterInstance(memberProjectUserIdentifier.Type).MarkForExport(memberProjectUserIdentifier, context);
            }
        }

        public override void MarkChildren(ProjectGroupMemberRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ProjectGroupMemberRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ProjectGroupMemberRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ProjectGroupMemberRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(ProjectGroupMemberRevision entity, RevisionExportContext context)
        {
            return entity.ProjectGroupMemberId;
        }

        public override string GetXmiId(ProjectGroupMemberRevision entity, RevisionExportContext context)
        {
            // The name comes from the EntityType declared by the RevisionedEntityTypeAttribute on
            // the revision class, not from the revision class itself. For example, if that type is
            // named X and ProjectGroupMemberId is 42, the id is "X_42".
            RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", fromType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ProjectGroupMemberRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes an xmi:type attribute in the OMG XMI namespace. Its value is a qualified name
            // whose prefix the writer takes from the scope bound to context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ProjectGroupMemberRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ProjectGroupMemberRevision entity = base.GetEntity(entityIdentifier, context);
            // Stamps the export's ContextRevisionPointId on the revision fetched by the base
            // class, so every entity returned here is tied to the revision point being exported.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// Turns the related parent group revision into an identifier built from its runtime type
        /// and the id from EntityManager. It returns null when no group resolves through the cache;
        /// the two helpers below follow the same pattern for the member group and the member user.
        /// </summary>
        private static EntityIdentifier GetParentProjectGroupIdentifier(ProjectGroupMemberRevision entity, RevisionExportContext context)
        {
            ProjectGroupRevision projectGroup = entity.GetProjectGroup(context.RevisionExportCache);
            if (projectGroup != null)
            {
                return new EntityIdentifier(projectGroup.GetType(), EntityManager.GetIdentifier(projectGroup, context));
            }
            return null;
        }

        private EntityIdentifier GetAssociatedMemberProjectGroupIdentifier(ProjectGroupMemberRevision entity, RevisionExportContext context)
        {
            ProjectGroupRevision memberProjectGroup = entity.GetMemberProjectGroup(context.RevisionExportCache);
            if (memberProjectGroup == null)
            {
                return null;
            }
            return new EntityIdentifier(memberProjectGroup.GetType(), EntityManager.GetIdentifier(memberProjectGroup, context));
        }

        private EntityIdentifier GetAssociatedMemberProjectUserIdentifier(ProjectGroupMemberRevision entity, RevisionExportContext context)
        {
            ProjectUserRevision memberProjectUser = entity.GetMemberProjectUser(context.RevisionExportCache);
            if (memberProjectUser == null)
            {
                return null;
            }
            return new EntityIdentifier(memberProjectUser.GetType(), EntityManager.GetIdentifier(memberProjectUser, context));
        }
    }
}
