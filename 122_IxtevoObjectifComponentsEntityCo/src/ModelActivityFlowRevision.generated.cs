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
  /// Revisioned entity type model for ModelActivityFlow.
  /// </summary>
	[RevisionedEntityType(typeof(ModelActivityFlow))]
  public class ModelActivityFlowRevision : IDependsRelationshipRevision
  {
       private System.Int64 _modelActivityFlowRevisionPointId;
       private System.Int64 _modelActivityFlowId;
       /// <summary>
       /// Flow kind as stored; nothing in this class acts on it.
       /// </summary>
       private ActivityFlowKind _kind;
       /// <summary>
       /// Guard text as stored, read without parsing or checks.
       /// </summary>
       private System.String _guard;

       
       public virtual System.Int64 ModelActivityFlowRevisionPointId {
          get {
             return _modelActivityFlowRevisionPointId;
          }
       }
       
       public virtual System.Int64 ModelActivityFlowId {
          get {
             return _modelActivityFlowId;
          }
       }
       
       public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityFlowKind Kind {
          get {
             return _kind;
          }
       }
       
       public virtual System.String Guard {
          get {
             return _guard;
          }
       }

       
       [Subsets(typeof(IElementRevision), "Owner")]
       public virtual ModelActivityRevision ModelActivity {
          /// <summary>
          /// Is the inverse mapping to ModelActivity.
          /// </summary>
          get {
             // The owning activity is the inherited _owner read as a ModelActivityRevision, as
             // Subsets on Owner records.
             ModelActivityRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", _owner, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
       public virtual ModelActivityElementRevision SourceModelActivityElement {
          /// <summary>
          /// Is the inverse mapping to SourceModelActivityElement.
          /// </summary>
          get {
             // Source is the client end of the inherited dependency link, so the flow runs from
             // client to server.
             ModelActivityElementRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityElementRevision>(_session, "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _clientElement, ContextRevisionPointId);
             return result;
          }
       }
       
       [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
       public virtual ModelActivityElementRevision TargetModelActivityElement {
          /// <summary>
          /// Is the inverse mapping to TargetModelActivityElement.
          /// </summary>
          get {
             // Target is the server end, the other side of the same link.
             ModelActivityElementRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityElementRevision>(_session, "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _serverElement, ContextRevisionPointId);
             return result;
          }
       }
       
       /// <summary>
       /// Is the inverse mapping to ModelActivity.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual ModelActivityRevision GetModelActivity(long contextRevisionPointId) {
          // Explicit revision point variant; does not change this snapshot's context.
          ModelActivityRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", _owner, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to SourceModelActivityElement.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual ModelActivityElementRevision GetSourceModelActivityElement(long contextRevisionPointId) {
          ModelActivityElementRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityElementRevision>(_session, "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _clientElement, contextRevisionPointId);
          return result;
       } 
       
       /// <summary>
       /// Is the inverse mapping to TargetModelActivityElement.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual ModelActivityElementRevision GetTargetModelActivityElement(long contextRevisionPointId) {
          ModelActivityElementRevision result = RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityElementRevision>(_session, "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _serverElement, contextRevisionPointId);
          return result;
       }
  }
}
