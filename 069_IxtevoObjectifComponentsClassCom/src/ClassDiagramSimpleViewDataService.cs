/*
 * Fills a ClassDiagramSimpleViewData from either a live ClassDiagram or a ClassDiagramRevision,
 * and adds class diagrams as extra children of a package preview. Both copy methods read the
 * diagram's nodes and four link kinds through GetItems with the caller's filter, and gather
 * extension children. They then turn every collection into simple view data through
 * ViewDataServiceFactory.QueryViewDataCollection at the same depth. Grandchild counts are fetched
 * once, only at depth 1, and shared by all six collection queries. The static
 * LoadExtendingEntities works the other way round: it lets a package preview pull in class
 * diagrams under its AdditionalChildren extension point.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Supplies the entity and revision copy overrides declared by
    /// EntityAndRevisionViewDataServiceBase for this view data type.
    /// </summary>
    public class ClassDiagramSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ClassDiagramSimpleViewData, ClassDiagram, ClassDiagramRevision>
    {
        /// <summary>
        /// Copies a live diagram into resultViewData. A null sourceEntity still yields an owner id
        /// when parentEntity is given. The entityType argument is not read here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassDiagramSimpleViewData resultViewData, object parentEntity, ClassDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Each child collection starts as an empty list and is replaced by the filtered
            // GetItems result only for a non-null source. The queries that read these locals run
            // only inside the non-null branch below, so the empty defaults just keep the locals
            // assigned.
            IEnumerable<ClassNode> classNodes = new List<ClassNode>();
            if (sourceEntity != null)
            {
                classNodes = GetItems(session, sourceEntity.ClassNodes, "ClassNodes", filter);
            }
            IEnumerable<ClassAssociationLink> classAssociationLinks = new List<ClassAssociationLink>();
            if (sourceEntity != null)
            {
                classAssociationLinks = GetItems(session, sourceEntity.ClassAssociationLinks, "ClassAssociationLinks", filter);
            }
            IEnumerable<ClassAggregationLink> classAggregationLinks = new List<ClassAggregationLink>();
            if (sourceEntity != null)
            {
                classAggregationLinks = GetItems(session, sourceEntity.ClassAggregationLinks, "ClassAggregationLinks", filter);
            }
            IEnumerable<ClassGeneralisationLink> classGeneralisationLinks = new List<ClassGeneralisationLink>();
            if (sourceEntity != null)
            {
                classGeneralisationLinks = GetItems(session, sourceEntity.ClassGeneralisationLinks, "ClassGeneralisationLinks", filter);
            }
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // Asks the factory for extension entities registered under AdditionalChildren for
                // this view data type. Each result pairs an entity with the view data type to
                // build for it, in the same shape the static method below yields.
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ClassDiagramSimpleViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are looked up only for the top-level call. At depth 1 they are fetched
                // with the diagram's own id and passed to all six queries. At depth 2 or more,
                // null is passed instead.
                if (depth == 1)
                {
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // StereoTypeId and StereoTypeName stay at their defaults when the diagram has no
                // stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Extends-relationship links are fetched here rather than with the other
                // collections, so they have no empty-list default. This branch already guarantees
                // a non-null source.
                var classExtendsRelationshipLinks = GetItems(session, sourceEntity.ClassExtendsRelationshipLinks, "ClassExtendsRelationshipLinks", filter);
                // Every collection query receives the same depth, filter and grandChildCounts, so
                // a depth-1 call shares one counts lookup across nodes, links and extension
                // children.
                resultViewData.SimpleClassNodes = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeSimpleViewData>(session, classNodes, depth, filter, grandChildCounts);
                resultViewData.SimpleClassAssociationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassAssociationLinkSimpleViewData>(session, classAssociationLinks, depth, filter, grandChildCounts);
                resultViewData.SimpleClassAggregationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassAggregationLinkSimpleViewData>(session, classAggregationLinks, depth, filter, grandChildCounts);
                resultViewData.SimpleClassGenLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassGeneralisationLinkSimpleViewData>(session, classGeneralisationLinks, depth, filter, grandChildCounts);
                resultViewData.SimpleClassExtendsRelLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassExtendsRelationshipLinkSimpleViewData>(session, classExtendsRelationshipLinks, depth, filter, grandChildCounts);
                // AdditionalChildren is built as base ViewData because each entry carries its own
                // view data type in its pair.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);
                // Owner precedence is the containing Package, then ParentAsPattern. When both are
                // null, OwnerEntityId is left unassigned.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // With no source entity, the view data still records its owner, taken from
                // parentEntity when one is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Yields class diagrams as extension children when a PackagePreviewWindowData asks for its
        /// AdditionalChildren. Any other view data type, extension point or parent yields nothing.
        /// Being an iterator, none of the checks or GetItems calls run until the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The view data type is matched by its exact full-name string, so a renamed or moved
            // PackagePreviewWindowData would no longer match.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackagePreviewWindowData" && extensionPointName == "AdditionalChildren" && parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)
            {
                foreach (var entity in GetItems(session, ((Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity).GetClassDiagrams(session), "ClassDiagrams", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof(ClassDiagramSimpleViewData));
                }
            }

            // Checked independently of the block above rather than as an else, so a parent
            // implementing both IPackage and IPackageRevision yields its diagrams from each block.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackagePreviewWindowData" && extensionPointName == "AdditionalChildren" && parentEntity is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision)
            {
                foreach (var entity in GetItems(session, ((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision)parentEntity).GetClassDiagrams(session), "ClassDiagrams", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof(ClassDiagramSimpleViewData));
                }
            }
        }
        /// <summary>
        /// Mirrors CopyFromEntity for a revision but sets no OwnerEntityId on either path, so a
        /// null sourceEntity leaves resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassDiagramSimpleViewData resultViewData, object parentEntity, ClassDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<ClassNodeRevision> classNodes = new List<ClassNodeRevision>();
            if (sourceEntity != null)
            {
                classNodes = GetItems(session, sourceEntity.ClassNodes, "ClassNodes", filter);
            }
            IEnumerable<ClassAssociationLinkRevision> classAssociationLinks = new List<ClassAssociationLinkRevision>();
            if (sourceEntity != null)
            {
                classAssociationLinks = GetItems(session, sourceEntity.ClassAssociationLinks, "ClassAssociationLinks", filter);
            }
            IEnumerable<ClassAggregationLinkRevision> classAggregationLinks = new List<ClassAggregationLinkRevision>();
            if (sourceEntity != null)
            {
                classAggregationLinks = GetItems(session, sourceEntity.ClassAggregationLinks, "ClassAggregationLinks", filter);
            }
            IEnumerable<ClassGeneralisationLinkRevision> classGeneralisationLinks = new List<ClassGeneralisationLinkRevision>();
            if (sourceEntity != null)
            {
                classGeneralisationLinks = GetItems(session, sourceEntity.ClassGeneralisationLinks, "ClassGeneralisationLinks", filter);
            }
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ClassDiagramSimpleViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The revision's own id is used for the counts lookup, matching the live path,
                    // which uses the diagram's id.
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                var classExtendsRelationshipLinks = GetItems(session, sourceEntity.ClassExtendsRelationshipLinks, "ClassExtendsRelationshipLinks", filter);
                resultViewData.SimpleClassNodes = ViewDataServiceFactory.QueryViewDataCollection<ClassNodeSimpleViewData>(session, classNodes, depth, filter, grandChildCounts);
                resultViewData.SimpleClassAssociationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassAssociationLinkSimpleViewData>(session, classAssociationLinks, depth, filter, grandChildCounts);
                resultViewData.SimpleClassAggregationLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassAggregationLinkSimpleViewData>(session, classAggregationLinks, depth, filter, grandChildCounts);
                resultViewData.SimpleClassGenLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassGeneralisationLinkSimpleViewData>(session, classGeneralisationLinks, depth, filter, grandChildCounts);
                resultViewData.SimpleClassExtendsRelLinks = ViewDataServiceFactory.QueryViewDataCollection<ClassDiagramClassExtendsRelationshipLinkSimpleViewData>(session, classExtendsRelationshipLinks, depth, filter, grandChildCounts);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);
            }
        }
    }
}
