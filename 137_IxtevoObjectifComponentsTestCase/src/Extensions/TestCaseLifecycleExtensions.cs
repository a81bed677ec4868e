/*
 * Two lifecycle hooks that run after creation or update. TestLifecycleExtension gives a newly
 * created Test relationship one test step relationship for each non-deleted step of the test case
 * it points to, copying each step's position. TestCaseLifecycleExtension asks
 * TestCasePositionCalculatorService to recompute ordering along a test case's predecessor and
 * successor links after the test case is created or updated. Both wrap their work in a catch that
 * discards every exception, so a failure ends the hook without reaching the caller.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.Extensions
{
    public class TestLifecycleExtension : LifecycleExtensionBase<ArtifactRelationship>
    {
        public override void ExecutePostCreateOperation(RiaSession session, ArtifactRelationship test, ViewData inputViewData)
        {
            try
            {
                // Only relationships with a server element and a stereotype that is Test or
                // derived from it get steps.
                if ((test == null) || (test.ServerElement == null) || !test.StereoType.IsStereotypeOrSubStereotypeOf("Test"))
                {
                    return;
                }
                var serverElement = session.QueryEntity<TestCase>(test.ServerElement.Id);
                if ((serverElement == null) || !serverElement.TestCaseSteps.Any())
                {
                    return;
                }
                var testStepStereoType = session.GetGlobalStereoTypeByName("TestStep");

                var allOwnedElements = test.OwnedElements;
                // Step relationships are added only when none exist yet, so running this again on
                // a relationship that already has steps creates no duplicates.
                if (!allOwnedElements.Any(oe => oe.StereoType.IsStereotypeOrSubStereotypeOf(testStepStereoType)))
                {
                    foreach (var testStep in serverElement.TestCaseSteps.Where(cur => !cur.IsDeleted))
                    {
                        // Each step becomes a relationship from the test to the step instance,
                        // owned by the test, positioned like the step and named after the test
                        // case.
                        var testStepRelationship = new ArtifactRelationship
                        {
                            StereoType = testStepStereoType,
                            ArtifactRshipServer = testStep.Instance,
                            ArtifactRshipClient = test,
                            ArtifactRshipParent = test,
                            ElementPosition = new ElementPosition {Position = testStep.Instance.ElementPosition.Position},
                            Name = serverElement.Name,
                            Identifier = IdentifierGeneration.GenerateIdentifier(session, testStepStereoType, test, true)
                        };

                        session.Save(testStepRelationship);
                    }
                }
            }
            catch
            {
                // ignore
            }
        }
    }

    public class TestCaseLifecycleExtension : LifecycleExtensionBase<TestCase>
    {
        public override void ExecutePostUpdateOperation(RiaSession session, TestCase testCase, ViewData inputViewData)
        {
            try
            {
                if (testCase == null)
                {
                    return;
                }

                // After an update, ordering is recalculated in each direction that has links.
                if (testCase.PredecessorTestCases.Count != 0)
                {
                    TestCasePositionCalculatorService.StartCalculateTestCaseOrderForPredecessorTestCases(session, testCase);
                }
                if (testCase.SuccessorTestCases.Count != 0)
                {
                    TestCasePositionCalculatorService.StartCalculateTestCaseOrderForSuccessorTestCases(session, testCase);
                }
            }
            catch
            {
                // ignore
            }
        }

        public override void ExecutePostCreateOperation(RiaSession session, TestCase testCase, ViewData inputViewData)
        {
            try
            {
                if (testCase == null)
                {
                    return;
                }

                // A new test case starts at position 0 and is saved before any recalculation.
                testCase.Position = 0;
                session.SaveOrUpdate(testCase);

                if (testCase.PredecessorTestCases.Count != 0)
                {
                    TestCasePositionCalculatorService.StartCalculateTestCaseOrderForPredecessorTestCases(session, testCase);
                }
                // Successors are handled only when there are no predecessors, so a new test case
                // with both kinds of link triggers only the predecessor calculation.
                if (testCase.PredecessorTestCases.Count == 0 && testCase.SuccessorTestCases.Count != 0)
                {
                    TestCasePositionCalculatorService.StartCalculateTestCaseOrderForSuccessorTestCases(session, testCase);
                }
            }
            catch
            {
                // ignore
            }
        }
    }
}
