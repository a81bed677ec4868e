/*
 * Gives PersonaScenSpecializeUseCaseRshp two revision lookups: one by revision point id and one by
 * a time range. Each validates the wrapper, the session and the id or range, then asks the
 * underlying Instance for its history. It wraps only the revisions whose SubtypeName names this
 * relationship type, building each wrapper with the same session. Revisions of any other subtype
 * are dropped, so a lookup that finds only foreign subtypes gives null or an empty list.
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
  public static class PersonaScenSpecializeUseCaseRshpRevisionExtension {
    /// <summary>
    /// Get PersonaScenSpecializeUseCaseRshpRevision by RevisionPointId
    /// </summary>
    /// <param name="wrapper">DomainEntityWrapper</param>
    /// <param name="session">Riasession</param>
    /// <param name="revisionPointId">RevisionPointId Id</param>
    /// <returns>PersonaScenSpecializeUseCaseRshpRevision</returns>
    public static PersonaScenSpecializeUseCaseRshpRevision GetRevisionByRevisionPointId(this PersonaScenSpecializeUseCaseRshp wrapper, RiaSession session, long revisionPointId) {
      if (wrapper == null) {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }
      if (session == null) {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }
      // An id of 0 is taken to mean that no revision point was chosen, so the call fails before
      // any lookup is made.
      if (revisionPointId == 0) {
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
      }
      var entityRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // The subtype test matters because the instance lookup is not typed. A revision stored for
      // another wrapper type would otherwise be wrapped as the wrong kind.
      if (entityRevision != null && entityRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp") {
        return new PersonaScenSpecializeUseCaseRshpRevision(session, entityRevision);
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
    public static IList<PersonaScenSpecializeUseCaseRshpRevision> GetRevisionsByRevisionTime(this PersonaScenSpecializeUseCaseRshp wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) {
      if (wrapper == null) {
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      }
      if (session == null) {
        throw new ArgumentException("RiaSession cannot be null.", "session");
      }
      // The range is inclusive of the case start == end, which the check lets through. Only an
      // inverted range throws.
      if (startRevisionTime > endRevisionTime) {
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      }

      IList<PersonaScenSpecializeUseCaseRshpRevision> retval = new List<PersonaScenSpecializeUseCaseRshpRevision>();
      // This null check comes after argument validation, so bad arguments still throw even when
      // there is no instance.
      if (wrapper.Instance == null) {
        return retval;
      }
      // Revisions are filtered lazily through LINQ and then copied into retval, so the returned
      // list does not change if the source collection changes later.
      foreach (var entityRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp")) {
        retval.Add(new PersonaScenSpecializeUseCaseRshpRevision(session, entityRevision));
      }
      return retval;
    }
  }
}
#pragma warning restore 1591
