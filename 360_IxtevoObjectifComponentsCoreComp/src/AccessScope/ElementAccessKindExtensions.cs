/*
 * Checks whether a session holds a given access kind on the entity that an element resolves to,
 * either by throwing or by returning a boolean. Each Assert and Has wrapper fixes one AccessKind
 * and forwards to AssertAccessKind or HasAccessKind. Those two resolve the element's entity id
 * through EntityService and then ask that id whether it holds the required kind.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
  public static class ElementAccessKindExtensions
  {
    public static void AssertReadAccessKind(this IElement context, RiaSession session)
    {
      AssertAccessKind(context, session, AccessKind.Read);
    }

    public static void AssertWriteAccessKind(this IElement context, RiaSession session)
    {
      AssertAccessKind(context, session, AccessKind.Write);
    }

    public static void AssertCreateAccessKind(this IElement context, RiaSession session)
    {
      AssertAccessKind(context, session, AccessKind.Create);
    }

    public static void AssertDeleteAccessKind(this IElement context, RiaSession session)
    {
      AssertAccessKind(context, session, AccessKind.Delete);
    }

    public static bool HasCreateAccessKind(this IElement context, RiaSession session, out AccessKind existingAccessKind)
    {
      return HasAccessKind(context, session, AccessKind.Create, out existingAccessKind);
    }

    public static bool HasReadAccessKind(this IElement context, RiaSession session, out AccessKind existingAccessKind)
    {
      return HasAccessKind(context, session, AccessKind.Read, out existingAccessKind);
    }

    public static bool HasWriteAccessKind(this IElement context, RiaSession session, out AccessKind existingAccessKind)
    {
      return HasAccessKind(context, session, AccessKind.Write, out existingAccessKind);
    }

    /// <summary>
    /// A null context, or one for which no entity id is found, passes without throwing. Only a
    /// resolved id that lacks the required kind raises InsufficientAccessRightsException, which
    /// carries both the required kind and the id's current ElementAccessKind.
    /// </summary>
    public static void AssertAccessKind(this IElement context, RiaSession session, AccessKind requiredAccessKind)
    {
      var baseEntityId = context != null ? EntityService.GetEntityId(session, context) : null;
      if (baseEntityId != null && !baseEntityId.HasAccessKind(requiredAccessKind, false))
      {
        throw new InsufficientAccessRightsException(requiredAccessKind, baseEntityId.ElementAccessKind);
      }
    }

    /// <summary>
    /// Unlike AssertAccessKind, a null context or an unresolved id gives false here, with
    /// existingAccessKind left at None. Otherwise existingAccessKind is the id's ElementAccessKind,
    /// even when the result is false.
    /// </summary>
    public static bool HasAccessKind(this IElement context, RiaSession session, AccessKind requiredAccessKind, out AccessKind existingAccessKind)
    {
      existingAccessKind = AccessKind.None;
      if (context == null) { return false; }
      var baseEntityId = EntityService.GetEntityId(session, context);
      if (baseEntityId == null) { return false; }

      existingAccessKind = baseEntityId.ElementAccessKind;
      return baseEntityId.HasAccessKind(requiredAccessKind, false);
    }
  }
}
