/*
 * Rejects a user when another user in the same parent organization points at the same database
 * user. The check counts members in memory.
 */
using System.Linq;

using NHibernate;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class UserValidationExtension : EntityExtensionBase<User>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, User user)
    {
      if (user.IsEntityDeleted)
        return string.Empty;

      // The count includes the user itself, so a value of 1 is normal and 2 or more means a
      // duplicate. For example, two members with the same database user give 2 and fail.
      int numberOfUsersWithSameDatabaseUser = user.ParentOrganization.Users.Count(cur => cur.DatabaseUser == user.DatabaseUser);

      if (numberOfUsersWithSameDatabaseUser > 1)
        return string.Format("_MESSAGE_|UserValidationExtension_Validation_UserAlreadyExistsInOrganization|{0}", user.DatabaseUser.Login);

      return string.Empty;
    }
  }
}
