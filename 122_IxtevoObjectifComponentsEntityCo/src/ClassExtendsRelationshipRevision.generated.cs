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
  /// Revisioned entity type model for ClassExtendsRelationship.
  /// </summary>
	[RevisionedEntityType(typeof(ClassExtendsRelationship))]
  public class ClassExtendsRelationshipRevision : IDependsRelationshipRevision
  {
       private System.Int64 _classExtendsRelationshipRevisionPointId;
       private System.Int64 _classExtendsRelationshipId;
       /// <summary>
       /// Nullable, unlike the inherited ends: a class extension need not name an extension point,
       /// and a null id is passed on to the lookup as it is.
       /// </summary>
       protected System.Int64? _classExtensionPoint;
       
       public virtual System.Int64 ClassExtendsRelationshipRevisionPointId {
          get {
             return _classExtendsRelationshipRevisionPointId;
          }
       }
       
       public virtual System.Int64 ClassExtendsRelationshipId {
          get {
             return _classExtendsRelationshipId;
          }
       }
       
       public virtual ClassExtensionPointRevision ClassExtensionPoint {
          /// <summary>
          /// Is the inverse association to ClassExtensionPoint.
          /// </summary>
          get {
             // Takes "IElementRevision" as the first entity name like the base ends, but the
             // result type and key columns are those of ClassExtensionPointRevision.
             ClassExtensionPointRevision result = RevisionQueryService.GetInverseRelationshipRevision<ClassExtensionPointRevision>(_session, "IElementRevision", "ClassExtensionPointRevision", "ClassExtensionPointId", "ClassExtensionPointRevisionPointId", _classExtensionPoint, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
       public virtual IClassRevision ExtendingClass {
          /// <summary>
          /// Is the inverse mapping to ExtendingClass.
          /// </summary>
          get {
             // Extending class is the client end of the dependency link, the subclass side.
             IClassRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _clientElement, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
       public virtual IClassRevision ExtendedClass {
          /// <summary>
          /// Is the inverse mapping to ExtendedClass.
          /// </summary>
          get {
             // Extended class is the server end, the class being extended.
             IClassRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _serverElement, ContextRevisionPointId);
             return result;
          }
       }
       
       /// <summary>
       /// Is the inverse association to ClassExtensionPoint.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual ClassExtensionPointRevision GetClassExtensionPoint(long contextRevisionPointId) {
          // Explicit revision point variant of the extension point lookup; the id may still be
          // null.
          ClassExtensionPointRevision result = RevisionQueryService.GetInverseRelationshipRevision<ClassExtensionPointRevision>(_session, "IElementRevision", "ClassExtensionPointRevision", "ClassExtensionPointId", "ClassExtensionPointRevisionPointId", _classExtensionPoint, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to ExtendingClass.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IClassRevision GetExtendingClass(long contextRevisionPointId) {
          IClassRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _clientElement, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to ExtendedClass.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IClassRevision GetExtendedClass(long contextRevisionPointId) {
          IClassRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _serverElement, contextRevisionPointId);
          return result;
       }
       
       /// <summary>
       /// Returns identifier of ClassExtensionPoint association.
       /// </summary>
       public virtual System.Int64? GetClassExtensionPointId() {
          // Returns the raw id, null when no extension point is set; unlike the getters in the
          // base class, this null is real.
          return _classExtensionPoint;
       }
       
       /// <summary>
       /// Is the inverse association to ClassExtensionPoint.
       /// </summary>
		   /// <param name="entityRevisionCache">
       /// Entity revision cache instance to use for entity lookup.
       /// </param>
       public virtual ClassExtensionPointRevision GetClassExtensionPoint(IEntityRevisionCache entityRevisionCache) {
          // Cached lookup of the extension point at ContextRevisionPointId; a null id is passed
          // through the same way as in the uncached lookup.
          ClassExtensionPointRevision result = RevisionQueryService.GetInverseRelationshipRevision<ClassExtensionPointRevision>(_session, "IElementRevision", "ClassExtensionPointRevision", "ClassExtensionPointId", "ClassExtensionPointRevisionPointId", _classExtensionPoint, ContextRevisionPointId, entityRevisionCache);
          return result;
       }
  }
}
