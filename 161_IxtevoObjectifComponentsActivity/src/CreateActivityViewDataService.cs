/*
 * Handles the activity creation dialog: it fills the name, the owner id and an available
 * stereotype collection, writes the edited name back and saves the activity, and creates a new
 * Activity attached to whichever kind of parent it is given.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using NHibernate;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
     public class CreateActivityViewDataService : EntityViewDataServiceBase<CreateActivityViewData, Activity>
    {
       /// <summary>
       /// For an existing activity the name and owner come from the activity itself; for a new one
       /// the owner id is taken from the parent, and with neither it stays unset.
       /// </summary>
       protected override void CopyFromEntity(RiaSession session, CreateActivityViewData resultViewData, object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
						 IEnumerable<IStereoType> tempAvailableStereoTypes = new List<IStereoType>();
						 
						 if (sourceEntity != null)
    {
        if (depth == 1)
        {
            EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
            GetGrandChildCounts(session, entityId);
        }

        resultViewData.Name = sourceEntity.Name;
        if (sourceEntity.Owner != null)
        {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
    }
    else if (parentEntity != null)
    {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
    }
	
	// Stereotypes are converted with the caller's depth and filter, whether or not a source
	// activity exists.
	resultViewData.AvailableStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<SimpleStereoTypeViewData>(session, tempAvailableStereoTypes, depth, filter);
        }
               protected override void CopyToEntity(RiaSession session, Activity targetEntity, CreateActivityViewData sourceViewData)
        {
            // Only the name is written back before the activity is passed to SaveOrUpdate.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity); // persist the target entity to database
        }
               /// <summary>
               /// Unlike the dialog service, any IElement is accepted here, ActivityPort
               /// wrappers included; a null parent throws in the last branch.
               /// </summary>
               protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity tempActivity = null;
    // Activity, Project and Pattern are tested before IElement, so a parent matching several takes
    // the first branch; a parent matching none yields null.
    if (parentEntity is Activity)
    {
        Activity parentActivity = (Activity)parentEntity;
        tempActivity = new Activity();
        tempActivity.Parent = parentActivity;
    }
    else if (parentEntity is Project)
    {
        Project parentProject = (Project)parentEntity;
        tempActivity = new Activity();
        tempActivity.ParentAsProject = parentProject;
    }
    else if (parentEntity is Pattern)
    {
        var parentPattern = (Pattern)parentEntity;
        tempActivity = new Activity();
        tempActivity.ParentAsPattern = parentPattern;
    }
    else if (parentEntity is IElement)
    {
        IElement parentElement = (IElement)parentEntity;
        tempActivity = new Activity();
        parentElement.AddItemToOwnedElements(tempActivity);
    }
    else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
    {
        tempActivity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
    }
    return tempActivity;
        }
    }
}
