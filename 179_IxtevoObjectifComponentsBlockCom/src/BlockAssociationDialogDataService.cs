/*
 * Converts between a BlockAssociation entity and its dialog view data in both directions, and
 * creates new associations under a parent. CopyFromEntity loads the current user's tab position
 * settings, copies both association ends, the name, the description and the linked block ids and
 * names, and nests an ElementViewData for the wrapped Instance. CopyToEntity writes the settings
 * and fields back, passes the nested element on to its own service and then saves. CreateEntity
 * attaches the new association to a Block or IElement parent, unwrapping domain wrappers first.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Implements the interaction of the ViewData class and the Association entity class to get synchronized in case of transport mechanism implementation
	/// </summary>
	public class BlockAssociationDialogDataService : EntityViewDataServiceBase<BlockAssociationDialogData,
																				BlockAssociation>
	{


		#region implementierte ViewDataServiceBase Memeber

		/// <summary>
		/// Kopiert die übergebenen Informationen von einer BlockEntityWrappers.BlockAssociation Entität in ein BlockAssociationDialogData-ViewData.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntity(RiaSession session, BlockAssociationDialogData resultViewData, object parentEntity, BlockAssociation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			DatabaseUser user = session.GetDatabaseUser();
			// Settings are loaded before the null check, so a dialog for a new association
			// (sourceEntity null) also gets the user's tab layout.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					// if the next level of the ViewData contains a list of associations, the number of their children is also requestet (e.g. number of LinkLabelBox)
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				// The first and second ends are copied as three separate fields each: cardinality,
				// role name and navigability.
				resultViewData.FirstCardinality = sourceEntity.FirstCardinality;
				resultViewData.FirstRoleName = sourceEntity.FirstRoleName;
				resultViewData.FirstEndIsNavigable = sourceEntity.FirstEndIsNavigable;
				resultViewData.SecondCardinality = sourceEntity.SecondCardinality;
				resultViewData.SecondRoleName = sourceEntity.SecondRoleName;
				resultViewData.SecondEndIsNavigable = sourceEntity.SecondEndIsNavigable;
				// The name lives on the wrapped Instance, not on the wrapper itself.
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;

				// When an end has no block, its id and name are left at the view data's defaults.
				if (sourceEntity.FirstBlock != null)
				{
					resultViewData.FirstBlockId = EntityService.GetEntityId(session, sourceEntity.FirstBlock);
					resultViewData.FirstBlockName = sourceEntity.FirstBlock.Instance.Name;
				}

				if (sourceEntity.SecondBlock != null)
				{
					resultViewData.SecondBlockId = EntityService.GetEntityId(session, sourceEntity.SecondBlock);
					resultViewData.SecondBlockName = sourceEntity.SecondBlock.Instance.Name;
				}


				// The nested element view data is built from the wrapped Instance and gets the
				// same depth and filter, not a reduced depth.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				if (sourceEntity.ParentBlock != null)
				{
					// The owner is the parent block, so the client can place the association under
					// it.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					// With no entity, only the parent supplies an owner id, and the element view
					// data is initialised against that parent.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}

		}



		/// <summary>
		/// Kopiert die übergebenen Informationen von einem BlockAssociationDialogData.ViewData in eine BlockEntityWrappers.BlockAssociation-Entität.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="targetEntity"></param>
		/// <param name="sourceViewData"></param>
		protected override void CopyToEntity(RiaSession session, BlockAssociation targetEntity, BlockAssociationDialogData sourceViewData)
		{
			if (sourceViewData.Name == null)
			{
				// A null name becomes an empty string before it reaches Instance.Name below. This
				// also changes the incoming view data object.
				sourceViewData.Name = "";
			}

			// Settings are stored per view data type, the same key that CopyFromEntity reads them
			// by.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

			targetEntity.FirstCardinality = sourceViewData.FirstCardinality;
			targetEntity.FirstRoleName = sourceViewData.FirstRoleName;
			targetEntity.FirstEndIsNavigable = sourceViewData.FirstEndIsNavigable;
			targetEntity.SecondCardinality = sourceViewData.SecondCardinality;
			targetEntity.SecondRoleName = sourceViewData.SecondRoleName;
			targetEntity.SecondEndIsNavigable = sourceViewData.SecondEndIsNavigable;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;


			if (sourceViewData.Element != null)
			{
				// The nested element is only written back when the client sent one, and it updates
				// the same Instance the association wraps.
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			// Saving happens only after every field and the nested element have been applied.
			session.SaveOrUpdate(targetEntity);
		}



		/// <summary>
		/// Erstellt ein neues BlockAssociation-Entity als Kind des übergebenen Entity.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="parentEntity"></param>
		/// <returns></returns>
		protected override BlockAssociation CreateEntity(RiaSession session, object parentEntity)
		{
			BlockAssociation entity = null;

			// The checks run in this order: Block, then IElement, then wrapper. A parent matching
			// none of them returns null. A null parent fails both is-checks and reaches
			// parentEntity.GetType(), which throws NullReferenceException.
			if (parentEntity is Block)
			{
				Block cParentEntity = (Block)parentEntity;
				entity = new BlockAssociation(session);
				entity.ParentBlock = cParentEntity;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				entity = new BlockAssociation(session);
				entity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The wrapper is unwrapped and this method is called again. The recursion stops
				// once the instance is a Block, an IElement, or not a wrapper.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
		#endregion

	}
}
