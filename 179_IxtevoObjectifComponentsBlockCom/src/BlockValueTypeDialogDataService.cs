using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Mapper from <see cref="BlockValueType"/> to <see cref="BlockValueTypeDialogData"/>.
	/// </summary>
	public class BlockValueTypeDialogDataService : EntityViewDataServiceBase<BlockValueTypeDialogData, BlockValueType>
	{
		/// <summary>
		/// Copies only the property values of the simple properties from the given entity to the given view data.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">The view data to which the property values are copied to.</param>
		/// <param name="parentEntity">The parent of the entity from which to copy.</param>
		/// <param name="sourceEntity">The entity from which to copy.</param>
		/// <param name="entityType">The type of <see cref="BlockValueType"/> used for mapping.</param>
		/// <param name="depth">The recursive depth of the mapping.</param>
		/// <param name="filter">The filter that is used for mapping.</param>
		protected override void CopyFromEntity(RiaSession session, BlockValueTypeDialogData resultViewData, object parentEntity, BlockValueType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
            // A depth of zero or less gives a child depth of zero, so nested queries never receive
            // a negative depth.
            int childDepth = Math.Max(0, depth - 1);

            QuantityKindProperty quantityKindPropertyOwnedInstance = null;
            UnitProperty unitPropertyOwnedInstance = null;
            object dialogSettingsOwnedInstance = null;

            // A block diagram parent is replaced by its package. The owner id and the initial
            // element state for a new value type then refer to the package rather than the
            // diagram.
            if (parentEntity is BlockDiagram) // parent could be BlockDiagram or Package
            {
                parentEntity = (parentEntity as BlockDiagram).Package;
            }

			// do the query
            if (sourceEntity != null)
            {
                // Only the first owned quantity kind property is shown. Any further entries in the
                // collection are not mapped.
                var quantityKindPropertyOwned = sourceEntity.QuantityKindProperties.FirstOrDefault();
                if (quantityKindPropertyOwned != null)
                {
                    // This nested query uses depth 0 and no filter, whatever depth and filter the
                    // caller passed.
                    resultViewData.QuantityKindPropertyView = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeQuantityKindPropertyViewData>(session, quantityKindPropertyOwned, 0);
                }

                var unitPropertyOwned = sourceEntity.UnitProperties.FirstOrDefault();
                if (unitPropertyOwned != null)
                {
                    resultViewData.UnitPropertyView = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeUnitPropertyViewData>(session, unitPropertyOwned, 0);
                }
            }

			// Dialog settings are read per database user and per view data type. They are filled
			// even when there is no source entity, so a create dialog also gets the user's
			// settings.
			DatabaseUser databaseUser = (session.GetDatabaseUser());

			resultViewData.DialogSettings = (SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType()));

            // set element properties
            if (sourceEntity != null)
			{
				if (depth == 1)
				{
					// The grand child counts are fetched only for a top level query (depth 1). The
					// result is discarded here.
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // The package takes precedence over the pattern as owner. If neither is set,
                // OwnerEntityId is left unchanged.
                if (sourceEntity.Package != null) //last element id owner should be Package
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
			}
			else
			{
                // For a new value type with no parent, no owner id is set, but the element state
                // is still initialised.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

            // These three locals are only ever assigned null above, so none of these branches runs
            // as the code stands.
            if (quantityKindPropertyOwnedInstance != null)
            {
                resultViewData.QuantityKindPropertyView = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeQuantityKindPropertyViewData>(session, quantityKindPropertyOwnedInstance, childDepth, filter);
            }
            if (unitPropertyOwnedInstance != null)
            {
                resultViewData.UnitPropertyView = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeUnitPropertyViewData>(session, unitPropertyOwnedInstance, childDepth, filter);
            }
            if (dialogSettingsOwnedInstance != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettingsOwnedInstance, childDepth, filter);
            }
        }
		
		/// <summary>
		/// Copies only the property values of the simple properties from the given view data to the given entity.
		/// </summary>
		/// <remarks>The entity is neither saved nor inserted.<br></br>The version of the entity is not changed by this method.</remarks>
		/// <param name="session">The session.</param>
		/// <param name="targetEntity">The <see cref="BlockValueType"/> to which the property values are copied to.</param>
		/// <param name="sourceViewData">The <see cref="BlockValueTypeDialogData"/> from which to copy.</param>
		protected override void CopyToEntity(RiaSession session, BlockValueType targetEntity, BlockValueTypeDialogData sourceViewData)
		{
            // A missing name is stored as an empty string. The name is never written as null.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(BlockValueType));

            // The single quantity kind view is wrapped in a list so the owned list can be
            // synchronised. An empty list is passed when the view is null.
            ViewDataCollection<BlockValueTypeNodeQuantityKindPropertyViewData> quantityKindPropertyViewDataCollection = new ViewDataCollection<BlockValueTypeNodeQuantityKindPropertyViewData>();
            if (sourceViewData.QuantityKindPropertyView != null)
            {
               quantityKindPropertyViewDataCollection.Add(sourceViewData.QuantityKindPropertyView);
            }
            ViewDataServiceFactory.SaveOwnedEntityList<QuantityKindProperty, BlockValueTypeNodeQuantityKindPropertyViewData>(session, targetEntity, targetEntity.QuantityKindProperties, quantityKindPropertyViewDataCollection);

            // The same list handling as above applies to the single unit property.
            ViewDataCollection<BlockValueTypeNodeUnitPropertyViewData> unitPropertyViewDataCollection = new ViewDataCollection<BlockValueTypeNodeUnitPropertyViewData>();
            if (sourceViewData.UnitPropertyView != null)
            {
                unitPropertyViewDataCollection.Add(sourceViewData.UnitPropertyView);
            }
            ViewDataServiceFactory.SaveOwnedEntityList<UnitProperty, BlockValueTypeNodeUnitPropertyViewData>(session, targetEntity, targetEntity.UnitProperties, unitPropertyViewDataCollection);
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new entity of type <see cref="BlockValueType"/> and sets the properties required on creation.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The parent for the entity.</param>
		/// <param name="sourceViewData">The <see cref="BlockValueTypeDialogData"/> used to set the properties on entity creation.</param>
		/// <returns>The created and saved entity.</returns>
		protected override BlockValueType CreateEntity(RiaSession session, object parentEntity, BlockValueTypeDialogData sourceViewData)
		{
			BlockValueType entity = CreateEntity(session, parentEntity);

			entity.Instance.Name = string.Empty;
			// On creation the stereotype is looked up by name. CopyToEntity later sets it again,
			// looked up by type.
			entity.Instance.StereoType = session.GetGlobalStereoTypeByName("BlockValueType");
            session.SaveOrUpdate(entity);

			return entity;
		}

		/// <summary>
		/// Creates a new entity of type <see cref="BlockValueType"/> and sets the properties required on creation.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The parent for the entity.</param>
		/// <returns>The created and saved entity.</returns>
		protected override BlockValueType CreateEntity(RiaSession session, object parentEntity)
		{
			BlockValueType resultEntity = null;
			// The order of these checks matters. A package or pattern parent must be matched
			// before the general IElement branch, otherwise the parent would be set as a plain
			// instance parent.
			if (parentEntity is IPackage)
			{
				IPackage parent = (IPackage)parentEntity;
				resultEntity = new BlockValueType(session);
				resultEntity.Package = parent;
			}
			else if (parentEntity is Pattern)
			{
				Pattern parent = (Pattern)parentEntity;
                resultEntity = new BlockValueType(session);
                resultEntity.ParentAsPattern = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				resultEntity = new BlockValueType(session);
				resultEntity.Instance.Parent = parent;
			
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
				resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return resultEntity;
		}
	}
}
