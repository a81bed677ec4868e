/*
 * Maps a BlockAggregation entity to and from the dialog view data used to edit it, and creates new
 * aggregations under a parent. CopyFromEntity always loads tab-position settings. For an existing
 * aggregation it copies roles, cardinalities, composition, name, description, container and part
 * blocks, nested element data and extending children. For a new one it records the owner and
 * initializes empty element data. CopyToEntity writes the editable fields and settings back,
 * delegates the nested element data and saves. CreateEntity attaches the new aggregation to a
 * Block or IElement parent, unwrapping domain wrappers first.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using CoreSettingsServices = Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockAggregationDialogDataService : EntityViewDataServiceBase<BlockAggregationDialogData, BlockAggregation>
    {
        protected override void CopyFromEntity(RiaSession session, BlockAggregationDialogData resultViewData, object parentEntity, BlockAggregation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list. Extending entities are loaded under the
            // "AdditionalChildren" key only when an aggregation exists.
            IEnumerable<KeyValuePair<object, Type>> appendingEntities = new List<KeyValuePair<object, Type>>();
            if (null != sourceEntity)
            {
                appendingEntities = ViewDataServiceFactory.LoadExtendingEntities<BlockAggregationDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            DatabaseUser dbUser = session.GetDatabaseUser();
            // Settings are keyed by the current database user and the concrete view-data type, and
            // are set whether or not an entity exists.
            resultViewData.TabPositionSettings = CoreSettingsServices.GetTabPositionSettings(session, dbUser, resultViewData.GetType());

            if (null != sourceEntity)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only when depth is 1. At any other depth, null is
                // passed to QueryViewDataCollection below.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // PlmBlock.BlockAggregation
                resultViewData.ContainerRoleName = sourceEntity.ContainerRoleName;
                resultViewData.ContainerCardinality = sourceEntity.ContainerCardinality;
                resultViewData.PartRoleName = sourceEntity.PartRoleName;
                resultViewData.PartCardinality = sourceEntity.PartCardinality;
                resultViewData.IsComposition = sourceEntity.IsComposition;

                // PlmBlock.IElement
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.ContainerIsNavigable = sourceEntity.ContainerIsNavigable;
                // Container and Part may be unset, and then their ids and names keep their
                // defaults.
                if (null != sourceEntity.Container)
                {
                    resultViewData.ContainerBlockId = EntityService.GetEntityId(session, sourceEntity.Container);
                    resultViewData.ContainerBlockName = sourceEntity.Container.Instance.Name;
                }
                if (null != sourceEntity.Part)
                {
                    resultViewData.PartBlockId = EntityService.GetEntityId(session, sourceEntity.Part);
                    resultViewData.PartBlockName = sourceEntity.Part.Instance.Name;
                }
                // Nested element view data comes from the wrapped Instance, using the same depth
                // and filter as this call.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // Built from the extending entities loaded at the top of the method, with the
                // grandchild counts, which are null unless depth is 1.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, appendingEntities, depth, filter, grandChildCounts);

                // The owner comes from ParentBlock only. An aggregation parented through
                // Instance.Parent leaves OwnerEntityId unset here.
                if (null != sourceEntity.ParentBlock)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
                }
            }
            else
            {
                // New-item case: the owner is whatever parent the caller supplied, if any.
                if (null != parentEntity)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Essential stuff
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, BlockAggregation targetEntity, BlockAggregationDialogData sourceViewData)
        {
            // A null name becomes "", so this path never writes a null Instance.Name.
            if (sourceViewData.Name == null) sourceViewData.Name = "";

            // Uses the view-data type as the key, matching the lookup in CopyFromEntity.
            CoreSettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            // PlmBlock.BlockAggregation
            targetEntity.ContainerRoleName = sourceViewData.ContainerRoleName;
            targetEntity.ContainerCardinality = sourceViewData.ContainerCardinality;
            targetEntity.PartRoleName = sourceViewData.PartRoleName;
            targetEntity.PartCardinality = sourceViewData.PartCardinality;
            targetEntity.IsComposition = sourceViewData.IsComposition;

            // PlmBlock.IElement
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.ContainerIsNavigable = sourceViewData.ContainerIsNavigable;

            // Derived PlmFoundation.IElement
            if (null != sourceViewData.Element)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

		/// <summary>
		/// The Block test runs first, so a Block parent becomes ParentBlock even if it also matches
		/// IElement. Any other parent type yields null.
		/// </summary>
		protected override BlockAggregation CreateEntity(RiaSession session, object parentEntity)
		{
			BlockAggregation result = null;
			if (parentEntity is Block)
			{
				var parentLinkEntity = (Block)parentEntity;
				result = new BlockAggregation(session);
				result.ParentBlock = parentLinkEntity;
			}
			else if (parentEntity is IElement)
			{
				var parentLinkEntity = (IElement)parentEntity;
				result = new BlockAggregation(session);
				result.Instance.Parent = parentLinkEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps the domain wrapper and retries with the wrapped instance. The result is
				// null if that instance is neither a Block nor an IElement.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
    }
}
