using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    ///<summary>Extension methods to fetch the revision ones or a list of revisions of PersonaNode</summary>
    public static class PersonaNodeRevisionExtension
    {
        ///<summary>Get instance of PersonaNode with given revisionpoint</summary>
        ///<param name="wrapper">Instance of PersonaNode</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="revisionPointId">Id of revisionpoint in question</param>
        public static PersonaNodeRevision GetRevisionByRevisionPointId(this PersonaNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero means no revision point was chosen and throws before the query.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // Diagram-node revisions are shared across node kinds. The cast exposes SubtypeName,
            // and only the PersonaNode subtype is wrapped, with null returned otherwise.
            IAbstractDiagramNodeRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")
            {
                return new PersonaNodeRevision(session, revisionByRevisionPointId);
            }
            return null;
        }
        
        ///<summary>Get list of instances of PersonaNode that are within given time range</summary>
        ///<param name="wrapper">Instance of PersonaNode</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="startRevisionTime">Start of revision time range</param>
        ///<param name="endRevisionTime">End of revision time range</param>
        ///<returns>List of revisions of PersonaNode within given range, specifically for this element. Empty list if no revisions were found.</returns>
        public static IList<PersonaNodeRevision> GetRevisionsByRevisionTime(this PersonaNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal times form a valid range. Only a start later than the end is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // A new list per call, so the caller may modify it.
            IList<PersonaNodeRevision> list = new List<PersonaNodeRevision>();
            // If the instance is missing, an empty list is returned and no query is made.
            if (wrapper.Instance == null)
            {
                return list;
            }
            // Drops revisions of other node kinds, so the count can be below the query's count.
            // Order is kept.
            foreach (IAbstractDiagramNodeRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IAbstractDiagramNodeRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode"))
            {
                list.Add(new PersonaNodeRevision(session, item));
            }
            return list;
        }
    }
}
