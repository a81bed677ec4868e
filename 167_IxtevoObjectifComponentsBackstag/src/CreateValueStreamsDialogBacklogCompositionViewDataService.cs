using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// View data service for <see cref="CreateValueStreamsDialogBacklogCompositionViewData"/> and <see cref="CustomizedViewTypeComposition"/>.
    /// </summary>
    	public class CreateValueStreamsDialogBacklogCompositionViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogBacklogCompositionViewData, CustomizedViewTypeComposition>
	{
		/// <summary>
		/// Copies the properties from an entity to it's view data class.
		/// </summary>
		/// <param name="session">A RiaSession object.</param>
		/// <param name="resultViewData">The result view data.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="sourceEntity">The source entity.</param>
		/// <param name="entityType">The entity type.</param>
		/// <param name="depth">The depth.</param>
		/// <param name="filter">The filter.</param>
		protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, CreateValueStreamsDialogBacklogCompositionViewData resultViewData, object parentEntity, CustomizedViewTypeComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
                {

            // The depth to pass on to composition items
            int childDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
			{

                // Stays null unless depth is 1, so the child view only gets precomputed counts
                // when it is loaded directly under the top level.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.ChildCustomizedViewType != null)
                {
                    // The child is queried one level shallower (never below 0), which keeps
                    // recursion through nested view types bounded.
                    resultViewData.ChildCustomizedViewType = ViewDataServiceFactory.QueryViewData<CreateValueStreamsDialogBacklogViewViewData>(session, sourceEntity.ChildCustomizedViewType, childDepth, filter, grandChildCounts);
                }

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
                // A new composition gets an initialised empty child view so the dialog can fill it
                // in before anything is saved.
                resultViewData.ChildCustomizedViewType = ViewDataServiceFactory.InitViewData<CreateValueStreamsDialogBacklogViewViewData>(session, parentEntity, childDepth, filter);
            }
        }

		/// <summary>
		/// Copies the properties of the specified source view data object to the
		/// corresponding properties in the target entity.
		/// </summary>
		/// <param name="session">A RiaSession object.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data object.</param>
		protected override void CopyToEntity(RiaFramework.RiaServices.RiaSession session, CustomizedViewTypeComposition targetEntity, CreateValueStreamsDialogBacklogCompositionViewData sourceViewData)
		{

            // A null child in the view data clears the link on the entity; the child record itself
            // is not deleted here.
            if (sourceViewData.ChildCustomizedViewType == null)
            {
                targetEntity.ChildCustomizedViewType = null;
            }
            else if (sourceViewData.ChildCustomizedViewType.IsTransient) 
            {
                // Newly created entity
                if (sourceViewData.ChildCustomizedViewType.OwnerEntityId == null)
                {
                    // Revise the item's owner entity id to the owner entity
                    if (targetEntity.IsEntityTransient)
                    {
                        // A transient owner has no id yet, so it must be saved first; otherwise
                        // GetEntityId could not give the new child an owner id.
                        session.Save(targetEntity);
                    }
                    sourceViewData.ChildCustomizedViewType.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
                }
                // Insert the child first, then reload it by id so the entity references the
                // persisted instance and not the view data.
                EntityId insertedEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ChildCustomizedViewType);
                targetEntity.ChildCustomizedViewType = EntityService.QueryEntity<CustomizedViewType>(session, insertedEntityId); 
            }
            else 
            {
                // Reload only when the child differs from the one already linked; either way the
                // child's own edits are written next.
                if (targetEntity.ChildCustomizedViewType == null || sourceViewData.ChildCustomizedViewType.EntityId != EntityService.GetEntityId(session, targetEntity.ChildCustomizedViewType))
		    	{
			   	targetEntity.ChildCustomizedViewType = EntityService.QueryEntity<CustomizedViewType>(session, sourceViewData.ChildCustomizedViewType.EntityId);
			   }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ChildCustomizedViewType);
            }
            // Saved last so the link set in any branch above is included.
            session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new entity of type <see cref="CustomizedViewTypeComposition"/>.
		/// </summary>
		/// <returns>A new entity of type <see cref="CustomizedViewTypeComposition"/>.</returns>
		protected override CustomizedViewTypeComposition CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
		{
			CustomizedViewTypeComposition result = null; 
			// The parent decides how the new composition is attached: a view type becomes its
			// parent, any other element takes it as an owned element.
			if (parentEntity is CustomizedViewType)
			{
				CustomizedViewType parent = (CustomizedViewType)parentEntity;
				
				result = new CustomizedViewTypeComposition();			
				result.ParentCustomizedViewType = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
	
				result = new CustomizedViewTypeComposition();
				element.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and handled by the same rules; any other parent type
				// yields null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
