/*
 * Retrieves earlier revisions of a PersonaScenario wrapper through a RiaSession, either by
 * revision point id or over a range of revision times. Element revisions are read from the
 * wrapper's Instance, narrowed to those whose SubtypeName equals the full name of PersonaScenario,
 * and returned as PersonaScenarioRevision objects built with the caller's session.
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
  public static class PersonaScenarioRevisionExtension
  {

    /// <summary>
    /// The result is null both when nothing is found at that point and when the match has a
    /// different subtype.
    /// </summary>
    public static PersonaScenarioRevision GetRevisionByRevisionPointId(this PersonaScenario wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // Zero is the only value treated as unset.
      if (revisionPointId == 0)
        {
          throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
        }

      IDomainElementRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      if (revision != null && revision.SubtypeName == typeof(PersonaScenario).FullName)
        {
          return new PersonaScenarioRevision(session, revision);
        }
      return null;
    }

    public static IList<PersonaScenarioRevision> GetRevisionsByRevisionTime(this PersonaScenario wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // A start equal to the end passes this check; only a start after the end throws.
      if (startRevisionTime > endRevisionTime)
        {
          throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
        }

      IList<PersonaScenarioRevision> list = new List<PersonaScenarioRevision>();
      
      // With no Instance, the empty list is returned at once.
      if (wrapper.Instance == null)
        {
          return list;
        }

      // Results keep the Instance's order and share the session passed in.
      foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(PersonaScenario).FullName))
        {
          list.Add(new PersonaScenarioRevision(session, elementRevision));
        }
      return list;
    }


  }
}
