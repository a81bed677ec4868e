/*
 * Exports a depends-relationship revision to XMI. The parts it shares with other elements go to
 * the context's element exporter: base attributes, file streams, nested objects, child marking and
 * the uuid, ouid and cuid values. This class adds the relationship's own parts: the Constraints
 * and Note attributes, references to the client and server elements, and marking of both ends for
 * export. Each end is looked up in the context's revision cache and skipped when absent. The XMI
 * id joins the entity type name from RevisionedEntityTypeAttribute with IDependsRelationshipId,
 * and GetEntity sets the context's revision point on each revision it fetches.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
  public class IDependsRelationshipRevisionExport : EntityRevisionExportBase<IDependsRelationshipRevision, RevisionExportContext>
  {
    public override void WriteXmiValueAttributes(IDependsRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      // The element's base attributes are written first, then the relationship's own. Each of
      // those is left out when ExportProperty excludes it or its value is null, so a null value
      // never appears as an empty attribute.
      context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
      if (ExportProperty(nameof(entity.Constraints), context) && entity.Constraints != null)
      {
        writer.WriteAttributeString(nameof(entity.Constraints), entity.Constraints);
      }
      if (ExportProperty(nameof(entity.Note), context) && entity.Note != null)
      {
        writer.WriteAttributeString(nameof(entity.Note), entity.Note);
      }
    }

    public override void WriteXmiReferenceAttributes(IDependsRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      // Each end is looked up in the revision cache, and an end that is not found writes no
      // attribute. The value written is the end's XMI id, which comes from the element exporter
      // rather than from this class.
      context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
      IElementRevision clientElement = entity.GetClientElement(context.RevisionExportCache);
      if (clientElement != null)
      {
        writer.WriteAttributeString(nameof(entity.ClientElement), context.IElementRevisionExportInstance.GetXmiId(clientElement, context));
      }
      IElementRevision serverElement = entity.GetServerElement(context.RevisionExportCache);
      if (serverElement != null)
      {
        writer.WriteAttributeString(nameof(entity.ServerElement), context.IElementRevisionExportInstance.GetXmiId(serverElement, context));
      }
    }

    public override void WriteFileStreamReferences(IDependsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }

    public override void WriteFileStreams(IDependsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
    }

    public override void WriteXmiObjectElements(IDependsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    }

    public override void MarkDependencies(IDependsRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      // After the base element dependencies, both ends are marked so they are exported with the
      // relationship. Each end goes to the exporter chosen by its own runtime type, and a null
      // identifier (an end missing from the cache) is skipped.
      context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
      var associatedClientElementIdentifier = GetAssociatedClientElementIdentifier(entity, context);
      if (associatedClientElementIdentifier != null)
      {
        context.GetExporterInstance(associatedClientElementIdentifier.Type).MarkForExport(associatedClientElementIdentifier, context);
      }
      var associatedServerElementIdentifier = GetAssociatedServerElementIdentifier(entity, context);
      if (associatedServerElementIdentifier != null)
      {
        context.GetExporterInstance(associatedServerElementIdentifier.Type).MarkForExport(associatedServerElementIdentifier, context);
      }
    }

    public override void MarkChildren(IDependsRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
    }

    public override string GetUuid(IDependsRelationshipRevision entity, RevisionExportContext context)
    {
      return context.IElementRevisionExportInstance.GetUuid(entity, context);
    }

    public override string GetOuid(IDependsRelationshipRevision entity, RevisionExportContext context)
    {
      return context.IElementRevisionExportInstance.GetOuid(entity, context);
    }

    public override string GetCuid(IDependsRelationshipRevision entity, RevisionExportContext context)
    {
      return context.IElementRevisionExportInstance.GetCuid(entity, context);
    }

    public override object GetEntityIdentifier(IDependsRelationshipRevision entity, RevisionExportContext context)
    {
      // The raw relationship id is returned here and also becomes the suffix of the XMI id.
      return entity.IDependsRelationshipId;
    }

    public override string GetXmiId(IDependsRelationshipRevision entity, RevisionExportContext context)
    {
      RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      // For example, if the attribute's entity type is named T and the id is 42, the result is
      // "T_42".
      return $"{entityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
    }

    public override void WriteTypeAttribute(IDependsRelationshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
    {
      RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      // This writes the type attribute in the XMI namespace. Its value is qualified with the
      // context's entities namespace, so the writer must resolve a prefix for that namespace.
      xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
      xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
      xmlWriter.WriteEndAttribute();
    }

    /// <summary>
    /// Returns null when the cache holds no client element, which lets MarkDependencies skip that
    /// end. Otherwise it builds an identifier from the element's runtime type and its EntityManager
    /// identifier.
    /// </summary>
    private EntityIdentifier GetAssociatedClientElementIdentifier(IDependsRelationshipRevision entity, RevisionExportContext context)
    {
      IElementRevision associatedClientElement = entity.GetClientElement(context.RevisionExportCache);
      if (associatedClientElement == null)
      {
        return null;
      }

      return new EntityIdentifier(associatedClientElement.GetType(), EntityManager.GetIdentifier(associatedClientElement, context));
    }

    public override IDependsRelationshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      IDependsRelationshipRevision dependsRelationshipRevision = base.GetEntity(entityIdentifier, context);
      // Sets the context's revision point on the revision the base class returned and then returns
      // that same instance.
      dependsRelationshipRevision.ContextRevisionPointId = context.ContextRevisionPointId;
      return dependsRelationshipRevision;
    }

    private EntityIdentifier GetAssociatedServerElementIdentifier(IDependsRelationshipRevision entity, RevisionExportContext context)
    {
      // This works like the client lookup but reads the server end. The local variable holds the
      // server element despite its name.
      IElementRevision associatedClientElement = entity.GetServerElement(context.RevisionExportCache);
      if (associatedClientElement == null)
      {
        return null;
      }

      return new EntityIdentifier(associatedClientElement.GetType(), EntityManager.GetIdentifier(associatedClientElement, context));
    }
  }
}
