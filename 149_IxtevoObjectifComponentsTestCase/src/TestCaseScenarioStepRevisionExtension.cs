/*
 * Lets a scenario-step wrapper fetch its revisions, either the one at a given revision point or
 * every one inside a time range. Both methods validate first and then query the wrapped instance
 * through the session. Each result is kept only when its SubtypeName is the full
 * TestCaseScenarioStep type name, and kept results are wrapped in new TestCaseScenarioStepRevision
 * objects sharing the caller's session.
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
    public static class TestCaseScenarioStepRevisionExtension 
    { 
        /// <summary> 
        /// 获取TestCaseScenarioStep在对应版本的实例 
        /// </summary> 
        public static TestCaseScenarioStepRevision GetRevisionByRevisionPointId(this TestCaseScenarioStep wrapper, RiaSession session, long revisionPointId) 
        { 
            // These checks run in a fixed order, so when several arguments are bad, the exception
            // names the first failing one, starting with wrapper.
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // Only 0 is refused as an unset revision point; the lookup decides what any other
            // value means.
            if (revisionPointId == 0) 
            { 
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId"); 
            } 
 
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId); 
            // Both a missing revision and one of a different subtype lead to null, so callers
            // cannot tell these two cases apart from the return value.
            if(revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenarioStep") 
            {
                return new TestCaseScenarioStepRevision(session, revision); 
            } 
            return null; 
        } 
 
 
        /// <summary> 
        /// 获取TestCaseScenarioStep给定查询时间段内的所有修订信息 
        /// </summary> 
        public static IList<TestCaseScenarioStepRevision> GetRevisionsByRevisionTime(this TestCaseScenarioStep wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
        { 
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // A start later than the end throws, for example a start of 2 PM with an end of 1 PM;
            // equal times pass.
            if (startRevisionTime > endRevisionTime) 
            { 
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime"); 
            } 
            IList<TestCaseScenarioStepRevision> revisionList = new List<TestCaseScenarioStepRevision>(); 
            // Returning a fresh empty list here means callers can always iterate the result
            // without a null check.
            if (wrapper.Instance == null) 
            { 
                return revisionList; 
            } 
 
            // Deferred query; it is evaluated once by the foreach that follows.
            var revisions = from el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime) 
                            where el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenarioStep" 
                            select el; 
 
            foreach (var revision in revisions) 
            { 
                revisionList.Add(new TestCaseScenarioStepRevision(session, revision)); 
            } 
            return revisionList; 
        }
    } 
} 
