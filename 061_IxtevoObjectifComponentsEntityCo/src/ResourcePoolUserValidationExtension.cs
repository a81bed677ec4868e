/*
 * Validates a resource pool user that is not deleted. It returns the entity-deleted key when
 * either the owner or the user reference is missing, and an empty string otherwise.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class ResourcePoolUserValidationExtension : EntityExtensionBase<ResourcePoolUser>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, ResourcePoolUser user)
    {
      if (user.IsEntityDeleted)
        return string.Empty;

      if (user.Owner == null)
        return "MultiUserException_EntityDeleted";

      if (user.User == null)
        return "MultiUserException_EntityDeleted";
      
      return string.Empty;
    }
  }
}
