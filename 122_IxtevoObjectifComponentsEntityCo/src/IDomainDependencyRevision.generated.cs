/*
 * Exposes one revision of a domain dependency, adding subtype and template names and its owned
 * property revisions to the members inherited from IDependsRelationshipRevision. The names are
 * plain field getters. Property revisions are fetched from RevisionQueryService by matching the
 * DomainDependency column of the property revisions against this dependency's entity id. Three
 * forms are offered: one at the current ContextRevisionPointId, one at a revision point the caller
 * supplies, and one at the current point with an entity revision cache.
 */
using System;
using System.Collections.ObjectModel;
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
  /// Revisioned entity type model for IDomainDependency.
  /// </summary>
	[RevisionedEntityType(typeof(IDomainDependency))]
  public class IDomainDependencyRevision : IDependsRelationshipRevision
  {
       /// <summary>
       /// Revision point id of this record; the property query keys on _iDomainDependencyId
       /// instead.
       /// </summary>
       private System.Int64 _iDomainDependencyRevisionPointId;
       private System.Int64 _iDomainDependencyId;
       private System.String _subtypeName;
       private System.String _templateName;
       
       public virtual System.Int64 IDomainDependencyRevisionPointId {
          get {
             return _iDomainDependencyRevisionPointId;
          }
       }
       
       public virtual System.Int64 IDomainDependencyId {
          get {
             return _iDomainDependencyId;
          }
       }
       
       public virtual System.String SubtypeName {
          get {
             return _subtypeName;
          }
       }
       
       public virtual System.String TemplateName {
          get {
             return _templateName;
          }
       }
       
       public virtual System.Collections.ObjectModel.ReadOnlyCollection<IDomainDependencyPropertyRevision> DomainDependencyProperties {
          /// <summary>
          /// Is the inverse persistent association to DomainDependencyProperties.
          /// </summary>
          get {
             // Runs a new query on each read within this object's ContextRevisionPointId; unlike
             // the diagram node collections, this class does no Delete filtering or context
             // stamping, and the collection the service returns is passed straight through.
             ReadOnlyCollection<IDomainDependencyPropertyRevision> result = RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDomainDependencyPropertyRevision>(_session, "IDomainDependencyPropertyRevision", "IDomainDependencyPropertyRevision", "IDomainDependencyPropertyId", "DomainDependency", "IDomainDependencyPropertyRevisionPointId", _iDomainDependencyId, ContextRevisionPointId);
             return result;
          }
       }
       
       /// <summary>
       /// Is the inverse persistent association to DomainDependencyProperties.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual System.Collections.ObjectModel.ReadOnlyCollection<IDomainDependencyPropertyRevision> GetDomainDependencyProperties(long contextRevisionPointId) {
          // Takes the revision point from the argument rather than from ContextRevisionPointId, so
          // properties can be read at another point without changing this object.
          ReadOnlyCollection<IDomainDependencyPropertyRevision> result = RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDomainDependencyPropertyRevision>(_session, "IDomainDependencyPropertyRevision", "IDomainDependencyPropertyRevision", "IDomainDependencyPropertyId", "DomainDependency", "IDomainDependencyPropertyRevisionPointId", _iDomainDependencyId, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse persistent association to DomainDependencyProperties.
       /// </summary>
		   /// <param name="entityRevisionCache">
       /// Entity revision cache instance to use for entity lookup.
       /// </param>
       public virtual System.Collections.ObjectModel.ReadOnlyCollection<IDomainDependencyPropertyRevision> GetDomainDependencyProperties(IEntityRevisionCache entityRevisionCache) {
          // Keeps the current ContextRevisionPointId and forwards the cache to the service as an
          // extra argument for entity lookup; no overload takes both a revision point and a cache.
          ReadOnlyCollection<IDomainDependencyPropertyRevision> result = RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDomainDependencyPropertyRevision>(_session, "IDomainDependencyPropertyRevision", "IDomainDependencyPropertyRevision", "IDomainDependencyPropertyId", "DomainDependency", "IDomainDependencyPropertyRevisionPointId", _iDomainDependencyId, ContextRevisionPointId, entityRevisionCache);
          return result;
       }
  }
}
