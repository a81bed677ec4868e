using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Read-only service for board states: only CopyFromEntity is overridden, so creating and
    /// saving are left to the base class.
    /// </summary>
    public class UserStoryBoardStateViewDataService : EntityViewDataServiceBase<UserStoryBoardStateViewData, IState>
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
        protected override void CopyFromEntity(RiaSession session, UserStoryBoardStateViewData resultViewData, object parentEntity, IState sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Icon, note, name, position and uuid are copied as they are, with no defaults for
                // missing values.
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.Uuid = sourceEntity.Uuid;
                // The state machine name is sent with its id so the screen can show it without a
                // second load.
                if (sourceEntity.StateMachine != null)
                {
                    resultViewData.StateMachineId = EntityService.GetEntityId(session, sourceEntity.StateMachine);
                    resultViewData.StateMachineName = sourceEntity.StateMachine.Name;
                }
                // The owner id is only set when an owner exists; otherwise OwnerEntityId keeps
                // whatever value it had.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            // When creating a new entity we want the parent entity id.
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
