/*
 * Maps TestCaseControlFlow entities and their revisions to and from
 * TestCaseDialogSuccessorTestCasesViewData. The view data holds the successor test case, the
 * parent successor test case and the client and server elements as session entity ids, along with
 * display names. Reading goes through CopyFromEntity or CopyFromEntityRevision, and each link is
 * copied only when it is set on the source. Writing goes through CreateEntity, which attaches a
 * new control flow to its parent by the parent's runtime type, and CopyToEntity, which resolves
 * the ids back through session.QueryEntity and saves the control flow.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    /// <summary>
    /// The generic arguments tie the overrides below to TestCaseControlFlow entities and
    /// TestCaseControlFlowRevision revisions, both mapped onto the same view data type.
    /// </summary>
    public class TestCaseDialogSuccessorTestCasesViewDataService :
        EntityAndRevisionViewDataServiceBase
            <TestCaseDialogSuccessorTestCasesViewData, TestCaseControlFlow, TestCaseControlFlowRevision>
    {
        /// <summary>
        /// Fills the view data from a live control flow. The successor's name is copied only here
        /// and not in the revision path. When sourceEntity is null, only OwnerEntityId is set, from
        /// parentEntity, and every other field keeps whatever value resultViewData already had.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
                                               TestCaseDialogSuccessorTestCasesViewData resultViewData,
                                               Object parentEntity,
                                               TestCaseControlFlow sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.SuccessorTestCase != null)
            {
                resultViewData.SuccessorTestCaseName = sourceEntity.SuccessorTestCase.Name;
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ClientElement != null)
                {
                    // Each id comes from session.GetEntityId, and CopyToEntity resolves it again
                    // with QueryEntity on the same session.
                    resultViewData.ClientElementId = session.GetEntityId(sourceEntity.Instance.ClientElement);
                    resultViewData.ClientElementName = sourceEntity.Instance.ClientElement.Name;
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = session.GetEntityId(sourceEntity.Instance.ServerElement);
                    resultViewData.ServerElementName = sourceEntity.Instance.ServerElement.Name;
                }

                if (sourceEntity.SuccessorTestCase != null)
                {
                    resultViewData.SuccessorTestCaseId = session.GetEntityId(sourceEntity.SuccessorTestCase);
                }

                // OwnerEntityId and ParentSuccessorTestCaseId are both taken from
                // ParentSuccessorTestCase, so for an existing control flow they carry the same id.
                if (sourceEntity.ParentSuccessorTestCase != null)
                {
                    resultViewData.ParentSuccessorTestCaseId = session.GetEntityId(sourceEntity.ParentSuccessorTestCase);
                }

                if (sourceEntity.ParentSuccessorTestCase != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentSuccessorTestCase);
                }
            }
            else
            {
                // With no source entity, the owner id falls back to the id of parentEntity; if
                // that is null too, OwnerEntityId is left as it was.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
            }
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity. It sets neither SuccessorTestCaseName nor
        /// OwnerEntityId, and a null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       TestCaseDialogSuccessorTestCasesViewData resultViewData,
                                                       Object parentEntity,
                                                       TestCaseControlFlowRevision sourceEntity,
                                                       int depth,
                                                       IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.ClientElementId = session.GetEntityId(sourceEntity.Instance.ClientElement);
                    resultViewData.ClientElementName = sourceEntity.Instance.ClientElement.Name;
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = session.GetEntityId(sourceEntity.Instance.ServerElement);
                    resultViewData.ServerElementName = sourceEntity.Instance.ServerElement.Name;
                }

                if (sourceEntity.SuccessorTestCase != null)
                {
                    resultViewData.SuccessorTestCaseId = session.GetEntityId(sourceEntity.SuccessorTestCase);
                }

                if (sourceEntity.ParentSuccessorTestCase != null)
                {
                    resultViewData.ParentSuccessorTestCaseId = session.GetEntityId(sourceEntity.ParentSuccessorTestCase);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session,
                                             TestCaseControlFlow targetEntity,
                                             TestCaseDialogSuccessorTestCasesViewData sourceViewData)
        {
            // An empty ServerElementId is filled from OwnerEntityId before the ids are resolved.
            // This writes into sourceViewData itself, so the caller's view data keeps the
            // substituted id after the call.
            if ((sourceViewData.OwnerEntityId != null) && (sourceViewData.ServerElementId == null))
            {
                sourceViewData.ServerElementId = sourceViewData.OwnerEntityId;
            }

            // The parent link is kept when the view data carries no parent id; the other three links
            // are replaced on every save, taking whatever QueryEntity returns for each id, so ids
            // left unset in the view data end up as whatever QueryEntity returns for them.
            if (sourceViewData.ParentSuccessorTestCaseId != null)
            {
                targetEntity.ParentSuccessorTestCase =
                    session.QueryEntity<TestCase>(sourceViewData.ParentSuccessorTestCaseId);
            }
            targetEntity.SuccessorTestCase = session.QueryEntity<TestCase>(sourceViewData.SuccessorTestCaseId);
            targetEntity.Instance.ClientElement = session.QueryEntity<IElement>(sourceViewData.ClientElementId);
            targetEntity.Instance.ServerElement = session.QueryEntity<IElement>(sourceViewData.ServerElementId);

            // Saves only the control flow; the linked test cases and elements are assigned by
            // reference and are not saved here.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the control flow through the two-argument overload, then gives it an empty name
        /// and the global stereotype registered for the TestCaseControlFlow type. Unlike the step
        /// service, it does not call SaveOrUpdate here.
        /// </summary>
        protected override TestCaseControlFlow CreateEntity(RiaSession session,
                                                            Object parentEntity,
                                                            TestCaseDialogSuccessorTestCasesViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);

            result.Name = "";
            result.StereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseControlFlow));

            return result;
        }

        /// <summary>
        /// The parent's runtime type decides how the new control flow is attached. A TestCase
        /// becomes ParentSuccessorTestCase, an IElement becomes Instance.Parent, and a domain
        /// wrapper is unwrapped with GetInstance and dispatched again. The checks run in this
        /// order, so a parent matching several of them takes the first branch that matches; any
        /// other type returns null.
        /// </summary>
        protected override TestCaseControlFlow CreateEntity(RiaSession session, Object parentEntity)
        {
            TestCaseControlFlow result = null;
            if (parentEntity is TestCase)
            {
                var parentTestCase = (TestCase)parentEntity;
                result = new TestCaseControlFlow(session);
                result.ParentSuccessorTestCase = parentTestCase;
            }
            else
            if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                result = new TestCaseControlFlow(session);
                result.Instance.Parent = element;
            }
            else
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The recursion ends once the unwrapped instance is a TestCase or IElement, or is
                // not itself a wrapper.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
