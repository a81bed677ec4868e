using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// Revision history extension methods for BlockDiagrams.
  /// </summary>
  public static class BlockDiagramRevisionHistoryExtension
  {
    /// <summary>
    /// Returns the revision history for the specified <code>wrapper</code> within the specified interval.
    /// </summary>
    /// <param name="wrapper">The specified wrapper. An ArgumentException is thrown if <code>wrapper</code> is <code>null</code>.</param>
    /// <param name="session">The session to use. An ArgumentException is thrown if <code>session</code> is <code>null</code>.</param>
    /// <param name="startRevisionTime">Start point in time, the search will be started.</param>
    /// <param name="endRevisionTime">End point in time, the search will finished.</param>
    /// <returns>An IList of AbstractDomainEntityRevisions.</returns>
    public static IList<BlockDiagramRevision> GetRevisionsByRevisionTime(this BlockDiagramRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      // ArgumentException is thrown instead of ArgumentNullException. Callers catching the
      // narrower type will not see it.
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }

      // Equal start and end times are allowed, which gives a single-instant window. Only a
      // reversed interval is rejected.
      if (startRevisionTime > endRevisionTime)
      {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<BlockDiagramRevision> result = new List<BlockDiagramRevision>();

      // A wrapper without an underlying instance has no history. It gives an empty list rather
      // than an exception.
      if (wrapper.Instance == null)
      {
        return result;
      }

      // Each revision is cast to IDiagramElementRevision to read SubtypeName. Revisions of other
      // subtypes in the window are silently skipped.
      foreach (var instance in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))
      {
        result.Add(new BlockDiagramRevision(session, instance));
      }

      return result;
    }
  }
}
