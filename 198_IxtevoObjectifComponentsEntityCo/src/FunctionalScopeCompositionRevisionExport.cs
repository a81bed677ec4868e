/*
 * Exports a functional scope composition revision as one XMI element. The element carries only one
 * reference attribute, the included functional scope's XMI id, and has no value attributes, file
 * streams or nested object elements. In the marking pass, MarkDependencies treats the including
 * functional scope as the parent, marks it, and registers this entity in its
 * "IncludedFunctionalScopes" collection; it then marks the included scope. Both scopes are
 * resolved through the context's RevisionExportCache. Each entity returned by GetEntity is stamped
 * with the context's revision point id.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Xml;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;

public class FunctionalScopeCompositionRevisionExport :
    ExportImportBaseComponent.XmiExportImport.EntityRevisionExportBase<FunctionalScopeCompositionRevision, RevisionExportContext>
{
  public override void WriteXmiValueAttributes(
    FunctionalScopeCompositionRevision entity,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void WriteXmiReferenceAttributes(
    FunctionalScopeCompositionRevision entity,
    XmlWriter writer,
    RevisionExportContext context)
  {
    // The id comes from the functional scope exporter on the context, so the attribute uses that
    // exporter's id format, TypeName_Id.
    writer.WriteAttributeString("IncludedFunctionalScope", context.FunctionalScopeRevisionExportInstance.GetXmiId(entity.GetIncludedFunctionalScope(context.RevisionExportCache), context));
  }

  public override void WriteFileStreamReferences(
    FunctionalScopeCompositionRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void WriteFileStreams(
    FunctionalScopeCompositionRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void WriteXmiObjectElements(
    FunctionalScopeCompositionRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void MarkDependencies(
    FunctionalScopeCompositionRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
    // The parent is the including scope, which is a different relation from the included scope
    // written as the reference attribute.
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier1 = GetParentIncludingFunctionalScopeIdentifier(entity, context);
    // This flag is set on the identifier the caller passed in, so it records the parent link for
    // this entity's own entry.
    entityIdentifier.HasParent = true;
    // The exporter is chosen by the runtime type stored in the identifier, so a subclass of
    // FunctionalScopeRevision gets its own exporter.
    context.GetExporterInstance(entityIdentifier1.Type).MarkForExport(entityIdentifier1, context);
    AddMarkedChildEntity(entityIdentifier1, "IncludedFunctionalScopes", entityIdentifier, context);
    // The included scope is marked as a plain dependency, not as a parent, so no child
    // registration follows for it.
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier identifier = GetAssociatedIncludedFunctionalScopeIdentifier(entity, context);
    context.GetExporterInstance(identifier.Type).MarkForExport(identifier, context);
  }

  public override void MarkChildren(
    FunctionalScopeCompositionRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
  }

  /// <summary>
  /// XmlConvert formats the value in its culture-independent XML form, and GetOuid and GetCuid do
  /// the same.
  /// </summary>
  public override string GetUuid(FunctionalScopeCompositionRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Uuid);

  private static ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetParentIncludingFunctionalScopeIdentifier(
    FunctionalScopeCompositionRevision entity,
    RevisionExportContext context)
  {
    FunctionalScopeRevision scopeRevision = entity.GetIncludingFunctionalScope(context.RevisionExportCache);
    // This returns null when the cache finds no including scope. Otherwise it pairs the scope's
    // runtime type with the id that EntityManager reports for it.
    return scopeRevision != null ? new ExportImportBaseComponent.XmiExportImport.EntityIdentifier(scopeRevision.GetType(), ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(scopeRevision, context)) : null;
  }

  public override string GetOuid(FunctionalScopeCompositionRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Ouid);

  private ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedIncludedFunctionalScopeIdentifier(
    FunctionalScopeCompositionRevision entity,
    RevisionExportContext context)
  {
    FunctionalScopeRevision scopeRevision = entity.GetIncludedFunctionalScope(context.RevisionExportCache);
    return scopeRevision == null ? null : new ExportImportBaseComponent.XmiExportImport.EntityIdentifier(scopeRevision.GetType(), ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(scopeRevision, context));
  }

  public override string GetCuid(FunctionalScopeCompositionRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Cuid);

  /// <summary>
  /// This id becomes the suffix of the XMI id built below.
  /// </summary>
  public override object GetEntityIdentifier(FunctionalScopeCompositionRevision entity, RevisionExportContext context) => entity.FunctionalScopeCompositionId;

  public override string GetXmiId(FunctionalScopeCompositionRevision entity, RevisionExportContext context)
  {
    RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute fromType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
    // For example, an entity type named FunctionalScopeComposition with id 42 gives
    // "FunctionalScopeComposition_42".
    return string.Format("{0}_{1}", fromType.EntityType.Name, GetEntityIdentifier(entity, context));
  }

  public override void WriteTypeAttribute(
    FunctionalScopeCompositionRevision entity,
    XmlWriter xmlWriter,
    RevisionExportContext context)
  {
    RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute fromType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
    // This writes xmi:type. WriteQualifiedName looks up the prefix bound to EntitiesNamespace in
    // the writer, so the value reads as prefix:TypeName.
    xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
    xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
    xmlWriter.WriteEndAttribute();
  }

  public override FunctionalScopeCompositionRevision GetEntity(
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
    FunctionalScopeCompositionRevision entity = base.GetEntity(entityIdentifier, context);
    // The revision point id is set on the instance the base class returns, before the caller gets
    // it.
    entity.ContextRevisionPointId = context.ContextRevisionPointId;
    return entity;
  }
}
