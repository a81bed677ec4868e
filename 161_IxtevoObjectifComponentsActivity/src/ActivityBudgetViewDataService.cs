/*
 * Maps activity budget entities and their revisions to and from ActivityBudgetViewData through
 * overrides that the base view data service calls. Reading an entity copies the validity range and
 * the budget amount, and resolves the owning activity to an entity id. Reading a revision copies
 * the same three values but no owner. Writing copies the values back and saves the budget through
 * the session. Creating a budget attaches it to its parent activity, unwrapping wrapper parents
 * first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityBudgetViewDataService : EntityAndRevisionViewDataServiceBase<ActivityBudgetViewData, ActivityBudget, ActivityBudgetRevision>
    {
        #region Overrides of EntityViewDataServiceBase<ActivityBudgetViewData,ActivityBudget>

        protected override void CopyFromEntity(RiaSession session, ActivityBudgetViewData resultViewData, object parentEntity,
            ActivityBudget sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no entity, only the owner id is filled from the parent, so view data for a
            // budget that does not exist yet still refers to its activity.
            if (sourceEntity != null)
            {
                resultViewData.ValidFrom = sourceEntity.ValidFrom;
                resultViewData.ValidTo = sourceEntity.ValidTo;
                resultViewData.Budget = sourceEntity.Budget;
                if (sourceEntity.Activity != null)
                {
                    // OwnerEntityId is left unchanged when the budget has no activity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Unlike CopyFromEntity, this sets no OwnerEntityId, even when a parent is passed.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityBudgetViewData resultViewData, object parentEntity,
            ActivityBudgetRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ValidFrom = sourceEntity.ValidFrom;
                resultViewData.ValidTo = sourceEntity.ValidTo;
                resultViewData.Budget = sourceEntity.Budget;
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityBudget targetEntity, ActivityBudgetViewData sourceViewData)
        {
            targetEntity.ValidFrom = sourceViewData.ValidFrom;
            targetEntity.ValidTo = sourceViewData.ValidTo;
            targetEntity.Budget = sourceViewData.Budget;
            // The save runs after all three fields are assigned, so the session receives the
            // complete update.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityBudget CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityBudget newEntity = null;
            // parentEntity must not be null, because a null parent fails this test and then throws
            // at GetType() below. A parent that is neither an Activity nor a wrapper makes the
            // method return null.
            if (parentEntity is Activity)
            {
                var activity = (Activity) parentEntity;
                newEntity = new ActivityBudget();
                // The new budget is linked by adding it to the activity's budget collection rather
                // than by setting a reference on the budget here.
                activity.AddItemToBudgets(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursing on the wrapped instance unwraps one level per call until an Activity
                // or an unmatched type is reached.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
        #endregion
    }
}
