/*
 * Exports the revision that assigns a functional scope to a project group as one XMI element. The
 * element carries only one reference attribute, the assigned functional scope's XMI id, and no
 * value attributes, file streams or nested elements. In the marking pass, MarkDependencies treats
 * the parent project group as the parent, marks it, and registers this entity in its
 * "FunctionalScopeAssignments" collection; it then marks the assigned functional scope. Both
 * related entities are resolved through the context's RevisionExportCache. The XMI id joins the
 * revisioned entity type name with ProjectGroupFunctionalScopeAssignmentId, and GetEntity stamps
 * each loaded entity with the context's revision point id.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Xml;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;

public class ProjectGroupFunctionalScopeAssignmentRevisionExport :
    ExportImportBaseComponent.XmiExportImport.EntityRevisionExportBase<ProjectGroupFunctionalScopeAssignmentRevision, RevisionExportContext>
{
  public override void WriteXmiValueAttributes(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void WriteXmiReferenceAttributes(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    XmlWriter writer,
    RevisionExportContext context)
  {
    // The id comes from the functional scope exporter on the context, so the attribute uses that
    // exporter's TypeName_Id format.
    writer.WriteAttributeString("FunctionalScope", context.FunctionalScopeRevisionExportInstance.GetXmiId(entity.GetFunctionalScope(context.RevisionExportCache), context));
  }

  public override void WriteFileStreamReferences(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void WriteFileStreams(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void WriteXmiObjectElements(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void MarkDependencies(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
    // The parent is the project group, while the functional scope is only a referenced dependency
    // marked further down.
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier1 = GetParentParentProjectGroupIdentifier(entity, context);
    // This flag is set on the identifier the caller passed in, so it records the parent link for
    // this entity's own entry.
    entityIdentifier.HasParent = true;
    // The group's exporter is chosen by the runtime type in the identifier, and the group is
    // marked before this entity is registered as its child.
    context.GetExporterInstance(entityIdentifier1.Type).MarkForExport(entityIdentifier1, context);
    AddMarkedChildEntity(entityIdentifier1, "FunctionalScopeAssignments", entityIdentifier, context);
    // The assigned scope is marked without a child registration, because the assignment is not
    // nested under the scope.
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier identifier = GetAssociatedFunctionalScopeIdentifier(entity, context);
    context.GetExporterInstance(identifier.Type).MarkForExport(identifier, context);
  }

  public override void MarkChildren(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
  }

  public override string GetUuid(ProjectGroupFunctionalScopeAssignmentRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Uuid);

  private static ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetParentParentProjectGroupIdentifier(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    RevisionExportContext context)
  {
    ProjectGroupRevision parentProjectGroup = entity.GetParentProjectGroup(context.RevisionExportCache);
    // This returns null when the cache finds no parent group. Otherwise it pairs the group's
    // runtime type with the id that EntityManager reports for it.
    return parentProjectGroup != null ? new ExportImportBaseComponent.XmiExportImport.EntityIdentifier(parentProjectGroup.GetType(), ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(parentProjectGroup, context)) : null;
  }

  public override string GetOuid(ProjectGroupFunctionalScopeAssignmentRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Ouid);

  private ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedFunctionalScopeIdentifier(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    RevisionExportContext context)
  {
    FunctionalScopeRevision functionalScope = entity.GetFunctionalScope(context.RevisionExportCache);
    // This returns null when no functional scope is found. Otherwise the identifier uses the
    // scope's concrete runtime type.
    return functionalScope == null ? null : new ExportImportBaseComponent.XmiExportImport.EntityIdentifier(functionalScope.GetType(), ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(functionalScope, context));
  }

  public override string GetCuid(ProjectGroupFunctionalScopeAssignmentRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Cuid);

  /// <summary>
  /// This id becomes the suffix of the XMI id.
  /// </summary>
  public override object GetEntityIdentifier(ProjectGroupFunctionalScopeAssignmentRevision entity, RevisionExportContext context) => entity.ProjectGroupFunctionalScopeAssignmentId;

  public override string GetXmiId(ProjectGroupFunctionalScopeAssignmentRevision entity, RevisionExportContext context)
  {
    RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute fromType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
    // For example, a type named ProjectGroupFunctionalScopeAssignment with id 15 gives
    // "ProjectGroupFunctionalScopeAssignment_15".
    return string.Format("{0}_{1}", fromType.EntityType.Name, GetEntityIdentifier(entity, context));
  }

  public override void WriteTypeAttribute(
    ProjectGroupFunctionalScopeAssignmentRevision entity,
    XmlWriter xmlWriter,
    RevisionExportContext context)
  {
    RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute fromType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
    // This writes xmi:type. WriteQualifiedName takes the prefix bound to EntitiesNamespace in the
    // writer's scope, giving prefix:TypeName.
    xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
    xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
    xmlWriter.WriteEndAttribute();
  }

  public override ProjectGroupFunctionalScopeAssignmentRevision GetEntity(
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
    ProjectGroupFunctionalScopeAssignmentRevision entity = base.GetEntity(entityIdentifier, context);
    // The revision point id is set on the instance the base class returns, before the caller gets
    // it.
    entity.ContextRevisionPointId = context.ContextRevisionPointId;
    return entity;
  }
}
