/*
 * Exports a named code revision, one entry of a code's named-code list. Unlike the code and
 * reference exporters, it writes value attributes (name, string, index and hidden flag) and no
 * references or child elements. MarkDependencies marks the owning code and files this entry under
 * that code's "NamedCodes" list, the same list ICodeRevisionExport fills in MarkChildren and reads
 * when writing.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using RevisionExportContext = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport.RevisionExportContext;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
#region Based on CodedEntity
public class INamedCodeRevisionExport: EntityRevisionExportBase<INamedCodeRevision, RevisionExportContext>
{
#region Write Xmi *Value* and *Reference* attributes
public override void WriteXmiValueAttributes( INamedCodeRevision entity, XmlWriter writer,
  RevisionExportContext context )
{
  writer.WriteAttributeString( "Name", entity.Name );
  writer.WriteAttributeString( "String", entity.String );
  // Index and IsHidden go through XmlConvert, so an index of 3 becomes "3" and a true flag becomes
  // the lowercase "true" that XML schema uses.
  writer.WriteAttributeString( "Index", XmlConvert.ToString( entity.Index ) );
  writer.WriteAttributeString( "IsHidden", XmlConvert.ToString( entity.IsHidden ) );
}
public override void WriteXmiReferenceAttributes( INamedCodeRevision entity, XmlWriter writer,
  RevisionExportContext context )
{
}
public override void WriteFileStreamReferences( INamedCodeRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
}
public override void WriteFileStreams( INamedCodeRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
}
public override void WriteXmiObjectElements( INamedCodeRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
}
#endregion
#region Get children and parent from INamedCode context
public override void MarkDependencies( INamedCodeRevision entity, EntityIdentifier entityIdentifier,
  RevisionExportContext context )
{
  // The owning code is marked before the entry is registered in its "NamedCodes" list, since that
  // registration is keyed by the parent identifier computed here.
  EntityIdentifier parentCodeInstanceIdentifier = GetParentCodeIdentifier( entity, context );

  // the name code has always a parent 
  entityIdentifier.HasParent = true;

  context.GetExporterInstance( parentCodeInstanceIdentifier.Type )
    .MarkForExport( parentCodeInstanceIdentifier, context );

  // it is always a list so a child list is defined
  AddMarkedChildEntity( parentCodeInstanceIdentifier, "NamedCodes", entityIdentifier, context );
}

/// <summary>
/// Named codes own nothing, so no children are marked.
/// </summary>
public override void MarkChildren( INamedCodeRevision entity, EntityIdentifier entityIdentifier,
  RevisionExportContext context )
{
}
#endregion
#region Utilities methods
public override string GetUuid( INamedCodeRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Uuid );
}
public override string GetOuid( INamedCodeRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Ouid );
}
public override string GetCuid( INamedCodeRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Cuid );
}
public override object GetEntityIdentifier( INamedCodeRevision entity, RevisionExportContext context )
{
  return entity.INamedCodeId;
}
/// <summary>
/// Joins the entity type name from RevisionedEntityTypeAttribute with INamedCodeId; for example,
/// type T and id 5 give "T_5".
/// </summary>
public override string GetXmiId( INamedCodeRevision entity, RevisionExportContext context )
{
  var revisionedEntityTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );

  return string.Format( "{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier( entity, context ) );
}

public override void WriteTypeAttribute( INamedCodeRevision entity, XmlWriter xmlWriter, RevisionExportContext context )
{
  // Writes xmi:type as a qualified name in the context's entities namespace.
  var revisionedEntityTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );
  xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
  xmlWriter.WriteQualifiedName( revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace );
  xmlWriter.WriteEndAttribute();
}



/// <summary>
/// Builds the parent identifier from the code's runtime type and EntityManager identifier; null
/// when the cache holds no code for this entry.
/// </summary>
private static EntityIdentifier GetParentCodeIdentifier( INamedCodeRevision entity, RevisionExportContext context )
{
  ICodeRevision parentCodeInstance = entity.GetCode( context.RevisionExportCache );
  return parentCodeInstance != null
    ? new EntityIdentifier( parentCodeInstance.GetType(),
      EntityManager.GetIdentifier( parentCodeInstance, context ) )
    : null;
}
#endregion

public override INamedCodeRevision GetEntity( EntityIdentifier entityIdentifier, RevisionExportContext context )
{
  var entity = base.GetEntity( entityIdentifier, context );

  // Copies the export context's revision point onto the loaded entity before it is returned to the
  // export.
  entity.ContextRevisionPointId = context.ContextRevisionPointId;

  return entity;
}
}
#endregion
}
