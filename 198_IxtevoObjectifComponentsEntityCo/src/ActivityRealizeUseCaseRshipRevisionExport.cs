/*
 * Exports ActivityRealizeUseCaseRship revisions as XMI by passing nearly all work to the context's
 * IDependsRelationshipRevisionExportInstance exporter, so this type adds only what is specific to
 * it. Value attributes come from that exporter first and are followed by RelativeWorkload.
 * References, file streams, object elements, dependency and child marking, and the three uid
 * strings pass through to it unchanged. Identity stays local: GetEntityIdentifier supplies the
 * relationship id, and GetXmiId joins it with the revisioned entity type name. GetEntity loads
 * through the base exporter and then stamps the context's revision point on the result.
 */
using System.Xml;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
  /// <summary>
  /// Exporter for ActivityRealizeUseCaseRshipRevision-objects.
  /// </summary>
  public class ActivityRealizeUseCaseRshipRevisionExport : 
    EntityRevisionExportBase<ActivityRealizeUseCaseRshipRevision, RevisionExportContext>
  {
    #region public methods

    /// <inheritdoc/>
    public override void WriteXmiValueAttributes(ActivityRealizeUseCaseRshipRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      // The shared exporter writes its attributes before this type's own, so RelativeWorkload
      // follows them on the same element; the same entity, writer and context objects are handed
      // over.
      context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
      // XmlConvert renders the value in culture-independent XML form, so the output does not
      // change with the thread's culture.
      writer.WriteAttributeString("RelativeWorkload", XmlConvert.ToString(entity.RelativeWorkload));
    }

    /// <inheritdoc/>
    public override void WriteXmiReferenceAttributes(ActivityRealizeUseCaseRshipRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      // Nothing is added here, so the shared exporter alone decides every reference attribute
      // written for this type.
      context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
    }

    /// <inheritdoc/>
    public override void WriteFileStreamReferences(
      ActivityRealizeUseCaseRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }

    /// <inheritdoc/>
    public override void WriteFileStreams(
      ActivityRealizeUseCaseRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
    }

    /// <inheritdoc/>
    public override void WriteXmiObjectElements(
      ActivityRealizeUseCaseRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    }

    /// <inheritdoc/>
    public override void MarkDependencies(ActivityRealizeUseCaseRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      // Dependency marking is left wholly to the shared exporter, so which other entities get
      // exported along with this relationship depends on that exporter alone.
      context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
    }

    /// <inheritdoc/>
    public override void MarkChildren(ActivityRealizeUseCaseRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
    }

    /// <inheritdoc/>
    public override string GetUuid(ActivityRealizeUseCaseRshipRevision entity, RevisionExportContext context)
    {
      // The uuid, ouid and cuid strings all come from the shared exporter, while the XMI id below
      // is built here from this type's own identifier.
      return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
    }

    /// <inheritdoc/>
    public override string GetOuid(ActivityRealizeUseCaseRshipRevision entity, RevisionExportContext context)
    {
      return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
    }
    /// <inheritdoc/>
    public override string GetCuid(ActivityRealizeUseCaseRshipRevision entity, RevisionExportContext context)
    {
      return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
    }

    /// <inheritdoc/>
    public override object GetEntityIdentifier(ActivityRealizeUseCaseRshipRevision entity, RevisionExportContext context)
    {
      // This relationship id is the value that GetXmiId below appends to the type name.
      return entity.ActivityRealizeUseCaseRshipId;
    }

    /// <inheritdoc/>
    public override string GetXmiId(ActivityRealizeUseCaseRshipRevision entity, RevisionExportContext context)
    {
      // The name comes from the revisioned entity type declared by the attribute on the runtime
      // type, not from the revision class itself, so the prefix names the entity rather than its
      // revision; for a type named T and id 42 the result is T_42.
      RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = 
        RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      return string.Format(
        "{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, 
        GetEntityIdentifier(entity, context));
    }

    /// <inheritdoc/>
    public override void WriteTypeAttribute(ActivityRealizeUseCaseRshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
    {
      RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
        RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

      // Writes an xmi:type attribute whose value is the entity type name qualified by the
      // context's entities namespace; WriteQualifiedName looks up the prefix that is in scope for
      // that namespace.
      xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
      xmlWriter.WriteQualifiedName(
        revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
      xmlWriter.WriteEndAttribute();
    }

    public override ActivityRealizeUseCaseRshipRevision GetEntity(
      EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      ActivityRealizeUseCaseRshipRevision activityRealizeUseCaseRshipRevision =
        base.GetEntity(entityIdentifier, context);

      // Stamping after loading means every entity this method returns carries the revision point
      // of the current export context, replacing whatever value it was loaded with.
      activityRealizeUseCaseRshipRevision.ContextRevisionPointId = context.ContextRevisionPointId;

      return activityRealizeUseCaseRshipRevision;
    }

    #endregion
  }
}
