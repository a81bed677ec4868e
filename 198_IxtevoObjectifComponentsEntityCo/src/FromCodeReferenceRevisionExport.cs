/*
 * Exports one from-code reference revision as an XMI object. During marking, MarkDependencies
 * pulls in the owning code revision and the associated element revision, then files the reference
 * under the code's "FromCodeReferences" child list, which ICodeRevisionExport walks when it writes
 * its object elements. When writing, the only data emitted besides the type attribute is an
 * "Element" reference attribute. Entities are loaded through GetEntity, which stamps them with the
 * context's revision point before any lookup goes through the revision export cache.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using RevisionExportContext = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport.RevisionExportContext;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
#region CodeReference
public class FromCodeReferenceRevisionExport: EntityRevisionExportBase<FromCodeReferenceRevision, RevisionExportContext>
{
#region Write Xmi *Value* and *Reference* attributes
public override void WriteXmiValueAttributes( FromCodeReferenceRevision entity, XmlWriter writer,
  RevisionExportContext context )
{
}
public override void WriteXmiReferenceAttributes( FromCodeReferenceRevision entity, XmlWriter writer,
  RevisionExportContext context )
{
  // The value is the element's XMI id as built by the element revision exporter held in the
  // context, so it matches the id that exporter gives the element's own object; the element is
  // looked up again through the export cache here.
  writer.WriteAttributeString( "Element", context.IElementRevisionExportInstance.GetXmiId( entity.GetElement( context.RevisionExportCache ), context ) );
}
public override void WriteFileStreamReferences( FromCodeReferenceRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
}
public override void WriteFileStreams( FromCodeReferenceRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
}
public override void WriteXmiObjectElements( FromCodeReferenceRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
}
#endregion
#region Get children and parent from CodeReference context
public override void MarkDependencies( FromCodeReferenceRevision entity, EntityIdentifier entityIdentifier,
  RevisionExportContext context )
{
  // The parent code is resolved and marked first because registering this reference as its child
  // needs the parent identifier; the associated element is marked afterwards so the "Element"
  // attribute written later points at an object that is also exported.
  EntityIdentifier parentCodeInstanceIdentifier = GetParentCodeIdentifier( entity, context );

  // the CodeReferences always has a parent 
  entityIdentifier.HasParent = true;

  context.GetExporterInstance( parentCodeInstanceIdentifier.Type )
    .MarkForExport( parentCodeInstanceIdentifier, context );

  // it is always a list so a child list is defined
  AddMarkedChildEntity( parentCodeInstanceIdentifier, "FromCodeReferences", entityIdentifier, context );

  // inverse reference Element
  EntityIdentifier elementIdentifier = GetAssociatedElementIdentifier( entity, context );
  // reference has always an associated element
  context.GetExporterInstance( elementIdentifier.Type )
    .MarkForExport( elementIdentifier, context );
}

public override void MarkChildren( FromCodeReferenceRevision entity, EntityIdentifier entityIdentifier,
  RevisionExportContext context )
{
}
#endregion
#region Utilities methods
public override string GetUuid( FromCodeReferenceRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Uuid );
}
public override string GetOuid( FromCodeReferenceRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Ouid );
}
public override string GetCuid( FromCodeReferenceRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Cuid );
}

public override object GetEntityIdentifier( FromCodeReferenceRevision entity, RevisionExportContext context )
{
  return entity.FromCodeReferenceId;
}
/// <summary>
/// Joins the entity type name from the RevisionedEntityTypeAttribute on the runtime type with
/// FromCodeReferenceId; for example, a type named T and id 42 give "T_42".
/// </summary>
public override string GetXmiId( FromCodeReferenceRevision entity, RevisionExportContext context )
{
  var revisionedEntityTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );

  return string.Format( "{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier( entity, context ) );
}

public override void WriteTypeAttribute( FromCodeReferenceRevision entity, XmlWriter xmlWriter, RevisionExportContext context )
{
  var revisionedEntityTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );
  xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
  xmlWriter.WriteQualifiedName( revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace );
  xmlWriter.WriteEndAttribute();
}
/// <summary>
/// Uses the parent's runtime type, which GetExporterInstance later uses to pick an exporter;
/// returns null when the cache holds no code for this reference.
/// </summary>
private static EntityIdentifier GetParentCodeIdentifier( FromCodeReferenceRevision entity, RevisionExportContext context )
{
  ICodeRevision parentCodeInstance = entity.GetCode( context.RevisionExportCache );
  return parentCodeInstance != null
    ? new EntityIdentifier( parentCodeInstance.GetType(),
      EntityManager.GetIdentifier( parentCodeInstance, context ) )
    : null;
}
#endregion

public override FromCodeReferenceRevision GetEntity( EntityIdentifier entityIdentifier, RevisionExportContext context )
{
  var entity = base.GetEntity( entityIdentifier, context );

  // Copies the export context's revision point onto the freshly loaded entity so it carries the
  // revision being exported.
  entity.ContextRevisionPointId = context.ContextRevisionPointId;

  return entity;
}

/// <summary>
/// Same pattern as GetParentCodeIdentifier, for the element the reference points at; null when the
/// cache has none.
/// </summary>
private EntityIdentifier GetAssociatedElementIdentifier( FromCodeReferenceRevision entity, RevisionExportContext context )
{
  IElementRevision associatedElement = entity.GetElement( context.RevisionExportCache );

  return associatedElement != null
    ? new EntityIdentifier( associatedElement.GetType(),
      EntityManager.GetIdentifier( associatedElement, context ) )
    : null;
}
}
#endregion
}
