/*
 * Maps package-merge links between the PackageMerge wrapper (and its revision) and
 * PackageMergeLinkUniqueSemanticViewData. Unlike the single variant, CopyToEntity takes the
 * stereotype from the view data and writes it on every save, falling back to the global
 * "PackageMerge" stereotype when no id is given. CopyFromEntity and CopyFromEntityRevision fill
 * names, package ids and stereotype data. CreateEntity attaches a new merge to an IElement parent.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
	public class PackageMergeLinkUniqueSemanticViewDataService : EntityAndRevisionViewDataServiceBase<PackageMergeLinkUniqueSemanticViewData, PackageMerge, PackageMergeRevision>
	{
		/// <summary>
		/// With no source entity only the owner id is filled; no default stereotype is set here, as
		/// CopyToEntity supplies it.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, PackageMergeLinkUniqueSemanticViewData resultViewData, object parentEntity, PackageMerge sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.ReceivingPackage != null)
				{
					resultViewData.ReceivingPackageId = EntityService.GetEntityId(session, sourceEntity.ReceivingPackage);
				}

				if (sourceEntity.MergedPackage != null)
				{
					resultViewData.MergedPackageId = EntityService.GetEntityId(session, sourceEntity.MergedPackage);
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				//implicit association copy from
				//singular composition
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
			else
			{
				//implicit association copy from
				//singular composition
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// Has no query-only check, so every call writes the entity and saves it.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, PackageMerge targetEntity, PackageMergeLinkUniqueSemanticViewData sourceViewData)
		{
			// A missing stereotype id is replaced by the id of the global "PackageMerge"
			// stereotype, and the view data keeps that id.
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PackageMerge"));
			}
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = "";
			}
			// The stereotype is looked up from the id on every write, so a changed StereoTypeId
			// changes the entity's stereotype.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Instance.Name = sourceViewData.Name;

			//implicit association copy to
			//singular association
			targetEntity.ReceivingPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.ReceivingPackageId);
			// Both package links are replaced from the ids before the single SaveOrUpdate at the
			// end.
			targetEntity.MergedPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.MergedPackageId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// An IElement parent gets a new merge set as its child; a domain wrapper is unwrapped and
		/// retried; other parents yield null.
		/// </summary>
		protected override PackageMerge CreateEntity(RiaSession session, object parentEntity)
		{
			PackageMerge newEntityWrapper = null;

			if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				newEntityWrapper = new PackageMerge(session);
				#region Association copy to compare with old list
					newEntityWrapper.Instance.Parent = parent;
				#endregion
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntityWrapper = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return newEntityWrapper;
		}

		#region Revision
		/// <summary>
		/// Copies a revision's name, package ids and stereotype; no owner id is set, and a null
		/// revision leaves the view data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PackageMergeLinkUniqueSemanticViewData resultViewData, object parentEntity, PackageMergeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.ReceivingPackage != null)
				{
					resultViewData.ReceivingPackageId = EntityService.GetEntityId(session, sourceEntity.ReceivingPackage);
				}

				if (sourceEntity.MergedPackage != null)
				{
					resultViewData.MergedPackageId = EntityService.GetEntityId(session, sourceEntity.MergedPackage);
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}
		#endregion
	}
}
