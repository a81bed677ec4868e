/*
 * Checks that a communicates relationship that is not deleted still has its owner, actor and use
 * case. It returns the same entity-deleted key for whichever is missing first, so the caller
 * cannot tell which end is gone.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class ICommunicatesRelationshipValidationExtension : EntityExtensionBase<ICommunicatesRelationship>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, ICommunicatesRelationship relationship)
    {
      if (relationship.IsEntityDeleted)
        return string.Empty;
      
      if (relationship.Owner == null)
        return "MultiUserException_EntityDeleted";
      
      if (relationship.Actor == null)
        return "MultiUserException_EntityDeleted";
      
      if (relationship.UseCase == null)
        return "MultiUserException_EntityDeleted";

      return string.Empty;
    }
  }
}
