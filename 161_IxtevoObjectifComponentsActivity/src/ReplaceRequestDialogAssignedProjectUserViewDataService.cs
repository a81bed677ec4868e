/*
 * Builds the view data for a project user shown as assigned in a replace request dialog. Reading
 * sets the user id and owner id and nests the project user's availabilities one depth level lower.
 * Writing copies nothing from the view data and only saves the entity. CreateEntity attaches a new
 * project user to a project or an element, unwrapping domain entity wrappers.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ReplaceRequestDialogAssignedProjectUserViewDataService : RiaFramework.RiaServices.EntityViewDataServiceBase<ReplaceRequestDialogAssignedProjectUserViewData, ProjectUser>
    {
        protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, ReplaceRequestDialogAssignedProjectUserViewData resultViewData, object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Child view data is loaded one level shallower, clamped at zero: depth 3 gives 2,
            // depth 0 stays 0.
            var decreasedDepth = Math.Max(0, depth - 1);

            ProjectUser sourceUser = null;

            // sourceUser is the same object as sourceEntity and is used below for the
            // availabilities query.
            sourceUser = sourceEntity;
            if (sourceEntity != null)
            {
                resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
            }
            if (sourceEntity != null)
            {
                // Query child counts only at top-level to compute grand-child information.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                if (sourceEntity.Owner != null)
                {
                    // The owner id comes from the entity's Owner; for a new entry the parent's id
                    // is used instead.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }

            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        
        // Availabilities are queried only for an existing project user, after the ids are set.
        if (sourceUser != null)
            {
            resultViewData.ProjectUserAvailabilities = ViewDataServiceFactory.QueryViewData<ProjectUserAvailabilitiesViewData>(session, sourceUser, decreasedDepth, filter);
        }
    }

    /// <summary>
    /// No view data field is copied back; saving persists whatever state the entity already holds.
    /// </summary>
    protected override void CopyToEntity(RiaFramework.RiaServices.RiaSession session, ProjectUser targetEntity, ReplaceRequestDialogAssignedProjectUserViewData sourceViewData)
    {
            session.SaveOrUpdate(targetEntity);
        }

    protected override ProjectUser CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
            ProjectUser newEntity = null;
            // A project parent sets the Project reference directly; any other element adds the new
            // user to its owned elements; anything else returns null unless it is a wrapper.
            if (parentEntity is Project)
            {
                var project = (Project)parentEntity;
                newEntity = new ProjectUser();
                newEntity.Project = project;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                newEntity = new ProjectUser();
                element.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses with the wrapped instance so the project and element rules apply to it.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }

    }
}
