/*
 * Validates a diagram edge that is not deleted against its join state. An edge with no join needs
 * both a source and a target. A persistent joined edge needs both a topmost shared part and a
 * common element. A failure yields a message key about the diagram being changed by another user.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public class IAbstractDiagramEdgeValidationExtension : EntityExtensionBase<IAbstractDiagramEdge>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, IAbstractDiagramEdge edge)
    {
      if (edge.IsEntityDeleted)
        return string.Empty;

      string errorMessage = "";

      // The two checks test opposite join states, None and not None. So at most one of them can
      // append, and the concatenated result never holds the key twice.
      if (edge.CurrentEdgeJoinKind == EdgeJoinKind.None)
      {
        if (edge.Source == null || edge.Target == null)
        {
          errorMessage += "_MESSAGE_|CoreComponent_Exceptions_DiagramModifiedByAnotherUser";
        }
      }

      // Joined edges that are not yet persistent skip this check entirely.
      if (edge.IsEntityPersistent && edge.CurrentEdgeJoinKind != EdgeJoinKind.None)
      {
        if (edge.TopmostSharedPart == null || edge.CommonElement == null)
        {
          errorMessage += "_MESSAGE_|CoreComponent_Exceptions_DiagramModifiedByAnotherUser";
        }
      }

      return errorMessage;
    }
  }
}
