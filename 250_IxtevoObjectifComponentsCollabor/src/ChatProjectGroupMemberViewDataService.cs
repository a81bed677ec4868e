namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent;
    using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;

    /// <summary>
    /// Class <c>ChatProjectGroupMemberViewDataService</c> is the service-class for the <see cref="ChatProjectGroupMemberViewData"/>.
    ///
    /// Generated class - do <b>not</b> modify by hand.
    /// </summary>
    public class ChatProjectGroupMemberViewDataService : EntityViewDataServiceBase<ChatProjectGroupMemberViewData, DatabaseUser>
    {
        #region copy from entity

        /// <summary>
        /// Copies the source entity <c>sourceEntity</c> to the target view data <c>resultViewData</c>.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="resultViewData">The target view data</param>
        /// <param name="parentEntity">The domain object that is the parent of the domain object the view data represents. May be <c>null</c>.</param>
        /// <param name="sourceEntity">The entity read from which the data is copied.</param>
        /// <param name="entityType">The type of the entity. May be used for polymorphic types to determine the actual type.</param>
        /// <param name="depth">The depth of the copy operation.</param>
        /// <param name="filter">The filter (if any) to use</param>
        protected override void CopyFromEntity(RiaSession session, ChatProjectGroupMemberViewData resultViewData, Object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The online flag is only looked up when the endpoint has online status turned on;
            // otherwise IsConnected keeps its default.
            if(sourceEntity != null && ServerExtensions.CurrentEndpoint.MessengerShowOnlineStatus)
            {
                // The SignalR lookup is keyed by the user's id as a string, so connections must be
                // registered under the same string form.
                resultViewData.IsConnected = CollaborationServices.SignalRServices.SignalRService.GetIsUserConnected(sourceEntity.Id.ToString());
            }
            if (sourceEntity != null)
            {
                // non-null domain object required as this is the way the creator knows how to copy things back (e.g. if a Window is closed)
                resultViewData.DatabaseUserFullName = sourceEntity.FullName;

                //Optional automatic set the ViewData's owner from the domain object
                if (sourceEntity.Owner != null)
                {
                    // The owner comes from the user's own Owner, not from the parent passed in.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                //Optional automatic set the ViewData's owner from the parentEntity
                if (parentEntity != null)
                {
                    // With no user, the owner falls back to the parent, so a blank row still
                    // belongs to its group.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        #endregion

        #region copy to entity
        /// <summary>
        /// Only the full name is written back, and the user is then saved at once.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, ChatProjectGroupMemberViewData sourceViewData)
        {
            //Copy "normal" properties
            targetEntity.FullName = sourceViewData.DatabaseUserFullName;

            session.SaveOrUpdate(targetEntity);
        }
        #endregion

        #region create entity
        /// <summary>
        /// Unwrapped parents go through the same path; a parent that is neither an element nor a
        /// wrapper gives null.
        /// </summary>
        protected override DatabaseUser CreateEntity(RiaSession session, Object parentEntity)
        {
            DatabaseUser resultDatabaseUser = null;
            if (parentEntity is IElement)
            {
                IElement p = (IElement)parentEntity;
                resultDatabaseUser = new DatabaseUser();
                // The new user is added to the parent element's owned elements.
                p.AddItemToOwnedElements(resultDatabaseUser);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                resultDatabaseUser = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultDatabaseUser;
        }
        #endregion
    }
}
