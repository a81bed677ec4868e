/*
 * Exports a functional scope stereotype configuration revision as one XMI element. The element
 * carries four value attributes: the hidden commands text, the access kind enum, and two flags.
 * Its one reference attribute is the stereotype's XMI id. In the marking pass, MarkDependencies
 * treats the owning functional scope as the parent, marks it, and registers this entity in its
 * "FunctionalScopeStereotypeConfigurations" collection; it then marks the referenced stereotype.
 * Both related entities are resolved through the context's RevisionExportCache. The XMI id is the
 * revisioned entity type name joined to FunctionalScopeStereotypeConfigurationId, and GetEntity
 * stamps each loaded entity with the context's revision point id.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Xml;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;

public class FunctionalScopeStereotypeConfigurationRevisionExport :
    ExportImportBaseComponent.XmiExportImport.EntityRevisionExportBase<FunctionalScopeStereotypeConfigurationRevision, RevisionExportContext>
{
  public override void WriteXmiValueAttributes(
    FunctionalScopeStereotypeConfigurationRevision entity,
    XmlWriter writer,
    RevisionExportContext context)
  {
    writer.WriteAttributeString("HiddenCommands", entity.HiddenCommands);
    // The enum goes through the context's XmlEnumConvert, so the text written here follows that
    // converter's naming, not Enum.ToString.
    writer.WriteAttributeString("FunctionalScopeAccessKind", context.XmlEnumConvert.ToString(entity.FunctionalScopeAccessKind));
    // XmlConvert writes booleans as lowercase "true" or "false", as XML Schema requires.
    writer.WriteAttributeString("IsParentAccessKindOverridden", XmlConvert.ToString(entity.IsParentAccessKindOverridden));
    writer.WriteAttributeString("StereotypeIsAvailableForCreatingElements", XmlConvert.ToString(entity.StereotypeIsAvailableForCreatingElements));
  }

  public override void WriteXmiReferenceAttributes(
    FunctionalScopeStereotypeConfigurationRevision entity,
    XmlWriter writer,
    RevisionExportContext context)
  {
    // The stereotype is typed as the IStereoTypeRevision interface, so its id is produced by the
    // interface exporter held on the context.
    writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
  }

  public override void WriteFileStreamReferences(
    FunctionalScopeStereotypeConfigurationRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void WriteFileStreams(
    FunctionalScopeStereotypeConfigurationRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void WriteXmiObjectElements(
    FunctionalScopeStereotypeConfigurationRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    XmlWriter writer,
    RevisionExportContext context)
  {
  }

  public override void MarkDependencies(
    FunctionalScopeStereotypeConfigurationRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier1 = GetParentFunctionalScopeIdentifier(entity, context);
    // This flag is set on the identifier the caller passed in, so it records the parent link for
    // this entity's own entry.
    entityIdentifier.HasParent = true;
    // The parent's exporter is looked up by the runtime type in the identifier, and the parent is
    // marked before this entity is registered as its child.
    context.GetExporterInstance(entityIdentifier1.Type).MarkForExport(entityIdentifier1, context);
    AddMarkedChildEntity(entityIdentifier1, "FunctionalScopeStereotypeConfigurations", entityIdentifier, context);
    // The stereotype's identifier uses the concrete runtime type of the returned object, not the
    // interface, so the matching concrete exporter does the marking.
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier identifier = GetAssociatedStereoTypeIdentifier(entity, context);
    context.GetExporterInstance(identifier.Type).MarkForExport(identifier, context);
  }

  public override void MarkChildren(
    FunctionalScopeStereotypeConfigurationRevision entity,
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
  }

  public override string GetUuid(FunctionalScopeStereotypeConfigurationRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Uuid);

  private static ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetParentFunctionalScopeIdentifier(
    FunctionalScopeStereotypeConfigurationRevision entity,
    RevisionExportContext context)
  {
    FunctionalScopeRevision functionalScope = entity.GetFunctionalScope(context.RevisionExportCache);
    // This returns null when the cache finds no owning scope. Otherwise it pairs the scope's
    // runtime type with the id that EntityManager reports for it.
    return functionalScope != null ? new ExportImportBaseComponent.XmiExportImport.EntityIdentifier(functionalScope.GetType(), ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(functionalScope, context)) : null;
  }

  public override string GetOuid(FunctionalScopeStereotypeConfigurationRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Ouid);

  private ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedStereoTypeIdentifier(
    FunctionalScopeStereotypeConfigurationRevision entity,
    RevisionExportContext context)
  {
    IStereoTypeRevision stereoType = entity.GetStereoType(context.RevisionExportCache);
    // This returns null when no stereotype is found. GetType here gives the implementing class of
    // the interface value.
    return stereoType == null ? null : new ExportImportBaseComponent.XmiExportImport.EntityIdentifier(stereoType.GetType(), ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(stereoType, context));
  }

  public override string GetCuid(FunctionalScopeStereotypeConfigurationRevision entity, RevisionExportContext context) => XmlConvert.ToString(entity.Cuid);

  /// <summary>
  /// This id becomes the suffix of the XMI id.
  /// </summary>
  public override object GetEntityIdentifier(FunctionalScopeStereotypeConfigurationRevision entity, RevisionExportContext context) => entity.FunctionalScopeStereotypeConfigurationId;

  public override string GetXmiId(FunctionalScopeStereotypeConfigurationRevision entity, RevisionExportContext context)
  {
    RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute fromType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
    // For example, a type named FunctionalScopeStereotypeConfiguration with id 7 gives
    // "FunctionalScopeStereotypeConfiguration_7".
    return string.Format("{0}_{1}", fromType.EntityType.Name, GetEntityIdentifier(entity, context));
  }

  public override void WriteTypeAttribute(
    FunctionalScopeStereotypeConfigurationRevision entity,
    XmlWriter xmlWriter,
    RevisionExportContext context)
  {
    RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute fromType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
    // This writes xmi:type. WriteQualifiedName takes the prefix bound to EntitiesNamespace in the
    // writer's scope.
    xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
    xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
    xmlWriter.WriteEndAttribute();
  }

  public override FunctionalScopeStereotypeConfigurationRevision GetEntity(
    ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
    RevisionExportContext context)
  {
    FunctionalScopeStereotypeConfigurationRevision entity = base.GetEntity(entityIdentifier, context);
    // The revision point id is set on the instance the base class returns, before the caller gets
    // it.
    entity.ContextRevisionPointId = context.ContextRevisionPointId;
    return entity;
  }
}
