/*
 * Builds the view data for an enumeration shown in a model tree, including its enumeration values,
 * and adds a package's enumerations as extra children of the system package view. The values are
 * loaded as entities only when they are needed; otherwise only a stored count is kept, so the
 * collection can be filled lazily later. The static extension method is matched by its attribute
 * and yields each enumeration paired with this view data type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageServer;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UtilsComponent.Constants.RiaDinamic;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	[DynamicViewdata(
		ViewDataTypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.EnumerationViewData", EntityName = "Enumeration")]
	public class EnumerationViewDataService : EntityViewDataServiceBase<EnumerationViewData, IEnumeration>
	{
		protected override void CopyFromEntity(
		  RiaSession session,
		  EnumerationViewData resultViewData,
		  object parentEntity,
		  IEnumeration sourceEntity,
		  Type entityType,
		  int depth,
		  IEnumerable<Filter> filter,
		  ChildCounts childCounts)
		{
			// Starts as an empty list, so a lazy collection built from a count alone has no loaded
			// items.
			IEnumerable<IEnumerationValue> source = new List<IEnumerationValue>();
			long? childCount = new long?();
			// Values are loaded when depth is above 0, or when no stored count exists. For
			// example, depth 0 with a stored count of 5 keeps the list empty and childCount at 5,
			// while depth 0 with no count loads the items.
			if (sourceEntity != null && (depth > 0 || !childCounts.GetChildCount("EnumerationValues").HasValue))
				source = EntityViewDataServiceBase<EnumerationViewData, IEnumeration>.GetItems<IEnumerationValue>(session, sourceEntity.EnumerationValues, "EnumerationValues", filter);
			else if (sourceEntity != null)
				childCount = childCounts.GetChildCount("EnumerationValues");
			if (sourceEntity != null && sourceEntity.StereoType != null)
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			if (sourceEntity != null)
			{
				GrandChildCounts childCounts1 = null;
				// Only at depth 1 are grand-child counts fetched. They are handed to the value
				// collection below so its children can stay lazy; at other depths null is passed.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					childCounts1 = this.GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				// At depth 0 the collection is built from the count and the source, which is empty
				// whenever a count was stored. Deeper requests pass depth, filter and grand-child
				// counts down to each value.
				if (depth == 0)
					resultViewData.EnumerationValues = ViewDataServiceFactory.QueryLazyViewDataCollection<EnumerationValueViewData>(session, childCount, source);
				else
					resultViewData.EnumerationValues = ViewDataServiceFactory.QueryLazyViewDataCollection<EnumerationValueViewData>(session, source, depth, filter, childCounts1);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
					return;
				}
			}
			else
			{
				// A new enumeration without a parent gets no owner id.
				if (parentEntity == null)
					return;
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		[ExtendingViewData("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
		  RiaSession session,
		  Type parentViewDataType,
		  string extensionPointName,
		  object parentEntity,
		  IEnumerable<Filter> filter)
		{
			// The method yields items only for this exact view data type, extension point and a
			// package parent; any other call returns an empty sequence. As an iterator, nothing is
			// queried until the caller enumerates it.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				IPackage package = parentEntity as IPackage;
				foreach (IEnumeration item in EntityViewDataServiceBase<EnumerationViewData, IEnumeration>.GetItems<IEnumeration>(session, package.Enumerations, "Enumerations", filter))
				{
					// Each filtered enumeration is paired with EnumerationViewData, which tells
					// the caller which view data type to build for it.
					yield return new KeyValuePair<object, Type>(item, typeof(EnumerationViewData));
				}
			}
		}
	}
}
