/*
 * Adds two extension methods that turn a test-case attachment wrapper into revision wrappers: one
 * for a single revision point and one for every revision in a time range. Both check their
 * arguments first and then ask the wrapped instance for its revisions through the session. Only
 * revisions whose SubtypeName is the full TestCaseAttachRship type name are kept, and each is
 * wrapped in a new TestCaseAttachRshipRevision with the same session.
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
    public static class TestCaseAttachRshipRevisionExtension 
    { 
        /// <summary> 
        /// 获取TestCaseAttachRship在对应版本的实例 
        /// </summary> 
        public static TestCaseAttachRshipRevision GetRevisionByRevisionPointId(this TestCaseAttachRship wrapper, RiaSession session, long revisionPointId) 
        { 
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // Zero is taken to mean the revision point was never set; any other value, including a
            // negative one, goes on to the lookup.
            if (revisionPointId == 0) 
            { 
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId"); 
            } 
 
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId); 
            // A revision of another subtype, or no revision at all, gives null instead of a
            // wrapper.
            if(revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship") 
            {
                return new TestCaseAttachRshipRevision(session, revision); 
            } 
            return null; 
        } 
 
 
        /// <summary> 
        /// 获取TestCaseAttachRship给定查询时间段内的所有修订信息 
        /// </summary> 
        public static IList<TestCaseAttachRshipRevision> GetRevisionsByRevisionTime(this TestCaseAttachRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
        { 
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // Only the order is checked. Equal start and end times are accepted, while a start of
            // 10:00 with an end of 09:00 throws.
            if (startRevisionTime > endRevisionTime) 
            { 
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime"); 
            } 
            IList<TestCaseAttachRshipRevision> revisionList = new List<TestCaseAttachRshipRevision>(); 
            // With no underlying instance there is nothing to query, so an empty list is returned
            // instead of an exception.
            if (wrapper.Instance == null) 
            { 
                return revisionList; 
            } 
 
            // The query is deferred and runs once, when the loop below enumerates it.
            var revisions = from el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime) 
                            where el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship" 
                            select el; 
 
            foreach (var revision in revisions) 
            { 
                revisionList.Add(new TestCaseAttachRshipRevision(session, revision)); 
            } 
            return revisionList; 
        }
    } 
} 
