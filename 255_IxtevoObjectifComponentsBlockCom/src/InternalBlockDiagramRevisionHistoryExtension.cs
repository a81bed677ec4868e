using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// Revision history extension methods for InternalBlockDiagrams.
  /// </summary>
  public static class InternalBlockDiagramRevisionHistoryExtension
  {
    /// <summary>
    /// Returns the revision history for the specified <code>wrapper</code> within the specified interval.
    /// </summary>
    /// <param name="wrapper">The specified wrapper. An ArgumentException is thrown if <code>wrapper</code> is <code>null</code>.</param>
    /// <param name="session">The session to use. An ArgumentException is thrown if <code>session</code> is <code>null</code>.</param>
    /// <param name="startRevisionTime">Start point in time, the search will be started.</param>
    /// <param name="endRevisionTime">End point in time, the search will finished.</param>
    /// <returns>An IList of AbstractDomainEntityRevisions.</returns>
    public static IList<InternalBlockDiagramRevision> GetRevisionsByRevisionTime(this InternalBlockDiagramRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      // ArgumentException is thrown instead of ArgumentNullException. Catch blocks for the
      // narrower type will not see it.
      if (wrapper == null)
      {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }

      // An interval where start equals end is valid. Only a reversed interval throws.
      if (startRevisionTime > endRevisionTime)
      {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<InternalBlockDiagramRevision> result = new List<InternalBlockDiagramRevision>();

      // A wrapper with no instance gives an empty list, not null and not an exception.
      if (wrapper.Instance == null)
      {
        return result;
      }

      // The cast to IDiagramElementRevision exposes SubtypeName. Only InternalBlockDiagram
      // revisions are kept, so plain BlockDiagram revisions are excluded.
      foreach (var instance in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"))
      {
        result.Add(new InternalBlockDiagramRevision(session, instance));
      }

      return result;
    }
  }
}
