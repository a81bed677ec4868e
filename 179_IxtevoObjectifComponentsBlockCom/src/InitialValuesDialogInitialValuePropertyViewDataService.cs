/*
 * Maps an InitialValueProperty entity to and from its dialog view data. CopyFromEntity flattens
 * the entity's initial value, its value property's default, id and name, and that property's block
 * value type into the view data. It then sets the owner id from the block aggregation, or else
 * from the reference property. With no entity, it takes the owner id from the parent instead.
 * CopyToEntity writes back only the initial value and saves, while CreateEntity attaches a new
 * entity to whichever parent kind it receives.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class InitialValuesDialogInitialValuePropertyViewDataService : EntityViewDataServiceBase<InitialValuesDialogInitialValuePropertyViewData, InitialValueProperty>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			InitialValuesDialogInitialValuePropertyViewData resultViewData,
			object parentEntity,
			InitialValueProperty sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.InitialValue = sourceEntity.InitialValue;

				// Without a value property, the default value, value property and block value type
				// fields stay unset.
				if (sourceEntity.ValueProperty != null)
				{
					resultViewData.ValuePropertyDefaultValue = sourceEntity.ValueProperty.DefaultValue;
					resultViewData.ValuePropertyId = EntityService.GetEntityId(session, sourceEntity.ValueProperty);
					resultViewData.ValuePropertyName = sourceEntity.ValueProperty.Instance.Name;

					if (sourceEntity.ValueProperty.BlockValueType != null)
					{
						resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.ValueProperty.BlockValueType);
						resultViewData.BlockValueTypeName = sourceEntity.ValueProperty.BlockValueType.Instance.Name;
					}
				}

				// The block aggregation wins over the reference property when both are set; if
				// neither is set, OwnerEntityId is left untouched.
				if (sourceEntity.BlockAggregation != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockAggregation);
				}
				else if (sourceEntity.ReferenceProperty != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceProperty);
				}
			}
			else
			{
				// With no source entity, the parent's id becomes the owner id, so the view data
				// still points at its owner.
				if (parentEntity != null)
				{
					var parentEntityId = EntityService.GetEntityId(session, parentEntity);
					resultViewData.OwnerEntityId = parentEntityId;
				}
			}
		}

		protected override void CopyToEntity(
			RiaSession session,
			InitialValueProperty targetEntity,
			InitialValuesDialogInitialValuePropertyViewData sourceViewData)
		{
			// Only InitialValue goes back to the entity; the ids and names filled by
			// CopyFromEntity are never written back.
			targetEntity.InitialValue = sourceViewData.InitialValue;
			session.SaveOrUpdate(targetEntity);
		}

		protected override InitialValueProperty CreateEntity(RiaSession session, object parentEntity)
		{
			InitialValueProperty result = null;
			// Checks run in order and the first matching parent type decides how the new entity is
			// attached.
			if(parentEntity is BlockAggregation)
			{
				var parentBlockAggregation = (BlockAggregation)parentEntity;
				result = new InitialValueProperty(session);
				result.BlockAggregation = parentBlockAggregation;
			}
			else if(parentEntity is ReferenceProperty)
			{
				var parentReferenceProperty = (ReferenceProperty)parentEntity;
				result = new InitialValueProperty(session);
				result.ReferenceProperty = parentReferenceProperty;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement)parentEntity;
				result = new InitialValueProperty(session);
				// A plain element parent is linked through Instance.Parent rather than through a
				// typed owner property.
				result.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// Stays null when the parent matches none of the handled types.
			return result;
		}
	}
}
