/*
 * Adds to ProjectUserRevision a lookup that scans the revision's Clients for dependency revisions
 * of the TestCaseAssociatedProjectUser subtype. Each match is wrapped as a
 * TestCaseAssociatedProjectUserRevision that carries the given session.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Linq;

    /// <summary>
    /// Wrapper revisions extension extension class.
    /// 
    /// Class that implements a revision extension.
    /// The class that extends 'ProjectUser' revisions by adding 
    /// revisions behavior.
    /// </summary>
    [EntityWrapperExtension(typeof(ProjectUserRevision))]
    public static class TestCaseEntityWrapperRevisionsProjectUserExt
    {
        /// <summary>Gets the associated test case relationship list.</summary>
        [ExtensionMethodWrapperType(typeof(TestCaseAssociatedProjectUserRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static System.Collections.Generic.IList<TestCaseAssociatedProjectUserRevision> GetAssociatedTestCases
            (this ProjectUserRevision projectUserRevision, RiaSession session)
        {
            System.Collections.Generic.IList<TestCaseAssociatedProjectUserRevision> result = new System.Collections.Generic.List<TestCaseAssociatedProjectUserRevision>();
            // OfType drops client entries that are not dependency revisions before the subtype
            // filter runs. An empty Clients collection gives an empty list, never null.
            foreach (var rsphdr in projectUserRevision.Clients.OfType<IDomainDependencyRevision>()
                .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser"))
            {
                // The session is not checked in this method; a null session only fails inside the
                // wrapper constructor, and only once at least one client matches.
                result.Add(new TestCaseAssociatedProjectUserRevision(session, rsphdr));
            }
            return result;
        }
    }
}
