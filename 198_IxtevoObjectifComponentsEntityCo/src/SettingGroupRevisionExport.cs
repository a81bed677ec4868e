/*
 * Exports a setting group revision to XMI and decides which related records join the export.
 * During marking, each parent found among organization, project, project user and user is marked
 * for export, and the group is registered as that parent's SettingGroups child. The associated
 * element is marked for export without being treated as a parent. Every recently-setting child is
 * marked together with its own children and recorded under RecentlySettings. During writing, the
 * group emits LastPatternExecutionKind, an Element reference when an element exists, and nested
 * elements for the recorded children; it writes no file streams.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
  public class SettingGroupRevisionExport : EntityRevisionExportBase<SettingGroupRevision, RevisionExportContext>
  {
    public override void WriteXmiValueAttributes(SettingGroupRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      // The enum is converted by the context's XmlEnumConvert rather than by ToString, so its text
      // follows that converter.
      writer.WriteAttributeString("LastPatternExecutionKind", context.XmlEnumConvert.ToString(entity.LastPatternExecutionKind));
    }

    public override void WriteXmiReferenceAttributes(SettingGroupRevision entity, XmlWriter writer, RevisionExportContext context)
    {
    // The element is resolved through the export cache, and when there is none the Element
    // attribute is omitted entirely rather than written empty.
    IElementRevision associatedElement = entity.GetElement(context.RevisionExportCache);
    if (associatedElement != null)
    {
      // The value is produced by the element exporter's GetXmiId, the same method that gives the
      // element its own XMI id.
      writer.WriteAttributeString("Element", context.IElementRevisionExportInstance.GetXmiId(associatedElement, context));
    }
    }

    /// <summary>
    /// Writes nothing, so a setting group contributes no file stream references or file streams.
    /// </summary>
    public override void WriteFileStreamReferences(SettingGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
    }

    public override void WriteFileStreams(SettingGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
    }

    public override void WriteXmiObjectElements(SettingGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
    // Reads back only the identifiers that MarkChildren stored under the RecentlySettings role, so
    // a child that was never marked is not nested here. Each child is written by the exporter for
    // its type, using the same role name.
    foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "RecentlySettings", context))
    {
      context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "RecentlySettings", writer, context);
    }
    }

    public override void MarkDependencies(SettingGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
    // The four parent lookups are independent. Each parent found is marked and this group is added
    // as its SettingGroups child, so a group that has two parents is listed under both.
    EntityIdentifier organizationParentIdentifier = GetParentParentAsOrganizationIdentifier(entity, context);
    if (organizationParentIdentifier != null)
    {
      // HasParent is set only on these four paths; when no parent is found the flag is left as it
      // was.
      entityIdentifier.HasParent = true;
      context.GetExporterInstance(organizationParentIdentifier.Type).MarkForExport(organizationParentIdentifier, context);
      AddMarkedChildEntity(organizationParentIdentifier, "SettingGroups", entityIdentifier, context);
    }
    EntityIdentifier projectParentIdentifier = GetParentParentAsProjectIdentifier(entity, context);
    if (projectParentIdentifier != null)
    {
      entityIdentifier.HasParent = true;
      context.GetExporterInstance(projectParentIdentifier.Type).MarkForExport(projectParentIdentifier, context);
      AddMarkedChildEntity(projectParentIdentifier, "SettingGroups", entityIdentifier, context);
    }
    EntityIdentifier projectUserParentIdentifier = GetParentParentAsProjectUserIdentifier(entity, context);
    if (projectUserParentIdentifier != null)
    {
      entityIdentifier.HasParent = true;
      context.GetExporterInstance(projectUserParentIdentifier.Type).MarkForExport(projectUserParentIdentifier, context);
      AddMarkedChildEntity(projectUserParentIdentifier, "SettingGroups", entityIdentifier, context);
    }
    EntityIdentifier userParentIdentifier = GetParentParentAsUserIdentifier(entity, context);
    if (userParentIdentifier != null)
    {
      entityIdentifier.HasParent = true;
      context.GetExporterInstance(userParentIdentifier.Type).MarkForExport(userParentIdentifier, context);
            AddMarkedChildEntity(userParentIdentifier, "SettingGroups", entityIdentifier, context);
    }
    // The element is marked for export, but HasParent is not set and no child role is recorded, so
    // it is linked to this group only through the Element attribute.
    EntityIdentifier associatedElementIdentifier = GetAssociatedElementIdentifier(entity, context);
    if (associatedElementIdentifier != null)
    {
      context.GetExporterInstance(associatedElementIdentifier.Type).MarkForExport(associatedElementIdentifier, context);
    }
    }

    public override void MarkChildren(SettingGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
    // MarkForExportWithChildren lets each recently-setting pull in its own subtree, and recording
    // it under RecentlySettings is what makes WriteXmiObjectElements nest it later.
    foreach (EntityIdentifier childRecentlySettingsIdentifier in GetChildRecentlySettingsIdentifiers(entity, context))
    {
      context.GetExporterInstance(childRecentlySettingsIdentifier.Type).MarkForExportWithChildren(childRecentlySettingsIdentifier, context);
      AddMarkedChildEntity(entityIdentifier, "RecentlySettings", childRecentlySettingsIdentifier, context);
    }
    }

    private IEnumerable<EntityIdentifier> GetChildRecentlySettingsIdentifiers(SettingGroupRevision entity, RevisionExportContext context)
    {
      // The Where predicate is always true, so every recently-setting returned from the cache is
      // kept.
      IEnumerable<RecentlySettingRevision> children = entity.GetRecentlySettings(context.RevisionExportCache).Where(childEntityInstance =>
            true);
      Collection<EntityIdentifier> childrenIdentifiers = new Collection<EntityIdentifier>();
      foreach (RecentlySettingRevision childEntity in children)
      {
      // The identifier uses the runtime type, so GetExporterInstance later selects the exporter
      // for that concrete class.
      EntityIdentifier identifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
      childrenIdentifiers.Add(identifier);
      }
      return (childrenIdentifiers);
    }

    public override string GetUuid(SettingGroupRevision entity, RevisionExportContext context)
    {
      // XmlConvert yields the culture-independent XML text form of the value; the ouid and cuid
      // are converted the same way.
      return System.Xml.XmlConvert.ToString(entity.Uuid);
    }

    public override string GetOuid(SettingGroupRevision entity, RevisionExportContext context)
    {
      return System.Xml.XmlConvert.ToString(entity.Ouid);
    }

    public override string GetCuid(SettingGroupRevision entity, RevisionExportContext context)
    {
      return System.Xml.XmlConvert.ToString(entity.Cuid);
    }

    /// <summary>
    /// Returns null when the group has no organization parent, and MarkDependencies skips that
    /// parent in that case; the project, project user and user helpers follow the same pattern.
    /// </summary>
    private static EntityIdentifier GetParentParentAsOrganizationIdentifier(SettingGroupRevision entity, RevisionExportContext context)
    {
      OrganizationRevision parentAsOrganization = entity.GetParentAsOrganization(context.RevisionExportCache);
      if (parentAsOrganization != null)
      {
        return new EntityIdentifier(parentAsOrganization.GetType(), EntityManager.GetIdentifier(parentAsOrganization, context));
      }
      return null;
    }

    private static EntityIdentifier GetParentParentAsProjectIdentifier(SettingGroupRevision entity, RevisionExportContext context)
    {
      ProjectRevision parentAsProject = entity.GetParentAsProject(context.RevisionExportCache);
      if (parentAsProject != null)
      {
        return new EntityIdentifier(parentAsProject.GetType(), EntityManager.GetIdentifier(parentAsProject, context));
      }
      return null;
    }

        public override object GetEntityIdentifier(SettingGroupRevision entity, RevisionExportContext context)
        {
            // SettingGroupId is the key that GetXmiId appends after the type name.
            return entity.SettingGroupId;
        }

	    public override string GetXmiId(SettingGroupRevision entity, RevisionExportContext context)
	    {
	      // For example, an entity type named X with SettingGroupId 15 yields X_15, with the name
	      // taken from the attribute on the runtime revision type.
	      RevisionedEntityTypeAttribute revisionedEntityTypeAttributeFromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
	      return string.Format("{0}_{1}", (revisionedEntityTypeAttributeFromType.EntityType.Name), GetEntityIdentifier(entity, context));
	    }

    private static EntityIdentifier GetParentParentAsProjectUserIdentifier(SettingGroupRevision entity, RevisionExportContext context)
    {
      ProjectUserRevision parentAsProjectUser = entity.GetParentAsProjectUser(context.RevisionExportCache);
      if (parentAsProjectUser != null)
      {
        return new EntityIdentifier(parentAsProjectUser.GetType(), EntityManager.GetIdentifier(parentAsProjectUser, context));
      }
      return null;
    }

    public override void WriteTypeAttribute(SettingGroupRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
    {
      RevisionedEntityTypeAttribute revisionedEntityTypeAttributeFromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      // The type name is qualified against context.EntitiesNamespace, so the prefix is whichever
      // one the writer has bound to that namespace.
      xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
      xmlWriter.WriteQualifiedName(revisionedEntityTypeAttributeFromType.EntityType.Name, context.EntitiesNamespace);
      xmlWriter.WriteEndAttribute();
    }

    private static EntityIdentifier GetParentParentAsUserIdentifier(SettingGroupRevision entity, RevisionExportContext context)
    {
      UserRevision parentAsUser = entity.GetParentAsUser(context.RevisionExportCache);
      if (parentAsUser != null)
      {
        return new EntityIdentifier(parentAsUser.GetType(), EntityManager.GetIdentifier(parentAsUser, context));
      }
      return null;
    }

    public override SettingGroupRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      SettingGroupRevision entity = base.GetEntity(entityIdentifier, context);
      // The loaded entity is stamped with the export's ContextRevisionPointId before it is
      // returned.
      entity.ContextRevisionPointId = context.ContextRevisionPointId;
      return entity;
    }

    private EntityIdentifier GetAssociatedElementIdentifier(SettingGroupRevision entity, RevisionExportContext context)
    {
    // This is the same cache lookup that WriteXmiReferenceAttributes uses, so the element marked
    // here is the one it references; null means there is nothing to mark.
    IElementRevision associatedElement = entity.GetElement(context.RevisionExportCache);
    if (associatedElement == null)
    {
      return null;
    }
    return new EntityIdentifier(associatedElement.GetType(), EntityManager.GetIdentifier(associatedElement, context));
    }
  }
}
