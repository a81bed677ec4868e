/*
 * Maps TestCaseControlFlow entities to and from TestCaseControlFlowDialogData. Reading copies the
 * note and the instance name, builds a nested ElementViewData through the view-data factory, and
 * records the owning test case id. With no entity, it initialises a fresh element view data from
 * the parent instead. Writing pushes note, name and element data back onto the flow's instance and
 * saves the flow through the session. CreateEntity attaches new flows to a test case or an
 * element, unwrapping domain wrappers first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseControlFlowDialogDataService : EntityViewDataServiceBase<TestCaseControlFlowDialogData, TestCaseControlFlow>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseControlFlowDialogData resultViewData, object parentEntity, TestCaseControlFlow sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Instance.Name;
                // The element view data is queried with the same depth and filter this call
                // received, so no nesting level is consumed here.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.ParentSuccessorTestCase != null)
                {
                    // The owner is the successor test case holding this flow; a flow without one
                    // leaves OwnerEntityId unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSuccessorTestCase);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // For a flow that does not exist yet, the element part is initialised from the
                // parent rather than queried.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, TestCaseControlFlow targetEntity, TestCaseControlFlowDialogData sourceViewData)
        {
            targetEntity.Note = sourceViewData.Note;
            targetEntity.Instance.Name = sourceViewData.Name;
            if (sourceViewData.Element != null)
            {
                // Updates the same Instance whose Name was just written; a null Element leaves the
                // instance's other element data as it was.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            session.SaveOrUpdate(targetEntity);
        }

        protected override TestCaseControlFlow CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseControlFlow newEntity = null;
            // A TestCase parent becomes the flow's successor test case, and an IElement parent
            // becomes the parent of the flow's instance. Any other domain wrapper is unwrapped via
            // GetInstance and tried again. A parent matching none of these yields null.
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
