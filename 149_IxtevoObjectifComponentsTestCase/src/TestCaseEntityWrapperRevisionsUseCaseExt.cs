/*
 * Adds to IUseCaseRevision a lookup of the dependency revisions in its Clients whose subtype is
 * TestCaseVerifyUseCaseRshp. Each match is returned as a TestCaseVerifyUseCaseRshpRevision built
 * with the caller's session, so that wrapper can run its own queries later.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Linq;

    /// <summary>
    /// Wrapper Revisions Extension extension class.
    /// 
    /// Class that implements a revision extension.
    /// The class that extends 'UseCase' revisions by adding revisions behavior.
    /// </summary>
    [EntityWrapperExtension(typeof(IUseCaseRevision))]
    public static class TestCaseEntityWrapperRevisionsUseCaseExt
    {
        /// <summary>Gets the test case verify use case relationship list.</summary>
        [ExtensionMethodWrapperType(typeof(TestCaseVerifyUseCaseRshpRevision), true)]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static System.Collections.Generic.IList<TestCaseVerifyUseCaseRshpRevision> GetTestCaseVerifyUseCaseRshps
            (this IUseCaseRevision iUseCaseRevision, RiaSession session)
        {
            System.Collections.Generic.IList<TestCaseVerifyUseCaseRshpRevision> result = new System.Collections.Generic.List<TestCaseVerifyUseCaseRshpRevision>();
            // Client entries that are not IDomainDependencyRevision are skipped first, then
            // entries are kept only when SubtypeName matches exactly. With no matches the result
            // is an empty list.
            foreach (var rsphdr in iUseCaseRevision.Clients.OfType<IDomainDependencyRevision>()
                .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp"))
            {
                // The list is built fresh on every call, so repeated calls create new wrappers and
                // not shared instances.
                result.Add(new TestCaseVerifyUseCaseRshpRevision(session, rsphdr));
            }
            return result;
        }
    }
}
