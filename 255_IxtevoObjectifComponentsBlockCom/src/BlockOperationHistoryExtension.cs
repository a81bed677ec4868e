using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// Revision history extension methods for BlockOperations.
  /// </summary>
  public static class BlockOperationHistoryExtension
  {
    /// <summary>
    /// Returns the revision history for the specified <code>wrapper</code> within the specified interval.
    /// </summary>
    /// <param name="wrapper">The specified wrapper. An ArgumentException is thrown if <code>wrapper</code> is <code>null</code>.</param>
    /// <param name="session">The session to use. An ArgumentException is thrown if <code>session</code> is <code>null</code>.</param>
    /// <param name="startRevisionTime">Start point in time, the search will be started.</param>
    /// <param name="endRevisionTime">End point in time, the search will finished.</param>
    /// <returns>An IList of AbstractDomainEntityRevisions.</returns>
    public static IList<BlockOperationRevision> GetRevisionsByRevisionTime(this BlockOperationRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      // ArgumentException is thrown, not ArgumentNullException. Callers catching the narrower type
      // will not catch it.
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }

      // Start equal to end is permitted. Only a reversed interval raises.
      if (startRevisionTime > endRevisionTime)
      {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<BlockOperationRevision> result = new List<BlockOperationRevision>();

      // If there is no underlying instance, an empty list is returned and no query is made.
      if (wrapper.Instance == null)
      {
        return result;
      }

      // Only BlockOperation revisions within the interval are wrapped. Other subtypes are filtered
      // out.
      foreach (var instance in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation"))
      {
        result.Add(new BlockOperationRevision(session, instance));
      }

      return result;
    }
  }
}
