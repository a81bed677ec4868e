/*
 * Maps test case scenarios between stored entities, revisions and client view data, carrying their
 * list of scenario steps along. Reading copies the name and element position, gathers the steps
 * through GetItems with the caller's filter and turns them into step view data through
 * ViewDataServiceFactory, passing grandchild counts only when depth is 1. Writing back applies the
 * same element position rules as the step service, saves the scenario and then hands its step list
 * to SaveOwnedEntityList. New scenarios are linked to a test case or element, given an empty name
 * and the scenario stereotype, and saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseScenarioViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseScenarioViewData, TestCaseScenario, TestCaseScenarioRevision>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseScenarioViewData resultViewData, object parentEntity, TestCaseScenario sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int depthNext = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // At depth 1 the grandchild counts for this scenario are looked up by its id and
                // passed along with the step collection; at any other depth null is passed
                // instead.
                if (depth == 1)
                {
                    EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }
                // Steps are read through GetItems under the property name "TestCaseScenarioSteps"
                // with the caller's filter, then converted with the same depth value this method
                // received.
                var TestCaseScenarioSteps = GetItems(session, sourceEntity.TestCaseScenarioSteps, "TestCaseScenarioSteps", filter);
                resultViewData.TestCaseScenarioSteps = ViewDataServiceFactory.QueryViewDataCollection<TestCaseScenarioStepViewData>(session, TestCaseScenarioSteps, depth, filter, grandChildCounts);
                // The owner id is set only when the scenario belongs to a test case.
                if (sourceEntity.ParentTestCase != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase);
                }
            }
            else if (parentEntity != null)
            {
                // Without a source entity only the owner id is filled, from the parent entity when
                // one is given.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, TestCaseScenario targetEntity, TestCaseScenarioViewData sourceViewData)
        {
            // A missing position id gets a new ElementPosition, saved at once so it has an id;
            // that id is written back into sourceViewData, so the comparison below treats it as
            // the current position.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = new ElementPosition() { Element = targetEntity.Instance, Position = sourceViewData.Position };
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
                sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            }
            targetEntity.Instance.Name = sourceViewData.Name;
            EntityId testCaseScenarioElementPositionId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            // The sent id then decides the outcome: null clears the position, a different position
            // (ignoring version) is loaded and attached, the same id under == only updates the
            // Position number, and the same position unequal under == throws an entity version
            // conflict.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(testCaseScenarioElementPositionId))
            {
                targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (testCaseScenarioElementPositionId == sourceViewData.ElementPositionId)
            {
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // The scenario is saved before its step list is passed to SaveOwnedEntityList with the
            // scenario as owner, so the owner is already in the session when its steps are saved.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.TestCaseScenarioSteps, sourceViewData.TestCaseScenarioSteps);
        }
        protected override TestCaseScenario CreateEntity(RiaSession session, object parentEntity, TestCaseScenarioViewData sourceViewData)
        {
            // The one-argument overload picks the parent link; the scenario then gets an empty
            // name and the global test case scenario stereotype, and is saved.
            TestCaseScenario result = CreateEntity(session, parentEntity);
            result.Name = String.Empty;
            result.StereoType = session.GetGlobalStereoTypeByName(StereoTypeRegister.TestCaseStereoTypes.TESTCASESCENARIO);
            session.SaveOrUpdate(result);
            return result;
        }


        /// <summary>
        /// Creates the entity to be saved back to
        /// the database.
        /// This entity is the child from the
        /// parentEntity. This parentEntity MUST be
        /// a TestCase or a Element.
        /// </summary>
        /// <param name="session">RIA session.</param>
        /// <param name="parentEntity">Parent entity.</param>
        protected override TestCaseScenario CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseScenario result = null;

            // Checks run in order: a TestCase parent sets ParentTestCase, otherwise an IElement
            // becomes the instance's parent. A null parent throws at the GetType call in the last
            // check.
            if (parentEntity is TestCase)
            {
                TestCase Parent = (TestCase)parentEntity;
                result = new TestCaseScenario(session);
                result.ParentTestCase = Parent;
            }
            else if (parentEntity is IElement)
            {
                IElement Parent = (IElement)parentEntity;
                result = new TestCaseScenario(session);
                result.Instance.Parent = Parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and checked again, e.g. a wrapped
                // TestCase is linked through ParentTestCase; any other parent type returns null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseScenarioViewData resultViewData, object parentEntity, TestCaseScenarioRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int depthNext = Math.Max(0, depth - 1);
            // Same as CopyFromEntity but read from a revision: the grandchild counts use the
            // revision's id, no owner id is set, and a null revision leaves the view data
            // unchanged.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }
                var TestCaseScenarioSteps = GetItems(session, sourceEntity.TestCaseScenarioSteps, "TestCaseScenarioSteps", filter);
                resultViewData.TestCaseScenarioSteps = ViewDataServiceFactory.QueryViewDataCollection<TestCaseScenarioStepViewData>(session, TestCaseScenarioSteps, depth, filter, grandChildCounts);
            }
        }

    }
}
