/*
 * Runs when a database user is deleted and detaches or removes everything tied to that user. It
 * walks the user's organization memberships down to project group memberships and removes them,
 * innermost first. It removes notification statuses and element locks. Chat messages and chat
 * users keep the user's name, and the chat user also keeps initials and photo, as plain copies
 * before the link is nulled. File check-outs held by the user are cleared. Two generic helpers
 * share one query shape: rows whose named property equals the user are loaded, then a per-type
 * action is applied to each.
 */
using System.Linq;

using NHibernate;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class DatabaseUserDeleteExtension : EntityExtensionBase<DatabaseUser>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Delete;
    }

    public override void OnDelete(ISession session, DatabaseUser databaseUser)
    {
      // Each level iterates a ToList snapshot, so any change the Remove calls make to these
      // collections does not disturb the enumeration in progress. Group memberships go before
      // their project user, and project users before their organization user.
      foreach (var user in databaseUser.OrganizationUsers.ToList())
      {
        foreach (var projectUser in user.ProjectUsers.ToList())
        {
          foreach (var projectGroupMember in projectUser.MemberOfGroup.ToList())
          {
            projectGroupMember.Remove();
          }

          projectUser.Remove();
        }

        user.Remove();
      }

      // The string is the mapped property name compared against the user. A wrong name fails only
      // when the criteria query runs.
      RemoveItems<ReceivingUserMessageNotificationStatus>(session, databaseUser, "ReceivedByUser", RemoveReceivingUserMessageNotificationStatus);

      UpdateItems<ChatMessage>(session, databaseUser, "SendByUser", UpdateChatMessage);

      UpdateItems<ChatUser>(session, databaseUser, "DatabaseUser", UpdateChatUser);

      // Locks are matched on the stored UserId value rather than on an entity reference, unlike
      // the other queries here.
      var elementLocks = session
        .CreateCriteria(typeof(ElementLock))
        .Add(Restrictions.Eq("UserId", databaseUser.Id))
        .List<ElementLock>();
      foreach (var elementLock in elementLocks)
      {
        elementLock.Remove();
      }

      var fileProducts = session
        .CreateCriteria(typeof(FileProduct))
        .Add(Restrictions.Eq("CheckOutUser", databaseUser))
        .List<FileProduct>();
      // All four check-out fields are reset together, so no file product is left half checked out
      // to a user who no longer exists.
      foreach (var fileProduct in fileProducts)
      {
        fileProduct.CheckOutUser = null;
        fileProduct.CheckOutDate = null;
        fileProduct.CheckOutPath = null;
        fileProduct.CheckOutComputer = null;
      }
    }

    /// <summary>
    /// Loads every TEntity whose keyProperty equals the user and hands each one to the callback.
    /// With no matches the callback never runs.
    /// </summary>
    private static void RemoveItems<TEntity>(ISession session, DatabaseUser databaseUser, string keyProperty, System.Action<TEntity> removeAction) where TEntity : class
    {
      var items = session.CreateCriteria<TEntity>().Add(Restrictions.Eq(keyProperty, databaseUser)).List<TEntity>();

      foreach (var item in items)
      {
        removeAction(item);
      }
    }

    /// <summary>
    /// Same query as RemoveItems, but the callback also receives the user so it can copy user data
    /// onto each row before unlinking it.
    /// </summary>
    private static void UpdateItems<TEntity>(ISession session, DatabaseUser databaseUser, string keyProperty, System.Action<TEntity, DatabaseUser> removeAction) where TEntity : class
    {
      var items = session.CreateCriteria<TEntity>().Add(Restrictions.Eq(keyProperty, databaseUser)).List<TEntity>();

      foreach (var item in items)
      {
        removeAction(item, databaseUser);
      }
    }

    private static void RemoveReceivingUserMessageNotificationStatus(ReceivingUserMessageNotificationStatus context)
    {
      var persistentStatus = context;

      // Rows that are not persistent are skipped and left untouched.
      if (!persistentStatus.IsEntityPersistent)
        return;

      persistentStatus.Remove();
    }

    private static void UpdateChatMessage(ChatMessage context, DatabaseUser databaseUser)
    {
      var chatMessage = context;
      if (!chatMessage.IsEntityPersistent)
        return;

      // The link is cleared, but the sender's full name is kept on the message so it stays
      // attributable after the user is gone.
      chatMessage.SendByUser = null;
      chatMessage.SendByUserFullName = databaseUser.FullName;
    }

    private static void UpdateChatUser(ChatUser context, DatabaseUser databaseUser)
    {
      var chatUser = context;
      if (!chatUser.IsEntityPersistent)
        return;

      chatUser.DatabaseUser = null;
      chatUser.DatabaseUserFullName = databaseUser.FullName;
      chatUser.DatabaseUserInitials = databaseUser.Initials;
      chatUser.Photo = databaseUser.Photo;
    }
  }
}
