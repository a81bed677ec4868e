/*
 * Decides whether a user may use a stereotype within a project or organization element. The
 * decision rests on the access kind that the stereotype access scope reports for the element id,
 * the session's user id and the stereotype id as a string. The two HasStereoTypeAccessKind
 * overloads share the same lookup and comparison, and one of them also returns the looked-up kind.
 * The Create helpers fix the expected kind to Create, and the Assert helper turns a false result
 * into an exception.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using RiaAccessScope = Ixtevo.RiaFramework.RiaServices.AccessScope.AccessScope;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
  public static class StereotypeRightsExtensions
  {
    /// <summary>
    /// Throws a plain System.Exception whose message is the text InsufficientAccessRightsException,
    /// so a catch block must target Exception to catch it.
    /// </summary>
    public static void AssertStereoTypeHasCreateAccessKind(this IElement contextProjectOrOrganization, RiaSession session, IStereoType targetStereoType)
    {
      if (!HasStereoTypeCreateAccessKind(contextProjectOrOrganization, session, targetStereoType))
      {
        throw new Exception("InsufficientAccessRightsException");
      }
    }

    public static bool HasStereoTypeCreateAccessKind(this IElement contextProjectOrOrganization, RiaSession session, IStereoType targetStereoType)
    {
      return HasStereoTypeAccessKind(contextProjectOrOrganization, session, targetStereoType, AccessKind.Create);
    }

    public static bool HasStereoTypeCreateAccessKind(this IElement contextProjectOrOrganization, RiaSession session, IStereoType targetStereoType, out AccessKind existingAccessKind)
    {
      return HasStereoTypeAccessKind(contextProjectOrOrganization, session, targetStereoType, AccessKind.Create, out existingAccessKind);
    }

    public static bool HasStereoTypeAccessKind(
      this IElement contextProjectOrOrganization,
      RiaSession session,
      IStereoType targetStereoType,
      AccessKind expectedAccessKind)
    {
      // A missing session, context or stereotype gives false before any lookup, so no scope is
      // queried.
      if (session == null ||
          contextProjectOrOrganization == null ||
          targetStereoType == null)
      {
        return false;
      }

      // If we can't find the access info then means stereotype is not important. Stereotype component maybe not installed so return default.

      var currentStereoTypeAccessKind = RiaAccessScope.StereoTypeAccessScope == null ?
        StereoTypeAccessInfo.DefaultHierarchyAccessInfo :
        RiaAccessScope.StereoTypeAccessScope.GetAccessKind(contextProjectOrOrganization.Id, session.SessionInfo.UserId, targetStereoType.Id.ToString());

      // Expected None passes when the current kind is None or All, and NotDefined needs an exact
      // match. For any other expected kind, a current kind of None passes; otherwise the current
      // and expected kinds must share at least one bit.
      switch (expectedAccessKind)
      {
        case AccessKind.None:
          return currentStereoTypeAccessKind == AccessKind.None || currentStereoTypeAccessKind == AccessKind.All;
        case AccessKind.NotDefined:
          return currentStereoTypeAccessKind == AccessKind.NotDefined;
        default:
          // Example: expecting Create while the scope reports a kind with no bit in common with
          // Create makes the AND zero, so the result is false unless that kind is None.
          return currentStereoTypeAccessKind == AccessKind.None || (currentStereoTypeAccessKind & expectedAccessKind) > 0;
      }
    }

    public static bool HasStereoTypeAccessKind(
      this IElement contextProjectOrOrganization,
      RiaSession session,
      IStereoType targetStereoType,
      AccessKind expectedAccessKind,
      out AccessKind currentStereoTypeAccessKind)
    {
      // Set before the null checks so that the out value is None whenever the method returns false
      // early.
      currentStereoTypeAccessKind = AccessKind.None;

      if (session == null ||
          contextProjectOrOrganization == null ||
          targetStereoType == null)
      {
        return false;
      }

      // If we can't find the access info then means stereotype is not important. Stereotype component maybe not installed so return default.

      currentStereoTypeAccessKind = RiaAccessScope.StereoTypeAccessScope == null ?
        StereoTypeAccessInfo.DefaultHierarchyAccessInfo :
        RiaAccessScope.StereoTypeAccessScope.GetAccessKind(contextProjectOrOrganization.Id, session.SessionInfo.UserId, targetStereoType.Id.ToString());

      // Same comparison as the overload without an out parameter; a change here must be mirrored
      // there so both overloads give the same answer.
      switch (expectedAccessKind)
      {
        case AccessKind.None:
          return currentStereoTypeAccessKind == AccessKind.None || currentStereoTypeAccessKind == AccessKind.All;
        case AccessKind.NotDefined:
          return currentStereoTypeAccessKind == AccessKind.NotDefined;
        default:
          return currentStereoTypeAccessKind == AccessKind.None || (currentStereoTypeAccessKind & expectedAccessKind) > 0;
      }
    }
  }
}
