/*
 * Checks that a dependency relationship that is not deleted still has its owner, server element
 * and client element. The checks run in that order and return the same entity-deleted key for
 * whichever is missing first.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class IDependsRelationshipValidationExtension : EntityExtensionBase<IDependsRelationship>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, IDependsRelationship relationship)
    {
      if (relationship.IsEntityDeleted)
        return string.Empty;

      if (relationship.Owner == null)
        return "MultiUserException_EntityDeleted";

      if (relationship.ServerElement == null)
        return "MultiUserException_EntityDeleted";
      
      if (relationship.ClientElement == null)
        return "MultiUserException_EntityDeleted";

      return string.Empty;
    }
  }
}
