/*
 * Builds the working-day dialog view, which wraps a full WorkingDayViewData for the working day
 * together with the list of working types offered for selection. The owner is the working day's
 * user, then its project, and for a new day the parent entity. The nested working-day view is
 * requested one level shallower than the dialog.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class WorkingDayDialogViewDataService : EntityViewDataServiceBase<WorkingDayDialogViewData, WorkingDay>
    {
        protected override void CopyFromEntity(RiaSession session, WorkingDayDialogViewData resultViewData, object parentEntity, WorkingDay sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //
            // Copy properties
            //
            int nextDepth = Math.Max(0, depth - 1);
            // workingDay is set from the source entity when there is one, and fills WorkingDayView.
            WorkingDay workingDay = null;
            IEnumerable<WorkingType> allAvailableWorkingTypes = new List<WorkingType>();

            if (sourceEntity != null)
            {
                workingDay = sourceEntity;
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    // query 1 step ahead
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, id);
                }

                // A working day attached to both a user and a project reports the user as its
                // owner.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
                else if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }

            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // The nested view is loaded only for an existing working day, at nextDepth. Depth 2
            // gives 1, while depth 0 or 1 gives 0 because of the Math.Max floor.
            if (workingDay != null)
            {
                resultViewData.WorkingDayView = ViewDataServiceFactory.QueryViewData<WorkingDayViewData>(session, workingDay, nextDepth, filter);
            }
            // The working-type list is converted at the dialog's own depth, not at nextDepth.
            resultViewData.AllAvailableWorkingTypes = ViewDataServiceFactory.QueryViewDataCollection<WorkingTypeViewData>(session, allAvailableWorkingTypes, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, WorkingDay targetEntity, WorkingDayDialogViewData sourceViewData)
        {
            // No field is copied from the dialog's view data here; the entity is only saved.
            session.SaveOrUpdate(targetEntity);
        }
        
        protected override WorkingDay CreateEntity(RiaSession session, object parentEntity)
        {
            WorkingDay workingday = null;
            // A user parent is checked first, then a project parent. A wrapper is unwrapped and
            // handled recursively, and any other parent that is not a wrapper returns null.
            if (parentEntity is User)
            {
                User user = ((User)parentEntity);
                workingday = new WorkingDay();
                user.AddItemToWorkingDays(workingday);
            }
            else if (parentEntity is Project)
            {
                Project project = ((Project)parentEntity);
                workingday = new WorkingDay();
                project.AddItemToWorkingDays(workingday);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                workingday = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return workingday;
        }
    }
}
