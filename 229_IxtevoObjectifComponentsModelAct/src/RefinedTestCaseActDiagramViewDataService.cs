/*
 * Builds RefinedTestCaseActDiagramViewData for the link between a test case and the activity
 * diagram that refines it, from either an ActDiagramRefinesTestCaseRshp or its revision. Both copy
 * methods fill the source diagram's id, name and stereotype fields, then nest the diagram's
 * ActivityDiagramViewData one depth level lower, reusing grandchild counts prefetched at depth 1.
 * The static LoadExtendingEntities attaches these links as extra children of a test case dialog.
 * It picks the parent by its exact runtime type name and reads the links from the parent's domain
 * dependency targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using System.Resources;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class RefinedTestCaseActDiagramViewDataService : EntityAndRevisionViewDataServiceBase<RefinedTestCaseActDiagramViewData, ActDiagramRefinesTestCaseRshp, ActDiagramRefinesTestCaseRshpRevision>
    {        
        protected override void CopyFromEntity(RiaSession session, RefinedTestCaseActDiagramViewData resultViewData, object parentEntity, ActDiagramRefinesTestCaseRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The clamped depth is used for the nested diagram: depth 3 gives 2, and depth 0 stays
            // 0.
            int childrenDepth = Math.Max(0, depth - 1);
            object parentObject = parentEntity;
            if (sourceEntity != null && sourceEntity.SourceActivityDiagram != null)
            {
                // Unlike the use case variant, the hierarchy is read from
                // SourceActivityDiagram.StereoType directly rather than through Instance, and the
                // guard checks only the diagram.
                resultViewData.DiagramStereoTypeHierarchy = sourceEntity.SourceActivityDiagram.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts prefetchedGrandCounts = null;
                // Only at depth 1 are grandchild counts fetched once for this link and handed to
                // the nested query. Deeper or shallower requests pass null.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    prefetchedGrandCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                if (sourceEntity.SourceActivityDiagram != null)
                {
                    resultViewData.SourceActivityDiagramId = EntityService.GetEntityId(session, sourceEntity.SourceActivityDiagram);
                    resultViewData.SourceActivityDiagramName = sourceEntity.SourceActivityDiagram.Instance.Name;
                    // The stereotype id and name are filled only when the wrapped diagram instance
                    // has a stereotype, so these fields can stay unset while the diagram id and
                    // name are filled.
                    if (sourceEntity.SourceActivityDiagram.Instance.StereoType != null)
                    {
                        resultViewData.DiagramStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceActivityDiagram.Instance.StereoType);
                        resultViewData.DiagramStereoTypeName = sourceEntity.SourceActivityDiagram.Instance.StereoType.Name;
                    }
                }
                if (sourceEntity.SourceActivityDiagram != null)
                {
                    // The nested diagram view data is built with childrenDepth and the caller's
                    // filter, so filtering applies all the way down.
                    resultViewData.SourceActivityDiagram = ViewDataServiceFactory.QueryViewData<ActivityDiagramViewData>(session, sourceEntity.SourceActivityDiagram, childrenDepth, filter, prefetchedGrandCounts);
                }
                if (sourceEntity.ParentActivityDiagram != null)
                {
                    // The owner id points to the parent activity diagram of the link.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
                }
            }
            else
            {
                // With no link, the view data becomes a template: the owner id comes from
                // parentEntity, and an empty diagram view data is initialised against that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SourceActivityDiagram = ViewDataServiceFactory.InitViewData<ActivityDiagramViewData>(session, parentObject, childrenDepth, filter);
            }
        }
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The parent is matched by comparing GetType().FullName with a fixed string, so only
            // an object of exactly that wrapper type qualifies and derived types do not. The
            // parent view data type and the "AdditionalChildren" extension point must also match.
            // Since the method uses yield, the work is deferred until the result is enumerated.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestCaseDialogData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
            {
                AbstractDomainEntityWrapper testCaseEntity = (AbstractDomainEntityWrapper)parentEntity;
                // The parent is cast to the wrapper base, and only its domain dependency targets
                // of the refines-test-case link type are collected.
                IEnumerable<ActDiagramRefinesTestCaseRshp> entityCollection = testCaseEntity.GetDomainDependencyTargets<ActDiagramRefinesTestCaseRshp>(session);
                // GetItems receives the collection under the "DomainDependencyTargets" name
                // together with the filter, and each returned item is paired with
                // RefinedTestCaseActDiagramViewData.
                foreach (var entity in GetItems<ActDiagramRefinesTestCaseRshp>(session, entityCollection, "DomainDependencyTargets", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof(RefinedTestCaseActDiagramViewData));
                }
            }
            // This branch is the revision counterpart. It matches the exact test case revision
            // wrapper type and queries revision links through the revision wrapper base.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestCaseDialogData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")
            {
                AbstractDomainEntityWrapperRevision testCaseEntityRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
                IEnumerable<ActDiagramRefinesTestCaseRshpRevision> entityCollection = testCaseEntityRevision.GetDomainDependencyTargets<ActDiagramRefinesTestCaseRshpRevision>(session);
                foreach (var entity in GetItems<ActDiagramRefinesTestCaseRshpRevision>(session, entityCollection, "DomainDependencyTargets", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof(RefinedTestCaseActDiagramViewData));
                }
            }
        }
        /// <summary>
        /// Follows the same steps as CopyFromEntity for a revision link, but sets no owner id and
        /// leaves the view data unchanged when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RefinedTestCaseActDiagramViewData resultViewData, object parentEntity, ActDiagramRefinesTestCaseRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null && sourceEntity.SourceActivityDiagram != null)
            {
                resultViewData.DiagramStereoTypeHierarchy = sourceEntity.SourceActivityDiagram.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts prefetchedGrandCounts = null;
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    prefetchedGrandCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                if (sourceEntity.SourceActivityDiagram != null)
                {
                    resultViewData.SourceActivityDiagramId = EntityService.GetEntityId(session, sourceEntity.SourceActivityDiagram);
                    resultViewData.SourceActivityDiagramName = sourceEntity.SourceActivityDiagram.Instance.Name;
                    if (sourceEntity.SourceActivityDiagram.Instance.StereoType != null)
                    {
                        resultViewData.DiagramStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceActivityDiagram.Instance.StereoType);
                        resultViewData.DiagramStereoTypeName = sourceEntity.SourceActivityDiagram.Instance.StereoType.Name;
                    }
                }
                if (sourceEntity.SourceActivityDiagram != null)
                {
                    resultViewData.SourceActivityDiagram = ViewDataServiceFactory.QueryViewData<ActivityDiagramViewData>(session, sourceEntity.SourceActivityDiagram, childrenDepth, filter, prefetchedGrandCounts);
                }
            }
        }
    }
}
