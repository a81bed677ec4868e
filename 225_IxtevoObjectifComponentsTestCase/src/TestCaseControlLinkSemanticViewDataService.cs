/*
 * Maps test case control flow entities and their revisions to a flat view data object of related
 * ids, maps that view data back onto an entity, and creates new control flows under a parent. The
 * entity and revision copy paths read the same links: predecessor, successor and parent successor
 * test cases, client and server elements, and the stereotype. Only the entity path fills
 * OwnerEntityId. CopyToEntity resolves each id back through EntityService.QueryEntity, supplying a
 * default stereotype first, and then saves. CreateEntity attaches the new flow to a test case or
 * to an element, unwrapping domain entity wrappers first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices {
    public class TestCaseControlLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseControlLinkSemanticViewData, TestCaseControlFlow, TestCaseControlFlowRevision> {
        #region CopyFromEntity

        /// <summary>
        /// Each id is written only when the related object is non-null, so a missing link leaves
        /// whatever value the view data already held. For example, a flow with no server element
        /// keeps ServerElementId unchanged.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TestCaseControlLinkSemanticViewData resultViewData, object parentEntity, TestCaseControlFlow sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.PredecessorTestCase != null) { resultViewData.PredecessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.PredecessorTestCase); }
                if (sourceEntity.Instance.ClientElement != null) { resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement); }
                { if (sourceEntity.Instance.StereoType != null) { resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType); resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name; } }
                if (sourceEntity.Instance.ServerElement != null) { resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement); }
                if (sourceEntity.SuccessorTestCase != null) { resultViewData.SuccessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.SuccessorTestCase); }
                if (sourceEntity.ParentSuccessorTestCase != null) { resultViewData.ParentSuccessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.ParentSuccessorTestCase); }
                // The owner id is the same test case as ParentSuccessorTestCaseId, so a flow is
                // owned by the test case that holds it as a successor.
                if (sourceEntity.ParentSuccessorTestCase != null) { resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSuccessorTestCase); }
            } else {
                // If the entity does not exist we copy the owner id from the parent.
                if (parentEntity != null) {
                    // With no source entity, the owner id is taken from the parent instead, so the
                    // view data can still be placed under its owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        #endregion CopyFromEntity

        #region CopyFromEntityRevision

        /// <summary>
        /// This mirrors CopyFromEntity but reads from a revision, and it never sets OwnerEntityId,
        /// not even from the parent.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseControlLinkSemanticViewData resultViewData, object parentEntity, TestCaseControlFlowRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.PredecessorTestCase != null) { resultViewData.PredecessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.PredecessorTestCase); }
                if (sourceEntity.Instance.ClientElement != null) { resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement); }
                { if (sourceEntity.Instance.StereoType != null) { resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType); resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name; } }
                if (sourceEntity.Instance.ServerElement != null) { resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement); }
                if (sourceEntity.SuccessorTestCase != null) { resultViewData.SuccessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.SuccessorTestCase); }
                if (sourceEntity.ParentSuccessorTestCase != null) { resultViewData.ParentSuccessorTestCaseId = EntityService.GetEntityId(session, sourceEntity.ParentSuccessorTestCase); }
            }
        }

        #endregion CopyFromEntityRevision

        #region CopyToEntity

        protected override void CopyToEntity(RiaSession session, TestCaseControlFlow targetEntity, TestCaseControlLinkSemanticViewData sourceViewData) {
            // Query-only view data leaves the entity untouched and is never saved.
            if (sourceViewData.IsQueryOnly) { return; }
            // When no stereotype is given, the project's stereotype named "TestCaseControlFlow" is
            // used. Its id and name are written back into the view data, so the caller also sees
            // the default, and the assignment further down resolves this id.
            if (sourceViewData.StereoTypeId == null) { IStereoType stereotype = session.GetProject().GetStereoTypeByName(session, "TestCaseControlFlow"); sourceViewData.StereoTypeId = EntityService.GetEntityId(session, stereotype); sourceViewData.StereoTypeName = stereotype.Name; }
            targetEntity.Instance.Name = sourceViewData.Name;
            // Every link is reassigned from its id on each call, not only the links that changed.
            targetEntity.ParentSuccessorTestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.ParentSuccessorTestCaseId);
            targetEntity.SuccessorTestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.SuccessorTestCaseId);
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.PredecessorTestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.PredecessorTestCaseId);
            // Saving comes after all assignments, so the entity is persisted with its links
            // already resolved.
            session.SaveOrUpdate(targetEntity);
        }

        #endregion CopyToEntity

        #region CreateEntity

        /// <summary>
        /// Creates the entity for the parent and then sets the global stereotype named
        /// "TestCaseControlFlow" on the wrapper. CopyToEntity instead looks up a project stereotype
        /// on Instance.
        /// </summary>
        protected override TestCaseControlFlow CreateEntity(RiaSession session, object parentEntity, TestCaseControlLinkSemanticViewData sourceViewData) {
            TestCaseControlFlow entity = CreateEntity(session, parentEntity);
            entity.StereoType = session.GetGlobalStereoTypeByName("TestCaseControlFlow");
            return entity;
        }

        /// <summary>
        /// The parent's type decides how the new flow is attached: a test case, an element, or a
        /// domain entity wrapper.
        /// </summary>
        protected override TestCaseControlFlow CreateEntity(RiaSession session, object parentEntity) {
            TestCaseControlFlow entity = null;
            if (parentEntity is TestCase testCase) {
                entity = new TestCaseControlFlow(session);
                // A test case parent is recorded only as the parent successor. The flow is not
                // added to any owned elements list.
                entity.ParentSuccessorTestCase = testCase;
                // In this case we must not add the new control flow to a parent element like the pattern below.
            }
            // The pattern applies only to entities who's parent is an element. 
            else if (parentEntity is IElement parentElement) {
                entity = new TestCaseControlFlow(session);
                entity.Instance.Parent = parentElement;
                // An element parent becomes the instance's Parent and also receives the instance
                // in its owned elements, keeping both sides of the link in step.
                parentElement.AddItemToOwnedElements(entity.Instance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper is unwrapped to its instance and passed back into this method, so it
                // then goes through the test case and element checks.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Any other parent type leaves entity null, and null is returned.
            return entity;
        }

        #endregion CreateEntity
    }
}
