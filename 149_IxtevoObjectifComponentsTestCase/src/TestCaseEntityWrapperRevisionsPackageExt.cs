/*
 * Extends a package revision with a lookup of the test cases it contains. Its DomainElements are
 * filtered to those whose SubtypeName is the full TestCase type name, and each match is wrapped in
 * a new TestCaseRevision bound to the given session.
 */
using System.Collections.Generic; 
using System.Linq; 
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions; 
using Ixtevo.RiaFramework.RiaServices.EntityWrapper; 
using Ixtevo.RiaFramework.RiaServices; 
using Ixtevo.RiaFramework.RiaEntityAttributes; 
 
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions 
{ 
    [EntityWrapperExtension(typeof(IPackageRevision))] 
    public static class TestCaseEntityWrapperRevisionsPackageExt 
    { 
        /// <summary> 
        /// 获取某个Package包含的TestCase 
        /// </summary> 
        [ExtensionMethodWrapperType(typeof(TestCaseRevision))] 
        [Subsets(typeof(IElementRevision), nameof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.DomainElements))] 
        public static IList<TestCaseRevision> GetChildTestCases(this IPackageRevision iPackageRevision, RiaSession session) 
        { 
            IList<TestCaseRevision> list = new List<TestCaseRevision>(); 
 
            // Elements of any other subtype are skipped, so a package with no test cases yields an
            // empty list, never null.
            var query = iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"); 
            foreach (var item in query) 
            { 
                list.Add(new TestCaseRevision(session, item)); 
            } 
 
            return list; 
        }
    } 
} 
