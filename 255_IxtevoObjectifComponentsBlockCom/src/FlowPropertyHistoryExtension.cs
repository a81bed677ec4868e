using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// Revision history extension methods for FlowProperties.
  /// </summary>
  public static class FlowPropertyHistoryExtension
  {
    /// <summary>
    /// Returns the revision history for the specified <code>wrapper</code> within the specified interval.
    /// </summary>
    /// <param name="wrapper">The specified wrapper. An ArgumentException is thrown if <code>wrapper</code> is <code>null</code>.</param>
    /// <param name="session">The session to use. An ArgumentException is thrown if <code>session</code> is <code>null</code>.</param>
    /// <param name="startRevisionTime">Start point in time, the search will be started.</param>
    /// <param name="endRevisionTime">End point in time, the search will finished.</param>
    /// <returns>An IList of AbstractDomainEntityRevisions.</returns>
    public static IList<FlowPropertyRevision> GetRevisionsByRevisionTime(this FlowPropertyRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      // ArgumentException is thrown, not ArgumentNullException. Handlers for the narrower type
      // miss it.
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }

      // Equal start and end times pass this check. Only a reversed range throws.
      if (startRevisionTime > endRevisionTime)
      {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<FlowPropertyRevision> result = new List<FlowPropertyRevision>();

      // No instance means no query and an empty result rather than null.
      if (wrapper.Instance == null)
      {
        return result;
      }

      // Only FlowProperty revisions are wrapped. Any revision with another SubtypeName is skipped.
      foreach (var instance in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty"))
      {
        result.Add(new FlowPropertyRevision(session, instance));
      }

      return result;
    }
  }
}
