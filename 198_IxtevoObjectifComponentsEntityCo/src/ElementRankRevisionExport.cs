/*
 * Exports ElementRankRevision objects as XMI, writing only the RelativeRank value and leaving
 * references, file streams, object elements and child marking empty. A rank is tied to its
 * element: MarkDependencies finds the owning element through the context's revision cache, marks
 * that element for export with the exporter for its type, and registers the rank as its child
 * under the ElementRank role. The uid strings come straight from the entity, and the XMI id joins
 * the revisioned entity type name with the rank id. GetEntity loads through the base exporter and
 * then stamps the context's revision point on the result.
 */
using System;

using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
  /// <summary>
  /// Exporter for ElementRankRevision-objects.
  /// </summary>
  public class ElementRankRevisionExport :
    EntityRevisionExportBase<ElementRankRevision, RevisionExportContext>
  {
    #region public methods

    /// <inheritdoc/>
    public override void WriteXmiValueAttributes(ElementRankRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      //// inherits nothing

      writer.WriteAttributeString("RelativeRank", XmlConvert.ToString(entity.RelativeRank));
    }

    /// <inheritdoc/>
    public override void WriteXmiReferenceAttributes(ElementRankRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      //// inherits nothing
    }

    /// <inheritdoc/>
    public override void WriteFileStreamReferences(
      ElementRankRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      //// inherits nothing
    }

    /// <inheritdoc/>
    public override void WriteFileStreams(
      ElementRankRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      //// inherits nothing
    }

    /// <inheritdoc/>
    public override void WriteXmiObjectElements(
      ElementRankRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      //// inherits nothing
    }

    /// <inheritdoc/>
    public override void MarkDependencies(ElementRankRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      // The parent is resolved first because both the export mark and the child registration below
      // need its identifier.
      EntityIdentifier parentElementIdentifier = GetParentElementIdentifier(entity, context);
      // HasParent is set on the rank's own identifier, recording that it is attached to the parent
      // found above.
      entityIdentifier.HasParent = true;
      // The exporter is looked up by the parent's runtime type, so whichever element class owns
      // the rank is marked by the exporter registered for that class.
      context.GetExporterInstance(
        parentElementIdentifier.Type).MarkForExport(parentElementIdentifier, context);
      // Registers the rank under the ElementRank role of the marked parent.
      AddMarkedChildEntity(
        parentElementIdentifier, "ElementRank", entityIdentifier, context);
    }

    /// <inheritdoc/>
    public override void MarkChildren(ElementRankRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      //// inherits nothing
    }

    /// <inheritdoc/>
    public override string GetUuid(ElementRankRevision entity, RevisionExportContext context)
    {
      // XmlConvert gives the uid its culture-independent XML text form; GetOuid and GetCuid do the
      // same for their values.
      return XmlConvert.ToString(entity.Uuid);
    }

    /// <inheritdoc/>
    public override string GetOuid(ElementRankRevision entity, RevisionExportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }
    /// <summary>
    /// Builds the identifier from the parent's runtime type and the identifier EntityManager
    /// reports for it under this context.
    /// </summary>
    private static EntityIdentifier GetParentElementIdentifier(ElementRankRevision entity, RevisionExportContext context)
    {
      IElementRevision parentElement = entity.GetElement(context.RevisionExportCache);
      // When the revision cache yields no element for the rank, the result is null.
      if (parentElement != null)
      {
        return new EntityIdentifier(parentElement.GetType(), EntityManager.GetIdentifier(parentElement, context));
      }
      else
      {
        return null;
      }
    }

    /// <inheritdoc/>
    public override string GetCuid(ElementRankRevision entity, RevisionExportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    /// <inheritdoc/>
    public override object GetEntityIdentifier(ElementRankRevision entity, RevisionExportContext context)
    {
      // The rank id is the value that GetXmiId below appends to the type name.
      return entity.ElementRankId;
    }

    /// <inheritdoc/>
    public override string GetXmiId(ElementRankRevision entity, RevisionExportContext context)
    {
      // For a revisioned entity type named T and rank id 7 the XMI id is T_7; the name comes from
      // the attribute on the runtime type, not from the revision class.
      RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
        RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      return string.Format(
        "{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name,
        GetEntityIdentifier(entity, context));
    }

    /// <inheritdoc/>
    public override void WriteTypeAttribute(ElementRankRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
    {
      RevisionedEntityTypeAttribute revisionedEntityTypeAttribute =
        RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

      // The xmi:type value is the entity type name qualified by the context's entities namespace,
      // with the prefix for that namespace looked up by the writer among those in scope.
      xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
      xmlWriter.WriteQualifiedName(
        revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
      xmlWriter.WriteEndAttribute();
    }

    public override ElementRankRevision GetEntity(
      EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      ElementRankRevision elementRankRevision =
        base.GetEntity(entityIdentifier, context);

      // Set after loading, so each rank this method returns carries the current context's revision
      // point regardless of the value it was loaded with.
      elementRankRevision.ContextRevisionPointId = context.ContextRevisionPointId;

      return elementRankRevision;
    }

    #endregion
  }
}
