/*
 * Maps TestCaseControlLink entities to and from TestCaseControlLinkDialogData. The link's semantic
 * element is a TestCaseControlFlow, handled by its own dialog data service through the view-data
 * factory. Reading builds that nested flow data one depth level lower, passing grandchild counts
 * gathered at depth 1, and takes the owner id from the link's requirements or use case diagram.
 * Writing settles the nested flow first (clear, insert, or re-point and update) and then saves the
 * link. CreateEntity places a new link under a diagram wrapper or an element, unwrapping other
 * domain wrappers.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseControlLinkDialogDataService : EntityViewDataServiceBase<TestCaseControlLinkDialogData, TestCaseControlLink>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseControlLinkDialogData resultViewData, object parentEntity, TestCaseControlLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // One level is consumed for the nested flow, and Math.Max keeps it from going
            // negative: depth 3 gives 2, depth 1 gives 0, and depth 0 also gives 0.
            int nextDepth = Math.Max(0, depth - 1);
            object parent = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Grandchild counts are gathered only for a read at depth 1 and handed to the
                // nested flow query; at any other depth counts stays null.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.TestCaseControlFlow != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<TestCaseControlFlowDialogData>(session, sourceEntity.TestCaseControlFlow, nextDepth, filter, counts);
                }
                // A requirements diagram takes precedence as owner; the use case diagram is
                // consulted only when there is no requirements diagram.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                else if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no link yet, the nested flow data is initialised from the same parent at
                // the reduced depth.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<TestCaseControlFlowDialogData>(session, parent, nextDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, TestCaseControlLink targetEntity, TestCaseControlLinkDialogData sourceViewData)
        {
            // Three cases for the nested flow. A null one detaches the flow from the link. A
            // transient one is inserted, and the id returned by the insert is used to load and
            // attach it. An existing one is re-pointed only when its id differs from the link's
            // current flow, and its data is then updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.TestCaseControlFlow = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.TestCaseControlFlow = EntityService.QueryEntity<TestCaseControlFlow>(session, id);
            }
            else
            {
                if (targetEntity.TestCaseControlFlow == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.TestCaseControlFlow))
                {
                    targetEntity.TestCaseControlFlow = EntityService.QueryEntity<TestCaseControlFlow>(session, sourceViewData.SemanticElement.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }
            // The link is saved only after its flow reference is settled, so it is stored pointing
            // to the cleared, inserted or re-pointed flow.
            session.SaveOrUpdate(targetEntity);
        }

        protected override TestCaseControlLink CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseControlLink newEntity = null;
            // Diagram parents are recognised by their full type name string rather than a type
            // test, so the requirement and use case wrapper types are not referenced here. Both
            // diagram branches make the wrapper the owner of the new link.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new TestCaseControlLink(session);
                newEntity.SetOwnerWrapper(wrapper);
            }
            else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new TestCaseControlLink(session);
                newEntity.SetOwnerWrapper(wrapper);
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                newEntity = new TestCaseControlLink(session);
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
