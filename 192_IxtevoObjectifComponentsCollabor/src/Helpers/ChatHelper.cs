/*
 * Builds a chat's recipient id list and a text key for the chat from an IChatView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Helpers
{
  public static class ChatHelper
  {
    public static List<string> GetRecipientIds(IChatView chat)
    {
      IActiveDatabaseUser? currentDbUser = ApplicationService.ActiveDatabaseUser;
      // The active user is left out of the direct chat users only; ids from project group members
      // are added without that filter, so the active user can still come in through a group.
      List<string> dbUserIds = chat.ChatUsers
        .Where(cu => !cu.DatabaseUserId.EqualsIgnoreVersion(currentDbUser!.EntityId))
        .Select(cu => cu.DatabaseUserId.Id).ToList();
      IEnumerable<string> dbUserIdsOfMembers = chat.ChatProjectGroups.SelectMany(cpg => cpg.DatabaseUserIds.Select(id => id.Id));
      dbUserIds.AddRange(dbUserIdsOfMembers);

      // Distinct drops a user who is both a direct user and a group member, or who is in several
      // groups.
      return dbUserIds.Distinct().ToList();
    }

    public static string GetChatId(IChatView chat)
    {
      if (chat.EntityId == null)
        return string.Empty;

      // Gives "type,id,version", for example type T, id 42 and version 3 give "T,42,3"; with no
      // entity id the result is an empty string.
      return String.Format("{0},{1},{2}",
        chat.EntityId.EntityTypeId, chat.EntityId.Id, chat.EntityId.Version);
    }
  }
}
