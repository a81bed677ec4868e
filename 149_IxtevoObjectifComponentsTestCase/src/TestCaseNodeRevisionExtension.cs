/*
 * Gives a test-case node wrapper two ways to reach its history: the revision at one revision
 * point, or all revisions within a time range. Each method checks its arguments and asks the
 * wrapped instance for revisions through the session. Only revisions whose SubtypeName equals the
 * full TestCaseNode type name are wrapped in a TestCaseNodeRevision.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions; 
using Ixtevo.Objectif.Components.EntityComponent.Entities; 
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper; 
using Ixtevo.RiaFramework.RiaServices; 
 
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions 
{ 
    public static class TestCaseNodeRevisionExtension 
    { 
        /// <summary> 
        /// 获取TestCaseNode在对应版本的实例 
        /// </summary> 
        public static TestCaseNodeRevision GetRevisionByRevisionPointId(this TestCaseNode wrapper, RiaSession session, long revisionPointId) 
        { 
            // A null wrapper or session raises ArgumentException rather than
            // ArgumentNullException, so callers must catch the more general type.
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // A revision point of 0 counts as not set and is rejected before any lookup.
            if (revisionPointId == 0) 
            { 
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId"); 
            } 
 
            // The result may belong to another subtype; the check below returns null in that case
            // as well as when nothing is found.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId); 
            if(revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode") 
            {
                return new TestCaseNodeRevision(session, revision); 
            } 
            return null; 
        } 
 
 
        /// <summary> 
        /// 获取TestCaseNode给定查询时间段内的所有修订信息 
        /// </summary> 
        public static IList<TestCaseNodeRevision> GetRevisionsByRevisionTime(this TestCaseNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
        { 
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // The range is checked for order only; a start equal to the end is accepted and passed
            // on unchanged.
            if (startRevisionTime > endRevisionTime) 
            { 
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime"); 
            } 
            IList<TestCaseNodeRevision> revisionList = new List<TestCaseNodeRevision>(); 
            // A wrapper with no instance yields an empty list, not null and not an exception.
            if (wrapper.Instance == null) 
            { 
                return revisionList; 
            } 
 
            // Filtering by SubtypeName drops revisions of other subtypes, so the list may hold
            // fewer entries than the underlying call returned.
            var revisions = from el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime) 
                            where el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode" 
                            select el; 
 
            foreach (var revision in revisions) 
            { 
                revisionList.Add(new TestCaseNodeRevision(session, revision)); 
            } 
            return revisionList; 
        }
    } 
} 
