/*
 * Looks up revisions of an ActDiagramRefinesUseCaseRshp wrapper, either one at a given revision
 * point or all of them in a time range. Each method checks its arguments and then reads generic
 * revisions from the wrapped Instance. It accepts a revision only if its SubtypeName is the full
 * name of the ActDiagramRefinesUseCaseRshp wrapper type. Each match is rewrapped as an
 * ActDiagramRefinesUseCaseRshpRevision bound to the given session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
    
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    public static class ActDiagramRefinesUseCaseRshpRevisionExtension
    {
    
    
        public static ActDiagramRefinesUseCaseRshpRevision GetRevisionByRevisionPointId(this ActDiagramRefinesUseCaseRshp wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // A revision point id of 0 is taken to mean "not set" and throws.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            var iRev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype test keeps a revision recorded for a different dependency kind from
            // being wrapped as this type; in that case, or when nothing is found, the result is
            // null.
            if (iRev != null && iRev.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp") 
                return new ActDiagramRefinesUseCaseRshpRevision(session, iRev);
            else
                return null;
        }
    
    
        public static System.Collections.Generic.IList<ActDiagramRefinesUseCaseRshpRevision> GetRevisionsByRevisionTime(this ActDiagramRefinesUseCaseRshp wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // The range is inclusive of a single instant: start equal to end is allowed.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            var returnList = new List<ActDiagramRefinesUseCaseRshpRevision>();
            // An empty list, not null, signals that there is nothing to search.
            if (wrapper.Instance == null)
                return returnList;
            // The filter runs before wrapping, so only matching revisions get a wrapper, and the
            // list keeps the order in which Instance returned them.
            foreach(IDomainDependencyRevision el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp"))
                returnList.Add(new ActDiagramRefinesUseCaseRshpRevision(session, el));
            return returnList;
        }
    }
}
