/*
 * Converts needs links between entities, revisions and view data. The link is a diagram edge from
 * a persona node to a diagram element. The read side copies the edge layout (waypoints, label
 * position and anchor), the stereotype, and the source and target ids. It then builds nested view
 * data for the needs relationship and the edge label through ViewDataServiceFactory, giving the
 * needs relationship one less level of depth. The write side resolves ids back into entities and
 * inserts, reattaches or updates the nested needs relationship before saving.
 * LoadExtendingEntities supplies the links of a requirements diagram, or of its revision, as extra
 * edges for the diagram window's "AdditionalEdges" extension point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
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
public class NeedsLinkViewDataService : EntityAndRevisionViewDataServiceBase<NeedsLinkViewData, NeedsLink, NeedsLinkRevision>
{
protected override void CopyFromEntity(RiaSession session, NeedsLinkViewData resultViewData, object parentEntity, NeedsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
{
// The nested relationship loads one level shallower than this link, and Math.Max keeps the value
// from going negative. Depth 0 or 1 both give 0, and depth 3 gives 2.
var loadChildrenDepthNeedsRship = Math.Max(0, depth - 1);
// parentEntityId holds the parent object itself, not an id. It is passed as the parent when the
// nested needs relationship view data is initialised for a new link.
var parentEntityId = parentEntity;

            // Blank view data defaults to the global "NeedsLink" stereotype. An existing entity
            // instead takes its stereotype from the instance below, but only if one is set.
            if (sourceEntity == null) {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("NeedsLink"));
            }
          
            if (sourceEntity != null)
            {
                GrandChildCounts needsRshipCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1, which is when the
                // nested needs relationship is queried at depth 0. At any other depth, null is
                // passed on to QueryViewData.
                bool needsRshipChildCountsMustBeLoaded = depth == 1;
                if (needsRshipChildCountsMustBeLoaded)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    needsRshipCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
            resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
            resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
            resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
            resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
            if (sourceEntity.Instance.Target != null)
            {
            	resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
            }
            if (sourceEntity.Instance.StereoType != null)
            {
            	resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            	resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            if (sourceEntity.SourceNode != null)
            {
            	resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
            }
            // The nested relationship view data is built only when a relationship is attached.
            // Otherwise the field keeps its previous value.
            if (sourceEntity.NeedsRship != null)
            {
            	resultViewData.NeedsRship = ViewDataServiceFactory.QueryViewData<NeedsLinkNeedsRshipViewData>(session, sourceEntity.NeedsRship, loadChildrenDepthNeedsRship, filter, needsRshipCounts);
            }
            // The edge label view is always built from the underlying instance with the full
            // depth, not the reduced one.
            resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
            // The owning requirements diagram, when present, supplies the owner id.
            if (sourceEntity.RequirementsDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
            }
            }
            else
            {
            	// For a new link, the owner id comes from the parent. Both nested view datas are
            	// initialised, so they exist before any entity does.
            	if (parentEntity != null)
            	{
                	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                
            	resultViewData.NeedsRship = ViewDataServiceFactory.InitViewData<NeedsLinkNeedsRshipViewData>(session, parentEntityId, loadChildrenDepthNeedsRship, filter);
            	resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
            }
		}

protected override void CopyToEntity(RiaSession session, NeedsLink targetEntity, NeedsLinkViewData sourceViewData)
{
	// Applies the same default stereotype as the read side and writes it back into the caller's
	// view data.
	if(sourceViewData.StereoTypeId == null) sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("NeedsLink"));
    targetEntity.Name = "";
    targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
    targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
    targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
    targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
    targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
    // Source and target are looked up by id on every save, replacing the previous references.
    targetEntity.SourceNode = EntityService.QueryEntity<PersonaNode>(session, sourceViewData.SourceNodeId);
    targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
    targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);
    // There are three cases for the nested needs relationship. Null clears the reference. A
    // transient one is inserted first, and the new entity is attached through the returned id. An
    // existing one is reattached only if its id differs from the current one, and its own view
    // data is then updated.
    if (sourceViewData.NeedsRship == null)
    {
        targetEntity.NeedsRship = null;
    }
    else if (sourceViewData.NeedsRship.IsTransient)
    {
        var createdEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.NeedsRship);
        targetEntity.NeedsRship = EntityService.QueryEntity<NeedsRship>(session, createdEntityId);
    }
    else
    {
        // For example, if the link points at relationship 5 and the view data carries id 7, the
        // link is switched to 7 before 7's changes are written. If both are 5, only the update
        // runs.
        if (targetEntity.NeedsRship == null || sourceViewData.NeedsRship.EntityId != EntityService.GetEntityId(session, targetEntity.NeedsRship))
        {
            targetEntity.NeedsRship = EntityService.QueryEntity<NeedsRship>(session, sourceViewData.NeedsRship.EntityId);
        }
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.NeedsRship);
    }          
	// Saving comes after the nested relationship is resolved, so the stored link references the
	// inserted or reattached entity.
	session.SaveOrUpdate(targetEntity);
}

/// <summary>
/// A requirements diagram, recognised by its full type name, becomes the owner wrapper. An element
/// parent gets the link as a child of its instance. Any other domain wrapper is unwrapped and
/// retried. A null parent, or any other type, yields null.
/// </summary>
protected override NeedsLink CreateEntity(RiaSession session, object parentEntity)
{                   
	NeedsLink parentEntityForNeedsLink = null;
	
	if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
	{ 	
		var diagram = (AbstractDomainEntityWrapper)parentEntity;
		parentEntityForNeedsLink = new NeedsLink(session);
		parentEntityForNeedsLink.SetOwnerWrapper(diagram);
	}
	else if(parentEntity is IElement)
    {
        var parentElement = (IElement)parentEntity;
        parentEntityForNeedsLink = new NeedsLink(session);
        parentEntityForNeedsLink.Instance.Parent = parentElement;
    }
    else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
    {
        parentEntityForNeedsLink = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
    }
    
    return parentEntityForNeedsLink;
}

/// <summary>
/// Both blocks require the parent view data type to be the requirements diagram window and the
/// extension point to be "AdditionalEdges". The parent's runtime type then selects the live diagram
/// or its revision. Each diagram child returned by GetItems under "DiagramChildWrappers" with the
/// filter is paired with NeedsLinkViewData as the view data type to build. Being an iterator,
/// nothing runs until the result is enumerated, and any other combination yields an empty sequence.
/// </summary>
public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
{                   
	if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
	{
		var diagram = (AbstractDomainEntityWrapper)parentEntity;
		foreach(var item in GetItems(session, diagram.GetDiagramChildWrappers<NeedsLink>(session), "DiagramChildWrappers", filter))
		{
			yield return new KeyValuePair<object, Type>(item, typeof(NeedsLinkViewData));
		}
	}
	// Revisions are paired with NeedsLinkViewData as well, the same view data type used for live
	// links.
	if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
	{
		var diagram = (AbstractDomainEntityWrapperRevision)parentEntity;
		foreach(var item in GetItems(session, diagram.GetDiagramChildWrappers<NeedsLinkRevision>(session), "DiagramChildWrappers", filter))
		{
			yield return new KeyValuePair<object, Type>(item, typeof(NeedsLinkViewData));
		}
	}
}


/// <summary>
/// Performs the same mapping as CopyFromEntity for a revision. A null revision leaves the view data
/// unchanged: no default stereotype, no owner id and no nested initialisation.
/// </summary>
protected override void CopyFromEntityRevision(RiaSession session, NeedsLinkViewData resultViewData, object parentEntity, NeedsLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
{
var loadChildrenDepthNeedsRship = Math.Max(0, depth - 1);
if (sourceEntity != null)
            {
                GrandChildCounts needsRshipCounts = null;
                bool needsRshipChildCountsMustBeLoaded = depth == 1;
                if (needsRshipChildCountsMustBeLoaded)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    needsRshipCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
            resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
            resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
            resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
            resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
            if (sourceEntity.Instance.Target != null)
            {
            	resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
            }
            if (sourceEntity.Instance.StereoType != null)
            {
            	resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            	resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            if (sourceEntity.SourceNode != null)
            {
            	resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
            }
            if (sourceEntity.NeedsRship != null)
            {
            	resultViewData.NeedsRship = ViewDataServiceFactory.QueryViewData<NeedsLinkNeedsRshipViewData>(session, sourceEntity.NeedsRship, loadChildrenDepthNeedsRship, filter, needsRshipCounts);
            }
            // Unlike CopyFromEntity, this passes no entity type when building the edge label view.
            resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
            }
		}

}
}
