namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
    using System;
    using System.Linq;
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
    /// Class <c>ExportChatDialogDataService</c> is the service-class for the <see cref="ExportChatDialogData"/>.
    ///
    /// Generated class - do <b>not</b> modify by hand.
    /// </summary>
    public class ExportChatDialogDataService : EntityViewDataServiceBase<ExportChatDialogData, Chat>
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
        protected override void CopyFromEntity(RiaSession session, ExportChatDialogData resultViewData, Object parentEntity, Chat sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // non-null domain object required as this is the way the creator knows how to copy things back (e.g. if a Window is closed)
                resultViewData.Name = sourceEntity.Name;

                //Optional automatic set the ViewData's owner from the parentEntity
                if (parentEntity != null)
                {
                    // The owner is set from the parent only when the chat is present.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Runs after CopyFromEntity, so a chat that already has a stored name keeps it.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ExportChatDialogData resultViewData, Object parentEntity, Chat sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The current user is needed to tell which participant is the other one.
            DatabaseUser currentUser = ServerExtensions.SessionExtension.GetDatabaseUser(session);

            if (sourceEntity != null && String.IsNullOrEmpty(resultViewData.Name))
            {
                // The first participant that is not the current user is picked, and a participant
                // with no database user also counts as the other one. For example, in a chat
                // between the current user and one colleague, the export takes the colleague's
                // name.
                ChatUser other = sourceEntity.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser == null || cu.DatabaseUser?.Id != currentUser.Id);
                // If every participant is the current user, or there are none, the name stays
                // empty.
                if (other != null)
                {
                    resultViewData.Name = other.DatabaseUserFullName;
                }
            }
        }
        #endregion
    }
}
