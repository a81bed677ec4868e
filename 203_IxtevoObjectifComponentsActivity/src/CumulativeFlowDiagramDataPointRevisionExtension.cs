using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
  /// <summary>
  /// Extension for revisions of CumulativeFlowDiagramDataPoint.
  /// </summary>
  public static class CumulativeFlowDiagramDataPointRevisionExtension
  {
    /// <summary>
    /// Returns a Revision of CumulativeFlowDiagramDataPoint for the provided revision point.
    /// </summary>
    /// <param name="wrapper">CumulativeFlowDiagramDataPoint instance to obtain revision information from.</param>
    /// <param name="session">RiaSession that should be used to retrieve information.</param>
    /// <param name="revisionPointId">Id of the revision point that should be used to retrieve information.</param>
    /// <returns>Revision of CumulativeFlowDiagramDataPoint for the provided revision point and instance.</returns>
    public static global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.CumulativeFlowDiagramDataPointRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
      {
        throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new global::System.ArgumentException("RiaSession cannot be null.", "session");
      }

      // A revision point Id of zero means none was given and is rejected before any lookup.
      if (revisionPointId == 0)
      {
        throw new global::System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
      }

      // The Instance is not checked for null here, unlike in GetRevisionsByRevisionTime below.
      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      // A revision that exists but whose SubtypeName is not the data point type returns null, just
      // like a revision that is missing.
      if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint")
      {
        return new CumulativeFlowDiagramDataPointRevision(session, revision);
      }

      return null;
    }

    /// <summary>
    /// Returns a list of all Revisions of CumulativeFlowDiagramDataPoint for the provided revision timeframe.
    /// </summary>
    /// /// <param name="wrapper">CumulativeFlowDiagramDataPoint instance to obtain revision information from.</param>
    /// <param name="session">RiaSession that should be used to retrieve information.</param>
    /// <param name="startRevisionTime">Start of revision timeframe.</param>
    /// <param name="endRevisionTime">End of revision timeframe.</param>
    /// <returns>List of all Revisions of CumulativeFlowDiagramDataPoint for the provided revision timeframe.</returns>
    public static global::System.Collections.Generic.IList<CumulativeFlowDiagramDataPointRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::System.DateTime startRevisionTime, global::System.DateTime endRevisionTime)
    {
      if (wrapper == null)
      {
        throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }

      if (session == null)
      {
        throw new global::System.ArgumentException("RiaSession cannot be null.", "session");
      }

      // Equal times are allowed. Only a reversed range throws, and that is reported against
      // startRevisionTime.
      if (startRevisionTime > endRevisionTime)
      {
        throw new global::System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      var ret = new global::System.Collections.Generic.List<CumulativeFlowDiagramDataPointRevision>();

      // With no instance the method returns an empty list rather than null, so callers can iterate
      // the result directly.
      if (wrapper.Instance == null)
        return ret;

      // The exact-match filter on the type name drops revisions whose subtype changed, so the list
      // can be shorter than the full revision history.
      foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagramDataPoint"))
      {
        ret.Add(new CumulativeFlowDiagramDataPointRevision(session, revision));
      }

      return ret;
    }
  }
}
