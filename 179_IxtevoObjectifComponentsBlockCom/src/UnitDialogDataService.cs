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

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Mapper from <see cref="Unit"/> to <see cref="UnitDialogData"/>.
	/// </summary>
	public class UnitDialogDataService : EntityViewDataServiceBase<UnitDialogData, Unit>
	{
		/// <summary>
		/// Copies only the property values of the simple properties from the given entity to the given view data.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">The view data to which the property values are copied to.</param>
		/// <param name="parentEntity">The parent of the entity from which to copy.</param>
		/// <param name="sourceEntity">The entity from which to copy.</param>
		/// <param name="entityType">The type of <see cref="Unit"/> used for mapping.</param>
		/// <param name="depth">The recursive depth of the mapping.</param>
		/// <param name="filter">The filter that is used for mapping.</param>
		protected override void CopyFromEntity(RiaSession session, UnitDialogData resultViewData, object parentEntity, Unit sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
            // A depth of zero or less gives a child depth of zero.
            var childDepth = Math.Max(0, depth - 1);

			// This local stays null, so the override at the end of the method never runs.
			object dialogSettingsOwnedInstance = null;

            // A diagram parent is replaced by its package, so a new unit is owned by the package.
            if (parentEntity is BlockDiagram) // parent could be BlockDiagram or Package
            {
                parentEntity = (parentEntity as BlockDiagram).Package;
            }

			// do the query
			DatabaseUser databaseUser = (session.GetDatabaseUser());
			resultViewData.DialogSettings = (SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType()));
			if (sourceEntity != null)
			{
				//Query Grand Child Counts
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
				   GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Symbol = sourceEntity.Symbol;
				resultViewData.Description = sourceEntity.Description;
				// With no quantity kind, the id and name in the dialog keep their defaults.
				if (sourceEntity.QuantityKind != null)
				{
					resultViewData.QuantityKindId = EntityService.GetEntityId(session, sourceEntity.QuantityKind);
					resultViewData.QuantityKindName = sourceEntity.QuantityKind.Instance.Name;
				}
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
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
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
		/// <param name="targetEntity">The <see cref="Unit"/> to which the property values are copied to.</param>
		/// <param name="sourceViewData">The <see cref="UnitDialogData"/> from which to copy.</param>
		protected override void CopyToEntity(RiaSession session, Unit targetEntity, UnitDialogData sourceViewData)
		{
			// A null name is normalised to an empty string before it is stored.
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = "";
			}
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(Unit));
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
			// The quantity kind is always replaced by the id from the dialog, so an empty id in
			// the dialog replaces the existing link.
			targetEntity.QuantityKind = EntityService.QueryEntity<QuantityKind>(session, sourceViewData.QuantityKindId);
			targetEntity.Symbol = sourceViewData.Symbol;
			targetEntity.Description = sourceViewData.Description;
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}


		/// <summary>
		/// Creates a new entity of type <see cref="Unit"/> and sets the properties required on creation.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The parent for the entity.</param>
		/// <returns>The created and saved entity.</returns>
		protected override Unit CreateEntity(RiaSession session, object parentEntity)
		{
			Unit resultEntity = null;
			// A package or pattern parent must be matched before the general IElement branch.
			if (parentEntity is IPackage)
			{
				IPackage parent = (IPackage)parentEntity;
				resultEntity = new Unit(session);
				resultEntity.Package = parent;
			}
			else if (parentEntity is Pattern)
			{
				Pattern parent = (Pattern)parentEntity;
                resultEntity = new Unit(session);
                resultEntity.ParentAsPattern = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				resultEntity = new Unit(session);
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
