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
  /// Revisioned entity type model for ModelActivityPartitionElement.
  /// </summary>
	[RevisionedEntityType(typeof(ModelActivityPartitionElement))]
  public class ModelActivityPartitionElementRevision : IDependsRelationshipRevision
  {
       private System.Int64 _modelActivityPartitionElementRevisionPointId;
       private System.Int64 _modelActivityPartitionElementId;
       
       public virtual System.Int64 ModelActivityPartitionElementRevisionPointId {
          get {
             return _modelActivityPartitionElementRevisionPointId;
          }
       }
       
       public virtual System.Int64 ModelActivityPartitionElementId {
          get {
             return _modelActivityPartitionElementId;
          }
       }

       
       [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
       public virtual IElementRevision Element {
          /// <summary>
          /// Is the inverse mapping to Element.
          /// </summary>
          get {
             // A partition membership reuses the dependency ends: the client id is the member
             // element and the server id is the partition.
             IElementRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
       public virtual ModelActivityPartitionRevision Partition {
          /// <summary>
          /// Is the inverse mapping to Partition.
          /// </summary>
          get {
             // Partition read from _serverElement, at the current context revision.
             ModelActivityPartitionRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityPartitionRevision>(_session, "ModelActivityPartitionRevision", "ModelActivityPartitionId", "ModelActivityPartitionRevisionPointId", _serverElement, ContextRevisionPointId);
             return result;
          }
       }
       
       /// <summary>
       /// Is the inverse mapping to Element.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual IElementRevision GetElement(long contextRevisionPointId) {
          // Same member lookup at a given revision point, with the context left unchanged.
          IElementRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementId", "IElementRevisionPointId", _clientElement, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to Partition.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual ModelActivityPartitionRevision GetPartition(long contextRevisionPointId) {
          // Same partition lookup at a given revision point.
          ModelActivityPartitionRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityPartitionRevision>(_session, "ModelActivityPartitionRevision", "ModelActivityPartitionId", "ModelActivityPartitionRevisionPointId", _serverElement, contextRevisionPointId);
          return result;
       }
  }
}
