/*
 * Maps a TestCaseControlFlow, or a revision of one, to and from the predecessor dialog's view
 * data. That data holds the predecessor and parent successor test cases and the client and server
 * elements of the flow's instance, as ids plus names. Reads from a live entity also fill the
 * predecessor's name and the owner id, and a revision read sets neither. Writing first fills
 * missing successor and client ids from the owner id, then resolves all four ids back to entities
 * and saves. New flows are created under a test case or element, then given an empty name and the
 * global stereotype for TestCaseControlFlow.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseDialogPredecessorTestCasesViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseDialogPredecessorTestCasesViewData, TestCaseControlFlow, TestCaseControlFlowRevision>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseDialogPredecessorTestCasesViewData resultViewData, object parentEntity, TestCaseControlFlow sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Each reference is copied only when present, so an absent one leaves its view
                // data id and name unset.
                if (sourceEntity.PredecessorTestCase != null)
                {
                    resultViewData.PredecessorTestCaseName = sourceEntity.PredecessorTestCase.Name;
                    resultViewData.PredecessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.PredecessorTestCase);
                }
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                    resultViewData.ClientElementName = sourceEntity.Instance.ClientElement.Name;
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    resultViewData.ServerElementName = sourceEntity.Instance.ServerElement.Name;
                }
                if (sourceEntity.ParentSuccessorTestCase != null)
                {
                    resultViewData.ParentSuccessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.ParentSuccessorTestCase);
                }
                // The owner reported to the dialog is the parent successor test case, which is the
                // same id stored in ParentSuccessorTestCaseId just above.
                if (sourceEntity.ParentSuccessorTestCase != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSuccessorTestCase);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session, TestCaseDialogPredecessorTestCasesViewData resultViewData, object parentEntity, TestCaseControlFlowRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A null revision leaves the view data untouched; unlike the live-entity read,
            // parentEntity is never used here.
            if (sourceEntity != null)
            {
                if (sourceEntity.PredecessorTestCase != null)
                {
                    resultViewData.PredecessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.PredecessorTestCase);
                }
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                    resultViewData.ClientElementName = sourceEntity.Instance.ClientElement.Name;
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                    resultViewData.ServerElementName = sourceEntity.Instance.ServerElement.Name;
                }
                if (sourceEntity.ParentSuccessorTestCase != null)
                {
                    resultViewData.ParentSuccessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.ParentSuccessorTestCase);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, TestCaseControlFlow targetEntity, TestCaseDialogPredecessorTestCasesViewData sourceViewData)
        {
            // The owner id fills in a missing successor id and a missing client element id. For
            // example, OwnerEntityId X with both ids null sets both to X, and X is then queried
            // once as a TestCase and once as an IElement. These assignments modify sourceViewData
            // itself and must run before the queries below.
            if (sourceViewData.OwnerEntityId != null && sourceViewData.ParentSuccessorTestCaseId == null)
            {
                sourceViewData.ParentSuccessorTestCaseId = sourceViewData.OwnerEntityId;
            }
            if (sourceViewData.OwnerEntityId != null && sourceViewData.ClientElementId == null)
            {
                sourceViewData.ClientElementId = sourceViewData.OwnerEntityId;
            }
            // All four references are reassigned from the view data ids on every write, so an id
            // left unset is passed to QueryEntity as it stands.
            targetEntity.ParentSuccessorTestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.ParentSuccessorTestCaseId);
            targetEntity.PredecessorTestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.PredecessorTestCaseId);
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Placement is delegated to the parent-based overload, and only then are the name and
        /// stereotype defaults applied, so both overloads attach the flow the same way.
        /// </summary>
        protected override TestCaseControlFlow CreateEntity(RiaSession session, object parentEntity, TestCaseDialogPredecessorTestCasesViewData sourceViewData)
        {
            TestCaseControlFlow newEntity = CreateEntity(session, parentEntity);
            newEntity.Name = "";
            newEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseControlFlow));
            return newEntity;
        }

        protected override TestCaseControlFlow CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseControlFlow newEntity = null;
            // TestCase parents become the successor test case, and IElement parents become the
            // instance's parent. Other domain wrappers are unwrapped via GetInstance and retried.
            // Any other parent yields null.
            if (parentEntity is TestCase)
            {
                TestCase wrapper = (TestCase)parentEntity;
                newEntity = new TestCaseControlFlow(session);
                newEntity.ParentSuccessorTestCase = wrapper;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                newEntity = new TestCaseControlFlow(session);
                newEntity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
