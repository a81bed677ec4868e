using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel.Design;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
	/// <summary>
	/// Handles entities and view datas of%nReqIfMappingViewData.
  /// </summary>
  public class ReqIfMappingViewDataService : EntityViewDataServiceBase<ReqIfMappingViewData, ReqIfMapping>
	{
		/// <summary>
		/// Copies the view data's properties from the source entity.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="resultViewData">The result view data.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="sourceEntity">The source entity.</param>
		/// <param name="entityType">The type of the source entity if known; otherwise equal to the type of the source entity.</param>
		/// <param name="depth">The view data graph depth that is to be prepared for the target view data.</param>
		/// <param name="filter">An optional entity filter. Null if no filter is to be applied.</param>
//custom-code-start: ReqIfMappingViewDataService, CopyFromEntityMethod
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
		protected override void CopyFromEntity(RiaSession session, ReqIfMappingViewData resultViewData, Object parentEntity, ReqIfMapping sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// IsInUse is true once at least one exchange refers to this mapping. It is set only
			// for an existing entity; a new view data keeps the default.
			if (sourceEntity != null)
			{
//custom-code-t-start: ReqIfMappingViewDataService, CopyFromEntityMethod-A.GetAttribute for Boolean field information
						resultViewData.IsInUse = sourceEntity.ReqIfExchanges.Any();
//custom-code-t-end: ReqIfMappingViewDataService, CopyFromEntityMethod-A.GetAttribute for Boolean field information
			}
			// The early return below splits the two cases: an existing mapping takes its owner
			// from its Project, a new one from parentEntity. Dropping the return would let a
			// non-null parentEntity overwrite the project-based owner.
			if (sourceEntity != null)
			{
//custom-code-t-start: ReqIfMappingViewDataService, CopyFromEntityMethod-B.GetAttribute.ViewDataTargetType is derived from an entity
						resultViewData.Name = sourceEntity.Instance.Name;
//custom-code-t-end: ReqIfMappingViewDataService, CopyFromEntityMethod-B.GetAttribute.ViewDataTargetType is derived from an entity
				if (sourceEntity.Project != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
				}
				return;
			}
			// Reached only when sourceEntity is null, that is, for a view data that has no entity
			// yet. The owner then comes from the parent the caller supplied.
			if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Copies the view data's properties to the target entity.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data.</param>
		protected override void CopyToEntity(RiaSession session, ReqIfMapping targetEntity, ReqIfMappingViewData sourceViewData)
		{
			// Only the name is written back; IsInUse and OwnerEntityId are read-only on this path.
			targetEntity.Instance.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates the result view data's underlying domain entity if it would otherwise be null.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentEntity">The parent entity if known; otherwise null.</param>
		/// <returns>Returns the created domain entity.</returns>
		protected override ReqIfMapping CreateEntity(RiaSession session, Object parentEntity)
		{
			// The checks run in order: Project, then IElement, then a wrapper that is unwrapped.
			// Any other parent type returns null. A null parentEntity fails all three checks
			// and returns null.
			ReqIfMapping resultEntity = null;
			if (parentEntity is Project)
			{
				Project owner = (Project)parentEntity;
				resultEntity = new ReqIfMapping(session);
//custom-code-t-start: ReqIfMapping CreateEntityMethod-Custom Owner Attachment when Owner type is an IProject and the view data owner should be Project
						resultEntity.Project = owner;
//custom-code-t-end: ReqIfMapping CreateEntityMethod-Custom Owner Attachment when Owner type is an IProject and the view data owner should be Project
			}
			else if (parentEntity is IElement)
			{
				IElement owner = (IElement)parentEntity;
				resultEntity = new ReqIfMapping(session);
				resultEntity.Instance.Parent = owner;
			}
			else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recursing on the wrapped instance lets a wrapper around a Project or IElement
				// reach the matching branch above.
				resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return resultEntity;
		}
/* Do not remove or change this comment. Custom code outside the markers will be lost. */
//custom-code-end: ReqIfMappingViewDataService, CopyFromEntityMethod
	}
}
