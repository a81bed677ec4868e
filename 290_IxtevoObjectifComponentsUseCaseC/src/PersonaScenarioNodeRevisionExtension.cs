/*
 * Gets prior revisions of a PersonaScenarioNode wrapper through a RiaSession, either the single
 * revision at a revision point or all of those between two times. Node revisions come from the
 * wrapper's Instance; those whose SubtypeName is not the full name of PersonaScenarioNode are
 * dropped, and the rest become PersonaScenarioNodeRevision objects carrying the same session.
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
  public static class PersonaScenarioNodeRevisionExtension
  {

    /// <summary>
    /// A revision that exists but carries another subtype name is treated like a missing one, and
    /// null is returned.
    /// </summary>
    public static PersonaScenarioNodeRevision GetRevisionByRevisionPointId(this PersonaScenarioNode wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // Only zero is refused; negative ids are not checked here.
      if (revisionPointId == 0)
        {
          throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
        }

      IAbstractDiagramNodeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      if (revision != null && revision.SubtypeName == typeof(PersonaScenarioNode).FullName)
        {
          return new PersonaScenarioNodeRevision(session, revision);
        }
      return null;
    }

    public static IList<PersonaScenarioNodeRevision> GetRevisionsByRevisionTime(this PersonaScenarioNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // Equal start and end are accepted: start 08:00 with end 08:00 passes, and start 09:00 with
      // end 08:00 throws.
      if (startRevisionTime > endRevisionTime)
        {
          throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
        }

      IList<PersonaScenarioNodeRevision> list = new List<PersonaScenarioNodeRevision>();
      
      // Missing Instance: the empty list goes back instead of an exception.
      if (wrapper.Instance == null)
        {
          return list;
        }

      // Each kept revision is wrapped with the session given to this call.
      foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(PersonaScenarioNode).FullName))
        {
          list.Add(new PersonaScenarioNodeRevision(session, elementRevision));
        }
      return list;
    }


  }
}
