/*
 * Converts one step of a bookmark mapping's navigation path between entity and view data,
 * including its nested steps. CopyFromEntity copies the step's fields and owner id, then builds
 * view data for the child steps through ViewDataServiceFactory at the given depth. CopyToEntity
 * fills missing defaults, writes the fields and saves the step, then saves the child list against
 * the view data's list. CreateEntity attaches a new step to whichever kind of parent it receives.
 */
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
	/// Maps one step of a bookmark mapping's navigation path between its entity and view data; a
	/// step holds the next step, so a path is a chain of nested steps under the mapping.
	/// </summary>
	public class PowerPointBookmarkMappingContextNavigationPathViewDataService : EntityViewDataServiceBase<PowerPointBookmarkMappingContextNavigationPathViewData, PowerPointBookmarkMappingContextNavigationPath>
	{
		protected override void CopyFromEntity(RiaSession session, PowerPointBookmarkMappingContextNavigationPathViewData resultViewData, object parentEntity, PowerPointBookmarkMappingContextNavigationPath sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Starts as an empty list so that the child query at the end always gets a collection;
			// view data built without a step therefore gets an empty child list.
			IEnumerable<object> contextNavigationPath = new List<object>();

			if (sourceEntity != null)
			{
				resultViewData.NavigationProperty = sourceEntity.NavigationProperty;
				resultViewData.EntityOrWrapperTypeFullName = sourceEntity.EntityOrWrapperTypeFullName;
				resultViewData.SourceArtifactPropertyName = sourceEntity.SourceArtifactPropertyName;
				resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoTypeName;
				resultViewData.LocalizationKey = sourceEntity.LocalizationKey;

				contextNavigationPath = sourceEntity.ContextNavigationPath;

				// The owner is the mapping for the first step, the step before it for the others.
				if (sourceEntity.BookmarkMapping != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BookmarkMapping);
				}
				else if (sourceEntity.ParentContextNavigationPath != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentContextNavigationPath);
				}
			}
			else if (parentEntity != null)
			{
				// With no step, the owner id is the parent entity's id, whatever kind of entity
				// that parent is.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// The nested steps become view data of this same type, and depth and filter are passed
			// through unchanged.
			resultViewData.ContextNavigationPath = ViewDataServiceFactory.QueryViewDataCollection<PowerPointBookmarkMappingContextNavigationPathViewData>(session, contextNavigationPath, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, PowerPointBookmarkMappingContextNavigationPath targetEntity, PowerPointBookmarkMappingContextNavigationPathViewData sourceViewData)
		{
			// Name and stereotype are only filled when missing, as for the file references.
			if (targetEntity.Name == null)
				targetEntity.Name = string.Empty;

			if (targetEntity.StereoType == null)
				targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(PowerPointBookmarkMappingContextNavigationPath));

			// The five path fields are overwritten from the view data on every save, null values
			// included.
			targetEntity.NavigationProperty = sourceViewData.NavigationProperty;
			targetEntity.EntityOrWrapperTypeFullName = sourceViewData.EntityOrWrapperTypeFullName;
			targetEntity.SourceArtifactPropertyName = sourceViewData.SourceArtifactPropertyName;
			targetEntity.ContextStereoTypeName = sourceViewData.ContextStereoTypeName;
			targetEntity.LocalizationKey = sourceViewData.LocalizationKey;

			// The step is saved before its child list is saved with it as owner.
			session.SaveOrUpdate(targetEntity);

			// Reconciles the entity's nested steps with the view data's list, passing the step
			// itself as their owner.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ContextNavigationPath, sourceViewData.ContextNavigationPath);
		}

		protected override PowerPointBookmarkMappingContextNavigationPath CreateEntity(RiaSession session, object parentEntity)
		{
			PowerPointBookmarkMappingContextNavigationPath result = null;
			// A new step under a mapping is the first step of the path, and under another step it
			// is the next one. Under any other element, that element only becomes its instance's
			// Parent.
			if (parentEntity is PowerPointBookmarkMapping)
			{
				result = new PowerPointBookmarkMappingContextNavigationPath(session);
				result.BookmarkMapping = (PowerPointBookmarkMapping) parentEntity;
			}
			else if (parentEntity is PowerPointBookmarkMappingContextNavigationPath)
			{
				result = new PowerPointBookmarkMappingContextNavigationPath(session);
				result.ParentContextNavigationPath = (PowerPointBookmarkMappingContextNavigationPath) parentEntity;
			}
			else if (parentEntity is IElement)
			{
				result = new PowerPointBookmarkMappingContextNavigationPath(session);
				result.Instance.Parent = (IElement) parentEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A domain entity wrapper is unwrapped to its instance and the method runs again
				// on that instance. For example, a wrapper around a mapping ends in the first
				// branch. A parent that matches no branch gives null.
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			return result;
		}
	}
}
