/*
 * Exports attribute revisions to XMI by layering attribute-specific data over the shared element
 * exporter that the context holds. Each write, mark and identity method first delegates to
 * context.IElementRevisionExportInstance, so the element's own output comes first, and then adds
 * the attribute's fields. Plain values are written inline, while the type and class property are
 * written as XMI id references obtained from their own exporters. MarkDependencies marks those
 * same two referenced entities for export, and GetEntity stamps the context's revision point onto
 * each fetched entity.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
  public class IAttributeRevisionExport : EntityRevisionExportBase<IAttributeRevision, RevisionExportContext>
  {
    /// <summary>
    /// Booleans and numbers go through XmlConvert and enums through context.XmlEnumConvert. Every
    /// field is written unconditionally except Note and Cardinality.
    /// </summary>
    public override void WriteXmiValueAttributes(IAttributeRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
      writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
      writer.WriteAttributeString("IsReadOnly", XmlConvert.ToString(entity.IsReadOnly));
      // Note and Cardinality are omitted when ExportProperty filters them out or when they are
      // null, so the attribute is absent from the output rather than written empty.
      if (ExportProperty("Note", context) && entity.Note != null)
        writer.WriteAttributeString("Note", entity.Note);
      writer.WriteAttributeString("ClassAttribute", XmlConvert.ToString(entity.ClassAttribute));
      if (ExportProperty("Cardinality", context) && entity.Cardinality != null)
        writer.WriteAttributeString("Cardinality", entity.Cardinality);
      writer.WriteAttributeString("IsOrdered", XmlConvert.ToString(entity.IsOrdered));
      writer.WriteAttributeString("IsUnique", XmlConvert.ToString(entity.IsUnique));
      writer.WriteAttributeString("ConnectionType", context.XmlEnumConvert.ToString(entity.ConnectionType));
      writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
      writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
      writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
      writer.WriteAttributeString("ByteArrayFormat", context.XmlEnumConvert.ToString(entity.ByteArrayFormat));
      writer.WriteAttributeString("LargeTextFormat", context.XmlEnumConvert.ToString(entity.LargeTextFormat));
    }

    /// <summary>
    /// Each reference value is the id the referenced entity's exporter produces, so it matches the
    /// id on that entity's own exported element.
    /// </summary>
    public override void WriteXmiReferenceAttributes(IAttributeRevision entity, XmlWriter writer, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
      // This GetType overload takes the export cache and returns the attribute's model type, which
      // is not the runtime type that the parameterless GetType returns in GetXmiId.
      ITypeRevision type = entity.GetType(context.RevisionExportCache);
      // When no type is set, the Type attribute is left out.
      if (type != null)
        writer.WriteAttributeString("Type", context.ITypeRevisionExportInstance.GetXmiId(type, context));
      IClassPropertyRevision classProperty = entity.GetClassProperty(context.RevisionExportCache);
      if (classProperty != null)
        writer.WriteAttributeString("ClassProperty", context.IClassPropertyRevisionExportInstance.GetXmiId(classProperty, context));
    }

    /// <summary>
    /// Attributes add no file streams, object elements or children of their own, so this method and
    /// the next three only forward to the element exporter.
    /// </summary>
    public override void WriteFileStreamReferences(IAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }

    public override void WriteFileStreams(IAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
    }

    public override void WriteXmiObjectElements(IAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    }

    public override void MarkDependencies(IAttributeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
      // This marks the same two references that WriteXmiReferenceAttributes writes, so an exported
      // id always has a matching exported target; changing one method means changing the other.
      EntityIdentifier associatedTypeIdentifier = GetAssociatedTypeIdentifier(entity, context);
      if (associatedTypeIdentifier != null)
        context.GetExporterInstance(associatedTypeIdentifier.Type).MarkForExport(associatedTypeIdentifier, context);
      EntityIdentifier associatedClassPropertyIdentifier = GetAssociatedClassPropertyIdentifier(entity, context);
      if (associatedClassPropertyIdentifier != null)
        context.GetExporterInstance(associatedClassPropertyIdentifier.Type).MarkForExport(associatedClassPropertyIdentifier, context);
    }

    public override void MarkChildren(IAttributeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
      context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
    }

    /// <summary>
    /// The three identity strings come from the element exporter unchanged.
    /// </summary>
    public override string GetUuid(IAttributeRevision entity, RevisionExportContext context)
    {
      return context.IElementRevisionExportInstance.GetUuid(entity, context);
    }

    public override string GetOuid(IAttributeRevision entity, RevisionExportContext context)
    {
      return context.IElementRevisionExportInstance.GetOuid(entity, context);
    }

    public override string GetCuid(IAttributeRevision entity, RevisionExportContext context)
    {
      return context.IElementRevisionExportInstance.GetCuid(entity, context);
    }

    /// <summary>
    /// The raw IAttributeId is returned and also forms the suffix of the XMI id.
    /// </summary>
    public override object GetEntityIdentifier(IAttributeRevision entity, RevisionExportContext context)
    {
      return entity.IAttributeId;
    }

    /// <summary>
    /// The id joins the revisioned entity type name and the identifier; for an entity type named X
    /// and an IAttributeId of 42, the result is "X_42".
    /// </summary>
    public override string GetXmiId(IAttributeRevision entity, RevisionExportContext context)
    {
      RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      return string.Format("{0}_{1}", fromType.EntityType.Name, GetEntityIdentifier(entity, context));
    }

    /// <summary>
    /// The start, qualified-name and end attribute calls produce an xmi:type attribute whose value
    /// is the entity type name qualified by context.EntitiesNamespace; the writer resolves the
    /// prefix for that namespace.
    /// </summary>
    public override void WriteTypeAttribute(IAttributeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
    {
      RevisionedEntityTypeAttribute fromType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
      xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
      xmlWriter.WriteQualifiedName(fromType.EntityType.Name, context.EntitiesNamespace);
      xmlWriter.WriteEndAttribute();
    }

    /// <summary>
    /// This returns null when the attribute has no type, and MarkDependencies then skips marking
    /// it.
    /// </summary>
    private EntityIdentifier GetAssociatedTypeIdentifier(IAttributeRevision entity, RevisionExportContext context)
    {
      ITypeRevision type = entity.GetType(context.RevisionExportCache);
      // ReferenceEquals compares against null by reference, which bypasses any overloaded equality
      // operator on the revision type.
      return !ReferenceEquals(type, null) ? new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context)) : null;
    }

    /// <summary>
    /// This follows the same pattern as the type lookup and returns null when no class property is
    /// set.
    /// </summary>
    private EntityIdentifier GetAssociatedClassPropertyIdentifier(IAttributeRevision entity, RevisionExportContext context)
    {
      IClassPropertyRevision classProperty = entity.GetClassProperty(context.RevisionExportCache);
      return !ReferenceEquals(classProperty, null) ? new EntityIdentifier(classProperty.GetType(), EntityManager.GetIdentifier(classProperty, context)) : null;
    }

    public override IAttributeRevision GetEntity(
      EntityIdentifier entityIdentifier,
      RevisionExportContext context)
    {
      // After the base lookup, the context's revision point is copied onto the entity so that it
      // carries the revision point this export runs against.
      IAttributeRevision entity = base.GetEntity(entityIdentifier, context);
      entity.ContextRevisionPointId = context.ContextRevisionPointId;
      return entity;
    }

    /// <summary>
    /// The four static helpers below wrap an implemented aggregation or association in an
    /// EntityIdentifier built from its runtime type. Each returns null when that property is unset.
    /// </summary>
    private static EntityIdentifier GetAssociatedImplementedPartAggregationIdentifier(
      IAttributeRevision entity,
      RevisionExportContext context)
    {
      IAggregationRevision implementedPartAggregation = entity.ImplementedPartAggregation;
      return !ReferenceEquals(implementedPartAggregation, null) ? new EntityIdentifier(implementedPartAggregation.GetType(), EntityManager.GetIdentifier(implementedPartAggregation, context)) : null;
    }

    private static EntityIdentifier GetAssociatedImplementedContainerAggregationIdentifier(
      IAttributeRevision entity,
      RevisionExportContext context)
    {
      // The container side of the aggregation is handled here, and the helper above handles the
      // part side.
      IAggregationRevision implementedContainerAggregation = entity.ImplementedContainerAggregation;
      return !ReferenceEquals(implementedContainerAggregation, null) ? new EntityIdentifier(implementedContainerAggregation.GetType(), EntityManager.GetIdentifier(implementedContainerAggregation, context)) : null;
    }

    private static EntityIdentifier GetAssociatedImplementedSecondAssociationIdentifier(
      IAttributeRevision entity,
      RevisionExportContext context)
    {
      // This covers the second association; the next helper covers the first.
      IAssociationRevision implementedSecondAssociation = entity.ImplementedSecondAssociation;
      return !ReferenceEquals(implementedSecondAssociation, null) ? new EntityIdentifier(implementedSecondAssociation.GetType(), EntityManager.GetIdentifier(implementedSecondAssociation, context)) : null;
    }

    private static EntityIdentifier GetAssociatedImplementedFirstAssociationIdentifier(
      IAttributeRevision entity,
      RevisionExportContext context)
    {
      IAssociationRevision implementedFirstAssociation = entity.ImplementedFirstAssociation;
      return !ReferenceEquals(implementedFirstAssociation, null) ? new EntityIdentifier(implementedFirstAssociation.GetType(), EntityManager.GetIdentifier(implementedFirstAssociation, context)) : null;
    }
  }
}
