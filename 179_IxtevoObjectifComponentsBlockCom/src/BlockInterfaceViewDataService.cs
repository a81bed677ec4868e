/*
 * Builds read-only view data for block interfaces, including name, stereotype details, current
 * element state and the operation list trimmed by the caller's filters. Only reading is
 * overridden, so no write or create path is defined here. LoadExtendingEntities is a static hook:
 * it matches a parent view-data type by full name and an extension point by name, and offers block
 * interfaces as extra children of system package and pattern views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class BlockInterfaceViewDataService : EntityViewDataServiceBase<BlockInterfaceViewData, BlockInterface>
	{
		protected override void CopyFromEntity(RiaSession session, BlockInterfaceViewData resultViewData, object parentEntity, BlockInterface sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			// The list starts empty and is replaced by the filtered "Operations" items only when
			// an entity is present.
			IEnumerable<BlockInterfaceOperation> operations = new List<BlockInterfaceOperation>();
			if (sourceEntity != null) {
				operations = GetItems(session, sourceEntity.Operations, "Operations", filter);
			}
			if (sourceEntity != null)
			{
				// The stereotype hierarchy and the stereotype id and name are filled only when a
				// stereotype is assigned. Otherwise those fields stay unset.
				if (sourceEntity.Instance.StereoType != null)
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1 and are passed on to the
				// operations collection query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Element state and operations are queried with depth itself, not the reduced
				// childDepth.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				resultViewData.Operations = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceOperationViewData>(session, operations, depth, filter, grandChildCounts);
				// Package ownership wins over ParentAsPattern. With neither set, OwnerEntityId
				// stays unset.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				} else if (sourceEntity.ParentAsPattern != null)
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
				// The template's element state is initialised from the parent entity and the
				// entity type.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}
		/// <summary>
		/// Lazily yields pairs of a child entity and BlockInterfaceViewData. Children come from a
		/// package's block interfaces for SystemPackageViewData, or from a pattern's block
		/// interfaces for PatternViewData, each filtered under its own key. A mismatch in type
		/// name, extension point or parent type yields nothing.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData")
			{
				if (extensionPointName == "AdditionalChildren") {
					if (parentEntity is IPackage) {
						foreach (var childEntity in GetItems(session, ((IPackage)parentEntity).GetBlockInterfaces(session), "BlockInterfaces", filter))
						{
							yield return new KeyValuePair<object, Type>(childEntity, typeof(BlockInterfaceViewData));
						}
					}
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData")
			{
				if (extensionPointName == "AdditionalChildren") {
					if (parentEntity is Pattern) {
						foreach (var childEntity in GetItems(session, ((Pattern)parentEntity).GetPatternBlockInterfaces(session), "PatternBlockInterfaces", filter))
						{
							yield return new KeyValuePair<object, Type>(childEntity, typeof(BlockInterfaceViewData));
						}
					}
				}
			}
		}
	}
}
