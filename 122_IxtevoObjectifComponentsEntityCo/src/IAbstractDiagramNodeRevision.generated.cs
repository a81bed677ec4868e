/*
 * Exposes one revision of an abstract diagram node as read-only data: layout values (position,
 * size, z-order, expansion, compartment heights) plus the lane and region reference revisions the
 * node owns. Scalar getters only return their backing fields, and nothing in this class writes
 * them. The two reference collections are built on each call by asking RevisionQueryService for
 * revisions whose Owner is this node's entity id, dropping Delete revisions and stamping each
 * result with the revision point used for the query. The properties use the inherited
 * ContextRevisionPointId, while the Get methods take that revision point as an argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
  /// Revisioned entity type model for IAbstractDiagramNode.
  /// </summary>
	[RevisionedEntityType(typeof(IAbstractDiagramNode))]
  public class IAbstractDiagramNodeRevision : IDiagramElementRevision
  {
       /// <summary>
       /// Revision point id of this record; the reference queries below key on the entity id in
       /// _iAbstractDiagramNodeId, not on this value.
       /// </summary>
       private System.Int64 _iAbstractDiagramNodeRevisionPointId;
       private System.Int64 _iAbstractDiagramNodeId;
       /// <summary>
       /// Layout state as stored for this revision: width, x, y and height are doubles, and the
       /// compartment heights are kept as one string that is not parsed here.
       /// </summary>
       private System.Int64 _zIndex;
       private System.Boolean _isExpanded;
       private System.String _relativeCompartmentHeightsAsString;
       private System.Double _width;
       private System.Double _x;
       private System.Double _y;
       private System.Double _height;

       
       public virtual System.Int64 IAbstractDiagramNodeRevisionPointId {
          get {
             return _iAbstractDiagramNodeRevisionPointId;
          }
       }
       
       public virtual System.Int64 IAbstractDiagramNodeId {
          get {
             return _iAbstractDiagramNodeId;
          }
       }
       
       public virtual System.Int64 ZIndex {
          get {
             return _zIndex;
          }
       }
       
       public virtual System.Boolean IsExpanded {
          get {
             return _isExpanded;
          }
       }
       
       public virtual System.String RelativeCompartmentHeightsAsString {
          get {
             return _relativeCompartmentHeightsAsString;
          }
       }
       
       public virtual System.Double Width {
          get {
             return _width;
          }
       }
       
       public virtual System.Double X {
          get {
             return _x;
          }
       }
       
       public virtual System.Double Y {
          get {
             return _y;
          }
       }
       
       public virtual System.Double Height {
          get {
             return _height;
          }
       }

       
       /// <summary>
       /// The Subsets attribute marks lane references as part of the OwnedElements set declared on
       /// IElementRevision.
       /// </summary>
       [Subsets(typeof(IElementRevision), "OwnedElements")]
       public virtual System.Collections.ObjectModel.ReadOnlyCollection<IAbstractDiagramLaneNodeReferenceRevision> LaneReferences {
          /// <summary>
          /// Is the inverse mapping to LaneReferences.
          /// </summary>
          get {
             // Finds revisions whose Owner column holds this node's entity id, evaluated at the
             // revision point this object is currently viewed in; a fresh query runs on every
             // read, so nothing is cached here.
             IList<IAbstractDiagramLaneNodeReferenceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractDiagramLaneNodeReferenceRevision>(_session, "IAbstractDiagramLaneNodeReferenceRevision", "IAbstractDiagramLaneNodeReferenceId", "IAbstractDiagramLaneNodeReferenceRevisionPointId", "Owner", _iAbstractDiagramNodeId, ContextRevisionPointId);
             IList<IAbstractDiagramLaneNodeReferenceRevision> result = new List<IAbstractDiagramLaneNodeReferenceRevision>();
             // Revisions of kind Delete are skipped so deleted references do not appear; for
             // example, three returned revisions with one marked Delete yield a collection of two.
             foreach (IAbstractDiagramLaneNodeReferenceRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                // Each kept revision gets this node's context revision point, so navigation from
                // it resolves in the same revision view; this changes the returned objects
                // themselves.
                revision.ContextRevisionPointId = ContextRevisionPointId;
                result.Add(revision);
             }
             // Wrapping in ReadOnlyCollection stops callers adding or removing entries, and with
             // no matching revisions the result is an empty collection rather than null.
             return new ReadOnlyCollection<IAbstractDiagramLaneNodeReferenceRevision>(result);
          }
       }
       
       /// <summary>
       /// Region references go through the same query, Delete filter and context stamping as
       /// LaneReferences, only with the region reference revision type.
       /// </summary>
       [Subsets(typeof(IElementRevision), "OwnedElements")]
       public virtual System.Collections.ObjectModel.ReadOnlyCollection<IAbstractDiagramRegionNodeReferenceRevision> RegionReferences {
          /// <summary>
          /// Is the inverse mapping to RegionReferences.
          /// </summary>
          get {
             IList<IAbstractDiagramRegionNodeReferenceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractDiagramRegionNodeReferenceRevision>(_session, "IAbstractDiagramRegionNodeReferenceRevision", "IAbstractDiagramRegionNodeReferenceId", "IAbstractDiagramRegionNodeReferenceRevisionPointId", "Owner", _iAbstractDiagramNodeId, ContextRevisionPointId);
             IList<IAbstractDiagramRegionNodeReferenceRevision> result = new List<IAbstractDiagramRegionNodeReferenceRevision>();
             foreach (IAbstractDiagramRegionNodeReferenceRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                revision.ContextRevisionPointId = ContextRevisionPointId;
                result.Add(revision);
             }
             return new ReadOnlyCollection<IAbstractDiagramRegionNodeReferenceRevision>(result);
          }
       }
       
       /// <summary>
       /// Is the inverse mapping to LaneReferences.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual System.Collections.ObjectModel.ReadOnlyCollection<IAbstractDiagramLaneNodeReferenceRevision> GetLaneReferences(long contextRevisionPointId) {
          // Same as the LaneReferences property, except that the revision point comes from the
          // argument and this node's own ContextRevisionPointId is left unchanged.
          IList<IAbstractDiagramLaneNodeReferenceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractDiagramLaneNodeReferenceRevision>(_session, "IAbstractDiagramLaneNodeReferenceRevision", "IAbstractDiagramLaneNodeReferenceId", "IAbstractDiagramLaneNodeReferenceRevisionPointId", "Owner", _iAbstractDiagramNodeId, contextRevisionPointId);
          IList<IAbstractDiagramLaneNodeReferenceRevision> result = new List<IAbstractDiagramLaneNodeReferenceRevision>();
          foreach (IAbstractDiagramLaneNodeReferenceRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
             // Children are stamped with the argument, not with this node's context, so they can
             // end up in a different revision view than the node that returned them.
             revision.ContextRevisionPointId = contextRevisionPointId;
             result.Add(revision);
          }
          return new ReadOnlyCollection<IAbstractDiagramLaneNodeReferenceRevision>(result);
       } 
       
       /// <summary>
       /// Is the inverse mapping to RegionReferences.
       /// </summary>
       /// <param name="contextRevisionPointId">
       /// Revision point Id within context of which the operation shall be performed.
       /// </param>
       public virtual System.Collections.ObjectModel.ReadOnlyCollection<IAbstractDiagramRegionNodeReferenceRevision> GetRegionReferences(long contextRevisionPointId) {
          // Mirrors GetLaneReferences for region reference revisions, using the caller's revision
          // point for both the query and the stamping.
          IList<IAbstractDiagramRegionNodeReferenceRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractDiagramRegionNodeReferenceRevision>(_session, "IAbstractDiagramRegionNodeReferenceRevision", "IAbstractDiagramRegionNodeReferenceId", "IAbstractDiagramRegionNodeReferenceRevisionPointId", "Owner", _iAbstractDiagramNodeId, contextRevisionPointId);
          IList<IAbstractDiagramRegionNodeReferenceRevision> result = new List<IAbstractDiagramRegionNodeReferenceRevision>();
          foreach (IAbstractDiagramRegionNodeReferenceRevision revision in revisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
             revision.ContextRevisionPointId = contextRevisionPointId;
             result.Add(revision);
          }
          return new ReadOnlyCollection<IAbstractDiagramRegionNodeReferenceRevision>(result);
       }
  }
}
