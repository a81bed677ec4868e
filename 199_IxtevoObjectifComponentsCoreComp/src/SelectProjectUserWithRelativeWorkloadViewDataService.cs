using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of SelectProjectUserWithRelativeWorkloadViewData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached SelectProjectUserWithRelativeWorkloadViewData with data from the entity.
    /// The export method is called to transfer data from the detached SelectProjectUserWithRelativeWorkloadViewData to the entity.
    /// </remarks>
    public class SelectProjectUserWithRelativeWorkloadViewDataService : EntityViewDataServiceBase<SelectProjectUserWithRelativeWorkloadViewData, ProjectUser>
    {
        /// <summary>
        /// Copies user identity fields for one project user. Each level of the User and
        /// DatabaseUser chain is checked for null, so missing links leave their fields unset
        /// instead of throwing.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectProjectUserWithRelativeWorkloadViewData resultViewData, object parentEntity, ProjectUser sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
            // Working time is always set to 100, whatever the entity holds, even when the source
            // entity is null.
            resultViewData.WorkingTime = 100L;

            if (sourceEntity is object)
            {
                if (sourceEntity.User is object)
                {
                    if (sourceEntity.User.DatabaseUser is object)
                    {
                        resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
                        resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
                    }
                    // UserId is set even when DatabaseUser is null, so it can be present while the
                    // database user fields are empty.
                    resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
                }

                if (sourceEntity.Owner is object)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity is object)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies all properties from the view data to the entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProjectUser targetEntity, SelectProjectUserWithRelativeWorkloadViewData sourceViewData)
        {
            // Without a linked User the database user choice is dropped, but the entity is still
            // saved.
            if (targetEntity.User is object)
            {
                // The database user is looked up by the id in the view data and replaces the
                // current one.
                targetEntity.User.DatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUserId);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a project user under the given parent entity.
        /// </summary>
        /// <remarks>
        /// Assigns the new project user to a project parent entity, or adds it to the owned elements of any other element parent entity.
        /// </remarks>
        protected override ProjectUser CreateEntity(RiaSession session, object parentEntity)
        {
            // Returns null when the parent matches none of the three cases.
            ProjectUser result = null;

            if (parentEntity is Project)
            {
                var project = (Project)parentEntity;
                result = new ProjectUser();
                result.Project = project;
            }
            else if (parentEntity is IElement)
            {
                var iElement = (IElement)parentEntity;
                result = new ProjectUser();
                iElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method calls itself again, so nested wrappers are
                // unwrapped one level per call.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
