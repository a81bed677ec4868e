/*
 * Adds an extension method on FileProductRevision that gathers the test-case attachment
 * relationships among its client elements. It keeps the clients that are IDomainDependencyRevision
 * with the exact TestCaseAttachRship subtype name, and wraps each one in a
 * TestCaseAttachRshipRevision bound to the given session.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Gets instances of type TestCaseAttachRshipRevision that are dependent elements of the parent type FileProductRevision.
    /// </summary>
    [EntityWrapperExtension(typeof(FileProductRevision))]
    public static class TestCaseEntityWrapperRevisionsFileProductExt
    {
        [ExtensionMethodWrapperType(typeof(TestCaseAttachRshipRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static System.Collections.Generic.IList<TestCaseAttachRshipRevision> GetTestCaseAttachRships(this FileProductRevision fileProductRevision, RiaSession session)
        {
            System.Collections.Generic.IList<TestCaseAttachRshipRevision> ret = new System.Collections.Generic.List<TestCaseAttachRshipRevision>();
            // OfType silently drops clients that are not dependency revisions. The string test is
            // an exact, case-sensitive match, so other dependency subtypes are skipped.
            foreach (IDomainDependencyRevision item in fileProductRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship"))
            {
                ret.Add(new TestCaseAttachRshipRevision(session, item));
            }
            // A new list is built on every call, and it is empty when no client matches.
            return ret;
        }
    }
}
