/*
 * Builds AssignedActDiagramViewData for the link between a use case and the activity diagram that
 * refines it, from either a live ActDiagramRefinesUseCaseRshp or its revision. Both copy methods
 * fill the source diagram's id, name and stereotype fields. They then nest the diagram's own
 * ActivityDiagramViewData one depth level lower through ViewDataServiceFactory, passing grandchild
 * counts fetched once when depth is 1. The static LoadExtendingEntities offers these links as
 * extra children of a use case dialog, pairing each entity with the view data type that renders
 * it.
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
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class AssignedActDiagramViewDataService : EntityAndRevisionViewDataServiceBase<AssignedActDiagramViewData, ActDiagramRefinesUseCaseRshp, ActDiagramRefinesUseCaseRshpRevision>
    {        
        protected override void CopyFromEntity(RiaSession session, AssignedActDiagramViewData resultViewData, object parentEntity, ActDiagramRefinesUseCaseRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth is clamped at zero for the nested diagram: depth 2 gives 1, while depth 1 and
            // depth 0 both give 0.
            int childrenDepth = Math.Max(0, depth - 1);
            object parentObject = parentEntity;
            // The stereotype hierarchy is filled only when the link, its source diagram and that
            // diagram's stereotype are all present.
            if (sourceEntity != null && sourceEntity.SourceActivityDiagram != null && sourceEntity.SourceActivityDiagram.Instance.StereoType != null)
            {
                resultViewData.DiagramStereoTypeHierarchy = sourceEntity.SourceActivityDiagram.Instance.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts prefetchedGrandCounts = null;
                // At depth 1 the grandchild counts for this link are fetched with a single
                // GetGrandChildCounts call and passed to the nested query. At any other depth,
                // null is passed instead.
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
                    // The nested diagram is queried with childrenDepth, so each level of nesting
                    // uses up one unit of depth.
                    resultViewData.SourceActivityDiagram = ViewDataServiceFactory.QueryViewData<ActivityDiagramViewData>(session, sourceEntity.SourceActivityDiagram, childrenDepth, filter, prefetchedGrandCounts);
                }
                if (sourceEntity.ParentActivityDiagram != null)
                {
                    // The owner is the link's parent activity diagram, not the parentEntity
                    // argument.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
                }
            }
            else
            {
                // In the template case, the owner comes from parentEntity, and the nested diagram
                // is an initialised empty view data built against the same parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SourceActivityDiagram = ViewDataServiceFactory.InitViewData<ActivityDiagramViewData>(session, parentObject, childrenDepth, filter);
            }
        }
        /// <summary>
        /// Yields nothing unless the parent view data type's full name is the use case dialog data
        /// type and the extension point is "AdditionalChildren". The branch is then chosen by
        /// whether the parent is a use case or a use case revision. Because the method uses yield,
        /// none of these checks run until the result is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDialogData" && extensionPointName == "AdditionalChildren" && parentEntity is IUseCase)
            {
                IEnumerable<ActDiagramRefinesUseCaseRshp> entityCollection = ((IUseCase)parentEntity).GetActDiagramRefinesUseCaseRshp(session);
                // GetItems receives the relation name and the filter along with the raw
                // collection, and each item it returns is paired with AssignedActDiagramViewData.
                foreach (var entity in GetItems<ActDiagramRefinesUseCaseRshp>(session, entityCollection, "ActDiagramRefinesUseCaseRshp", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof(AssignedActDiagramViewData));
                }
            }
            // The two checks are independent ifs, so a parent that implements both interfaces
            // would yield links from both blocks.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDialogData" && extensionPointName == "AdditionalChildren" && parentEntity is IUseCaseRevision)
            {
                IEnumerable<ActDiagramRefinesUseCaseRshpRevision> entityCollection = ((IUseCaseRevision)parentEntity).GetActDiagramRefinesUseCaseRshp(session);
                foreach (var entity in GetItems<ActDiagramRefinesUseCaseRshpRevision>(session, entityCollection, "ActDiagramRefinesUseCaseRshp", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof(AssignedActDiagramViewData));
                }
            }
        }
        /// <summary>
        /// Mirrors the entity path for revisions, but never sets an owner id and does nothing when
        /// the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, AssignedActDiagramViewData resultViewData, object parentEntity, ActDiagramRefinesUseCaseRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null && sourceEntity.SourceActivityDiagram != null && sourceEntity.SourceActivityDiagram.Instance.StereoType != null)
            {
                resultViewData.DiagramStereoTypeHierarchy = sourceEntity.SourceActivityDiagram.Instance.StereoType.GetStereoTypeHierarchy(session);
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
