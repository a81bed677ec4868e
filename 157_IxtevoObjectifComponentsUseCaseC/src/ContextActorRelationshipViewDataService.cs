/*
 * Maps context actor relationships and their revisions to and from view data. CopyFromEntity and
 * CopyFromEntityRevision read the name, caption, stereotype, server element and actor, and turn
 * each referenced entity into an id through EntityService. CopyToEntity resolves those ids back
 * into entities and saves the result. CreateEntity builds a new relationship attached to the
 * parent it is given. When there is no entity, CopyFromEntity fills only the owner id from the
 * parent, so a blank view data still records where it belongs.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
public class ContextActorRelationshipViewDataService : EntityAndRevisionViewDataServiceBase<ContextActorRelationshipViewData, ContextActorRelationship, ContextActorRelationshipRevision>
{
/// <summary>
/// Each reference is copied only when it is set. A null stereotype, server element, actor or
/// planned system leaves the matching view data field at whatever value it already held instead of
/// clearing it.
/// </summary>
protected override void CopyFromEntity(RiaSession session, ContextActorRelationshipViewData resultViewData, object parentEntity, ContextActorRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
{
            if (sourceEntity != null)
            {
            
            resultViewData.Name = sourceEntity.Instance.Name;
            resultViewData.Caption = sourceEntity.Caption;
            if (sourceEntity.Instance.StereoType != null)
            {
            	resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            	resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            if (sourceEntity.Instance.ServerElement != null)
            {
            	resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
            }
            if (sourceEntity.Actor != null)
            {
            	resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
            }
            // The planned system is the owner when the relationship has one; otherwise
            // OwnerEntityId is not touched on this path.
            if (sourceEntity.PlannedSystem != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PlannedSystem);
            }
            }
            else
            {
            	// A null entity means new view data. Its owner comes from the parent passed in,
            	// and no other field is filled.
            	if (parentEntity != null)
            	{
                	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
		}

protected override void CopyToEntity(RiaSession session, ContextActorRelationship targetEntity, ContextActorRelationshipViewData sourceViewData)
{
	// Query-only view data is never written back, so this returns before any entity field or the
	// session is touched.
	if(sourceViewData.IsQueryOnly) return;
	// A missing stereotype id falls back to the global "ContextActorRelationship" stereotype. The
	// id is also written into the view data itself, so the caller's object carries the default
	// afterwards.
	if(sourceViewData.StereoTypeId == null) sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ContextActorRelationship"));
    targetEntity.Name = string.Empty;
    targetEntity.Instance.Name = sourceViewData.Name;
    // Each reference is replaced by the entity looked up from its id. Nothing here checks for a
    // missing id, so the current references are overwritten rather than merged.
    targetEntity.Actor = EntityService.QueryEntity<IActor>(session, sourceViewData.ActorId);
    targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
    targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
    targetEntity.Caption = sourceViewData.Caption;
	session.SaveOrUpdate(targetEntity);
}

protected override ContextActorRelationship CreateEntity(RiaSession session, object parentEntity)
{                   
	ContextActorRelationship parentEntityForContextActorRelationship = null;
	
	// The planned system is matched by its full type name, and only that parent becomes the owner
	// wrapper. A null parent matches none of the checks, so no entity is created for it.
	if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")
	{ 	
		var plannedSystem = (AbstractDomainEntityWrapper)parentEntity;
		parentEntityForContextActorRelationship = new ContextActorRelationship(session);
		parentEntityForContextActorRelationship.SetOwnerWrapper(plannedSystem);
	}
	else if(parentEntity is IElement)
    {
        var parentElement = (IElement)parentEntity;
        parentEntityForContextActorRelationship = new ContextActorRelationship(session);
        parentEntityForContextActorRelationship.Instance.Parent = parentElement;
    }
    else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
    {
        parentEntityForContextActorRelationship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
    }
    
    return parentEntityForContextActorRelationship;
}

/// <summary>
/// Mirrors CopyFromEntity for a revision, but it never sets OwnerEntityId. A null revision leaves
/// the view data unchanged.
/// </summary>
protected override void CopyFromEntityRevision(RiaSession session, ContextActorRelationshipViewData resultViewData, object parentEntity, ContextActorRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
{
if (sourceEntity != null)
            {
            
            resultViewData.Name = sourceEntity.Instance.Name;
            resultViewData.Caption = sourceEntity.Caption;
            if (sourceEntity.Instance.StereoType != null)
            {
            	resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            	resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            if (sourceEntity.Instance.ServerElement != null)
            {
            	resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
            }
            if (sourceEntity.Actor != null)
            {
            	resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
            }
            }
		}

}
}
