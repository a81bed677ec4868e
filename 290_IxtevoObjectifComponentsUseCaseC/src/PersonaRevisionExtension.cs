using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    ///<summary>Extension methods to fetch the revision ones or a list of revisions of Persona</summary>
    public static class PersonaRevisionExtension
    {
        ///<summary>Get instance of Persona with given revisionpoint</summary>
        ///<param name="wrapper">Instance of Persona</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="revisionPointId">Id of revisionpoint in question</param>
        public static PersonaRevision GetRevisionByRevisionPointId(this Persona wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero marks an unset revision point and is rejected.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // The element revision type is shared with other domain elements. Only an exact
            // SubtypeName match for Persona is wrapped, and otherwise the result is null.
            IDomainElementRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")
            {
                return new PersonaRevision(session, revisionByRevisionPointId);
            }
            return null;
        }
        
        ///<summary>Get list of instances of Persona that are within given time range</summary>
        ///<param name="wrapper">Instance of Persona</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="startRevisionTime">Start of revision time range</param>
        ///<param name="endRevisionTime">End of revision time range</param>
        ///<returns>List of revisions of Persona within given range, specifically for this element. Empty list if no revisions were found.</returns>
        public static IList<PersonaRevision> GetRevisionsByRevisionTime(this Persona wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal bounds are allowed. Only start later than end is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // Built fresh on each call, so the caller owns it.
            IList<PersonaRevision> list = new List<PersonaRevision>();
            // A missing instance gives an empty list, so callers need no null check on the result.
            if (wrapper.Instance == null)
            {
                return list;
            }
            // Keeps only Persona revisions, in the order returned by the query, each tied to the
            // given session.
            foreach (IDomainElementRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IDomainElementRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona"))
            {
                list.Add(new PersonaRevision(session, item));
            }
            return list;
        }
    }
}
