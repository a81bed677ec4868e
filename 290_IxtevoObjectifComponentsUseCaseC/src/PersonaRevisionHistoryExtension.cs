/*
 * Lists the revisions of a persona's underlying element that fall within a time range. The method
 * checks its arguments and asks the wrapped Instance for its revisions in the range. It keeps only
 * those whose SubtypeName is the full Persona wrapper type name and wraps each match in a new
 * PersonaRevision bound to the caller's session.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    public static class PersonaRevisionHistoryExtension
    {
        public static IList<PersonaRevision> GetRevisionsByRevisionTime(this PersonaRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal start and end times are accepted, and only a reversed range throws.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<PersonaRevision> ret = new List<PersonaRevision>();

            // With no Instance the method returns an empty list rather than null, so callers can
            // always enumerate the result.
            if (wrapper.Instance == null)
            {
                return ret;
            }

            foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona"))
            {
                ret.Add(new PersonaRevision(session, elementRevision));
            }

            return ret;
        }
    }
}
