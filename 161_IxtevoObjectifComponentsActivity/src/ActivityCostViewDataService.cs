/*
 * Maps activity cost entities and their revisions to and from ActivityCostViewData through
 * overrides that the base view data service calls. Reading an entity copies the name, the planned
 * and actual costs and the two dates, and turns the cost category and the owning activity into
 * entity ids. Reading a revision copies the same values and the category id, but no owner. Writing
 * copies the values back, looks the category up again by its id and saves the entity. Creating a
 * cost adds it to its parent activity, unwrapping wrapper parents first.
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
    public class ActivityCostViewDataService : EntityAndRevisionViewDataServiceBase<ActivityCostViewData, ActivityCost, ActivityCostRevision>
    {
        #region Overrides of EntityViewDataServiceBase<ActivityCostViewData,ActivityCost>

        protected override void CopyFromEntity(RiaSession session, ActivityCostViewData resultViewData, object parentEntity,
            ActivityCost sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // When no entity is given, only the owner id is derived from the parent, so a blank
            // cost view still refers to its activity.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PlannedCosts = sourceEntity.PlannedCosts;
                resultViewData.ActualCosts = sourceEntity.ActualCosts;
                resultViewData.RegistrationDate = sourceEntity.RegistrationDate;
                resultViewData.PaymentDue = sourceEntity.PaymentDue;
                // With no category, CostCategoryId keeps whatever value the view data already
                // held.
                if (sourceEntity.CostCategory != null)
                {
                    resultViewData.CostCategoryId = EntityService.GetEntityId(session, sourceEntity.CostCategory);
                }
                // The owner is always the cost's activity, not the parentEntity argument, whenever
                // an entity exists.
                if (sourceEntity.Activity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// The revision path copies the category, but it never sets OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityCostViewData resultViewData, object parentEntity,
            ActivityCostRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PlannedCosts = sourceEntity.PlannedCosts;
                resultViewData.ActualCosts = sourceEntity.ActualCosts;
                resultViewData.RegistrationDate = sourceEntity.RegistrationDate;
                resultViewData.PaymentDue = sourceEntity.PaymentDue;
                if (sourceEntity.CostCategory != null)
                {
                    resultViewData.CostCategoryId = EntityService.GetEntityId(session, sourceEntity.CostCategory);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityCost targetEntity, ActivityCostViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.PlannedCosts = sourceViewData.PlannedCosts;
            targetEntity.ActualCosts = sourceViewData.ActualCosts;
            targetEntity.RegistrationDate = sourceViewData.RegistrationDate;
            targetEntity.PaymentDue = sourceViewData.PaymentDue;
            // The category is fetched by id on every save and replaces the previous reference with
            // whatever QueryEntity returns for that id.
            targetEntity.CostCategory = EntityService.QueryEntity<CostCategory>(session, sourceViewData.CostCategoryId);
            // The save runs last, after the category reference is resolved, so the stored cost
            // holds both the plain values and the new category.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityCost CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityCost newEntity = null;
            // parentEntity must not be null, because a null parent throws at GetType() in the next
            // branch. Parents of any other type make the method return null.
            if (parentEntity is Activity)
            {
                var activity = (Activity) parentEntity;
                newEntity = new ActivityCost();
                // The link is made through the activity's cost collection, which is how the new
                // cost gains its Activity owner.
                activity.AddItemToActivityCosts(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The method recurses on the unwrapped instance, so a wrapper around an Activity
                // ends in the first branch.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
        #endregion
    }
}
