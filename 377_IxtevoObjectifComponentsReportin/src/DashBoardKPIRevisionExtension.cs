namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions {

  using System;
  using System.Collections.Generic;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.RiaFramework.RiaServices;
  using ReportingComponent.ReportingEntityWrapper;

  /// <summary>
  /// Key-figure counterpart of the dashboard lookups; results wrap only revisions whose subtype is
  /// the key-figure type.
  /// </summary>
  public static class DashBoardKPIRevisionExtension {

    /// <returns>DashBoardKPIRevision</returns>
    /// <param name="wrapper">DomainEntityWrapper on which the extension method is called.</param>
    /// <param name="session">RiaSession which is needed for revision queries.</param>
    /// <param name="revisionPointId">RevisionPointId at which the revision of the wrapper is to be found.</param>
    /// <generated>
    /// Returns the wrapper revision at the revision point id.
    /// </generated>
    public static DashBoardKPIRevision GetRevisionByRevisionPointId(this DashBoardKPI wrapper, RiaSession session, long revisionPointId) {
      if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
      // Rejects the zero revision point id, which stands for "not set".
      if (revisionPointId == default(long)) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // A null result means either that no revision exists at that point or that the revision
      // there has another subtype.
      if ((revision != null) && (revision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI")) {
        return new DashBoardKPIRevision(session, revision);
      }
      return null;
    }

    /// <returns>IList&lt;DashBoardKPIRevision&gt;</returns>
    /// <param name="wrapper">DomainEntityWrapper on which the extension method is called.</param>
    /// <param name="session">RiaSession which is needed for revision queries.</param>
    /// <param name="startRevisionTime">Start of the time interval in which revisions shall be found. Inclusive.</param>
    /// <param name="endRevisionTime">End of the time interval in which revisions shall be found. Exclusive.</param>
    /// <generated>
    /// Returns all revisions of the wrapper in a given interval.
    /// </generated>
    public static IList<DashBoardKPIRevision> GetRevisionsByRevisionTime(this DashBoardKPI wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
      if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
      // The start is inclusive and the end exclusive, so back-to-back spans sharing a boundary
      // never return the same revision twice.
      if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      IList<DashBoardKPIRevision> result = new List<DashBoardKPIRevision>();
      // A missing instance gives an empty list, not an exception.
      if (wrapper.Instance == null) return result;
      foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)) {
        if (revision.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI") {
          result.Add(new DashBoardKPIRevision(session, revision));
        }
      }
      return result;
    }

  }

}
