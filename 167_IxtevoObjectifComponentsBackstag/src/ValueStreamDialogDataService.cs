/*
 * Reads a ValueStream into the value-stream dialog and writes the dialog's edits back. Reading
 * copies identifier, description, name, stereotype and container data, then delegates the linked
 * project, element state and budgets to other view-data services; without a value stream it sets
 * only the owner id and initialises the project and element views from the parent. Writing runs in
 * order: scalar fields and stereotype, the container with a version check, element state, the
 * linked project, a save of the value stream, then the budget list.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Proxy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ValueStreamDialogDataService : EntityViewDataServiceBase<ValueStreamDialogData, ValueStream>
    {
        protected override void CopyFromEntity(RiaSession session, ValueStreamDialogData resultViewData, object parentEntity, ValueStream sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Child views of single linked entities are queried at this depth, the caller's depth
            // minus one floored at zero, while element state and budgets stay at the caller's
            // depth.
            int newDepth = Math.Max(0, depth - 1);
            object createProjectDialog = null;
            object valueStreamProject = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are looked up only when depth is exactly 1; at any other
                // depth they stay null and are passed on as such to the project and budget
                // queries.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Container != null)
                {
                    resultViewData.ContainerCurrencyUnit = sourceEntity.Container.CurrencyUnit;
                    resultViewData.ContainerId = EntityService.GetEntityId(session, sourceEntity.Container);
                }

                // GetItems selects budget entities from the value stream's Budgets, given the
                // view-data property name Budgets and the filter; they become budget rows further
                // down.
                IEnumerable<ProjectBudget> budgets = GetItems(session, sourceEntity.Budgets, nameof(resultViewData.Budgets), filter);

                if (sourceEntity.ValueStreamProject != null)
                {
                    resultViewData.ValueStreamProject = ViewDataServiceFactory.QueryViewData<ValueStreamDialogProjectViewData>(session, sourceEntity.ValueStreamProject, newDepth, filter, grandChildCounts);
                }
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);

                resultViewData.Budgets = ViewDataServiceFactory.QueryViewDataCollection<ValueStreamBudgetViewData>(session, budgets, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // For a value stream that does not exist yet, the project view is initialised from
                // the parent entity, and the element view from the parent with the requested
                // entity type, instead of being queried.
                resultViewData.ValueStreamProject = ViewDataServiceFactory.InitViewData<ValueStreamDialogProjectViewData>(session, valueStreamProject, newDepth, filter);
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
            if (createProjectDialog != null)
            {
                resultViewData.CreateProjectDialog = ViewDataServiceFactory.QueryViewData<ValueStreamDialogCreateProjectDialogData>(session, createProjectDialog, newDepth, filter);
            }
        }
        protected override void CopyToEntity(RiaSession session, ValueStream targetEntity, ValueStreamDialogData sourceViewData)
        {
            targetEntity.Identifier = sourceViewData.Identifier;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            EntityId entityContainerId = targetEntity.Container == null ? null : EntityService.GetEntityId(session, targetEntity.Container);
            if (sourceViewData.ContainerId == null)
            {
                targetEntity.Container = null;
            }
            else if (!sourceViewData.ContainerId.EqualsIgnoreVersion(entityContainerId))
            {
                targetEntity.Container = EntityService.QueryEntity<Project>(session, sourceViewData.ContainerId);
            }
            else if (entityContainerId == sourceViewData.ContainerId)
            {
                targetEntity.Container.CurrencyUnit = sourceViewData.ContainerCurrencyUnit;
                session.SaveOrUpdate(targetEntity.Container);
            }
            else
            {
                throw new RiaFramework.RiaServiceInterface.MultiUserException(RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
            }

            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // A null project view clears the link; a transient one is inserted and the new project
            // re-read by its returned id; an existing one relinks only when its id differs from
            // the current project's, then has its own edits applied.
            if (sourceViewData.ValueStreamProject == null)
            {
                targetEntity.ValueStreamProject = null;
            }
            else if (sourceViewData.ValueStreamProject.IsTransient)
            {
                EntityId projectId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ValueStreamProject);
                targetEntity.ValueStreamProject = EntityService.QueryEntity<Project>(session, projectId);
            }
            else
            {
                // not target.ValueStreamProject.EntityId, because that is the real entity,
                // not a proxy (from query), so this conversion is necessary for the comparison to work.
                if (targetEntity.ValueStreamProject == null || sourceViewData.ValueStreamProject.EntityId != EntityService.GetEntityId(session, targetEntity.ValueStreamProject))
                {
                    targetEntity.ValueStreamProject = EntityService.QueryEntity<Project>(session, sourceViewData.ValueStreamProject.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ValueStreamProject);
            }

            // The value stream is saved before its budgets; SaveOwnedEntityList then reconciles
            // the entity's Budgets with the rows from the view data.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Budgets, sourceViewData.Budgets);
        }
        protected override ValueStream CreateEntity(RiaSession session, object parentEntity)
        {
            ValueStream result = null;

            // A project parent becomes the container, which CopyFromEntity reads back as
            // ContainerId; other elements adopt the value stream as an owned element, and wrappers
            // are unwrapped and tried again.
            if (parentEntity is Project)
            {
                Project parentProject = (Project)parentEntity;
                result = new ValueStream();
                result.Container = parentProject;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                result = new ValueStream();
                parentElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

    }
}
