/*
 * Fills a simple package node view data from a package node or from its revision. Both paths copy
 * the layout values (position, size, expanded flag and z-order) and the stereotype colour, and,
 * when a package is present, its stereotype id, its stereotype name and the package id. Only the
 * live entity path sets an owner id: from the package diagram, or from the parent when there is no
 * source. The revision path does nothing when the source is null.
 */
#region Header and using section
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
#endregion

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
	/// <summary>
	/// Pairs the simple node view data with both PackageNode and PackageNodeRevision, so either
	/// source fills the same fields.
	/// </summary>
	public class PackageNodeSimpleViewDataService:
		EntityAndRevisionViewDataServiceBase<PackageNodeSimpleViewData, PackageNode, PackageNodeRevision>
	{
		/// <summary>
		/// Copy custom properties that can not be copied generic
		/// </summary>
		/// <param name="resultViewData">new created viewdata object</param>
		/// <param name="parentEntity">In case that the entity can be accessed as property the object is provided else null</param>
		/// <param name="sourceEntity">source entity</param>
		protected override void CopyFromEntity(RiaSession session, PackageNodeSimpleViewData resultViewData, object parentEntity, PackageNode sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{

			if (sourceEntity != null)
			{
				// The colour is derived from the node's Package through the helper and the
				// session. This call comes before, and does not depend on, the Package null check
				// below.
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Package, session);
			}
			if (sourceEntity != null)
			{
				// The layout values come from the wrapped Instance.
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;

				// The stereotype id and name are set only when both Package and its StereoType are
				// present. A package without a stereotype still yields a PackageId.
				if (sourceEntity.Package != null)
				{
					if (sourceEntity.Package.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Package.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Package.StereoType.Name;
					}
					resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
				}

				// The owner is the package diagram. If there is no diagram, OwnerEntityId stays as
				// it was.
				if (sourceEntity.PackageDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
				}
			}
			else
			{
				// With no source node, the owner id falls back to the parent entity.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// Copy custom properties that can not be copied generic
		/// </summary>
		/// <param name="resultViewData">new created viewdata object</param>
		/// <param name="parentEntity">In case that the entity can be accessed as property the object is provided else null</param>
		/// <param name="sourceEntity">source entity</param>
		protected override void CopyFromEntityRevision(RiaSession session, PackageNodeSimpleViewData resultViewData, object parentEntity, PackageNodeRevision sourceEntity,
			int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The revision path derives its colour the same way, from the revision's Package.
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Package, session);
			}
			if (sourceEntity != null)
			{
				// These are the same layout fields as the entity path, read from the revision's
				// Instance.
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// The package and stereotype handling matches the entity path, but no owner id is
				// taken from a diagram here.
				if (sourceEntity.Package != null)
				{
					if (sourceEntity.Package.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Package.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Package.StereoType.Name;
					}
					resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
		}

	}
}
