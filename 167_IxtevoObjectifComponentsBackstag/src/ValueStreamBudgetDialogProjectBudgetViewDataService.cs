/*
 * Moves budget amount and validity period between a project budget entity and its dialog view data
 * and creates new budgets under a parent. The owner id comes from the budget's project, else its
 * value stream, else the parent when no budget exists yet. Creation attaches the new budget to a
 * project or value stream and unwraps wrapper parents before trying again.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ValueStreamBudgetDialogProjectBudgetViewDataService : EntityViewDataServiceBase<ValueStreamBudgetDialogProjectBudgetViewData, ProjectBudget>
    {
        protected override void CopyFromEntity(RiaSession session, ValueStreamBudgetDialogProjectBudgetViewData resultViewData, object parentEntity, ProjectBudget sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Budget = sourceEntity.Budget;
                resultViewData.ValidFrom = sourceEntity.ValidFrom;
                resultViewData.ValidTo = sourceEntity.ValidTo;
                // A budget linked to both a project and a value stream reports the project as
                // owner.
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
                else if (sourceEntity.ValueStream != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ValueStream);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes back amount and validity period only; the owner links are left as they are.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProjectBudget targetEntity, ValueStreamBudgetDialogProjectBudgetViewData sourceViewData)
        {
            targetEntity.Budget = sourceViewData.Budget;
            targetEntity.ValidFrom = sourceViewData.ValidFrom;
            targetEntity.ValidTo = sourceViewData.ValidTo;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A project parent adds the budget to its budgets, a value stream parent is set directly
        /// on it, and a wrapper is unwrapped and tried again; any other parent gives null.
        /// </summary>
        protected override ProjectBudget CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectBudget result = null;

            if (parentEntity is Project project)
            {
                result = new ProjectBudget();
                project.AddItemToBudgets(result);
            }
            else if (parentEntity is ValueStream valueStream)
            {
                result = new ProjectBudget
                {
                    ValueStream = valueStream
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
