using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// Maps a bookmark of a presentation's generation settings between its entity and view data:
	/// the bookmark, the property it shows, the context element the property is read from and the
	/// navigation path from that element to the property.
	/// </summary>
	public class PowerPointBookmarkMappingViewDataService : EntityViewDataServiceBase<PowerPointBookmarkMappingViewData, PowerPointBookmarkMapping>
	{
		protected override void CopyFromEntity(RiaSession session, PowerPointBookmarkMappingViewData resultViewData, object parentEntity, PowerPointBookmarkMapping sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<object> contextNavigationPath = new List<object>();

			if (sourceEntity != null)
			{
				resultViewData.BookmarkName = sourceEntity.BookmarkName;
				resultViewData.BookmarkKind = sourceEntity.BookmarkKind;
				resultViewData.PropertyName = sourceEntity.PropertyName;
				resultViewData.PropertyKind = sourceEntity.PropertyKind;
				resultViewData.PropertyTypeKind = sourceEntity.PropertyTypeKind;
				resultViewData.CalculatedPropertyFullTypeName = sourceEntity.CalculatedPropertyFullTypeName;
				resultViewData.Parameter = sourceEntity.Parameter;

				// The context element's fields stay unset when the mapping has none.
				if (sourceEntity.ContextElement != null)
				{
					resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
					resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
					// The type the element is read as (its wrapper's where it has one), as the
					// select-property dialog names it.
					resultViewData.ContextElementTypeFullName = resultViewData.ContextElementId.EntityTypeId;
					if (sourceEntity.ContextElement.StereoType != null)
					{
						resultViewData.ContextElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextElement.StereoType);
						resultViewData.ContextElementStereoTypeName = sourceEntity.ContextElement.StereoType.Name;
					}
				}

				contextNavigationPath = sourceEntity.ContextNavigationPath;

				if (sourceEntity.PowerPointConfiguration != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PowerPointConfiguration);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			resultViewData.ContextNavigationPath = ViewDataServiceFactory.QueryViewDataCollection<PowerPointBookmarkMappingContextNavigationPathViewData>(session, contextNavigationPath, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, PowerPointBookmarkMapping targetEntity, PowerPointBookmarkMappingViewData sourceViewData)
		{
			// Name and stereotype are only filled when missing, as for the file references.
			if (targetEntity.Name == null)
				targetEntity.Name = string.Empty;

			if (targetEntity.StereoType == null)
				targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(PowerPointBookmarkMapping));

			targetEntity.BookmarkName = sourceViewData.BookmarkName;
			targetEntity.BookmarkKind = sourceViewData.BookmarkKind;
			targetEntity.PropertyName = sourceViewData.PropertyName;
			targetEntity.PropertyKind = sourceViewData.PropertyKind;
			targetEntity.PropertyTypeKind = sourceViewData.PropertyTypeKind;
			targetEntity.CalculatedPropertyFullTypeName = sourceViewData.CalculatedPropertyFullTypeName;
			targetEntity.Parameter = sourceViewData.Parameter;
			// A null id clears the context element.
			targetEntity.ContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);

			// The mapping is saved before its path, so a new one exists when its steps are
			// created under it.
			session.SaveOrUpdate(targetEntity);

			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ContextNavigationPath, sourceViewData.ContextNavigationPath);
		}

		protected override PowerPointBookmarkMapping CreateEntity(RiaSession session, object parentEntity)
		{
			PowerPointBookmarkMapping result = null;
			if (parentEntity is PowerPointConfiguration)
			{
				result = new PowerPointBookmarkMapping(session);
				result.PowerPointConfiguration = (PowerPointConfiguration) parentEntity;
			}
			else if (parentEntity is IElement)
			{
				result = new PowerPointBookmarkMapping(session);
				result.Instance.Parent = (IElement) parentEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			return result;
		}
	}
}
