/*
 * Rejects an edge part that is not deleted and has no unique element, returning a message key
 * about the diagram being changed by another user. Deleted parts, and parts that still have their
 * element, return an empty string.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class IAbstractUniqueEdgePartValidationExtension : EntityExtensionBase<IAbstractUniqueEdgePart>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, IAbstractUniqueEdgePart edgePart)
    {
      if (edgePart.IsEntityDeleted)
        return string.Empty;

      string errorMessage = "";

      if (edgePart.UniqueElement == null)
      {
        errorMessage += "_MESSAGE_|CoreComponent_Exceptions_DiagramModifiedByAnotherUser";
      }

      return errorMessage;
    }
  }
}
