/*
 * Extends a pattern revision with a lookup of its test cases. The pattern's DomainElements are
 * filtered by the full TestCase subtype name, and each match becomes a new TestCaseRevision that
 * carries the caller's session.
 */
using System.Collections.Generic; 
using System.Linq; 
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions; 
using Ixtevo.RiaFramework.RiaServices.EntityWrapper; 
using Ixtevo.RiaFramework.RiaServices; 
using Ixtevo.RiaFramework.RiaEntityAttributes; 
 
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions 
{ 
    [EntityWrapperExtension(typeof(PatternRevision))] 
    public static class TestCaseEntityWrapperRevisionsPatternExt 
    { 
        /// <summary> 
        /// 获取某个Pattern包含的TestCase 
        /// </summary> 
        [ExtensionMethodWrapperType(typeof(TestCaseRevision))] 
        [Subsets(typeof(IElementRevision), nameof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.DomainElements))] 
        public static IList<TestCaseRevision> GetPatternTestCases(this PatternRevision patternRevision, RiaSession session) 
        { 
            IList<TestCaseRevision> list = new List<TestCaseRevision>(); 
 
            // The match is on the exact type name string, so elements of other subtypes are
            // dropped and an empty list is returned when nothing matches.
            var query = patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"); 
            foreach (var item in query) 
            { 
                list.Add(new TestCaseRevision(session, item)); 
            } 
 
            return list; 
        }
    } 
} 
