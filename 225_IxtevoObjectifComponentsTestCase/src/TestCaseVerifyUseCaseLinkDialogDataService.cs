/*
 * Converts TestCaseVerifyUseCaseLink entities to and from dialog data whose SemanticElement holds
 * a nested TestCaseVerifyUseCaseRshpDialogData. The nested element is read, created, inserted and
 * updated through ViewDataServiceFactory. Reading goes one level shallower for the nested element,
 * and CopyToEntity decides per save whether to clear, insert or relink and update it. CreateEntity
 * attaches a new link to a use case diagram, to an IElement, or to the instance inside a domain
 * wrapper.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    /// <summary>
    /// Implements the data service for TestCaseVerifyUseCaseLinkDialogData
    /// </summary>
    public class TestCaseVerifyUseCaseLinkDialogDataService : EntityViewDataServiceBase<TestCaseVerifyUseCaseLinkDialogData, TestCaseVerifyUseCaseLink>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseVerifyUseCaseLinkDialogData resultViewData, object parentEntity, TestCaseVerifyUseCaseLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested data is loaded one level shallower, floored at zero: depth 3 gives 2, while
            // depth 0 gives 0 rather than -1.
            int subChildDepth = Math.Max(0, depth-1);
            object semanticOwnerObject = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts countResults = null;
                // Grandchild counts are computed only when depth is exactly 1; at every other
                // depth null is passed to the nested query.
                if ( depth == 1)
                { 
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    countResults = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.TestCaseVerifyUseCaseRshp != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<TestCaseVerifyUseCaseRshpDialogData>(session, sourceEntity.TestCaseVerifyUseCaseRshp, subChildDepth, filter, countResults);
                }
                if (sourceEntity.UseCaseDiagram != null)
                {
                    // The owner is the link's use case diagram, not the test case relationship it
                    // points to.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // Without a source entity a fresh nested element is initialised, with the parent
                // passed in as its owner.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<TestCaseVerifyUseCaseRshpDialogData>(session, semanticOwnerObject, subChildDepth, filter);
            }
        }
    
        protected override void CopyToEntity(RiaSession session, TestCaseVerifyUseCaseLink targetEntity, TestCaseVerifyUseCaseLinkDialogData sourceViewData)
        {
            // Three cases: no nested element clears the reference, an unsaved one is inserted
            // first, and an existing one is relinked if needed and then updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.TestCaseVerifyUseCaseRshp = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // Insertion must come first so the new element has an id that QueryEntity can
                // load.
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.TestCaseVerifyUseCaseRshp = EntityService.QueryEntity<TestCaseVerifyUseCaseRshp>(session, entityId);
            }
            else
            {
                // The reference is reassigned only when the link has none or points at a different
                // element. Updating the nested data happens in either case.
                if (targetEntity.TestCaseVerifyUseCaseRshp == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.TestCaseVerifyUseCaseRshp))
                {
                    targetEntity.TestCaseVerifyUseCaseRshp = EntityService.QueryEntity<TestCaseVerifyUseCaseRshp>(session, sourceViewData.SemanticElement.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }
            session.SaveOrUpdate(targetEntity);
        }
    
        protected override TestCaseVerifyUseCaseLink CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseVerifyUseCaseLink resultEntity = null;
            // The diagram parent is recognised by its full type name string, then linked through
            // SetOwnerWrapper rather than Instance.Parent.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
                resultEntity = new TestCaseVerifyUseCaseLink(session);
                resultEntity.SetOwnerWrapper(owner);
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                resultEntity = new TestCaseVerifyUseCaseLink(session);
                resultEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and tested again. A null parent skips the first two tests
                // and throws at GetType(), and an unmatched non-wrapper returns null.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultEntity;
        }
    }
}
