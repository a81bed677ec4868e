/*
 * Maps package-merge links between the persisted PackageMerge wrapper (and its
 * PackageMergeRevision) and the flat PackageMergeLinkSingleSemanticViewData, which holds names,
 * ids and a stereotype. CopyFromEntity and CopyFromEntityRevision read the entity into the view
 * data. CopyToEntity writes the name and both package links back and saves. The two CreateEntity
 * overloads build a new merge under an IElement parent and give it the global "PackageMerge"
 * stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
	public class PackageMergeLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<PackageMergeLinkSingleSemanticViewData, PackageMerge, PackageMergeRevision>
	{
		/// <summary>
		/// Fills the view data from a live merge; with no source entity it still sets the default
		/// stereotype id and the owner id.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, PackageMergeLinkSingleSemanticViewData resultViewData, object parentEntity, PackageMerge sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A missing entity means a new item is being prepared, so the view data starts with
			// the id of the global "PackageMerge" stereotype.
			if (sourceEntity == null)
			{
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PackageMerge"));
			}

			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				// When a relation is missing its id is not touched, so the view data keeps
				// whatever value it already had.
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
					// The owner id comes from the parent whether or not a source entity exists, so
					// the same assignment appears in both branches.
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
		/// Writes name and package links back and saves; the stereotype is not written here, only
		/// set in CreateEntity.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, PackageMerge targetEntity, PackageMergeLinkSingleSemanticViewData sourceViewData)
		{
			// Query-only view data leaves the entity unchanged and skips SaveOrUpdate.
			if (sourceViewData.IsQueryOnly)
			{
				return;
			}
			// A null name becomes an empty string, written back into the view data as well as the
			// entity.
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = "";
			}
			targetEntity.Instance.Name = sourceViewData.Name;

			//implicit association copy to
			//singular association
			targetEntity.ReceivingPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.ReceivingPackageId);
			// Both links are replaced from the ids on every write, so the view data must carry the
			// current ids.
			targetEntity.MergedPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.MergedPackageId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Builds the wrapper through the parent-based overload, then sets an empty name and the
		/// global "PackageMerge" stereotype.
		/// </summary>
		protected override PackageMerge CreateEntity(RiaSession session, object parentEntity, PackageMergeLinkSingleSemanticViewData sourceViewData)
		{
			PackageMerge newEntityWrapper = CreateEntity(session, parentEntity);

			//Set stereotype data
			#region public void setStereotypeAttributes()
			newEntityWrapper.Name = string.Empty;
			#endregion
			//Set default stereotype
			#region public void setDefaultStereotypeAttributes()
			newEntityWrapper.StereoType = session.GetGlobalStereoTypeByName("PackageMerge");
			#endregion

			return newEntityWrapper;
		}

		/// <summary>
		/// An IElement parent gets a new merge attached as its child; other parents yield null.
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
				// A domain wrapper is unwrapped and the call repeats on its inner instance.
				newEntityWrapper = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return newEntityWrapper;
		}

		#region Revision

		/// <summary>
		/// Same mapping as CopyFromEntity for a revision, but sets no owner id and no default
		/// stereotype when the revision is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PackageMergeLinkSingleSemanticViewData resultViewData, object parentEntity, PackageMergeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
