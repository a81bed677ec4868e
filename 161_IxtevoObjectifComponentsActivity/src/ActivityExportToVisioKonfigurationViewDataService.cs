/*
 * Maps an Activity to the view data that configures a Visio export, and back. Reading fills only
 * the owner's entity id. Writing copies no view-data fields and just saves the activity. Creating
 * builds a new Activity attached to whichever kind of parent is given, so a later save stores it
 * under that parent.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityExportToVisioKonfigurationViewDataService : EntityViewDataServiceBase<ActivityExportToVisioKonfigurationViewData, Activity>
    
    {
        /// <summary>
        /// An existing activity reports its Owner's id. With no activity, as for an item not
        /// created yet, the parent's id is used instead, so the client still knows where the item
        /// belongs.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityExportToVisioKonfigurationViewData resultViewData,
            object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        
        }

        /// <summary>
        /// No field of the view data is written back; the call only persists the target activity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity, ActivityExportToVisioKonfigurationViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// The parent's runtime type picks the link. An Activity sets Parent, a Project sets
        /// ParentAsProject, a Pattern sets ParentAsPattern, and any other IElement adds the new
        /// activity to its owned elements. A wrapper is unwrapped and the call repeats on the
        /// wrapped instance. Any other parent type returns null.
        /// </summary>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity targetEntity = null;
            if (parentEntity is Activity)
            {
                Activity parent_o = (Activity)parentEntity;
                targetEntity = new Activity();
                targetEntity.Parent = parent_o;
            }
            else if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                targetEntity = new Activity();
                targetEntity.ParentAsProject = project;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                targetEntity = new Activity();
                targetEntity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                targetEntity = new Activity();
                element.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // use recursion to get the wrapped instance
                targetEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }
    }
}
