/*
 * Looks up past revisions of a PersonaScenarioRshp wrapper in a RiaSession, singly by revision
 * point id or in bulk by a time range. Dependency revisions come from the wrapper's Instance; only
 * those whose SubtypeName exactly equals the full name of PersonaScenarioRshp survive, each
 * wrapped as a PersonaScenarioRshpRevision bound to the same session.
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
  public static class PersonaScenarioRshpRevisionExtension
  {

    /// <summary>
    /// Returns null rather than throwing when there is no revision at the point or when the one
    /// found is of another subtype.
    /// </summary>
    public static PersonaScenarioRshpRevision GetRevisionByRevisionPointId(this PersonaScenarioRshp wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // Only zero fails this check; negative ids are passed through.
      if (revisionPointId == 0)
        {
          throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
        }

      IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      if (revision != null && revision.SubtypeName == typeof(PersonaScenarioRshp).FullName)
        {
          return new PersonaScenarioRshpRevision(session, revision);
        }
      return null;
    }

    public static IList<PersonaScenarioRshpRevision> GetRevisionsByRevisionTime(this PersonaScenarioRshp wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // For example, start 14:00 with end 13:00 throws, while equal start and end times are valid.
      if (startRevisionTime > endRevisionTime)
        {
          throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
        }

      IList<PersonaScenarioRshpRevision> list = new List<PersonaScenarioRshpRevision>();
      
      // The empty list comes back when the wrapper has no Instance.
      if (wrapper.Instance == null)
        {
          return list;
        }

      // Filtered revisions are wrapped in the order the Instance yields them.
      foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(PersonaScenarioRshp).FullName))
        {
          list.Add(new PersonaScenarioRshpRevision(session, elementRevision));
        }
      return list;
    }


  }
}
