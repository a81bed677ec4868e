using System;
using NHibernate;
using NHibernate.Type;
using NHibernate.SqlCommand;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// Revisioned entity type model for Import.
  /// </summary>
	[RevisionedEntityType(typeof(Import))]
  public class ImportRevision : IDependsRelationshipRevision
  {
       private System.Int64 _importRevisionPointId;
       private System.Int64 _importId;
       /// <summary>
       /// Import kind as stored; this class does not use it to pick which of the package or type
       /// links below applies.
       /// </summary>
       private ImportKind _kind;

       
       public virtual System.Int64 ImportRevisionPointId {
          get {
             return _importRevisionPointId;
          }
       }
       
       public virtual System.Int64 ImportId {
          get {
             return _importId;
          }
       }
       
       public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind Kind {
          get {
             return _kind;
          }
       }

       
       [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
       public virtual IPackageRevision PackageImportingPackage {
          /// <summary>
          /// Is the inverse mapping to PackageImportingPackage.
          /// </summary>
          get {
             // PackageImportingPackage and TypeImportingPackage read the same _clientElement with
             // the same query, so both return the same package for any import.
             IPackageRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _clientElement, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
       public virtual IPackageRevision TypeImportingPackage {
          /// <summary>
          /// Is the inverse mapping to TypeImportingPackage.
          /// </summary>
          get {
             IPackageRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _clientElement, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
       public virtual ITypeRevision ExportedType {
          /// <summary>
          /// Is the inverse mapping to ExportedType.
          /// </summary>
          get {
             // ExportedType and ExportedPackage both resolve _serverElement, each as its own type;
             // whether the id matches a type or a package decides which returns an element.
             ITypeRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ITypeRevision>(_session, "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _serverElement, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
       public virtual IPackageRevision ExportedPackage {
          /// <summary>
          /// Is the inverse mapping to ExportedPackage.
          /// </summary>
          get {
             IPackageRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _serverElement, ContextRevisionPointId);
             return result;
          }
       }
       
       /// <summary>
       /// Is the inverse mapping to PackageImportingPackage.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IPackageRevision GetPackageImportingPackage(long contextRevisionPointId) {
          // Explicit revision point variant of PackageImportingPackage; ContextRevisionPointId is
          // not changed.
          IPackageRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _clientElement, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to TypeImportingPackage.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IPackageRevision GetTypeImportingPackage(long contextRevisionPointId) {
          IPackageRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _clientElement, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to ExportedType.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual ITypeRevision GetExportedType(long contextRevisionPointId) {
          // Explicit revision point variant of ExportedType, also keyed by _serverElement.
          ITypeRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ITypeRevision>(_session, "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _serverElement, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to ExportedPackage.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IPackageRevision GetExportedPackage(long contextRevisionPointId) {
          IPackageRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _serverElement, contextRevisionPointId);
          return result;
       }
  }
}
