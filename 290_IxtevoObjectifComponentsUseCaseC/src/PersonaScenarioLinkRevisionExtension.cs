/*
 * Reads back earlier revisions of a PersonaScenarioLink wrapper within a RiaSession, one at a
 * given revision point or all of those inside a time range. The wrapper's Instance returns edge
 * revisions, and the methods keep only those whose SubtypeName is exactly the full name of
 * PersonaScenarioLink, wrapping each as a PersonaScenarioLinkRevision with the caller's session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
  public static class PersonaScenarioLinkRevisionExtension
  {

    /// <summary>
    /// Gives back null instead of throwing when no revision exists at that point or its subtype
    /// name differs from this wrapper type's.
    /// </summary>
    public static PersonaScenarioLinkRevision GetRevisionByRevisionPointId(this PersonaScenarioLink wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // Zero marks an unset id and is rejected; every other value goes to the lookup.
      if (revisionPointId == 0)
        {
          throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
        }

      IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      if (revision != null && revision.SubtypeName == typeof(PersonaScenarioLink).FullName)
        {
          return new PersonaScenarioLinkRevision(session, revision);
        }
      return null;
    }

    public static IList<PersonaScenarioLinkRevision> GetRevisionsByRevisionTime(this PersonaScenarioLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      if (startRevisionTime > endRevisionTime)
        {
          throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
        }

      IList<PersonaScenarioLinkRevision> list = new List<PersonaScenarioLinkRevision>();
      
      // An absent Instance returns the still-empty list rather than an exception.
      if (wrapper.Instance == null)
        {
          return list;
        }

      // The subtype filter runs lazily while the loop enumerates, and order is kept as the
      // Instance gives it.
      foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(PersonaScenarioLink).FullName))
        {
          list.Add(new PersonaScenarioLinkRevision(session, elementRevision));
        }
      return list;
    }


  }
}
