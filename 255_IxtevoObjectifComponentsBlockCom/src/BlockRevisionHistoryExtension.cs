using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// Revision history extension methods for Blocks.
  /// </summary>
  public static class BlockRevisionHistoryExtension
  {
    /// <summary>
    /// Returns the revision history for the specified <code>wrapper</code> within the specified interval.
    /// </summary>
    /// <param name="wrapper">The specified wrapper. An ArgumentException is thrown if <code>wrapper</code> is <code>null</code>.</param>
    /// <param name="session">The session to use. An ArgumentException is thrown if <code>session</code> is <code>null</code>.</param>
    /// <param name="startRevisionTime">Start point in time, the search will be started.</param>
    /// <param name="endRevisionTime">End point in time, the search will finished.</param>
    /// <returns>An IList of AbstractDomainEntityRevisions.</returns>
    public static IList<BlockRevision> GetRevisionsByRevisionTime(this BlockRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      // ArgumentException is thrown instead of ArgumentNullException. Handlers for the narrower
      // type will not catch it.
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }

      // Equal times are accepted. Only a start later than the end throws.
      if (startRevisionTime > endRevisionTime)
      {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<BlockRevision> result = new List<BlockRevision>();

      // An empty list is returned when there is no underlying instance. Callers may rely on never
      // getting null.
      if (wrapper.Instance == null)
      {
        return result;
      }

      // Only revisions whose SubtypeName is the Block type are wrapped. Others inside the interval
      // are dropped.
      foreach (var instance in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"))
      {
        result.Add(new BlockRevision(session, instance));
      }

      return result;
    }
  }
}
