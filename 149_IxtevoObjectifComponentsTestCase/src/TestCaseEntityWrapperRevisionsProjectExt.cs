/*
 * Adds a lookup to a project revision that collects the test set execution settings among its
 * domain elements, wrapping each one as a revision bound to the given session.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Collections.Generic;
    using System.Linq;

    [EntityWrapperExtension(typeof(ProjectRevision))]
    public static class TestCaseEntityWrapperRevisionsProjectExt
    {
        [ExtensionMethodWrapperType(typeof(TestSetExecutionSettingsRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<TestSetExecutionSettingsRevision> GetTestSetExecutionSettings(this ProjectRevision projectRevision, RiaSession session)
        {
            var foundTestSetExecutionSettingsRevision = new List<TestSetExecutionSettingsRevision>();

            // Matches on the exact subtype name and keeps the order of DomainElements. A project
            // with no matching elements yields an empty list. Elements are wrapped as found, with
            // no further lookup.
            foreach (var ie in projectRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestSetExecutionSettings"))
            {
                foundTestSetExecutionSettingsRevision.Add(new TestSetExecutionSettingsRevision(session, ie));
            }
            return foundTestSetExecutionSettingsRevision;
        }
    }
}
