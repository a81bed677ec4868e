/*
 * Converts between dashboards and DashBoardViewData. CopyFromEntity fills the view data from a
 * live dashboard, including its owner, and CopyFromEntityRevision fills it from a revision without
 * an owner. CopyToEntity writes name and stereotype back and saves the dashboard.
 * LoadExtendingEntities adds a package's dashboards to package browser listings, each paired with
 * DashBoardViewData.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// Maps a dashboard, or its revision, to the view data the package browsers list and the
	/// dashboard view model reads after its dialog has created it: name, stereotype and owner; name
	/// and stereotype go back.
	/// </summary>
	public class DashBoardViewDataService : EntityAndRevisionViewDataServiceBase<DashBoardViewData, DashBoard, DashBoardRevision>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardViewData resultViewData, object parentEntity, DashBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// With no dashboard, only the owner id is filled, from the parent entity when one is
			// given; with neither, the view data is left as it was.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				// Without a stereotype the stereotype fields keep their previous values.
				if (sourceEntity.StereoType != null)
				{
					// Hierarchy, id and name all come from the same stereotype, so these three
					// fields always change together.
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, DashBoard targetEntity, DashBoardViewData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			// The stereotype is looked up by the id the view data carries and replaces the
			// dashboard's current one; the name is overwritten exactly as given.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The dashboards of a package (or package revision) as its browsers' additional children,
		/// for the parent view datas DashBoardViewData's ViewDataExtension attributes name.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// The parent view data type is checked by its full name string; a System package view
			// data accepts both a live package and a package revision as parent.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				// GetItems gets the package's dashboards, the collection name and the filter;
				// every item it yields is paired with DashBoardViewData.
				foreach (object item in GetItems(session, ((IPackage)parentEntity).GetDashBoards(session), "DashBoards", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(DashBoardViewData));
				}
			}

			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackageRevision)
			{
				foreach (object item in GetItems(session, ((IPackageRevision)parentEntity).GetDashBoards(session), "DashBoards", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(DashBoardViewData));
				}
			}

			// An Org package view data lists dashboards only for a live package, so a package
			// revision under it yields nothing. Because the method is an iterator, none of these
			// checks run until the result is enumerated.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				foreach (object item in GetItems(session, ((IPackage)parentEntity).GetDashBoards(session), "DashBoards", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(DashBoardViewData));
				}
			}
		}

		protected override void CopyFromEntityRevision(RiaSession session, DashBoardViewData resultViewData, object parentEntity, DashBoardRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Revision view data gets name and stereotype only; no owner id is set, whatever
			// parentEntity is.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
			}
		}
	}
}
