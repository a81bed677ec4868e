/*
 * Defers recalculation of test case positions until just before a transaction commits, whenever a
 * domain dependency with the test case control flow stereotype is saved or deleted. Save and
 * delete each collect test case ids into their own HashSet, kept in the RiaSession's extended
 * session data under one of the two keys below, and hook a BeforeTransactionCommitEvent handler.
 * When the event fires, the handler unhooks itself, reads its set and passes each test case that
 * still resolves to TestCasePositionCalculatorService. A test case reached by several flows in one
 * transaction enters its set only once.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.Extensions
{
    public class TestCaseControlFlowExtension: EntityExtensionBase<IDomainDependency>
    {
        /// <summary>
        /// Session data key for the ids of successor test cases whose flows were saved;
        /// RiaSession_CalculateTestCasePositionWhenSaved reads it back.
        /// </summary>
        private const string TestCaseControlFlowExtension_TestCasesToCalculateOnFlowAdded = "TestCaseControlFlowExtension_TestCasesToCalculateOnFlowAdded";
        /// <summary>
        /// Session data key for the id of the higher-positioned end of each deleted flow;
        /// RiaSession_CalculateTestCasePositionWhenRemoved reads it back.
        /// </summary>
        private const string TestCaseControlFlowExtension_TestCasesToCalculateOnFlowDelete = "TestCaseControlFlowExtension_TestCasesToCalculateOnFlowDelete";

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.ObjectExtension;
        }

        public override void OnSave(ISession session, IDomainDependency entity)
        {
            CalculateTestCasePosition(session, entity);
        }

        public override void OnDelete(ISession session, IDomainDependency entity)
        {
            CalculateTestCasePositionForDeletedTestCaseControlFlows(session, entity);
        }

        private void CalculateTestCasePosition(ISession session, IDomainDependency entity)
        {
            // Dependencies of any other stereotype are ignored, as are all dependencies when the
            // lookup returns a different stereotype.
            if (entity.StereoType != session.TryGetGlobalStereoTypeByFullTypeName("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
            {
                return;
            }

            if (!session.TryGetRiaSession(out var riaSession))
            {
                return;
                }

            // The flow's server element is treated as the successor; if it does not resolve to a
            // TestCase, nothing is queued.
            var successorTestCase = riaSession.QueryEntity<TestCase>(entity.ServerElement.Id);
            if (successorTestCase == null)
            {
                return;
                }

            // The set is created on first use in a session and stored, so later saves in the same
            // session add to the same instance.
            if (!riaSession.TryGetExtendedSessionData(TestCaseControlFlowExtension_TestCasesToCalculateOnFlowAdded, out HashSet<long> testCasesToCalculatePostionWhenSaved))
            {
                testCasesToCalculatePostionWhenSaved = new HashSet<long>();
                riaSession.SetExtendedSessionData(TestCaseControlFlowExtension_TestCasesToCalculateOnFlowAdded, 
                    testCasesToCalculatePostionWhenSaved);
            }

            testCasesToCalculatePostionWhenSaved.Add(successorTestCase.Id);

            // Removing before adding keeps exactly one subscription when many flows are saved in
            // one transaction; without it the handler would run once per saved flow.
            riaSession.BeforeTransactionCommitEvent -= RiaSession_CalculateTestCasePositionWhenSaved;
            riaSession.BeforeTransactionCommitEvent += RiaSession_CalculateTestCasePositionWhenSaved;
            }

        private void RiaSession_CalculateTestCasePositionWhenSaved(RiaSession sender, System.EventArgs e)
        {
            // Unhooking first makes the handler run once per commit; the next save must hook it
            // again.
            sender.BeforeTransactionCommitEvent -= RiaSession_CalculateTestCasePositionWhenSaved;

            if (!sender.TryGetExtendedSessionData(TestCaseControlFlowExtension_TestCasesToCalculateOnFlowAdded, out HashSet<long> successorTestCaseIds))
            {
                return;
            }

            foreach (var successorTestCaseId in successorTestCaseIds)
            {
                var successorTestCase = sender.QueryEntity<TestCase>(successorTestCaseId);
                if (successorTestCase != null)
                {
                    // Ids that no longer resolve to a test case are skipped without error.
                    TestCasePositionCalculatorService.StartCalculateTestCaseOrderForPredecessorTestCases(sender, successorTestCase);
                }
            }
        }


        private void CalculateTestCasePositionForDeletedTestCaseControlFlows(ISession session, IDomainDependency entity)
        {
            if (entity.StereoType != session.TryGetGlobalStereoTypeByFullTypeName("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
            {
                return;
            }

            if (!session.TryGetRiaSession(out var riaSession))
            {
                return;
            }

            // The server element is the successor and the client element the predecessor. Either
            // may fail to resolve, and there is nothing to do only when both fail.
            var successorTestCase = riaSession.QueryEntity<TestCase>(entity.ServerElement.Id);
            var predecessorTestCase = riaSession.QueryEntity<TestCase>(entity.ClientElement.Id);
            if (successorTestCase == null && predecessorTestCase == null)
            {
                return;
            }

            // A missing end counts as position 0, so a lone surviving end at position 2 is
            // compared as 2 against 0.
            var successorTestCasePostion = successorTestCase?.Position ?? 0;
            var predecessorTestCasePosition = predecessorTestCase?.Position ?? 0;

            if (!riaSession.TryGetExtendedSessionData(TestCaseControlFlowExtension_TestCasesToCalculateOnFlowDelete, out HashSet<long> testCasesToCalculatePostionWhenRemoved))
            {
                testCasesToCalculatePostionWhenRemoved = new HashSet<long>();
                riaSession.SetExtendedSessionData(TestCaseControlFlowExtension_TestCasesToCalculateOnFlowDelete,
                    testCasesToCalculatePostionWhenRemoved);
            }
        
            // Equal positions queue nothing and leave the handler unhooked, although the set was
            // already created above.
            if (successorTestCasePostion == predecessorTestCasePosition)
            {
                return;
            }
            // Only the end with the higher position is queued. Example: a successor at 3 and a
            // predecessor at 1 queue the server element id; a successor at 1 and a predecessor at
            // 3 queue the client element id.
            if (successorTestCasePostion > predecessorTestCasePosition)
            {
                testCasesToCalculatePostionWhenRemoved.Add(entity.ServerElement.Id);
            }
            else
            {
                testCasesToCalculatePostionWhenRemoved.Add(entity.ClientElement.Id);
            }

            riaSession.BeforeTransactionCommitEvent -= RiaSession_CalculateTestCasePositionWhenRemoved;
            riaSession.BeforeTransactionCommitEvent += RiaSession_CalculateTestCasePositionWhenRemoved;

        }

        private void RiaSession_CalculateTestCasePositionWhenRemoved(RiaSession sender, System.EventArgs e)
        {
            sender.BeforeTransactionCommitEvent -= RiaSession_CalculateTestCasePositionWhenRemoved;

            if (!sender.TryGetExtendedSessionData(TestCaseControlFlowExtension_TestCasesToCalculateOnFlowDelete, out HashSet<long> predecessorTestCaseIds))
            {
                return;
            }

            foreach (var predecessorTestCaseId in predecessorTestCaseIds)
            {
                var predecessorTestCase = sender.QueryEntity<TestCase>(predecessorTestCaseId);
                // Test cases deleted in the same transaction are skipped, so only surviving test
                // cases are recalculated.
                if (predecessorTestCase != null && !predecessorTestCase.IsEntityDeleted)
                {
                    TestCasePositionCalculatorService.CalculateTestCaseOrderForRemovedPredecessorTestCases(sender, predecessorTestCase);
                }
            }
        }
    }
}
