/*
 * Maps ProjectUser entities to AssignableUserViewData. Reading an existing project user computes
 * its remaining relative availability and resolves its stereotype hierarchy. It also copies the
 * ids, login and full name from the linked user and database user, plus the owner id; a new one
 * records only its parent as owner. Writing back saves the entity without copying any view-data
 * field, and creation ties a new project user to a project or element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=AssignableUserViewData Entity=ProjectUser
    public class AssignableUserViewDataService : EntityViewDataServiceBase<AssignableUserViewData, ProjectUser>
    {
        protected override void CopyFromEntity(RiaSession session, AssignableUserViewData resultViewData, object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // AppGen ExtensionPoint=ClassCopyFromEntity Class=AssignableUserViewData
            // AppGen EndExtensionPoint

            if (sourceEntity != null)
            {
                // Calculation of availability.
                resultViewData.MaxAvailableRelativeAvailability = Math.Max(0, 1 - sourceEntity.MemberOfGroup.Sum(m => m.RelativeAvailability));
                // The same floor-at-zero rule applies as for groups. Memberships of 0.25 and 0.25
                // leave 0.5, any sum above 1 leaves 0, and a user in no group gets 1; the editable
                // value starts at this maximum.
                resultViewData.RelativeAvailability = resultViewData.MaxAvailableRelativeAvailability;

                // This runs only when sourceEntity is set, so a null source reaches the null
                // branch further down; a null stereotype still throws here.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            // AppGen ExtensionPoint=ClassCopyFromEntity Class=AssignableUserViewData
            // AppGen EndExtensionPoint

            if (sourceEntity != null)
            {
                // AppGen ExtensionPoint=PropsCopyFromEntity Class=AssignableUserViewData
                // AppGen EndExtensionPoint

                if (sourceEntity.User != null)
                {
                    // Database-user fields are filled only when both User and its DatabaseUser
                    // exist, while UserId needs only User; a missing link leaves the matching
                    // fields unset.
                    if (sourceEntity.User.DatabaseUser != null)
                    {
                        resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
                        resultViewData.DatabaseUserId = session.GetEntityId(sourceEntity.User.DatabaseUser);
                        resultViewData.DatabaseUserLogin = sourceEntity.User.DatabaseUser.Login;
                    }

                    resultViewData.UserId = session.GetEntityId(sourceEntity.User);
                }

                // AppGen ExtensionPoint=RefComponent Prop=DatabaseUser Type=AssignableUserViewData

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            // AppGen ExtensionPoint=NewEntity Class=AssignableUserViewData
            else if (parentEntity != null)
            {
                // With no project user yet, the parent's id is recorded as owner and no user
                // fields are set.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectUser targetEntity, AssignableUserViewData sourceViewData)
        {
            // Only persists the entity; no property of the view data is copied onto it here.
            session.SaveOrUpdate(targetEntity);

            // AppGen ExtensionPoint=PropsCopyToEntity Class=AssignableUserViewData
            // AppGen EndExtensionPoint
        }

        /// <summary>
        /// A Project parent becomes the new user's Project and an IElement parent adds it to its
        /// owned elements. A wrapper is unwrapped recursively, and anything else returns null.
        /// </summary>
        protected override ProjectUser CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectUser result = null;

            if (parentEntity is Project)
            {
                Project parent = (Project)parentEntity;
                result = new ProjectUser();
                result.Project = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new ProjectUser();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
