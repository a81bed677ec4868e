/*
 * Translates a PersonaScenSpecializeUseCaseLink diagram edge between its persisted form, its
 * revisions and the view data a client edits, through overrides of the shared entity-and-revision
 * base class. The read paths, CopyFromEntity and CopyFromEntityRevision, copy edge layout from the
 * link's Instance and turn endpoint nodes and the stereotype into ids. They have
 * ViewDataServiceFactory build the nested relationship view data one level shallower and the edge
 * label view data at the same depth. The write path, CopyToEntity, resolves those ids back into
 * entities, inserts or updates the nested relationship view data, and then saves the link.
 * CreateEntity attaches a new link to the diagram or element it is created under.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
 
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    ///   Service class for view-data management. This class delegates CRUD-operations to generic <see cref="EntityViewDataServiceBase{D, E}"/>
    ///   or to <see cref="RevisionViewDataServiceBase{D, R}"/>.
    /// </summary>
    public class PersonaScenSpecializeUseCaseLinkViewDataService : EntityAndRevisionViewDataServiceBase<PersonaScenSpecializeUseCaseLinkViewData, PersonaScenSpecializeUseCaseLink, PersonaScenSpecializeUseCaseLinkRevision>
    {

      /// <summary>
      /// Fills view data from a live link, or, when sourceEntity is null, prepares blank nested
      /// view data for a new link under parentEntity. Optional references that are null leave their
      /// view-data fields as they were.
      /// </summary>
      protected override void CopyFromEntity(RiaSession session,
                                             PersonaScenSpecializeUseCaseLinkViewData resultViewData,
                                             object parentEntity,
                                             PersonaScenSpecializeUseCaseLink sourceEntity,
                                             Type entityType,
                                             int depth,
                                             IEnumerable<Filter> filter)
      {
        // Nested relationship view data is loaded one level shallower, floored at zero: depth 3
        // gives 2, while depth 1 and depth 0 both give 0 instead of a negative value.
        var childDepth = Math.Max(0, (depth - 1));
        var parentAsEntity = parentEntity;
        if (sourceEntity != null)
        {
          GrandChildCounts grandChildCounts = null;
          // Grandchild counts are fetched only when depth is exactly 1, the case where the nested
          // relationship is queried with childDepth 0; at any other depth null is handed to
          // QueryViewData.
          if (depth == 1)
          {
            var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
            grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
          }

  // Edge layout values are read from Instance, not from the link itself. CopyToEntity writes the
  // same set back and CopyFromEntityRevision reads it again, so a field added here needs its
  // counterpart in both.
  resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
  resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
  resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
  resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
  resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
  resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
  resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
  resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
  resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
  resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
  resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
  resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
  resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
  resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

  // Endpoints travel to the client as ids only: the scenario node becomes SourceNodeId and the use
  // case node becomes TargetNodeId, and CopyToEntity resolves both back into entities.
  if (sourceEntity.PersonaScenarioNode != null)
  {
  resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.PersonaScenarioNode);
  }
  if (sourceEntity.UseCaseNode != null)
  {
  resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.UseCaseNode);
  }
  // The stereotype name is copied beside its id; a link without a stereotype leaves both fields
  // untouched.
  if (sourceEntity.Instance.StereoType != null)
  {
  resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
  resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
  }
  // The semantic relationship is loaded through the factory at childDepth, together with the
  // grandchild counts computed above, which are null unless depth is 1.
  if (sourceEntity.PersonaScenSpecializeUseCaseRshp != null)
  {
           resultViewData.PersonaScenSpecializeUseCaseRshp = ViewDataServiceFactory.QueryViewData<PersonaScenSpecializeUseCaseLinkSemanticViewData>(session, sourceEntity.PersonaScenSpecializeUseCaseRshp, childDepth, filter, grandChildCounts);
  }
  // The edge label view is built from Instance and entityType at the unchanged depth, and it is
  // assigned whether or not any optional reference above was set.
  resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
  // Only a link whose UseCaseDiagram is set reports an owner here; otherwise OwnerEntityId keeps
  // whatever value the view data already had.
  if (sourceEntity.UseCaseDiagram != null)
  {
  resultViewData.OwnerEntityId= EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);

  }
    }
    else 
    {
          // For a new link the owner id comes from the intended parent, and both nested view data
          // objects are initialised from that parent instead of being queried from an entity.
          if (parentEntity != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
          }
      resultViewData.PersonaScenSpecializeUseCaseRshp = ViewDataServiceFactory.InitViewData<PersonaScenSpecializeUseCaseLinkSemanticViewData>(session, parentAsEntity, childDepth, filter);
      resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
    }
  }

  /// <summary>
  /// Writes client edits into the link in a fixed order: default the stereotype id, copy the layout
  /// fields, resolve the referenced ids, reconcile the nested relationship, then save.
  /// </summary>
  protected override void CopyToEntity(RiaSession session, PersonaScenSpecializeUseCaseLink targetEntity, PersonaScenSpecializeUseCaseLinkViewData sourceViewData)
  {
            // When the client sent no stereotype, the global stereotype named after this link type
            // is used, and its id is written back into sourceViewData itself. This must run before
            // the stereotype is resolved below, which would otherwise query with a null id.
            if(sourceViewData.StereoTypeId == null)
            {
          IStereoType stereotype = session.GetGlobalStereoTypeByName("PersonaScenSpecializeUseCaseLink");
          sourceViewData.StereoTypeId = EntityService.GetEntityId(session, stereotype);
            }
  // The link's Name is reset to an empty string on every save; it is never taken from the view
  // data.
  targetEntity.Name = "";
  targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
  targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
  targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
  targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
  targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
  targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
  targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
  targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
  targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
  targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
  targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
  targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
  targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
  targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
  // Both endpoints and the stereotype are looked up again from their ids on every call, so the
  // view data decides each of these references.
  targetEntity.PersonaScenarioNode = EntityService.QueryEntity<PersonaScenarioNode>(session, sourceViewData.SourceNodeId);
  targetEntity.UseCaseNode = EntityService.QueryEntity<UseCaseNode>(session, sourceViewData.TargetNodeId);
  targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId); 
  // Reconciling the nested relationship has three cases. Null view data clears the reference. A
  // transient one is inserted first, so its new EntityId can be loaded and attached. An existing
  // one is re-attached only when its id differs from the current reference, and is then updated.
  if (sourceViewData.PersonaScenSpecializeUseCaseRshp == null)
  {
    targetEntity.PersonaScenSpecializeUseCaseRshp = null;
  }
  else if (sourceViewData.PersonaScenSpecializeUseCaseRshp.IsTransient == true)
  {
    EntityId personaScenSpecializeUseCaseRshpEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.PersonaScenSpecializeUseCaseRshp);
    targetEntity.PersonaScenSpecializeUseCaseRshp = EntityService.QueryEntity<PersonaScenSpecializeUseCaseRshp>(session, personaScenSpecializeUseCaseRshpEntityId);
  }
  else
  {
                // Comparing ids keeps a reference that already points at the same relationship; a
                // null current reference always takes the lookup path.
                if(targetEntity.PersonaScenSpecializeUseCaseRshp == null || sourceViewData.PersonaScenSpecializeUseCaseRshp.EntityId != EntityService.GetEntityId(session, targetEntity.PersonaScenSpecializeUseCaseRshp)) {
                        targetEntity.PersonaScenSpecializeUseCaseRshp = EntityService.QueryEntity<PersonaScenSpecializeUseCaseRshp>(session, sourceViewData.PersonaScenSpecializeUseCaseRshp.EntityId);
  }
      // The nested view data goes through UpdateViewData whether or not the reference was replaced
      // just above.
      ViewDataServiceFactory.UpdateViewData(session, sourceViewData.PersonaScenSpecializeUseCaseRshp);
  }

                //Prepare for view-data update
                session.SaveOrUpdate(targetEntity);

  }
        /// <summary>
        /// Creates the link from its parent: a diagram becomes its owner and an element becomes its
        /// instance parent. A wrapper goes back to this method with its unwrapped instance.
        /// Any other parent gives null, and a null parent throws on GetType.
        /// </summary>
        protected override PersonaScenSpecializeUseCaseLink CreateEntity(RiaSession session, object parentEntity)
        {
            PersonaScenSpecializeUseCaseLink resultEntity = null;

      // UseCaseDiagram is tested before IElement, so a parent matching both becomes the owner
      // diagram rather than the instance parent.
      if (parentEntity is UseCaseDiagram)
      {
          UseCaseDiagram parentAsUseCaseDiagram = (UseCaseDiagram)parentEntity;
          resultEntity = new PersonaScenSpecializeUseCaseLink(session);
          resultEntity.UseCaseDiagram = parentAsUseCaseDiagram;
      }

      else if (parentEntity is IElement)
      {
          IElement parentAsDiagramElement = (IElement)parentEntity;
          resultEntity = new PersonaScenSpecializeUseCaseLink(session);
          resultEntity.Instance.Parent = parentAsDiagramElement;    
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
          // The unwrapped instance passes through the same type tests, so a wrapper around a
          // diagram or element gives the same result as the bare parent.
          resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      
            return resultEntity;
        }
      /// <summary>
      /// Same mapping as CopyFromEntity, but from a stored revision. There is no owner id and no
      /// branch for a null source, which leaves resultViewData unchanged.
      /// </summary>
      protected override void CopyFromEntityRevision(RiaSession session,
                                             PersonaScenSpecializeUseCaseLinkViewData resultViewData,
                                             object parentEntity,
                                             PersonaScenSpecializeUseCaseLinkRevision sourceEntity,
                                             int depth,
                                             IEnumerable<Filter> filter)
      {
        var childDepth = Math.Max(0, (depth - 1));
        if (sourceEntity != null)
        {
          GrandChildCounts grandChildCounts = null;
          if (depth == 1)
          {
            var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
            grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
          }

  resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
  resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
  resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
  resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
  resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
  resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
  resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
  resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
  resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
  resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
  resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
  resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
  resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
  resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

  if (sourceEntity.PersonaScenarioNode != null)
  {
  resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.PersonaScenarioNode);
  }
  if (sourceEntity.UseCaseNode != null)
  {
  resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.UseCaseNode);
  }
  if (sourceEntity.Instance.StereoType != null)
  {
  resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
  resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
  }
  if (sourceEntity.PersonaScenSpecializeUseCaseRshp != null)
  {
           resultViewData.PersonaScenSpecializeUseCaseRshp = ViewDataServiceFactory.QueryViewData<PersonaScenSpecializeUseCaseLinkSemanticViewData>(session, sourceEntity.PersonaScenSpecializeUseCaseRshp, childDepth, filter, grandChildCounts);
  }
  // Unlike the live-entity path, this edge label query passes no entityType argument.
  resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
    }
  }

  }
}
