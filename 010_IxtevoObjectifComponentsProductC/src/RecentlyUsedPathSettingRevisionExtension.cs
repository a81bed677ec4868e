using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappersRevisions
{
  /// <summary>
  /// Extension methods for RecentlyUsedPathSettingRevision class.
  /// </summary>
  public static class RecentlyUsedPathSettingRevisionExtension
  {
    /// <summary>
    /// Gets RecentlyUsedPathSettingRevision by revision point ID.
    /// </summary>
    /// <param name="wrapper">The DomainEntityWrapper which will be searched.</param>
    /// <param name="session">The RiaSession instance.</param>
    /// <param name="revisionPointId">The ID of the revision point to query.</param>
    /// <returns>The RecentlyUsedPathSettingRevision by selected revision point.</returns>
    /// <exception cref="System.ArgumentException">DomainEntityWrapper cannot be null. wrapper</exception>
    /// <exception cref="System.ArgumentException">RiaSession cannot be null. session</exception>
    /// <exception cref="System.ArgumentException">RevisionPointId is not set. revisionPointId</exception>
    public static RecentlyUsedPathSettingRevision GetRevisionByRevisionPointId(
      this RecentlyUsedPathSetting wrapper,
    RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }

      // Zero is treated as "not set", so revision point id 0 can never be queried; negative ids
      // pass this check.
      if (revisionPointId == 0)
      {
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
      }

      // The wrapper's Instance is used without a type check here, unlike the time-range query,
      // which first checks for IElement.
      var result = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // The revision found at that point may belong to another subtype; only an exact match on the
      // full subtype name is wrapped, and any other result gives null instead of an exception.
      if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.RecentlyUsedPathSetting")
      {
        return new RecentlyUsedPathSettingRevision(session, result);
      }

      return null;
    }




    /// <summary>
    /// Gets collection of RecentlyUsedPathSettingRevision objects by revision time.
    /// </summary>
    /// <param name="wrapper">The DomainEntityWrapper which will be searched.</param>
    /// <param name="session">The RiaSession instance.</param>
    /// <param name="startRevisionTime">The start of the revision time interval.</param>
    /// <param name="endRevisionTime">The end of the revision time interval.</param>
    /// <returns>The collection of RecentlyUsedPathSettingRevision objects.</returns>
    /// <exception cref="System.ArgumentException">DomainEntityWrapper cannot be null. wrapper</exception>
    /// <exception cref="System.ArgumentException">RiaSession cannot be null. session</exception>
    /// <exception cref="System.ArgumentException">Start revision time can't be bigger than end date. startRevisionTime</exception>
    public static IList<RecentlyUsedPathSettingRevision> GetRevisionsByRevisionTime(
    this RecentlyUsedPathSetting wrapper,
    RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }

      // Equal start and end times are allowed and describe a single instant.
      if (startRevisionTime > endRevisionTime)
      {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<RecentlyUsedPathSettingRevision> result = new List<RecentlyUsedPathSettingRevision>();

      // An unsaved instance is not an IElement and has no stored history, so an empty list comes
      // back instead of a service call.
      if (wrapper.Instance is IElement == false)
      {
        // instance was not saved, do not attempt to query
        return result;
      }

      var resultRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);

      // Revisions of other subtypes are dropped silently, so the list can be shorter than the
      // service result or empty; its order follows the service's order.
      foreach (var revision in resultRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.RecentlyUsedPathSetting"))
      {
        result.Add(new RecentlyUsedPathSettingRevision(session, revision));
      }

      return result;
    }
  }
}
