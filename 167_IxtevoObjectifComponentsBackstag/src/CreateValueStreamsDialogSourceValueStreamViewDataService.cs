using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// View data service for <see cref="CreateValueStreamsDialogSourceValueStreamViewData"/> and <see cref="ValueStream"/>.
    /// </summary>
    	public class CreateValueStreamsDialogSourceValueStreamViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogSourceValueStreamViewData, ValueStream>
	{
		/// <summary>
		/// Copies the properties from an entity to it's view data class.
		/// </summary>
		/// <param name="session">A RiaSession object.</param>
		/// <param name="resultViewData">The result view data.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="sourceEntity">The source entity.</param>
		/// <param name="entityType">The entity type.</param>
		/// <param name="depth">The depth.</param>
		/// <param name="filter">The filter.</param>
		protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, CreateValueStreamsDialogSourceValueStreamViewData resultViewData, object parentEntity, ValueStream sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
                {

            // Both lists start empty and are never filled here, so the backlog and package
            // collections sent to the dialog always have no items.
            IEnumerable projectBacklogs = new List<IPackage>();
            IEnumerable projectPackages = new List<IPackage>();
            // parent data
            if (sourceEntity != null && sourceEntity.ValueStreamProject != null && sourceEntity.ValueStreamProject.StereoType != null)
            {
                // The hierarchy is only read when the value stream project has a stereotype.
                resultViewData.ValueStreamProjectStereoTypeHierarchy = sourceEntity.ValueStreamProject.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
			{
                // Grandchild counts are only looked up at depth 1; this method discards the
                // result, so the call affects nothing else in this method.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ValueStreamProject != null)
                {
                    resultViewData.ValueStreamProjectId = EntityService.GetEntityId(session, sourceEntity.ValueStreamProject);
                    resultViewData.ValueStreamProjectName = sourceEntity.ValueStreamProject.Name;
                }

                // Owner of an existing value stream comes from the entity itself; the parent
                // entity is used only when there is no source entity yet.
                if (sourceEntity.Owner != null)
           {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity this is a new record, so it is owned by the parent it will
                // be created under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // Both collections are built even when there is no source entity, so the dialog always
            // receives lists and never null.
            resultViewData.ProjectBacklogs = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogPackageViewData>(session, projectBacklogs, depth, filter);
            resultViewData.ProjectPackages = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogPackageViewData>(session, projectPackages, depth, filter);
        }
	}
}
