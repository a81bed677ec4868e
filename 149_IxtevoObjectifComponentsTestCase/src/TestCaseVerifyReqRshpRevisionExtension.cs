/*
 * Exposes the revision history of a requirement-verification relationship wrapper, either at a
 * chosen revision point or for all revisions in a time range. Both methods check their inputs,
 * then ask the wrapped instance for revisions through the session. A revision is wrapped in a
 * TestCaseVerifyReqRshpRevision only when its SubtypeName matches the full TestCaseVerifyReqRshp
 * type name.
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
    public static class TestCaseVerifyReqRshpRevisionExtension 
    { 
        /// <summary> 
        /// 获取TestCaseVerifyReqRshp在对应版本的实例 
        /// </summary> 
        public static TestCaseVerifyReqRshpRevision GetRevisionByRevisionPointId(this TestCaseVerifyReqRshp wrapper, RiaSession session, long revisionPointId) 
        { 
            // Every failed check throws ArgumentException naming the offending parameter; nothing
            // is queried until all of them pass.
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // The value 0 marks an unset revision point and is rejected; other values reach the
            // lookup unchanged.
            if (revisionPointId == 0) 
            { 
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId"); 
            } 
 
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId); 
            // Null is returned both when no revision exists at that point and when the revision
            // found is of another subtype.
            if(revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp") 
            {
                return new TestCaseVerifyReqRshpRevision(session, revision); 
            } 
            return null; 
        } 
 
 
        /// <summary> 
        /// 获取TestCaseVerifyReqRshp给定查询时间段内的所有修订信息 
        /// </summary> 
        public static IList<TestCaseVerifyReqRshpRevision> GetRevisionsByRevisionTime(this TestCaseVerifyReqRshp wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
        { 
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // The range must not run backwards: a start of 5 PM with an end of 4 PM throws, while
            // equal times are allowed.
            if (startRevisionTime > endRevisionTime) 
            { 
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime"); 
            } 
            IList<TestCaseVerifyReqRshpRevision> revisionList = new List<TestCaseVerifyReqRshpRevision>(); 
            // A wrapper without an instance gives an empty list rather than a failure.
            if (wrapper.Instance == null) 
            { 
                return revisionList; 
            } 
 
            // Deferred LINQ query, enumerated once below; only revisions of the matching subtype
            // survive the filter.
            var revisions = from el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime) 
                            where el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp" 
                            select el; 
 
            foreach (var revision in revisions) 
            { 
                revisionList.Add(new TestCaseVerifyReqRshpRevision(session, revision)); 
            } 
            return revisionList; 
        }
    } 
} 
