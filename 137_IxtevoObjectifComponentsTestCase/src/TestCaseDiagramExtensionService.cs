/*
 * Keeps an integer Position on each TestCase consistent with the control flows between test cases,
 * so that a test case sits after its predecessors. ExecuteCommand routes the two operations.
 * Adding a link first refuses it when the predecessor can already be reached from the successor,
 * then pushes the successor and everything downstream to later positions. Removing a link
 * recomputes the target's position from its remaining predecessors and, if it changed, pulls
 * downstream test cases back. Both walks go level by level through SuccessorTestCases and save
 * each touched test case through the RiaSession.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    public class TestCaseDiagramExtensionService : IModelService
    {
        /// <summary>
        /// Lowers positions after a link is removed, handling one level of successors per call. The
        /// counter is the position of the level above, and it is incremented to give the candidate
        /// for this level. A successor above the candidate is moved down to it and then raised to
        /// one past its highest predecessor. A successor at or below the candidate keeps its value.
        /// Example: counter 2 gives candidate 3, and a successor at 6 with predecessors at 3 and 1
        /// ends at 4.
        /// </summary>
        public void CalculateTestCaseOrderForSuccessorTestCases(RiaSession session,
            List<TestCaseControlFlow> contextTestCaseControlFlows, int counter)
        {
            List<TestCaseControlFlow> actionButtons = new List<TestCaseControlFlow>();
            counter++;

            // get AB of TestCaseControls
            foreach (TestCaseControlFlow testCaseControlFlow in contextTestCaseControlFlows)
            {
                TestCase successorTestCase = session.QueryEntity<TestCase>(testCaseControlFlow.SuccessorTestCase.Id);

                if (successorTestCase.Position > counter)
                {
                    successorTestCase.Position = counter;
                    foreach (TestCaseControlFlow preTestCaseControlFlow in successorTestCase.PredecessorTestCases)
                    {
                        if (successorTestCase.Position <= preTestCaseControlFlow.PredecessorTestCase.Position)
                        {
                            successorTestCase.Position = preTestCaseControlFlow.PredecessorTestCase.Position + 1;
                        }
                    }
                }

                // Saved even when its position did not change.
                session.SaveOrUpdate(successorTestCase);

                // Calculate AB of AB
                actionButtons = actionButtons.Concat(successorTestCase.SuccessorTestCases).ToList();

            }

            // remove duplicate control flows
            actionButtons = actionButtons.GroupBy(stc => stc.Id).Select(stcgroup => stcgroup.First()).ToList();
            // Duplicate flows were dropped by Id just above, so each flow appears once in the next
            // level. The recursion stops when a level has no outgoing flows.
            if (actionButtons.Count != 0)
            {
                this.CalculateTestCaseOrderForSuccessorTestCases(session, actionButtons, counter);
            }
        }

        /// <summary>
        /// Handles a new link from the test case of the TestCaseNode context (the predecessor) to
        /// the test case named by the input view data (the successor). It returns null on every
        /// path, and its effect is the position updates saved through the session. A link that
        /// would close a cycle is refused before any position changes.
        /// </summary>
        public ViewData AddTestCaseControlLink(RiaSession session,
            object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            TestCase contextTestCase = (contextEntity as TestCaseNode)?.TestCase;
            if (contextTestCase == null)
            {
                return null;
            }

            // Only the first TestCaseNodeViewData in the input is used.
            TestCaseNodeViewData testCaseNodeView =
                inputViewDatas.Where(input => input is TestCaseNodeViewData)
                    .FirstOrDefault() as TestCaseNodeViewData;


            if (testCaseNodeView == null)
            {
                return null;
            }

            TestCase successorTestCase = session.QueryEntity<TestCase>(testCaseNodeView.TestCase.EntityId);

            // Check if Circular Dependencie is set
            List<long> alreadyCheckTestCase = new List<long>();
            // Each check gets a fresh visited list. Example: with links A→B→C, adding C→A searches
            // from A, reaches C through B and is refused.
            if (IsCircularDependencie(successorTestCase, contextTestCase.Id, ref alreadyCheckTestCase))
            {
                return null;
            }
            else
            {
                this.StartCalculatePositionForSuccessorTestCase(session, successorTestCase, contextTestCase);
                return viewData;
            }
        }

        /// Check if the Predecessor of the Successor TestCase ist the same as the Predecessor
        private static bool IsCircularDependencie(TestCase successorTestCase, long predecessorTestCaseId, ref List<long> alreadyCheckedTestCaseIds)
        {
            // Depth-first search over SuccessorTestCases. An Id already in the shared list returns
            // false at once, so shared descendants are walked once and an existing cycle cannot
            // loop forever. Only the test cases that flows lead to are compared with the target
            // Id, not the starting successor itself.
            if (alreadyCheckedTestCaseIds.Contains(successorTestCase.Id))
            {
                return false;
            }

            alreadyCheckedTestCaseIds.Add(successorTestCase.Id);

            foreach (TestCaseControlFlow preTestCaseControlFlow in successorTestCase.SuccessorTestCases)
            {
                if (preTestCaseControlFlow.SuccessorTestCase.Id == predecessorTestCaseId)
                {
                    return true;
                }
                else
                {
                    if (IsCircularDependencie(preTestCaseControlFlow.SuccessorTestCase, predecessorTestCaseId, ref alreadyCheckedTestCaseIds))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Recomputes the position of the flow's target test case as if the flow were already gone,
        /// then deletes the flow. Returns null on every path, including when the context is not a
        /// TestCaseControlFlow or its target cannot be resolved.
        /// </summary>
        public ViewData RemoveTestCaseControlLink(RiaSession session,
            object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            TestCaseControlFlow testCaseControlFlow = contextEntity as TestCaseControlFlow;

            if (testCaseControlFlow == null)
            {
                return null;
            }

            // get id for the testCase that the link points to. This will be the context testcase that we are working on
            EntityId testCaseid = session.GetEntityId((contextEntity as TestCaseControlFlow).SuccessorTestCase);
            if (testCaseid == null)
            {
                return null;
            }

            TestCase contextTestCase = session.QueryEntity<TestCase>(testCaseid);

            if (contextTestCase == null)
            {
                return null;
            }

            // recalc the positions for the Test cases
            int oldPosition = (int)contextTestCase.Position;
            // The position is reset to 0 and rebuilt as one past the highest remaining
            // predecessor, so a test case left without predecessors ends at 0. Flows whose
            // predecessor has the removed flow's predecessor Id are skipped. Example: with
            // predecessors at 1 and 4, removing the one at 4 turns position 5 into 2.
            contextTestCase.Position = 0;
            foreach (TestCaseControlFlow preTestCaseControlFlow in contextTestCase.PredecessorTestCases)
            {
                if (preTestCaseControlFlow.PredecessorTestCase.Id != testCaseControlFlow.PredecessorTestCase.Id)
                {
                    TestCase predecessorTestCase = preTestCaseControlFlow.PredecessorTestCase;
                    if (contextTestCase.Position <= predecessorTestCase.Position)
                    {
                        contextTestCase.Position = predecessorTestCase.Position + 1;
                    }

                    session.SaveOrUpdate(contextTestCase);
                }
            }

            // Only if the position changes recalc the position of the successor test cases
            if (contextTestCase.Position != oldPosition)
            {
                // The new position is passed as the counter, so direct successors are measured
                // against position + 1.
                this.CalculateTestCaseOrderForSuccessorTestCases(session,
                    contextTestCase.SuccessorTestCases.ToList(), (int)contextTestCase.Position);
            }

            // Saved again here because the loop above saves only when a remaining predecessor
            // exists.
            session.SaveOrUpdate(contextTestCase);

            // delete the connection
            session.Delete(testCaseControlFlow);

            return null;
        }

        /// <summary>
        /// Calculate the new position for the Teststep and its successor TestCases
        /// </summary>
        public void StartCalculatePositionForSuccessorTestCase(
            RiaSession session, TestCase contextTestCase,
            TestCase predecessorTestCase)
        {
            // Moves the successor to one past its predecessor only when it is not already later.
            // If nothing moved, nothing is saved and downstream positions stay as they are.
            // Example: a predecessor at 3 and a successor at 2 give 4; that successor's successors
            // are then raised to at least 5, theirs to at least 6, and so on.
            long oldPostition = contextTestCase.Position;
            if (contextTestCase.Position <= predecessorTestCase.Position)
            {
                contextTestCase.Position = predecessorTestCase.Position + 1;
            }

            if (oldPostition == contextTestCase.Position)
            {
                return;
            }

            session.SaveOrUpdate(contextTestCase);

            if (contextTestCase.SuccessorTestCases.Count != 0)
            {
                this.CalculatePositionForSuccessorTestCase(session,
                    contextTestCase.SuccessorTestCases.ToList(), (int)contextTestCase.Position);
            }
        }


        /// <summary>
        /// Raises positions level by level. Each call increments the counter and lifts any
        /// successor below it up to it, so a test case n flows below the start ends at least at
        /// start + n. Positions are only raised here, never lowered, and every successor is saved.
        /// There is no deduplication, so a test case reached through several paths is visited once
        /// per path.
        /// </summary>
        public void CalculatePositionForSuccessorTestCase(RiaSession session,
            List<TestCaseControlFlow> successorTestCaseControlFlows, int counter)
        {
            counter++;

            List<TestCaseControlFlow> actionButtons = new List<TestCaseControlFlow>();

            foreach (TestCaseControlFlow actionButton in successorTestCaseControlFlows)
            {
                EntityId sucessorId = session.GetEntityId(actionButton.SuccessorTestCase);
                TestCase successorTestCase = session.QueryEntity<TestCase>(sucessorId);

                if (successorTestCase.Position < counter)
                {
                    successorTestCase.Position = counter;
                }

                session.SaveOrUpdate(successorTestCase);

                actionButtons = actionButtons.Concat(successorTestCase.SuccessorTestCases).ToList();
            }

            // The test is on the list passed in, so the recursion ends with one extra call on an
            // empty list. It ends at all only when the links form no cycle.
            if (successorTestCaseControlFlows.Count != 0)
            {
                this.CalculatePositionForSuccessorTestCase(session, actionButtons, counter);
            }
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            // Operation ids are the method names, and any other id throws.
            switch (operationId)
            {
                case nameof(this.AddTestCaseControlLink):
                    viewData = this.AddTestCaseControlLink(session, contextEntity, inputViewDatas,
                        filter);
                    break;
                case "RemoveTestCaseControlLink":
                    viewData = this.RemoveTestCaseControlLink(session, contextEntity, inputViewDatas,
                        filter);
                    break;
                default:
                    throw new Exception($"Unknown operation id: {operationId}");
            }

            return viewData;
        }
    }
}
