/*
 * Converts between a GoalDemandRelationship entity and its dialog view data: the description, the
 * name kept on the underlying Instance, nested ElementViewData, the owning Goal's id, and tab
 * position settings. Tab settings for the current database user are loaded on every read, before
 * the entity is examined, and are written back on every save. An existing entity is copied field
 * by field, and a new one gets element view data initialised under its parent. CreateEntity places
 * a new relationship under a Goal or an IElement and unwraps IDomainEntityWrapper parents by
 * recursion.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using System.Collections.Generic;

    /// <summary>
    /// The goal demand relationship dialog data service
    /// </summary>
    public class GoalDemandRelationshipDialogDataService
        : EntityViewDataServiceBase<GoalDemandRelationshipDialogData, GoalDemandRelationship>
    {
        /// <summary>
        /// Copies from entity.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="resultViewData">
        /// The result view data.
        /// </param>
        /// <param name="parentEntity">
        /// The parent entity.
        /// </param>
        /// <param name="sourceEntity">
        /// The source entity.
        /// </param>
        /// <param name="entityType">
        /// Type of the entity.
        /// </param>
        /// <param name="depth">
        /// The depth.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        protected override void CopyFromEntity(
            RiaSession session,
            GoalDemandRelationshipDialogData resultViewData,
            object parentEntity,
            GoalDemandRelationship sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            // The settings depend on the database user of the session and on the view data's
            // runtime type. They are set before the null check, so even a new dialog receives
            // them.
            DatabaseUser databaseUser = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
            
            if (sourceEntity != null)
            {

                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                resultViewData.Description = sourceEntity.Description;

                // The name is read from Instance, the underlying element, not from the
                // relationship.
                resultViewData.Name = sourceEntity.Instance.Name;
                // The element data is queried at the full depth with entityType, not at the
                // reduced child depth.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The owner is the Goal, and OwnerEntityId stays unset when the relationship has
                // none.
                if (sourceEntity.Goal != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Goal);
                }
              
            }
            else
            {
                // A new relationship takes its owner id from the parent when one is given. The
                // element data is initialised regardless.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Copies to entity.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="targetEntity">
        /// The target entity.
        /// </param>
        /// <param name="sourceViewData">
        /// The source view data.
        /// </param>
        protected override void CopyToEntity(RiaSession session, GoalDemandRelationship targetEntity, GoalDemandRelationshipDialogData sourceViewData)
        {
            // The settings are written back under the same runtime type key that CopyFromEntity
            // used to load them.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Description = sourceViewData.Description;

            // The name is stored on Instance, where CopyFromEntity read it.
            targetEntity.Instance.Name = sourceViewData.Name;

            
            // When Element is null, the instance's element data is left as is, while the name and
            // description are still copied.
            if(sourceViewData.Element != null)
            {
                // The element view data is applied onto targetEntity.Instance.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
           
            
            // The relationship is saved after its fields and element data are in place.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates the entity.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="parentEntity">
        /// The parent entity.
        /// </param>
        /// <returns>
        /// The <see cref="GoalDemandRelationship"/>.
        /// </returns>
        protected override GoalDemandRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            GoalDemandRelationship entity = null;
            // The order is Goal, then IElement, then wrapper. A non-null parent of any other type
            // returns null.
            if (parentEntity is Goal)
            {
                var parent = (Goal)parentEntity;
                entity = new GoalDemandRelationship(session);
                entity.Goal = parent;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                entity = new GoalDemandRelationship(session);
                // For an IElement parent, the new relationship hangs off Instance.Parent, and Goal
                // is left unassigned here.
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the call repeats, so the inner Goal or element
                // picks its branch.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
