/*
 * Resolves revisions of a requirement-verification link wrapper, either at a single revision point
 * or across a time range. After argument checks, each method asks the wrapped instance for its
 * revisions through the session. It keeps only those whose SubtypeName is the full
 * TestCaseVerifyReqLink type name and wraps each in a TestCaseVerifyReqLinkRevision bound to the
 * same session.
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
    public static class TestCaseVerifyReqLinkRevisionExtension 
    { 
        /// <summary> 
        /// 获取TestCaseVerifyReqLink在对应版本的实例 
        /// </summary> 
        public static TestCaseVerifyReqLinkRevision GetRevisionByRevisionPointId(this TestCaseVerifyReqLink wrapper, RiaSession session, long revisionPointId) 
        { 
            // The null checks throw ArgumentException with the parameter name, not
            // ArgumentNullException.
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // A revision point id of 0 is treated as never set; negative ids are not screened
            // here.
            if (revisionPointId == 0) 
            { 
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId"); 
            } 
 
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId); 
            // The exact type name comparison keeps other subtypes out; anything that fails it,
            // including a null lookup result, gives null.
            if(revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink") 
            {
                return new TestCaseVerifyReqLinkRevision(session, revision); 
            } 
            return null; 
        } 
 
 
        /// <summary> 
        /// 获取TestCaseVerifyReqLink给定查询时间段内的所有修订信息 
        /// </summary> 
        public static IList<TestCaseVerifyReqLinkRevision> GetRevisionsByRevisionTime(this TestCaseVerifyReqLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime) 
        { 
            if (wrapper == null) 
            { 
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); 
            } 
 
            if (session == null) 
            { 
                throw new ArgumentException("RiaSession cannot be null.", "session"); 
            } 
 
            // Only a reversed range is refused; start and end may be equal.
            if (startRevisionTime > endRevisionTime) 
            { 
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime"); 
            } 
            IList<TestCaseVerifyReqLinkRevision> revisionList = new List<TestCaseVerifyReqLinkRevision>(); 
            // With no underlying instance the method stops early and returns the still-empty list.
            if (wrapper.Instance == null) 
            { 
                return revisionList; 
            } 
 
            // The where clause filters on the full type name string, so a revision list of mixed
            // subtypes shrinks to the matching ones only.
            var revisions = from el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime) 
                            where el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink" 
                            select el; 
 
            foreach (var revision in revisions) 
            { 
                revisionList.Add(new TestCaseVerifyReqLinkRevision(session, revision)); 
            } 
            return revisionList; 
        }
    } 
} 
