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
  /// Revisioned entity type model for IDependsRelationship.
  /// </summary>
	[RevisionedEntityType(typeof(IDependsRelationship))]
  public class IDependsRelationshipRevision : IElementRevision
  {
       /// <summary>
       /// Revision point id of the row this snapshot was loaded from, distinct from
       /// ContextRevisionPointId, which only sets the point used for related-element lookups.
       /// </summary>
       private System.Int64 _iDependsRelationshipRevisionPointId;
       private System.Int64 _iDependsRelationshipId;
       private System.String _constraints;
       /// <summary>
       /// Protected so that derived relationship revisions can resolve the same stored id as a more
       /// specific type, as ImportRevision and ModelActivityFlowRevision do.
       /// </summary>
       protected System.Int64 _clientElement;
       protected System.Int64 _serverElement;
       private System.String _note;
       
       public virtual System.Int64 IDependsRelationshipRevisionPointId {
          get {
             return _iDependsRelationshipRevisionPointId;
          }
       }
       
       public virtual System.Int64 IDependsRelationshipId {
          get {
             return _iDependsRelationshipId;
          }
       }
       
       public virtual System.String Constraints {
          get {
             return _constraints;
          }
       }
       
       public virtual IElementRevision ClientElement {
          /// <summary>
          /// Is the inverse association to ClientElement.
          /// </summary>
          get {
             // Resolved again on every read with the current ContextRevisionPointId, so changing
             // that context changes the element returned; nothing is held in a field.
             IElementRevision result = RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, ContextRevisionPointId);
             return result;
          }
       }
       
       public virtual IElementRevision ServerElement {
          /// <summary>
          /// Is the inverse association to ServerElement.
          /// </summary>
          get {
             // Same lookup as ClientElement but keyed by _serverElement; the two ids are kept
             // apart so each end of the link resolves on its own.
             IElementRevision result = RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _serverElement, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IElementRevision), "Owner")]
       public virtual IElementRevision Parent {
          /// <summary>
          /// Is the inverse mapping to Parent.
          /// </summary>
          get {
             // _owner is not declared here and comes from the inherited element revision; Parent
             // narrows that owner link, as the Subsets attribute records.
             IElementRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, ContextRevisionPointId);
             return result;
          }
       }
       
       /// <summary>
       /// Is the inverse association to ClientElement.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IElementRevision GetClientElement(long contextRevisionPointId) {
          // Uses the given revision point instead of ContextRevisionPointId, so a caller can read
          // another revision without changing this snapshot's context.
          IElementRevision result = RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse association to ServerElement.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IElementRevision GetServerElement(long contextRevisionPointId) {
          IElementRevision result = RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _serverElement, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to Parent.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IElementRevision GetParent(long contextRevisionPointId) {
          IElementRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// The note is stored as rich text in RTF format.
       /// </summary>
       [LargeTextFormat("RTF")]
       public virtual System.String Note {
          get {
             return _note;
          }
       }
       
       /// <summary>
       /// Returns identifier of client element of this relationship.
       /// </summary>
       public virtual System.Int64? GetClientElementId() {
          // The field is non-nullable, so the nullable result always has a value here; it is
          // widened to match the nullable shape of other id getters.
          return _clientElement;
       }
       
       /// <summary>
       /// Returns identifier of server element of this relationship.
       /// </summary>
       public virtual System.Int64? GetServerElementId() {
          return _serverElement;
       }
       
       /// <summary>
       /// Is the inverse association to ClientElement.
       /// </summary>
		   /// <param name="entityRevisionCache">
       /// Entity revision cache instance to use for entity lookup.
       /// </param>
       public virtual IElementRevision GetClientElement(IEntityRevisionCache entityRevisionCache) {
          // Same lookup as the ClientElement property but routed through the cache, so repeated
          // resolution of shared elements can skip the session query.
          IElementRevision result = RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, ContextRevisionPointId, entityRevisionCache);
          return result;
       }
       
       /// <summary>
       /// Is the inverse association to ServerElement.
       /// </summary>
		   /// <param name="entityRevisionCache">
       /// Entity revision cache instance to use for entity lookup.
       /// </param>
       public virtual IElementRevision GetServerElement(IEntityRevisionCache entityRevisionCache) {
          IElementRevision result = RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _serverElement, ContextRevisionPointId, entityRevisionCache);
          return result;
       }
  }
}
