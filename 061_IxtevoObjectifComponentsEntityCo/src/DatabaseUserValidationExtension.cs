/*
 * Validates a database user that is not deleted. The first check is cheap and in memory: the user
 * may have at most one organization user. The second queries the session for every database user
 * with the same Login. It fails if any result is a different instance from the one being
 * validated. Each failure returns a message key with the login appended after a pipe.
 */
using System.Linq;

using NHibernate;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class DatabaseUserValidationExtension : EntityExtensionBase<DatabaseUser>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, DatabaseUser user)
    {
      if (user.IsEntityDeleted)
        return string.Empty;

      if (user.OrganizationUsers.Count > 1)
        return string.Format("_MESSAGE_|DatabaseUserValidationExtension_OnlyOneOrganizationUserAllowed|{0}", user.Login);
      
      // The query can return the user being validated, so the next check looks only for results
      // other than that instance.
      var users = session.CreateCriteria<DatabaseUser>().Add(Restrictions.Eq("Login", user.Login)).List<DatabaseUser>();
      
      if (users.Any(dbUser => dbUser != user))
        return string.Format("_MESSAGE_|DatabaseUser_Validation_LoginIsNotUnique|{0}", user.Login);

      return string.Empty;
    }
  }
}
