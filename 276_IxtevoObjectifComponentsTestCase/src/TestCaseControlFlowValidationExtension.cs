/*
 * Checks a test case control flow before it is accepted, returning an empty string when it is
 * valid or a message key when it is not. Deleted flows pass unchecked, duplicate
 * predecessor-to-successor links are rejected, and then a depth-first walk from the successor
 * rejects any cycle.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
    #pragma warning disable 1591
    #pragma warning disable CS1591

    /// <summary>
    /// Wrapper extensions to add additional behaviour to TestCaseControlFlow.
    /// Do NOT add additional data members to this extension class,
    /// since there will be different instances of this extension class during an open session.  
    /// </summary>
    public class TestCaseControlFlowValidationExtension : EntityWrapperExtensionBase<TestCaseControlFlow>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, TestCaseControlFlow testCaseControlFlow)
        {
            if (testCaseControlFlow.IsEntityDeleted)
            {
                return string.Empty;
            }

            // A count above one means at least two flows from this predecessor lead to the same
            // successor, so a single match passes.
            if (testCaseControlFlow.PredecessorTestCase.SuccessorTestCases.Count(cur => cur.SuccessorTestCase.Id.Equals(testCaseControlFlow.SuccessorTestCase.Id)) > 1)
            {
                return string.Format("_MESSAGE_|TestCaseControlFlowValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", testCaseControlFlow.PredecessorTestCase.Name, testCaseControlFlow.SuccessorTestCase.Name);
            }

            // One visited list is shared by the whole recursive walk.
            List<long> alreadyCheckedTestCaseIds = new List<long>();
            if (IsCircularDependencie(testCaseControlFlow.SuccessorTestCase, testCaseControlFlow.PredecessorTestCase.Id, ref alreadyCheckedTestCaseIds))
            {
                return "_MESSAGE_|TestCaseControlFlowValidationExtension_Exceptions_CircularDependenciesNotAllowed";
            }

            return string.Empty;
        }

        /// <summary>
        /// Follows successor links depth first and returns true once a path leads back to the
        /// predecessor. For A→B with B→C and C→A, the walk starts at B, reaches C and finds A.
        /// </summary>
        private static bool IsCircularDependencie(TestCase successorTestCase, long predecessorTestCaseId, ref List<long> alreadyCheckedTestCaseIds)
        {
            // Skipping visited test cases keeps the walk finite when an unrelated cycle already
            // exists.
            if (alreadyCheckedTestCaseIds.Contains(successorTestCase.Id))
            {
                return false;
            }

            alreadyCheckedTestCaseIds.Add(successorTestCase.Id);

            foreach (TestCaseControlFlow successorTestCaseControlFlow in successorTestCase.SuccessorTestCases)
            {
                if (successorTestCaseControlFlow.SuccessorTestCase.Id == predecessorTestCaseId)
                {
                    return true;
                }

                if (IsCircularDependencie(successorTestCaseControlFlow.SuccessorTestCase, predecessorTestCaseId, ref alreadyCheckedTestCaseIds))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
