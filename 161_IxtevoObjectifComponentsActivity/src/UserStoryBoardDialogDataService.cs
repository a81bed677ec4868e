using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Implementation of <see cref="UserStoryBoardDialogData"/> loading.
    /// </summary>
    public class UserStoryBoardDialogDataService : EntityViewDataServiceBase<UserStoryBoardDialogData, UserStoryBoard>
    {
        /// <summary>
        /// Copies data from domain entity to view data.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="resultViewData">The result view data to fill in. Must NOT be null.</param>
        /// <param name="parentEntity">The parent domain entity. May be null.</param>
        /// <param name="sourceEntity">The source domain entity. May be null.</param>
        /// <param name="entityType">The type of entity to fetch</param>
        /// <param name="depth">The depth of children to load. 0 means none, negative value means recursive all</param>
        /// <param name="filter">The filter that should be applied when querying. May be null.</param>
        protected override void CopyFromEntity(RiaSession session, UserStoryBoardDialogData resultViewData, object parentEntity, UserStoryBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Unlike the board view data, this dialog shows the linked activity and leaves the
            // stereotype fields unfilled.
            if (sourceEntity != null)
            {
                // Instance is read without a null check, so every board reaching here must have
                // one.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Activity != null)
                {
                    resultViewData.ActivityId = EntityService.GetEntityId(session, sourceEntity.Activity);
                    resultViewData.ActivityName = sourceEntity.Activity.Name;
                }
                // The owner is the package first, then the pattern; with neither, the owner id
                // stays unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                    return;
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    return;
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies data from view data to domain entity.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="targetEntity">The target domain entity to fill. Must NOT be null.</param>
        /// <param name="sourceViewData">The source view data. Must NOT be null.</param>
        protected override void CopyToEntity(RiaSession session, UserStoryBoard targetEntity, UserStoryBoardDialogData sourceViewData)
        {
            // A board without a stereotype gets the project default for its type, taken from the
            // session's project rather than from the parent's element context.
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetProject().GetStereoTypeByType(session, targetEntity.GetType());
            }
            targetEntity.Instance.Name = sourceViewData.Name;
            // The activity is replaced on every save; an id that resolves to nothing sets it to
            // whatever QueryEntity returns for it.
            targetEntity.Activity = EntityService.QueryEntity<Activity>(session, sourceViewData.ActivityId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new domain entity.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>. Must NOT be null.</param>
        /// <param name="parentEntity">The parent domain entity. May be null.</param>
        /// <returns>A new domain entity.</returns>
        protected override UserStoryBoard CreateEntity(RiaSession session, object parentEntity)
        {
            UserStoryBoard entity = null;
            // Same order as in the board view data service: package, then pattern, then a generic
            // element, then unwrapping; a null parent throws on GetType.
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new UserStoryBoard(session);
                entity.Package = package;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                entity = new UserStoryBoard(session);
                entity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new UserStoryBoard(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Returns null when the parent matches none of the kinds above.
            return entity;
        }

    }
}
