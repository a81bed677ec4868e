/*
 * Keeps each test case's Position above the positions of all its predecessors in a graph of
 * control flows, so a Position acts as the test case's level in the run order. The entry methods
 * react to links that were added or removed. They first recompute the context test case from its
 * predecessors, or lift its new successors, and save it through the RiaSession. They then hand the
 * next layer of control flows to one of two recursive walkers.
 * CalculateTestCaseOrderForSuccessorTestCases only raises positions and skips branches that are
 * already high enough, while CalculateTestCaseOrderForSuccessorTestCasesWhenRemoved overwrites
 * each layer, so positions can fall after a link is gone.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
   public static class TestCasePositionCalculatorService
   {
      #region public methods

      /// <summary>
      /// Resets the context test case and rebuilds its position from the predecessors it still has.
      /// Starting at 0, each predecessor at or above the current value lifts it to that
      /// predecessor's Position plus one, so the result is the highest predecessor position plus
      /// one, or 0 with no predecessors. For example, predecessors at 2 and 5 give 6. Successors
      /// are re-leveled only when that result differs from the starting position.
      /// </summary>
      public static void CalculateTestCaseOrderForRemovedPredecessorTestCases(RiaSession session, TestCase contextTestCase, List<TestCasesFromDeletedControlFlowsData> predecessorTestCases)
      {
         // Kept so that the successors are re-leveled only when the rebuilt position differs from
         // this one.
         var initialPosition = (int)contextTestCase.Position;
         if (initialPosition != 0)
         {
            contextTestCase.Position = 0;
         }
         if (contextTestCase.PredecessorTestCases.Count != 0)
         {
            foreach (var stc in contextTestCase.PredecessorTestCases)
            {
               var predecessorTestCase = EntityService.QueryEntity<TestCase>(session, stc.PredecessorTestCase.Id);
               if (contextTestCase.Position <= predecessorTestCase.Position)
               {
                  contextTestCase.Position = predecessorTestCase.Position + 1;
               }
            }
         }
         session.SaveOrUpdate(contextTestCase);

         var testCases = contextTestCase.SuccessorTestCases;
         if (initialPosition != contextTestCase.Position)
         {
            CalculateTestCaseOrderForSuccessorTestCasesWhenRemoved(session, testCases.ToList(), (int)contextTestCase.Position);
         }
      }

      /// <summary>
      /// Same rebuild as the overload above, taking the predecessors from the entity alone.
      /// </summary>
      public static void CalculateTestCaseOrderForRemovedPredecessorTestCases(RiaSession session, TestCase contextTestCase)
      {
         var initialPosition = (int)contextTestCase.Position;
         if (initialPosition != 0)
         {
            contextTestCase.Position = 0;
         }
         if (contextTestCase.PredecessorTestCases.Count != 0)
         {
            foreach (var stc in contextTestCase.PredecessorTestCases)
            {
               var predecessorTestCase = EntityService.QueryEntity<TestCase>(session, stc.PredecessorTestCase.Id);
               if (contextTestCase.Position <= predecessorTestCase.Position)
               {
                  contextTestCase.Position = predecessorTestCase.Position + 1;
               }
            }
         }
         session.SaveOrUpdate(contextTestCase);

         var testCases = contextTestCase.SuccessorTestCases;
         if (initialPosition != contextTestCase.Position)
         {
            CalculateTestCaseOrderForSuccessorTestCasesWhenRemoved(session, testCases.ToList(), (int)contextTestCase.Position);
         }
      }

      /// <summary>
      /// Puts the test case at position 0 and saves it, then rebuilds each direct successor as if
      /// this test case were not among its predecessors; successors whose position changes re-level
      /// their own successors in turn.
      /// </summary>
      public static void SetTestCasesAndSuccessorsToInitialPosition(RiaSession session, TestCase testCase)
      {
         testCase.Position = 0;
         session.SaveOrUpdate(testCase);

         foreach (var stc in testCase.SuccessorTestCases)
         {
            CalculateTestCaseOrderForRemovedPredecessorTestCases(session, stc.SuccessorTestCase, testCase);
         }
      }

      /// <summary>
      /// Rebuilds the position while ignoring the link to oldPredecessorTestCase, matched by Id, so
      /// the result does not depend on that link still being present. For example, an old
      /// predecessor at 4 and another predecessor at 1 give 2.
      /// </summary>
      public static void CalculateTestCaseOrderForRemovedPredecessorTestCases(RiaSession session, TestCase contextTestCase, TestCase oldPredecessorTestCase)
      {
         var initialPosition = (int)contextTestCase.Position;
         if (initialPosition != 0)
         {
            contextTestCase.Position = 0;
         }
         if (contextTestCase.PredecessorTestCases.Count != 0)
         {
            foreach (var stc in contextTestCase.PredecessorTestCases)
            {
               if (oldPredecessorTestCase.Id != stc.PredecessorTestCase.Id)
               {
                  var predecessorTestCase = EntityService.QueryEntity<TestCase>(session, stc.PredecessorTestCase.Id);
                  if (contextTestCase.Position <= predecessorTestCase.Position)
                  {
                     contextTestCase.Position = predecessorTestCase.Position + 1;
                  }
               }
            }
         }
         session.SaveOrUpdate(contextTestCase);

         var testCases = contextTestCase.SuccessorTestCases;
         if (initialPosition != contextTestCase.Position)
         {
            CalculateTestCaseOrderForSuccessorTestCasesWhenRemoved(session, testCases.ToList(), (int)contextTestCase.Position);
         }
      }

      /// <summary>
      /// Handles predecessors chosen in the dialog. An item whose Id is not among the Ids of the
      /// context's predecessor control flows counts as new, and each new predecessor at or above
      /// the context lifts it to that predecessor's Position plus one. Nothing is saved or
      /// propagated unless at least one new predecessor raised the position.
      /// </summary>
      public static void StartCalculateTestCaseOrderForPredecessorTestCases(RiaSession session, TestCaseDialogData testCaseDialog, TestCase contextTestCase)
      {
         var elementAdded = false;
         foreach (var addedPredecessor in testCaseDialog.PredecessorTestCases.Items)
         {
            // The item's Id is compared as a string with the control flow Ids, so the match is on
            // flows, not on test cases.
            if (!contextTestCase.PredecessorTestCases.Select(tc => tc.Id.ToString()).ToList().Contains(addedPredecessor.Id))
            {
               var predecessorTestCase = EntityService.QueryEntity<TestCase>(session, addedPredecessor.PredecessorTestCaseId);
               if (contextTestCase.Position <= predecessorTestCase.Position)
               {
                  contextTestCase.Position = predecessorTestCase.Position + 1;
                  elementAdded = true;
               }
            }
         }
         if (!elementAdded)
         {
            return;
         }
         session.SaveOrUpdate(contextTestCase);

         // Copies the successor flows into a new list before the walk.
         var testCases = new List<TestCaseControlFlow>();
         testCases = testCases.Concat(contextTestCase.SuccessorTestCases).ToList();

         if (testCases.Count != 0)
         {
            CalculateTestCaseOrderForSuccessorTestCases(session, testCases, (int)contextTestCase.Position);
         }
      }

      /// <summary>
      /// Raises the context above all current predecessors without resetting it first, so its
      /// position can only grow. The save and the raise-only successor walk run even when nothing
      /// changed.
      /// </summary>
      public static void StartCalculateTestCaseOrderForPredecessorTestCases(RiaSession session, TestCase contextTestCase)
      {
         if (contextTestCase.PredecessorTestCases.Count != 0)
         {
            foreach (var stc in contextTestCase.PredecessorTestCases)
            {
               var predecessorTestCase = EntityService.QueryEntity<TestCase>(session, stc.PredecessorTestCase.Id);
               if (contextTestCase.Position <= predecessorTestCase.Position)
               {
                  contextTestCase.Position = predecessorTestCase.Position + 1;
               }
            }
         }
         session.SaveOrUpdate(contextTestCase);

         var testCases = new List<TestCaseControlFlow>();
         testCases = testCases.Concat(contextTestCase.SuccessorTestCases).ToList();

         if (testCases.Count != 0)
         {
            CalculateTestCaseOrderForSuccessorTestCases(session, testCases, (int)contextTestCase.Position);
         }
      }

      /// <summary>
      /// For each deleted control flow that is no longer among the context's successor flows, the
      /// former successor is reset to 0 and rebuilt from its remaining predecessors. Its own
      /// successors are then overwritten level by level, starting from that new position.
      /// </summary>
      public static void CalculateRemovedSuccessorTestCasesOrder(RiaSession session, TestCase contextTestCase, List<TestCasesFromDeletedControlFlowsData> successorTestCases)
      {
         foreach (var testCaseViewData in successorTestCases)
         {
            if (!contextTestCase.SuccessorTestCases.Select(tc => tc.Id.ToString()).ToList().Contains(testCaseViewData.Id))
            {
               var successorTestCase = EntityService.QueryEntity<TestCase>(session, testCaseViewData.TestCaseId);
               successorTestCase.Position = 0;
               var newPosition = CalculateNewElementPositionWithDeletedPredecessor(session, successorTestCase);
               CalculateTestCaseOrderForSuccessorTestCasesWhenRemoved(session, successorTestCase.SuccessorTestCases.ToList(), newPosition);
            }
         }
      }

      /// <summary>
      /// Lifts the given test case above each predecessor in turn, saving after every raise, and
      /// returns the final position cast to int. With no predecessors it returns 0 at once, without
      /// saving.
      /// </summary>
      public static int CalculateNewElementPositionWithDeletedPredecessor(RiaSession session, TestCase successorTestCase)
      {
         if (successorTestCase.PredecessorTestCases.Count == 0)
         {
            return 0;
         }

         foreach (var stc in successorTestCase.PredecessorTestCases)
         {
            var predecessorTestCase = EntityService.QueryEntity<TestCase>(session, stc.PredecessorTestCase.Id);
            if (successorTestCase.Position <= predecessorTestCase.Position)
            {
               successorTestCase.Position = predecessorTestCase.Position + 1;
               session.SaveOrUpdate(successorTestCase);
            }
         }
         return (int)successorTestCase.Position;
      }

      /// <summary>
      /// Handles successors chosen in the dialog. Each one that is not yet linked by control flow
      /// Id and sits at or below the context is moved to the context's Position plus one and saved.
      /// Its own successor flows are gathered for the next level.
      /// </summary>
      public static void StartCalculateTestCaseOrderForSuccessorTestCases(RiaSession session, TestCaseDialogData testCaseDialog, TestCase contextTestCase)
      {
         var testCases = new List<TestCaseControlFlow>();
         foreach (var addedSuccessor in testCaseDialog.SuccessorTestCases.Items)
         {
            if (!contextTestCase.SuccessorTestCases.Select(tc => tc.Id.ToString()).ToList().Contains(addedSuccessor.Id))
            {
               var successorTestCase = EntityService.QueryEntity<TestCase>(session, addedSuccessor.SuccessorTestCaseId);
               if (contextTestCase.Position >= successorTestCase.Position)
               {
                  successorTestCase.Position = contextTestCase.Position + 1;
                  session.SaveOrUpdate(successorTestCase);
                  testCases = testCases.Concat(successorTestCase.SuccessorTestCases).ToList();
               }
            }
         }

         if (testCases.Count != 0)
         {
            // Passing Position + 1 makes the walker place the next level at Position + 2. For
            // example, a context at 3 puts its new successors at 4 and their successors at 5 or
            // higher.
            CalculateTestCaseOrderForSuccessorTestCases(session, testCases, (int)contextTestCase.Position + 1);
         }
      }

      /// <summary>
      /// Same as the dialog overload, but runs over every current successor flow of the context.
      /// </summary>
      public static void StartCalculateTestCaseOrderForSuccessorTestCases(RiaSession session, TestCase contextTestCase)
      {
         var testCases = new List<TestCaseControlFlow>();
         foreach (var stc in contextTestCase.SuccessorTestCases)
         {
            var successorTestCase = EntityService.QueryEntity<TestCase>(session, stc.SuccessorTestCase.Id);
            if (contextTestCase.Position >= successorTestCase.Position)
            {
               successorTestCase.Position = contextTestCase.Position + 1;
               session.SaveOrUpdate(successorTestCase);
               testCases = testCases.Concat(successorTestCase.SuccessorTestCases).ToList();
            }
         }

         if (testCases.Count != 0)
         {
            CalculateTestCaseOrderForSuccessorTestCases(session, testCases, (int)contextTestCase.Position + 1);
         }
      }

      /// <summary>
      /// Walks one layer of successor flows per call. Each successor is first set to counter plus
      /// one, even when that is lower than before, and is then raised above any predecessor at or
      /// beyond it. Its successor flows form the next layer. For example, with counter 3 a
      /// successor is set to 4, but another predecessor at 6 makes it 7. The next layer still
      /// starts from 4, so its members get 5 and are then raised by their own predecessors.
      /// </summary>
      public static void CalculateTestCaseOrderForSuccessorTestCasesWhenRemoved(RiaSession session, List<TestCaseControlFlow> contextTestCaseControlFlows, int counter)
      {
         var testCases = new List<TestCaseControlFlow>();
         // The incremented counter is the level assigned in this layer and is passed on to the
         // next call.
         counter = counter + 1;

         foreach (var stc in contextTestCaseControlFlows)
         {
            var successorTestCase = EntityService.QueryEntity<TestCase>(session, stc.SuccessorTestCase.Id);
            successorTestCase.Position = counter;
            session.SaveOrUpdate(successorTestCase);
            // Only successors that have predecessors pass their successor flows on to the next
            // layer.
            if (successorTestCase.PredecessorTestCases.Count != 0)
            {
               foreach (var predecessor in successorTestCase.PredecessorTestCases)
               {
                  var predecessorTestCase = EntityService.QueryEntity<TestCase>(session, predecessor.PredecessorTestCase.Id);
                  if (successorTestCase.Position <= predecessorTestCase.Position)
                  {
                     successorTestCase.Position = predecessorTestCase.Position + 1;
                     session.SaveOrUpdate(successorTestCase);
                  }
               }
               testCases = testCases.Concat(successorTestCase.SuccessorTestCases).ToList();
            }
         }

         // Recursion ends once a layer yields no further control flows.
         if (testCases.Count != 0)
         {
            CalculateTestCaseOrderForSuccessorTestCasesWhenRemoved(session, testCases, counter);
         }
      }

      /// <summary>
      /// Raise-only walk in which counter plus one is the minimum position for this layer. A
      /// successor already at or above it is left alone and its branch is not descended, so the
      /// walk stops where the order already holds. For example, counter 3 moves a successor at 2 to
      /// 4 and continues below it, but leaves a successor at 5 untouched.
      /// </summary>
      public static void CalculateTestCaseOrderForSuccessorTestCases(RiaSession session, List<TestCaseControlFlow> contextTestCaseControlFlows, int counter)
      {
         var testCases = new List<TestCaseControlFlow>();
         counter = counter + 1;

         foreach (var stc in contextTestCaseControlFlows)
         {
            var successorTestCase = EntityService.QueryEntity<TestCase>(session, stc.SuccessorTestCase.Id);
            if (successorTestCase.Position < counter)
            {
               successorTestCase.Position = counter;
               session.SaveOrUpdate(successorTestCase);
               testCases = testCases.Concat(successorTestCase.SuccessorTestCases).ToList();
            }
         }

         if (testCases.Count != 0)
         {
            CalculateTestCaseOrderForSuccessorTestCases(session, testCases, counter);
         }
      }

      #endregion
   }
}
