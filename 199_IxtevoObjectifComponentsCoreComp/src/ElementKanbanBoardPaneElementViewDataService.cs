/*
 * Fills the view data for an element shown on a Kanban board pane from an IElement. It copies the
 * name, stereotype, current state and owner, and adds a nested collection of project-user view
 * data built through the view data service factory. CopyToEntity only persists the element.
 * CreateEntity adds a new element under a parent element, unwrapping domain wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementKanbanBoardPaneElementViewDataService : EntityViewDataServiceBase<ElementKanbanBoardPaneElementViewData, IElement>
    {

        protected override void CopyFromEntity(RiaSession session, ElementKanbanBoardPaneElementViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        	var dataDepth = Math.Max(0, depth - 1);
            IEnumerable<object> elementUsers = new List<object>();

			if (sourceEntity != null)
			{
			    // Only at depth 1 is the element's id looked up and passed to GetGrandChildCounts,
			    // before any field is copied.
			    if (depth == 1)
			    {
			        var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
			        GetGrandChildCounts(session, parentEntityId);
			    }

        		resultViewData.Name = sourceEntity.Name;

				// Stereotype and current-state fields are copied only when those references exist.
				// Otherwise the view data keeps its prior values for them.
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				if (sourceEntity.CurrentState != null)
				{
					resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
					resultViewData.CurrentStatePosition = sourceEntity.CurrentState.Position;
					resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
				}

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

			// Runs in every case, even with no source and no parent. It passes the caller's full
			// depth and filter along with elementUsers, which starts empty and gets no items in
			// this method.
			resultViewData.ElementUsers = ViewDataServiceFactory.QueryViewDataCollection<ElementKanbanBoardPaneElementProjectUserViewData>(
				session,
				elementUsers,
				depth,
				filter);
        }

        /// <summary>
        /// Copies no view data fields back; it only hands the element to the session to save or
        /// update.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IElement targetEntity, ElementKanbanBoardPaneElementViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }


        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement resultEntity = null;

            // A parent element receives the new element through AddItemToOwnedElements. A wrapper
            // is unwrapped and retried, and any other parent yields null.
            if (parentEntity is IElement)
            {
              var parentElement = (IElement)parentEntity;
              resultEntity = new IElement();
              parentElement.AddItemToOwnedElements(resultEntity);
            }
            else
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
              resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }


            return resultEntity;
        }
    }
}
