/*
 * Exports a code revision, the node that links an element revision to its named codes and
 * from-code references. MarkDependencies marks the owning element and registers the code under
 * that element's "Code" child role. MarkChildren marks every named code and every from-code
 * reference together with their own children, registering them under "NamedCodes" and
 * "FromCodeReferences". WriteXmiObjectElements then reads those same registered lists back and
 * hands each child to the exporter chosen for its runtime type, so these role strings must match
 * the ones the child exporters use when they register themselves.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using RevisionExportContext = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport.RevisionExportContext;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
#region Based on CodedEntity
public class ICodeRevisionExport: EntityRevisionExportBase<ICodeRevision, RevisionExportContext>
{
#region Write Xmi *Value* and *Reference* attributes
public override void WriteXmiValueAttributes( ICodeRevision entity, XmlWriter writer, RevisionExportContext context )
{
}

public override void WriteXmiReferenceAttributes( ICodeRevision entity, XmlWriter writer, RevisionExportContext context )
{
}
public override void WriteFileStreamReferences( ICodeRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
}
public override void WriteFileStreams( ICodeRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
}
public override void WriteXmiObjectElements( ICodeRevision entity, EntityIdentifier entityIdentifier,
  XmlWriter writer, RevisionExportContext context )
{
  // Named codes are written before from-code references, which fixes their order inside the code's
  // XMI element; each child's exporter writes it under the role name passed here.
  foreach( var childIdentifier in GetMarkedChildrenIdentifiers( entityIdentifier, "NamedCodes", context ) )
  {
    context.GetExporterInstance( childIdentifier.Type ).Write( childIdentifier, "NamedCodes", writer, context );
  }
  foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "FromCodeReferences", context))
  {
      context.GetExporterInstance( childIdentifier.Type ).Write( childIdentifier, "FromCodeReferences", writer, context );
  }
}
#endregion
#region Get children and parent from ICode context
public override void MarkDependencies( ICodeRevision entity, EntityIdentifier entityIdentifier,
    RevisionExportContext context )
{
    // A code's parent is an element revision, not another code; it is marked for export before
    // this code is added to its "Code" child role, which is keyed by the parent identifier
    // computed here.
    EntityIdentifier parentCodeInstanceIdentifier = GetParentElementIdentifier( entity, context );

  // the CodeRevision always has a parent 
  entityIdentifier.HasParent = true;

  context.GetExporterInstance( parentCodeInstanceIdentifier.Type )
    .MarkForExport( parentCodeInstanceIdentifier, context );

  AddMarkedChildEntity( parentCodeInstanceIdentifier, "Code", entityIdentifier, context );
}

public override void MarkChildren( ICodeRevision entity, EntityIdentifier entityIdentifier,
  RevisionExportContext context )
{
  // MarkForExportWithChildren lets each child in turn mark its own descendants, and the
  // AddMarkedChildEntity calls record the lists that WriteXmiObjectElements later iterates.
  foreach( var childIdentifier in GetChildNamedCodesIdentifiers( entity, context ) )
  {
    context.GetExporterInstance( childIdentifier.Type ).MarkForExportWithChildren( childIdentifier, context );
    AddMarkedChildEntity( entityIdentifier, "NamedCodes", childIdentifier, context );
  }
    foreach (var childIdentifier in GetChildFromCodeReferencesIdentifiers(entity, context))
    {
        context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
        AddMarkedChildEntity(entityIdentifier, "FromCodeReferences", childIdentifier, context);
    }
}
#endregion
#region Utilities methods
public override string GetUuid( ICodeRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Uuid );
}
public override string GetOuid( ICodeRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Ouid );
}
public override string GetCuid( ICodeRevision entity, RevisionExportContext context )
{
  return XmlConvert.ToString( entity.Cuid );
}
public override object GetEntityIdentifier( ICodeRevision entity, RevisionExportContext context )
{
  return entity.ICodeId;
}
/// <summary>
/// Joins the entity type name from RevisionedEntityTypeAttribute with ICodeId; for example, type
/// name T and id 7 give "T_7".
/// </summary>
public override string GetXmiId( ICodeRevision entity, RevisionExportContext context )
    {
        var revisionedEntityTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

        return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
    }


  /// <summary>
  /// Pairs each named code found in the export cache with its runtime type and the identifier
  /// EntityManager assigns; returns an empty collection when the code has no named codes.
  /// </summary>
  private IEnumerable<EntityIdentifier> GetChildNamedCodesIdentifiers( ICodeRevision entity, RevisionExportContext context )
  {
    Collection<EntityIdentifier> childIdentifierSet = new Collection<EntityIdentifier>();
    foreach (var childEntityInstance in entity.GetNamedCodes( context.RevisionExportCache ).Where(childEntityInstance => true ))
    {
      EntityIdentifier childIdentifier = new EntityIdentifier( childEntityInstance.GetType(),
        EntityManager.GetIdentifier( childEntityInstance, context ) );
      childIdentifierSet.Add( childIdentifier );
    }

    return childIdentifierSet;
  
  }

  /// <summary>
  /// Same as GetChildNamedCodesIdentifiers, for the code's from-code references.
  /// </summary>
  private IEnumerable<EntityIdentifier> GetChildFromCodeReferencesIdentifiers( ICodeRevision entity, RevisionExportContext context )
  {
    Collection<EntityIdentifier> childIdentifierSet = new Collection<EntityIdentifier>();
    foreach (var childEntityInstance in entity.GetFromCodeReferences(context.RevisionExportCache).Where(childEntityInstance => true ))
    {
      EntityIdentifier childIdentifier = new EntityIdentifier( childEntityInstance.GetType(),
        EntityManager.GetIdentifier( childEntityInstance, context ) );
      childIdentifierSet.Add( childIdentifier );
    }

    return childIdentifierSet;
  }

  /// <summary>
  /// Writes xmi:type as a qualified name in the context's entities namespace, using the same type
  /// name as GetXmiId.
  /// </summary>
  public override void WriteTypeAttribute( ICodeRevision entity, XmlWriter xmlWriter, RevisionExportContext context )
  {
    var revisionedEntityTypeAttribute = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );
    xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
    xmlWriter.WriteQualifiedName( revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace );
    xmlWriter.WriteEndAttribute();
  }

  /// <summary>
  /// Copies the export context's revision point onto the loaded entity, so the cache lookups that
  /// follow for its element, named codes and references carry that revision.
  /// </summary>
  public override ICodeRevision GetEntity( EntityIdentifier entityIdentifier, RevisionExportContext context )
  {
    var entity = base.GetEntity( entityIdentifier, context );

    entity.ContextRevisionPointId = context.ContextRevisionPointId;

    return entity;
  }

        /// <summary>
        /// Resolves the owning element through the export cache; null when the cache holds no
        /// element for this code.
        /// </summary>
        private static EntityIdentifier GetParentElementIdentifier( ICodeRevision entity, RevisionExportContext context )
        {
            IElementRevision parentCodeInstance = entity.GetElement( context.RevisionExportCache );
            return parentCodeInstance != null
              ? new EntityIdentifier( parentCodeInstance.GetType(),
                EntityManager.GetIdentifier( parentCodeInstance, context ) )
              : null;
        }
#endregion
}
#endregion
}
