/*
 * Builds view data for a resource request and creates new requests. CopyFromEntity composes a
 * display name from the request's project, its work time in hours and its date range, and it
 * copies the stereotype and owner details. CreateEntity attaches a new request to a project or an
 * element, unwrapping wrapped parents first. CopyToEntity only persists the entity through the
 * session.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using System.Linq;

/// <summary>
/// Class that handles creation of <see cref="ResourceRequestViewData">viewdatas for node (RR)</see>.
/// Class is named what its view data is named + ViewDataService.
/// This class inherits from EntityViewDataServiceBase.
/// </summary>
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class ResourceRequestViewDataService : EntityViewDataServiceBase<ResourceRequestViewData, EntityComponent.Entities.ResourceRequest>
    {
        protected override void CopyFromEntity(RiaSession session, ResourceRequestViewData resultViewData, object parentEntity, EntityComponent.Entities.ResourceRequest sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }

                // Each bound falls back in order: first the request's own date, then the earliest
                // StartDate (or latest EndDate for dateTo) of the project's root activities, then
                // null when the project has no root activities.
                string dateFrom = sourceEntity.DateFrom.HasValue ? sourceEntity.DateFrom.Value.ToShortDateString()
                : sourceEntity.Project.RootActivities.Any() ? sourceEntity.Project.RootActivities.Min(act => act.StartDate).ToShortDateString() : null;
                string dateTo = sourceEntity.DateTo.HasValue ? sourceEntity.DateTo.Value.ToShortDateString()
                : sourceEntity.Project.RootActivities.Any() ? sourceEntity.Project.RootActivities.Max(act => act.EndDate).ToShortDateString() : null;

                // The work time is converted to hours and formatted with "N". For a project
                // "Alpha" with 12.5 hours, a culture with two decimals gives "Alpha 12.50 h (from
                // - to)". A null date prints as empty, so when both dates are missing the name
                // ends in "( - )".
                resultViewData.Name = string.Format("{0} {1} h ({2} - {3})", sourceEntity.Project.Name,
                    Ixtevo.Objectif.Components.UtilsComponent.Conversion.TickCalculator.ConvertTicksInTimeUnit(sourceEntity.WorkTime,
                    Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit.Hour, 288000000000L).ToString("N"), dateFrom, dateTo);
            }

            // sourceEntity will be null for a new element.

            if (sourceEntity != null)
            {
                // Without a stereotype, StereoTypeId and StereoTypeName stay unset.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // For a new element with no source, the owner id is taken from the parent entity
                // instead.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Nothing is copied from the view data. The target is only saved or updated in the
        /// session.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, EntityComponent.Entities.ResourceRequest targetEntity, ResourceRequestViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is none of the handled kinds. Project is tested before
        /// IElement, so a parent that matches both only gets its Project set and is not added as an
        /// owned element.
        /// </summary>
        protected override ResourceRequest CreateEntity(RiaSession session, object parentEntity)
        {
            ResourceRequest targetEntity = null;

            if (parentEntity is Project)
            {
                Project owningProject = (Project)parentEntity;

                targetEntity = new ResourceRequest();
                targetEntity.Project = owningProject;
            }
            else if (parentEntity is IElement)
            {
                IElement entity = (IElement)parentEntity;

                targetEntity = new ResourceRequest();

                entity.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses on the wrapped instance, so nested
                // wrappers are removed one level per call.
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return targetEntity;
        }
    }
}
