/*
 * Provides revision access for UseCaseDiagramReference wrappers. The caller supplies a session,
 * and either a revision point id or a start and end time. The methods ask the wrapper's Instance
 * for matching entity revisions. They keep those tagged with the UseCaseDiagramReference subtype
 * name and return them as UseCaseDiagramReferenceRevision objects created with that session. A
 * non-matching subtype is treated like an absent revision.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions {
  public static class UseCaseDiagramReferenceRevisionExtension {
    /// <summary>
    /// Get UseCaseDiagramReferenceRevision by RevisionPointId
    /// </summary>
    /// <param name="wrapper">DomainEntityWrapper</param>
    /// <param name="session">Riasession</param>
    /// <param name="revisionPointId">RevisionPointId Id</param>
    /// <returns>UseCaseDiagramReferenceRevision</returns>
    public static UseCaseDiagramReferenceRevision GetRevisionByRevisionPointId(this UseCaseDiagramReference wrapper, RiaSession session, long revisionPointId) {
      // A null wrapper or session is reported through ArgumentException, with the parameter name
      // as the second argument.
      if (wrapper == null) {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }
      if (session == null) {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }
      if (revisionPointId == 0) {
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
      }
      // The lookup result may be null. That case falls through to the null return below without
      // throwing.
      var entityRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // The comparison is an exact, case-sensitive string match against the full type name.
      if (entityRevision != null && entityRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference") {
        return new UseCaseDiagramReferenceRevision(session, entityRevision);
      }
      return null;
    }

    /// <summary>
    /// Get Changed instances by time
    /// </summary>
    /// <param name="wrapper">DomainEntityWrapper</param>
    /// <param name="session">Riasession</param>
    /// <param name="startRevisionTime">Start Revisiontime</param>
    /// <param name="endRevisionTime">End Revisiontime</param>
    /// <returns>Changed instances</returns>
    public static IList<UseCaseDiagramReferenceRevision> GetRevisionsByRevisionTime(this UseCaseDiagramReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
      if (wrapper == null) {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }
      if (session == null) {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }
      // Validation runs before the list is created, so an inverted range never yields a partial
      // result.
      if (startRevisionTime > endRevisionTime) {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<UseCaseDiagramReferenceRevision> retval = new List<UseCaseDiagramReferenceRevision>();
      // A missing instance yields an empty, writable list. Callers can add to it without a null
      // check.
      if (wrapper.Instance == null) {
        return retval;
      }
      foreach (var entityRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagramReference")) {
        retval.Add(new UseCaseDiagramReferenceRevision(session, entityRevision));
      }
      return retval;
    }
  }
}
#pragma warning restore 1591
