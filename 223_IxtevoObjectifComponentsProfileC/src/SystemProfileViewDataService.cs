/*
 * Maps a Profile into SystemProfileViewData and supplies profiles as extra children of package
 * views. CopyFromEntity copies name, built-in flag and owner, plus stereotype hierarchy, id and
 * name when a stereotype is set; for a missing entity it only records the parent as owner.
 * LoadExtendingEntities answers the "AdditionalChildren" extension point for two package view data
 * types. It yields each filtered profile of the package paired with SystemProfileViewData.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
	public class SystemProfileViewDataService : EntityViewDataServiceBase<SystemProfileViewData, Profile>
	{
		protected override void CopyFromEntity(RiaSession session, SystemProfileViewData resultViewData, object parentEntity, Profile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);					
				}
				resultViewData.IsBuildIn = sourceEntity.IsBuildIn;
				resultViewData.Name = sourceEntity.Name;
				// Without a stereotype, StereoTypeHierarchy, StereoTypeId and StereoTypeName all
				// stay unset.
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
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
		}

		/// <summary>
		/// An iterator, so nothing is read until it is enumerated. Matching compares full type
		/// names as strings, so renaming either package view data type makes profiles stop
		/// appearing without a compile error. Any other type, extension point or non-package parent
		/// yields an empty sequence.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				foreach (object profileItem in GetItems<Profile>(session, ((IPackage)parentEntity).Profiles, "Profiles", filter))
				{
					yield return new KeyValuePair<object, Type>(profileItem, typeof(SystemProfileViewData));
				}
			}

			// The two full names differ, so at most one block yields on a call, and both produce
			// identical pairs.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				foreach (object profileItem in GetItems<Profile>(session, ((IPackage)parentEntity).Profiles, "Profiles", filter))
				{
					yield return new KeyValuePair<object, Type>(profileItem, typeof(SystemProfileViewData));
				}
			}
		}
	}
}
