using System.Xml;
using Ixtevo.RiaFramework;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;

/// <summary> ClassExtendsRelationshipRevision (ClassExtendsRelationshipRevision)Export </summary>
public class ClassExtendsRelationshipRevisionExport : EntityRevisionExportBase<ClassExtendsRelationshipRevision, RevisionExportContext>
{
    /// <summary> Write the ClassExtendsRelationshipRevision Xmi Value Attributes </summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteXmiValueAttributes(ClassExtendsRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
    {
        // Value attributes come entirely from the depends-relationship exporter, so this type adds
        // no value attributes of its own and stays in step with that exporter's output.
        context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
    }

    /// <summary> Write the ClassExtendsRelationshipRevision Xmi Reference Attributes </summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteXmiReferenceAttributes(ClassExtendsRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
    {
        // The depends-relationship reference attributes are written first, and only then is the
        // extension point added, so the element carries the inherited references plus this one
        // extra attribute.
        context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        // The extension point is resolved through the export cache of the context, the same source
        // that dependency marking uses, so the attribute written here and the element marked for
        // export refer to the same extension point.
        ClassExtensionPointRevision associatedClassExtensionPoint = entity.GetClassExtensionPoint(context.RevisionExportCache);
        // A relationship with no extension point simply omits the attribute rather than writing an
        // empty reference.
        if (associatedClassExtensionPoint != null)
        {
            // The value is the XMI id produced by the extension point exporter, so it matches the
            // id that exporter writes on the extension point element itself.
            writer.WriteAttributeString("ClassExtensionPoint", context.ClassExtensionPointRevisionExportInstance.GetXmiId(associatedClassExtensionPoint, context));
        }
    }

    /// <summary> Write the ClassExtendsRelationshipRevision FileStreamReference</summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteFileStreamReferences(ClassExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
        // File stream references are handled wholly by the depends-relationship exporter.
        context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }

    /// <summary> Write the ClassExtendsRelationshipRevision FileStream</summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteFileStreams(ClassExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
        // File streams are handled wholly by the depends-relationship exporter.
        context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
    }


    /// <summary> Write the ClassExtendsRelationshipRevision Xmi Object Elements</summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="writer">Specify the Xml writer</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void WriteXmiObjectElements(ClassExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
    {
        // Nested object elements are handled wholly by the depends-relationship exporter.
        context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    }

    /// <summary> Mark the ClassExtendsRelationshipRevision Dependencies </summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void MarkDependencies(ClassExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
        // Dependencies of the base depends relationship are marked first, then the extension
        // point, so the extension point is exported alongside the relationship that references it.
        context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        // This is null when the relationship has no extension point, and then nothing further is
        // marked.
        var associatedClassExtensionPointIdentifier = GetAssociatedClassExtensionPointIdentifier(entity, context);
        if (associatedClassExtensionPointIdentifier != null)
        {
            // The exporter is chosen from the runtime type stored in the identifier, which is the
            // concrete type of the extension point revision.
            context.GetExporterInstance(associatedClassExtensionPointIdentifier.Type)
                .MarkForExport(associatedClassExtensionPointIdentifier, context);
        }
    }

    /// <summary> Mark the ClassExtendsRelationshipRevision Children</summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override void MarkChildren(ClassExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
        // This type marks no children of its own beyond those of the depends relationship.
        context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
    }

    /// <summary> Export the ClassExtendsRelationshipRevision Uuid </summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override string GetUuid(ClassExtendsRelationshipRevision entity, RevisionExportContext context)
    {
        // The uuid, ouid and cuid are all taken from the depends-relationship exporter, so they
        // stay identical to what that exporter would give for the same entity.
        return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
    }

    /// <summary> Export the ClassExtendsRelationshipRevision Ouid </summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override string GetOuid(ClassExtendsRelationshipRevision entity, RevisionExportContext context)
    {
        return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
    }

    /// <summary> Export the ClassExtendsRelationshipRevision Cuid </summary>
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override string GetCuid(ClassExtendsRelationshipRevision entity, RevisionExportContext context)
    {
        return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
    }

    /// <summary> Export the ClassExtendsRelationshipRevision Entity Identifier </summary>  
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override object GetEntityIdentifier(ClassExtendsRelationshipRevision entity, RevisionExportContext context)
    {
        // The identifier is the relationship id, which the XMI id and entity identifiers are built
        // from.
        return entity.ClassExtendsRelationshipId;
    }

    /// <summary> Export the ClassExtendsRelationshipRevision Xmi Id </summary>  
    /// <param name="entity">Specify the ClassExtendsRelationshipRevision</param>
    /// <param name="context">Specify the export context containing additional settings</param>
    public override string GetXmiId(ClassExtendsRelationshipRevision entity, RevisionExportContext context)
    {
        // The type name comes from the revisioned entity type attribute, not from the revision
        // class name, so the id names the entity type. For example, an entity type named T with id
        // 42 gives "T_42".
        var revEntityTypeAttr = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
        return $"{revEntityTypeAttr.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
    }

    /// <summary>
    /// This writes xmi:type as a qualified name in the entities namespace of the context, using the
    /// same revisioned entity type name as the XMI id.
    /// </summary>
    public override void WriteTypeAttribute(ClassExtendsRelationshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
    {
        var revEntityTypeAttr = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
        xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
        xmlWriter.WriteQualifiedName(revEntityTypeAttr.EntityType.Name, context.EntitiesNamespace);
        xmlWriter.WriteEndAttribute();
    }

    /// <summary>Returns the identifier of the associated class extension point </summary>
    /// <returns>The identifier of the associated class extension point, or null if there is none</returns>
    private EntityIdentifier GetAssociatedClassExtensionPointIdentifier(ClassExtendsRelationshipRevision entity, RevisionExportContext context)
    {
        // This returns null when there is no extension point, and callers check for that null
        // before use.
        var classExtensionPoint = entity.GetClassExtensionPoint(context.RevisionExportCache);
        // The identifier type is the concrete runtime type, which is later used to look up the
        // matching exporter.
        return classExtensionPoint != null ? new EntityIdentifier(classExtensionPoint.GetType(), EntityManager.GetIdentifier(classExtensionPoint, context)) : null;
    }

    /// <summary> Get the Entity </summary>
    /// <param name="entityIdentifier">Specify the entity identifier</param>
    /// <param name="context">Specify export context containing additional settings</param>
    public override ClassExtendsRelationshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
    {
        // The context revision point is set on the loaded entity, so that lookups made later
        // through it resolve against the revision point of this export.
        var entity = base.GetEntity(entityIdentifier, context);
        entity.ContextRevisionPointId = context.ContextRevisionPointId;
        return entity;
    }
}
