using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// Maps a dashboard between its DashBoard entity and the dialog that creates or edits it (name,
	/// description and the element view), and creates new dashboards under a package.
	/// </summary>
	public class DashBoardDialogDataService : EntityViewDataServiceBase<DashBoardDialogData, DashBoard>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardDialogData resultViewData, object parentEntity, DashBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Description = sourceEntity.Description;
				// The shared element fields are filled by the element view service from the same
				// entity.
				resultViewData.ElementView = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// For a new dashboard the element view is initialised from the parent.
				resultViewData.ElementView = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, DashBoard targetEntity, DashBoardDialogData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			if (sourceViewData.ElementView != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementView);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A dashboard is placed in a package; a wrapper parent is unwrapped and tried again, any
		/// other parent gives null.
		/// </summary>
		protected override DashBoard CreateEntity(RiaSession session, object parentEntity)
		{
			DashBoard result = null;
			if (parentEntity is IPackage)
			{
				result = new DashBoard(session);
				result.Parent = (IPackage) parentEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return result;
		}

		protected override DashBoard CreateEntity(RiaSession session, object parentEntity, DashBoardDialogData sourceViewData)
		{
			var result = base.CreateEntity(session, parentEntity, sourceViewData);
			// A stereotype chosen in the dialog wins; otherwise the global stereotype for
			// DashBoard is used.
			if (sourceViewData.ElementView != null && sourceViewData.ElementView.StereoTypeId != null)
			{
				result.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ElementView.StereoTypeId);
			}
			else
			{
				result.StereoType = session.GetGlobalStereoTypeByType(typeof(DashBoard));
			}

			return result;
		}
	}
}
