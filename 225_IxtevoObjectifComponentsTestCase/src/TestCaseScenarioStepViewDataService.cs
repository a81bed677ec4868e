/*
 * Maps test case scenario steps between stored entities, their revisions and client view data, in
 * both directions. The two CopyFrom methods fill the step description and the element position id
 * and number; only the entity path also sets the owning scenario's id. CopyToEntity makes sure the
 * step has an ElementPosition, then attaches another position, updates the current one or raises a
 * version conflict, and saves the step. New steps are linked to their parent by the one-argument
 * CreateEntity, then named, typed and saved by the view-data overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseScenarioStepViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseScenarioStepViewData, TestCaseScenarioStep, TestCaseScenarioStepRevision>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseScenarioStepViewData resultViewData, object parentEntity, TestCaseScenarioStep sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity only the owner id can be filled, from the parent entity when
            // one is given; otherwise the view data stays as it came.
            if (sourceEntity != null)
            {
                resultViewData.StepDescription = sourceEntity.StepDiscription;
                // Both position fields are copied only when the step has an ElementPosition;
                // otherwise they keep whatever the view data held.
                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }
                if (sourceEntity.ParentTestCaseScenario != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCaseScenario);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        protected override void CopyToEntity(RiaSession session, TestCaseScenarioStep targetEntity, TestCaseScenarioStepViewData sourceViewData)
        {
            // A view data without a position id gets a new ElementPosition for this step, saved at
            // once so it has an id. That id is written back into sourceViewData, so the caller's
            // object changes and the checks below see this position as the current one.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = new ElementPosition() { Element = targetEntity.Instance, Position = sourceViewData.Position };
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
                sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            }
            targetEntity.StepDiscription = sourceViewData.StepDescription;
            // Null when the step has no position; compared below with the id the client sent.
            EntityId testCaseScenarioStepElementPositionId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(testCaseScenarioStepElementPositionId))
            {
                // The client names a different position entity, ignoring version, so that stored
                // ElementPosition is loaded and attached; its Position number is not taken from
                // the view data.
                targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (testCaseScenarioStepElementPositionId == sourceViewData.ElementPositionId)
            {
                // Same position under ==, so only the Position number is copied and saved.
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                // Reached when both ids name the same position but are unequal under ==, which is
                // reported as an entity version conflict.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            session.SaveOrUpdate(targetEntity);
        }
        protected override TestCaseScenarioStep CreateEntity(RiaSession session, object parentEntity, TestCaseScenarioStepViewData sourceViewData)
        {
            // The parent link comes from the one-argument overload; the step then gets an empty
            // name and the global scenario step stereotype and is saved.
            TestCaseScenarioStep result = CreateEntity(session, parentEntity);
            result.Name = String.Empty;
            result.StereoType = session.GetGlobalStereoTypeByName(StereoTypeRegister.TestCaseStereoTypes.TESTCASESCENARIOSTEP);
            session.SaveOrUpdate(result);
            return result;
        }


        /// <summary>
        /// Creates the entity to be saved back to
        /// the database.
        /// This entity is the child from the
        /// parentEntity. This parentEntity MUST be
        /// a TestCaseScenario or a Element.
        /// </summary>
        /// <param name="session">RIA session.</param>
        /// <param name="parentEntity">Parent entity.</param>
        protected override TestCaseScenarioStep CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseScenarioStep result = null;

            // Checks run in this order, so a TestCaseScenario parent becomes the owning scenario
            // even if it also implements IElement. parentEntity must not be null, since the last
            // check calls GetType on it.
            if (parentEntity is TestCaseScenario)
            {
                TestCaseScenario Parent = (TestCaseScenario)parentEntity;
                result = new TestCaseScenarioStep(session);
                result.ParentTestCaseScenario = Parent;
            }
            else if (parentEntity is IElement)
            {
                IElement Parent = (IElement)parentEntity;
                result = new TestCaseScenarioStep(session);
                result.Instance.Parent = Parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and checked again, e.g. a wrapped
                // TestCaseScenario ends in the first branch; any other parent type leaves result
                // null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseScenarioStepViewData resultViewData, object parentEntity, TestCaseScenarioStepRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Same mapping as CopyFromEntity but read from a revision: no owner id is set, and a
            // null revision leaves the view data unchanged.
            if (sourceEntity != null)
            {
                resultViewData.StepDescription = sourceEntity.StepDiscription;
                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }
            }
        }

    }
}
