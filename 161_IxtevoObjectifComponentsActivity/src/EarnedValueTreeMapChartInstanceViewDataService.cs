/*
 * Serves the tree view of earned-value tree map chart instances. CopyFromEntity fills name,
 * stereotype hierarchy, stereotype id and name, and owner id, while CopyToEntity writes back only
 * the name. CreateEntity attaches new instances to a package or an element. LoadExtendingEntities
 * adds these instances as extra children under SystemPackageViewData and OrgPackageViewData
 * parents, pairing each with this view data type.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class EarnedValueTreeMapChartInstanceViewDataService : EntityViewDataServiceBase<ActivityViewDatas.EarnedValueTreeMapChartInstanceViewData, EarnedValueTreeMapChartInstance>
    {
		protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.EarnedValueTreeMapChartInstanceViewData resultViewData, object parentEntity, EarnedValueTreeMapChartInstance sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				// The hierarchy is only filled in when the instance has a stereotype.
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				// The id and name come from Instance.StereoType, while the hierarchy above comes
				// from the entity's own StereoType; each is checked for null on its own.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, EarnedValueTreeMapChartInstance targetEntity, ActivityViewDatas.EarnedValueTreeMapChartInstanceViewData sourceViewData)
		{
			// Only the name is editable through this view data; stereotype and owner are not
			// written back.
			targetEntity.Instance.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		protected override EarnedValueTreeMapChartInstance CreateEntity(RiaSession session, object parentEntity)
		{
			EarnedValueTreeMapChartInstance earnedValueTreeMapChartInstance = null;

			if (parentEntity is IPackage)
			{
				IPackage package = (IPackage)parentEntity;
				earnedValueTreeMapChartInstance = new EarnedValueTreeMapChartInstance(session)
				{
					Package = package
				};
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				earnedValueTreeMapChartInstance = new EarnedValueTreeMapChartInstance(session)
				{
					Instance = { Parent = element }
				};
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				earnedValueTreeMapChartInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return earnedValueTreeMapChartInstance;
		}

		/// <summary>
		/// Static hook keyed by the parent view data's full type name and the extension point name;
		/// it yields nothing unless the point is "AdditionalChildren" and the parent entity is an
		/// IPackage. Since the two type names differ, at most one block yields on a call.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren"
				&& parentEntity is IPackage)
			{
				// GetItems receives the package's instances under the
				// "EarnedValueTreeMapChartInstances" name with the caller's filter, and results
				// stream through yield, so nothing is loaded until the caller enumerates.
				foreach (object child in GetItems(session, ((IPackage)parentEntity).GetEarnedValueTreeMapChartInstances(session), "EarnedValueTreeMapChartInstances", filter))
				{
					yield return new KeyValuePair<object, System.Type>(child, typeof(ActivityViewDatas.EarnedValueTreeMapChartInstanceViewData));
				}
			}
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren"
				&& parentEntity is IPackage)
			{
				foreach (object child in GetItems(session, ((IPackage)parentEntity).GetEarnedValueTreeMapChartInstances(session), "EarnedValueTreeMapChartInstances", filter))
				{
					yield return new KeyValuePair<object, System.Type>(child, typeof(ActivityViewDatas.EarnedValueTreeMapChartInstanceViewData));
				}
			}
		}
    }
    
}
