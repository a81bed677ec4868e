using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
  /// <summary>
  /// Extension for revisions of CumulativeFlowDiagram.
  /// </summary>
  public static class CumulativeFlowDiagramRevisionExtension
  {
    /// <summary>
    /// Returns a Revision of CumulativeFlowDiagram for the provided revision point.
    /// </summary>
    /// <param name="wrapper">CumulativeFlowDiagram instance to obtain revision information from.</param>
    /// <param name="session">RiaSession that should be used to retrieve information.</param>
    /// <param name="revisionPointId">Id of the revision point that should be used to retrieve information.</param>
    /// <returns>Revision of CumulativeFlowDiagram for the provided revision point and instance.</returns>
    public static global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.CumulativeFlowDiagramRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
      {
        throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new global::System.ArgumentException("RiaSession cannot be null.", "session");
      }

      // Zero is treated as an unset revision point. Negative values are passed through to the
      // lookup.
      if (revisionPointId == 0)
      {
        throw new global::System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
      }

      // Unlike GetRevisionsByRevisionTime, this does not guard a null wrapper.Instance.
      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      // A revision point can resolve to an element of another subtype. That case, or no revision
      // at all, returns null instead of a wrongly typed wrapper.
      if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")
      {
        return new CumulativeFlowDiagramRevision(session, revision);
      }

      return null;
    }

    /// <summary>
    /// Returns a list of all Revisions of CumulativeFlowDiagram for the provided revision timeframe.
    /// </summary>
    /// /// <param name="wrapper">CumulativeFlowDiagram instance to obtain revision information from.</param>
    /// <param name="session">RiaSession that should be used to retrieve information.</param>
    /// <param name="startRevisionTime">Start of revision timeframe.</param>
    /// <param name="endRevisionTime">End of revision timeframe.</param>
    /// <returns>List of all Revisions of CumulativeFlowDiagram for the provided revision timeframe.</returns>
    public static global::System.Collections.Generic.IList<CumulativeFlowDiagramRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::System.DateTime startRevisionTime, global::System.DateTime endRevisionTime)
    {
      if (wrapper == null)
      {
        throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new global::System.ArgumentException("RiaSession cannot be null.", "session");
      }

      // Equal start and end times are allowed and describe a single instant.
      if (startRevisionTime > endRevisionTime)
      {
        throw new global::System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      var ret = new global::System.Collections.Generic.List<CumulativeFlowDiagramRevision>();

      // A wrapper with no instance yields an empty list, never null.
      if (wrapper.Instance == null)
        return ret;

      // Only revisions whose SubtypeName matches the CumulativeFlowDiagram type name exactly are
      // wrapped; all others are skipped.
      foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram"))
      {
        ret.Add(new CumulativeFlowDiagramRevision(session, revision));
      }

      return ret;
    }
  }
}
