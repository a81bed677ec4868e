using System.Xml;
using Ixtevo.RiaFramework;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;

/// <summary> DescriptionTemplateRevision (DescriptionTemplateRevision)Export </summary>
public class DescriptionTemplateRevisionExport : EntityRevisionExportBase<DescriptionTemplateRevision, RevisionExportContext>
{
    /// <summary> Write the DescriptionTemplateRevision Xmi Value Attributes </summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteXmiValueAttributes(DescriptionTemplateRevision entity, XmlWriter writer, RevisionExportContext context)
    {
        // The template content is the only value attribute that this type writes.
        writer.WriteAttributeString("TemplateContent", entity.TemplateContent);
    }

    /// <summary> Write the DescriptionTemplateRevision Xmi Reference Attributes </summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteXmiReferenceAttributes(DescriptionTemplateRevision entity, XmlWriter writer, RevisionExportContext context)
    {
    }

    /// <summary> Write the DescriptionTemplateRevision FileStreamReference</summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteFileStreamReferences(DescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
    }

    /// <summary> Write the DescriptionTemplateRevision FileStream</summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteFileStreams(DescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
    }


    /// <summary> Write the DescriptionTemplateRevision Xmi Object Elements</summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteXmiObjectElements(DescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
    }

    /// <summary> Mark the DescriptionTemplateRevision Dependencies </summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void MarkDependencies(DescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
        // A description template is always exported under its parent stereotype, so it is marked
        // as that stereotype's child instead of standing alone.
        var parentIdentifierOfTemplateMarker = GetParentStereoTypeIdentifier(entity, context);
        if (parentIdentifierOfTemplateMarker == null)
            return;
        // Setting HasParent flags the template as having a parent element to be written under. It
        // is set once a parent stereotype has been found.
        entityIdentifier.HasParent = true;

        // The parent identifier comes back as null when the template has no stereotype; that case
        // returns above, so the parent is present on this path.
        context.GetExporterInstance(parentIdentifierOfTemplateMarker.Type)
            .MarkForExport(parentIdentifierOfTemplateMarker, context);
        // This registers the template under the parent's "DescriptionTemplate" slot, so it is
        // written as a child element of the stereotype.
        AddMarkedChildEntity(parentIdentifierOfTemplateMarker, "DescriptionTemplate", entityIdentifier, context);
    }

    /// <summary> Mark the DescriptionTemplateRevision Children</summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void MarkChildren(DescriptionTemplateRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
    }

    /// <summary> Export the DescriptionTemplateRevision Uuid </summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override string GetUuid(DescriptionTemplateRevision entity, RevisionExportContext context)
    {
        // XmlConvert gives an XML-compliant string form of the identifier.
        return XmlConvert.ToString(entity.Uuid);
    }

    /// <summary> Export the DescriptionTemplateRevision Ouid </summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override string GetOuid(DescriptionTemplateRevision entity, RevisionExportContext context)
    {
        return XmlConvert.ToString(entity.Ouid);
    }

    /// <summary> Export the DescriptionTemplateRevision Cuid </summary>
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override string GetCuid(DescriptionTemplateRevision entity, RevisionExportContext context)
    {
        return XmlConvert.ToString(entity.Cuid);
    }

    /// <summary> Export the DescriptionTemplateRevision Entity Identifier </summary>  
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override object GetEntityIdentifier(DescriptionTemplateRevision entity, RevisionExportContext context)
    {
        // The identifier is the description template id, which the XMI id is built from.
        return entity.DescriptionTemplateId;
    }

    /// <summary> Export the DescriptionTemplateRevision Xmi Id </summary>  
    /// <param name="entity">Specify the DescriptionTemplateRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override string GetXmiId(DescriptionTemplateRevision entity, RevisionExportContext context)
    {
        // The type name comes from the revisioned entity type attribute, so for an entity type
        // named T with id 7 the id is "T_7".
        var revEntityTypeAttr = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
        return $"{revEntityTypeAttr.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
    }

    /// <summary>
    /// This writes xmi:type as a qualified name in the entities namespace of the context.
    /// </summary>
    public override void WriteTypeAttribute(DescriptionTemplateRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
    {
        var revEntityTypeAttr = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
        xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
        xmlWriter.WriteQualifiedName(revEntityTypeAttr.EntityType.Name, context.EntitiesNamespace);
        xmlWriter.WriteEndAttribute();
    }

    /// <summary>Returns the parent stereotype identifier </summary>
    /// <returns>The identifier of the parent stereotype, or null if there is none</returns>
    private static EntityIdentifier GetParentStereoTypeIdentifier(DescriptionTemplateRevision entity, RevisionExportContext context)
    {
        // The stereotype is resolved through the export cache of the context.
        var stereoType = entity.GetStereoType(context.RevisionExportCache);
        // The identifier uses the concrete runtime type of the stereotype, which selects its
        // exporter.
        return stereoType != null ? new EntityIdentifier(stereoType.GetType(), EntityManager.GetIdentifier(stereoType, context)) : null;
    }

    /// <summary> Get the Entity </summary>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="context">Specify export context containing additional settings</param>
    public override DescriptionTemplateRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
        // The context revision point is set on the loaded entity, so that later lookups such as
        // the stereotype resolve against the revision point of this export.
        var entity = base.GetEntity(entityIdentifier, context);
        entity.ContextRevisionPointId = context.ContextRevisionPointId;
        return entity;
    }
}
