/*
 * Adds two extension methods on PersonaScenSpecializeUseCaseLink that look up stored revisions
 * through its underlying Instance and wrap each match as a
 * PersonaScenSpecializeUseCaseLinkRevision bound to the caller's session. One method fetches a
 * single revision by revision point id. The other gathers the revisions within a time range. Both
 * check their arguments first. Both keep only revisions whose SubtypeName equals this link type's
 * full name, so revisions of other subtypes held by the same instance are left out.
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
  public static class PersonaScenSpecializeUseCaseLinkRevisionExtension {
    /// <summary>
    /// Get PersonaScenSpecializeUseCaseLinkRevision by RevisionPointId
    /// </summary>
    /// <param name="wrapper">DomainEntityWrapper</param>
    /// <param name="session">Riasession</param>
    /// <param name="revisionPointId">RevisionPointId Id</param>
    /// <returns>PersonaScenSpecializeUseCaseLinkRevision</returns>
    public static PersonaScenSpecializeUseCaseLinkRevision GetRevisionByRevisionPointId(this PersonaScenSpecializeUseCaseLink wrapper, RiaSession session, long revisionPointId) {
      if (wrapper == null) {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }
      if (session == null) {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }
      // Zero counts as an unset id and is rejected with an ArgumentException. Any other value,
      // negative ones included, is passed on to the lookup.
      if (revisionPointId == 0) {
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
      }
      var entityRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // A missing revision and a revision of another subtype both give null, so a caller cannot
      // tell the two cases apart from the result.
      if (entityRevision != null && entityRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink") {
        return new PersonaScenSpecializeUseCaseLinkRevision(session, entityRevision);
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
    public static IList<PersonaScenSpecializeUseCaseLinkRevision> GetRevisionsByRevisionTime(this PersonaScenSpecializeUseCaseLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
      if (wrapper == null) {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }
      if (session == null) {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }
      // Equal start and end times pass this check. Only a start strictly later than the end is
      // rejected, for example a start of 10:00 with an end of 09:00.
      if (startRevisionTime > endRevisionTime) {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<PersonaScenSpecializeUseCaseLinkRevision> retval = new List<PersonaScenSpecializeUseCaseLinkRevision>();
      // With no underlying instance there is no history to search, so the method returns an empty
      // list rather than null.
      if (wrapper.Instance == null) {
        return retval;
      }
      // The filter keeps the order in which the instance yields its revisions, and each kept
      // revision gets its own wrapper sharing the caller's session.
      foreach (var entityRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink")) {
        retval.Add(new PersonaScenSpecializeUseCaseLinkRevision(session, entityRevision));
      }
      return retval;
    }
  }
}
#pragma warning restore 1591
