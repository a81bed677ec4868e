namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions {

  using System;
  using System.Collections.Generic;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.RiaFramework.RiaServices;
  using ReportingComponent.ReportingEntityWrapper;

  /// <summary>
  /// Looks up dashboard revisions from a current dashboard wrapper, by revision point or by time
  /// span.
  /// </summary>
  public static class DashBoardRevisionExtension {

    /// <returns>DashBoardRevision</returns>
    /// <param name="wrapper">DomainEntityWrapper on which the extension method is called.</param>
    /// <param name="session">RiaSession which is needed for revision queries.</param>
    /// <param name="revisionPointId">RevisionPointId at which the revision of the wrapper is to be found.</param>
    /// <generated>
    /// Returns the wrapper revision at the revision point id.
    /// </generated>
    public static DashBoardRevision GetRevisionByRevisionPointId(this DashBoard wrapper, RiaSession session, long revisionPointId) {
      // These checks throw ArgumentException, not ArgumentNullException, so callers catching by
      // type must catch the base exception.
      if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
      // A revision point id of zero is treated as "not set" and rejected rather than looked up.
      if (revisionPointId == default(long)) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // The revision found is wrapped only if its subtype is still the dashboard type; otherwise,
      // or if none exists at that point, the result is null.
      if ((revision != null) && (revision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")) {
        return new DashBoardRevision(session, revision);
      }
      return null;
    }

    /// <returns>IList&lt;DashBoardRevision&gt;</returns>
    /// <param name="wrapper">DomainEntityWrapper on which the extension method is called.</param>
    /// <param name="session">RiaSession which is needed for revision queries.</param>
    /// <param name="startRevisionTime">Start of the time interval in which revisions shall be found. Inclusive.</param>
    /// <param name="endRevisionTime">End of the time interval in which revisions shall be found. Exclusive.</param>
    /// <generated>
    /// Returns all revisions of the wrapper in a given interval.
    /// </generated>
    public static IList<DashBoardRevision> GetRevisionsByRevisionTime(this DashBoard wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
      if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
      // Equal start and end are allowed. With an inclusive start and an exclusive end, such a span
      // normally matches nothing.
      if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      IList<DashBoardRevision> result = new List<DashBoardRevision>();
      // Unlike the lookup by revision point, a wrapper without an instance gives an empty list
      // here instead of failing.
      if (wrapper.Instance == null) return result;
      foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)) {
        // Revisions whose subtype differs are skipped, so the list may hold fewer entries than the
        // stored history in the span.
        if (revision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard") {
          result.Add(new DashBoardRevision(session, revision));
        }
      }
      return result;
    }

  }

}
