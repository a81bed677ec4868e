/*
 * Repairs diagram edges created by a copy import. After the system merge it loads the inserted
 * elements, keeps the class generalisation link edges, and removes or restructures the parts whose
 * relationship no longer joins the elements they are drawn between. Edges without a shared-part
 * tree are removed outright. Edges with such a tree are pruned one group at a time through
 * RemoveObsoleteUniqueParts, which either deletes unique parts or collapses a shared part into its
 * single remaining neighbour. Each collapse rewires parent links, moves the multi-edge reference
 * and joins two waypoint strings, reading the edge's join kind before anything is removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    /// <summary>
    /// This service handles copy operations.
    /// 
    /// When copying an edge, all SharedParts and UniqueParts are copied including their connections to the containing edge.
    /// Due to the copy semantics in ObjectiF (pattern would be split, relation would stay the same) some connections will be broken when the whole edge is copied.
    /// In general the pattern boundary elements/pseudo states will be separated from a pattern, which should not be copied to the new edge.
    /// 
    /// To handle these broken connections two steps are performed:
    /// 1) Entities from UniqueParts which are not applicable for the copied edge (ghost elements) are deleted immediately
    /// 2) After the copy operation is finished remaining UniqueParts and SharedParts are adjusted.
    /// </summary>
    public class DragDropCopyPostImportService : PostImportServiceBase
    {
        #region Override from PostImportServiceBase

        /// <summary>
        /// Checks run in order and any failing one returns false. A migrate merge or a non-copy
        /// import is rejected first; only then is the pattern boundary mapping counted.
        /// </summary>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            if (IsMigrateMerge(importContextBase))
            {
                return false;
            }

            if (!importContextBase.Configuration.IsCopyOperation)
            {
                return false;
            }

            // there have to be copies of pattern boundary elements
            return importContextBase.PatternBoundaryEntityToOwnerMapping.Count > 0;
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // RemoveGhostLinks and the helpers it calls take an IList, so the inserted ids are
            // copied into a list here. Updated and deleted ids are not used by this service.
            var localEntityIds = insertedEntities.ToList();
            RemoveGhostLinks(session, localEntityIds);
        }

        #endregion

        #region Remove Ghost Links

        /// <summary>
        /// Runs two passes over the inserted edges. The first removes edges that have a semantic
        /// element but no shared-part tree. The second prunes unique parts of edges that do have a
        /// tree.
        /// </summary>
        private void RemoveGhostLinks(RiaSession session, IList<EntityId> insertedEntities)
        {
            // Only class generalisation link edges among the inserted ids take part in either pass
            // below.
            var insertedEdges = GetInsertedEdges(session, insertedEntities);

            // remove simple edges with non valid link semantics directly
            foreach (var edge in insertedEdges.Where(i => i.TopmostSharedPart == null && i.SemanticElement != null))
            {
                // For example, if the edge's relationship joins classes A and B but the edge is
                // drawn from A to a copied C, the pair {A, B} does not contain C's semantic
                // element, so the edge is deleted.
                if (!HasEdgeValidSemanticElements(edge))
                {
                    edge.Remove();
                }
            }

            // remove unique parts with non valid link semantics
            foreach (var edge in insertedEdges.Where(i => i.TopmostSharedPart != null))
            {
                // The invalid parts are computed once before the loop so an edge whose unique
                // parts are all valid never enters it.
                var notValidUniqueEdgeParts = GetNotValidUniqueEdgeParts(edge);
                var hasNotValidUniqueEdgeParts = notValidUniqueEdgeParts.Any();
                while (hasNotValidUniqueEdgeParts)
                {
                    var uniqueGroupBySharedPart = notValidUniqueEdgeParts
                        .GroupBy(i => i.PreviousSharedPart)
                        .ToList();

                    // Each pass handles at most one group. If that handling removes nothing, for
                    // example when its shared part is null or already deleted, the same parts come
                    // back and the loop stops.
                    if (!uniqueGroupBySharedPart.Any())
                    {
                        // nothing changed in previous loop run -> stop loop
                        break;
                    }

                    // Only the first group is handled per pass because removing or merging parts
                    // can change the tree, so the invalid list is rebuilt from the edge before the
                    // next group is chosen.
                    var uniqueGroup = uniqueGroupBySharedPart.First();
                    RemoveObsoleteUniqueParts(session, uniqueGroup);

                    var previousNotValidUniqueEdgeParts = notValidUniqueEdgeParts;
                    notValidUniqueEdgeParts = GetNotValidUniqueEdgeParts(edge);
                    // SequenceEqual compares the two lists element by element in order, so a pass
                    // that leaves the same invalid parts in the same order ends the loop instead
                    // of handling the same group again.
                    hasNotValidUniqueEdgeParts = notValidUniqueEdgeParts.Any() && !notValidUniqueEdgeParts.SequenceEqual(previousNotValidUniqueEdgeParts);
                }
            }
        }

        /// <summary>
        /// WithChildren is walked and every unique edge part found is tested against this edge's
        /// common element. The result is materialised so it can be grouped and compared with the
        /// next pass.
        /// </summary>
        private IList<IAbstractUniqueEdgePart> GetNotValidUniqueEdgeParts(IAbstractDiagramEdge edge)
        {
            return edge.WithChildren()
                       .OfType<IAbstractUniqueEdgePart>()
                       .Where(i => !HasUniquePartValidSemanticElements(edge, i))
                       .ToList();
        }

        #endregion

        #region Remove Split Points

        /// <summary>
        /// Keeps an element only if it is a diagram edge whose SubtypeName equals the class
        /// generalisation link subtype string. All other inserted elements, including other edge
        /// types, are ignored.
        /// </summary>
        protected IList<IAbstractDiagramEdge> GetInsertedEdges(RiaSession session, IList<EntityId> entityIdCollection)
        {
            IList<IAbstractDiagramEdge> resultList = new List<IAbstractDiagramEdge>();
            var elements = GetElements(session, entityIdCollection);
            foreach (var element in elements)
            {
                var edge = element as IAbstractDiagramEdge;
                if (edge != null && edge.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink")
                {
                    resultList.Add((element as IAbstractDiagramEdge));
                }
            }

            return resultList;
        }

        /// <summary>
        /// Maps each edge that has a topmost shared part to a list of all unique parts in its tree.
        /// Dictionary.Add throws if the same edge appears twice in the input.
        /// </summary>
        private IDictionary<IAbstractDiagramEdge, IList<IAbstractUniqueEdgePart>> GetMultiEdges(IList<IAbstractDiagramEdge> insertedEdges)
        {
            IDictionary<IAbstractDiagramEdge, IList<IAbstractUniqueEdgePart>> multiEdges = new Dictionary<IAbstractDiagramEdge, IList<IAbstractUniqueEdgePart>>();

            foreach (var insertedEdge in insertedEdges.Where(e => e.TopmostSharedPart != null))
            {
                multiEdges.Add(insertedEdge, insertedEdge.WithChildren().OfType<IAbstractUniqueEdgePart>().ToList());
            }

            return multiEdges;
        }

        /// <summary>
        /// Only ids whose EntitySuperTypeId equals the full name of IElement are queried. Ids the
        /// entity service cannot resolve (a null result) are skipped, so the result may be shorter
        /// than the filtered id list.
        /// </summary>
        protected IList<IElement> GetElements(RiaSession session, IList<EntityId> entityIdCollection)
        {
            var entitySubtypeString = typeof(IElement).FullName;
            var resultCollection = new List<IElement>();
            var entityIdSubCollection = entityIdCollection.Where(i => (i.EntitySuperTypeId == entitySubtypeString));

            foreach (var entityId in entityIdSubCollection)
            {
                var deletedElement = EntityService.QueryEntity<IElement>(session, entityId);
                if (deletedElement != null)
                {
                    resultCollection.Add(deletedElement);
                }
            }

            return resultCollection;
        }

        #endregion

        #region Generic Helper

        /// <summary>
        /// A unique part is valid when its relationship's two ends include both the edge's common
        /// element and the part's own unique element, in either order.
        /// </summary>
        private bool HasUniquePartValidSemanticElements(IAbstractDiagramEdge parentEdge, IAbstractUniqueEdgePart concreteUniqueEdgePart)
        {
            IElement semanticSource, semanticTarget;
            GetSemanticSourceAndTarget(concreteUniqueEdgePart.SemanticElement, out semanticSource, out semanticTarget);

            IList<IElement> linkSemantics = new List<IElement> { semanticSource, semanticTarget };
            // For a part whose relationship connects A and B, a common element A and unique
            // element B pass. A unique element C fails, and the part is reported as invalid.
            return linkSemantics.Contains(parentEdge.CommonElement.SemanticElement) && linkSemantics.Contains(concreteUniqueEdgePart.UniqueElement.SemanticElement);
        }

        /// <summary>
        /// Same test as for unique parts, but against the simple edge's own Source and Target.
        /// Because Contains is used, a relationship drawn in reverse still counts as valid.
        /// </summary>
        private bool HasEdgeValidSemanticElements(IAbstractDiagramEdge concreteEdge)
        {
            IElement semanticSource, semanticTarget;
            GetSemanticSourceAndTarget(concreteEdge.SemanticElement, out semanticSource, out semanticTarget);

            IList<IElement> linkSemantics = new List<IElement> { semanticSource, semanticTarget };
            return linkSemantics.Contains(concreteEdge.Source.SemanticElement) && linkSemantics.Contains(concreteEdge.Target.SemanticElement);
        }

        /// <summary>
        /// Walks up the PreviousSharedPart chain until a shared part that owns a MultiEdge is
        /// found. It returns null if the chain ends first, and also for a null start.
        /// </summary>
        private static IAbstractDiagramEdge GetDiagramEdge(IAbstractSharedEdgePart context)
        {
            if (context == null)
            {
                return null;
            }

            if (context.MultiEdge != null)
            {
                return context.MultiEdge;
            }

            return GetDiagramEdge(context.PreviousSharedPart);
        }

        /// <summary>
        /// Both outputs start as null, so a semantic element of any type not listed here yields a
        /// pair of nulls. The Contains checks above then succeed only for elements that are
        /// themselves null.
        /// </summary>
        private void GetSemanticSourceAndTarget(IElement semanticElement, out IElement semanticSource, out IElement semanticTarget)
        {
            semanticSource = null;
            semanticTarget = null;

            // The type checks are tried in this order and the first match wins, so an element
            // implementing several of these interfaces is read through the earliest one.
            if (semanticElement is IDependsRelationship)
            {
                var dependsRelationship = semanticElement as IDependsRelationship;
                semanticSource = dependsRelationship.ServerElement;
                semanticTarget = dependsRelationship.ClientElement;
            }
            else if (semanticElement is IAggregation)
            {
                var aggregation = semanticElement as IAggregation;
                semanticSource = aggregation.Part;
                semanticTarget = aggregation.Container;
            }
            else if (semanticElement is IAssociation)
            {
                var association = semanticElement as IAssociation;
                semanticSource = association.FirstClass;
                semanticTarget = association.SecondClass;
            }
            else if (semanticElement is IGeneralisation)
            {
                var generalisation = semanticElement as IGeneralisation;
                semanticSource = generalisation.SuperClass;
                semanticTarget = generalisation.SubClass;
            }
            else if (semanticElement is IActorGeneralization)
            {
                var generalisation = semanticElement as IActorGeneralization;
                semanticSource = generalisation.SpecializedActor;
                semanticTarget = generalisation.GeneralizedActor;
            }
            else if (semanticElement is ICommunicatesRelationship)
            {
                var communicatesRelationship = semanticElement as ICommunicatesRelationship;
                semanticSource = communicatesRelationship.Actor;
                semanticTarget = communicatesRelationship.UseCase;
            }
            else if (semanticElement is IUseCaseGeneralization)
            {
                var generalisation = semanticElement as IUseCaseGeneralization;
                semanticSource = generalisation.SpecializedUseCase;
                semanticTarget = generalisation.SpecializedUseCase;
            }
            else if (semanticElement is IUsesRelationship)
            {
                var usesRelationship = semanticElement as IUsesRelationship;
                semanticSource = usesRelationship.IncludingUseCase;
                semanticTarget = usesRelationship.IncludedUseCase;
            }
            else if (semanticElement is IExtendsRelationship)
            {
                var extendsRelationship = semanticElement as IExtendsRelationship;
                semanticSource = extendsRelationship.ExtendingUseCase;
                semanticTarget = extendsRelationship.ExtendedUseCase;
            }
        }

        #endregion

        #region Unique Part Deletion

        /// <summary>
        /// Set unique parts to deleted and merge unique parts above the deleted unique parts to inner shared part or topmost shared part
        /// </summary>
        public static void RemoveObsoleteUniquePart(RiaSession session, IAbstractUniqueEdgePart uniquePartToDelete)
        {
            // Wraps a single part in a one-element group keyed by its PreviousSharedPart, so it
            // goes through the same grouped removal as the loop in RemoveGhostLinks.
            IList<IAbstractUniqueEdgePart> uniquePartCollection = new List<IAbstractUniqueEdgePart> { uniquePartToDelete };
            if (uniquePartCollection.Count == 0)
            {
                return;
            }

            var uniqueGroupBySharedPart = uniquePartCollection
                .GroupBy(up => up.PreviousSharedPart)
                .ToList();

            RemoveObsoleteUniqueParts(session, uniqueGroupBySharedPart.First());
        }

        /// <summary>
        /// The group key is the shared part that all unique parts in the group hang from. Which
        /// merge strategy applies depends on whether that shared part still has following shared
        /// parts.
        /// </summary>
        public static void RemoveObsoleteUniqueParts(RiaSession session, IGrouping<IAbstractSharedEdgePart, IAbstractUniqueEdgePart> sharedPartUniquePartsGroup)
        {
            var parentSharedPart = sharedPartUniquePartsGroup.Key;

            // A null or already deleted parent means an earlier merge has removed this branch, so
            // nothing is done. RemoveGhostLinks relies on this to detect a pass with no progress.
            if (parentSharedPart == null || parentSharedPart.IsEntityDeleted)
            {
                return;
            }

            var followingSharedParts = parentSharedPart.FollowingSharedParts.Count;
            if (followingSharedParts > 0)
            {
                MergeWithFollowingSharedParts(session, parentSharedPart, sharedPartUniquePartsGroup, followingSharedParts);
            }
            else
            {
                MergeWithoutFollowingSharedParts(session, parentSharedPart, sharedPartUniquePartsGroup);
            }
        }

        /// <summary>
        /// This branch handles a shared part with no following shared parts, so its only children
        /// are unique parts. The outcome depends on how many of them survive the deletion.
        /// </summary>
        private static void MergeWithoutFollowingSharedParts(RiaSession session, IAbstractSharedEdgePart parentSharedPart, IGrouping<IAbstractSharedEdgePart, IAbstractUniqueEdgePart> sharedPartUniquePartsGroup)
        {
            var isMultiEdge = parentSharedPart.MultiEdge != null;
            var uniquePartsToDeleteCount = sharedPartUniquePartsGroup.Count();
            var uniquePartsCount = parentSharedPart.UniqueParts.Count;
            // Examples: with three unique parts and two to delete, one remains and the shared part
            // is merged into it. With four and one to delete, three remain and only the group is
            // removed. With two and two, none remain and the else branch runs.
            if (uniquePartsCount - uniquePartsToDeleteCount == 1)
            {
                // Except leaves exactly one part here, since the count difference is 1.
                var remainingUniquePart = parentSharedPart.UniqueParts.Except(sharedPartUniquePartsGroup).First();
                // A shared part that owns the multi-edge is the top of the tree, so merging its
                // last unique part turns the whole edge back into a simple edge. Otherwise a new
                // unique part replaces the inner shared part.
                if (isMultiEdge)
                {
                    MergeToSimpleEdge(session, parentSharedPart, remainingUniquePart);
                }
                else
                {
                    MergeToUniquePart(session, parentSharedPart, remainingUniquePart);
                }
            }
            else if (uniquePartsCount - uniquePartsToDeleteCount > 1)
            {
                foreach (var uniquePart in sharedPartUniquePartsGroup)
                {
                    uniquePart.Remove();
                }
            }
            else
            {
                // No unique part survives. At the top of the tree the whole edge goes; otherwise
                // the shared part is removed and its parent may collapse in turn.
                if (isMultiEdge)
                {
                    parentSharedPart.MultiEdge.Remove();
                }
                else
                {
                    // The previous shared part is read before removal, because it becomes the node
                    // whose children are recounted below.
                    var previousSharedPart = parentSharedPart.PreviousSharedPart;
                    if (previousSharedPart == null || previousSharedPart.IsEntityDeleted)
                    {
                        return;
                    }

                    parentSharedPart.Remove();
                    var previousFollowingSharedParts = previousSharedPart.FollowingSharedParts.Count;
                    var previousUniqueParts = previousSharedPart.UniqueParts.Count;
                    // The parent collapses only if exactly one child, shared or unique, remains
                    // after the removal above. With two or more children it stays a branch point,
                    // and with none it is left as is.
                    if (previousFollowingSharedParts + previousUniqueParts != 1)
                    {
                        return;
                    }

                    var isMultiEdgeOfPreviousSharedPart = previousSharedPart.MultiEdge != null;
                    // The single remaining child decides the merge. A following shared part is
                    // folded into the parent, while a unique part absorbs the parent.
                    if (previousFollowingSharedParts == 1)
                    {
                        if (isMultiEdgeOfPreviousSharedPart)
                        {
                            MergeToTopmostSharedPart(session, previousSharedPart);
                        }
                        else
                        {
                            MergeToInnerSharedPart(session, previousSharedPart);
                        }
                    }
                    else
                    {
                        if (isMultiEdgeOfPreviousSharedPart)
                        {
                            MergeToSimpleEdge(session, previousSharedPart, previousSharedPart.UniqueParts.First());
                        }
                        else
                        {
                            MergeToUniquePart(session, previousSharedPart, previousSharedPart.UniqueParts.First());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a shared part that still has following shared parts. The count is passed in so
        /// the caller's reading is the one used for the decision.
        /// </summary>
        private static void MergeWithFollowingSharedParts(RiaSession session, IAbstractSharedEdgePart parentSharedPart, IGrouping<IAbstractSharedEdgePart, IAbstractUniqueEdgePart> sharedPartUniquePartsGroup, int followingSharedParts)
        {
            var multiEdge = parentSharedPart.MultiEdge;
            // For example, one unique part to delete from a shared part holding two unique parts
            // removes just that part. If it was the only unique part and there is one following
            // shared part, the shared part is merged into that follower.
            var uniquePartsCountToDeleted = sharedPartUniquePartsGroup.Count();
            // Unique parts are removed only while this shared part keeps at least one other unique
            // part or more than one following shared part. Otherwise the part dissolves into its
            // single following shared part.
            if (parentSharedPart.UniqueParts.Count > uniquePartsCountToDeleted || followingSharedParts > 1)
            {
                foreach (var uniquePart in sharedPartUniquePartsGroup)
                {
                    uniquePart.Remove();
                }
            }
            else
            {
                // Owning the multi-edge marks the top of the tree, so the follower must become the
                // new topmost shared part. Otherwise it takes over the deleted part's parent.
                if (multiEdge != null)
                {
                    MergeToTopmostSharedPart(session, parentSharedPart);
                }
                else
                {
                    MergeToInnerSharedPart(session, parentSharedPart);
                }
            }
        }

        /// <summary>
        /// Promotes the single following shared part to the top of the tree and joins the waypoints
        /// of the two parts into it.
        /// </summary>
        private static void MergeToTopmostSharedPart(RiaSession session, IAbstractSharedEdgePart sharedPart)
        {
            var followingSharedPart = sharedPart.FollowingSharedParts.First();
            // The join kind is read through sharedPart while it still owns the MultiEdge.
            // GetDiagramEdge would fail to find the edge from here once MultiEdge is cleared
            // below.
            var edgeJoinKind = GetDiagramEdge(sharedPart).CurrentEdgeJoinKind;
            followingSharedPart.WaypointsAsString = GetMergedWaypoints(sharedPart, followingSharedPart, edgeJoinKind);
            // The promoted part has no parent, which is what makes it topmost.
            followingSharedPart.PreviousSharedPart = null;
            var multiEdge = sharedPart.MultiEdge;
            // MultiEdge is cleared on the old part before it is handed to the follower, so the
            // part being removed no longer references the edge.
            sharedPart.MultiEdge = null;
            followingSharedPart.MultiEdge = multiEdge;
            sharedPart.Remove();
        }

        /// <summary>
        /// Splices the deleted part out of the chain. Its single follower gets the joined waypoints
        /// and is re-parented to the deleted part's own parent.
        /// </summary>
        private static void MergeToInnerSharedPart(RiaSession session, IAbstractSharedEdgePart sharedPartToDelete)
        {
            var followingSharedPart = sharedPartToDelete.FollowingSharedParts.First();
            var edgeJoinKind = GetDiagramEdge(sharedPartToDelete).CurrentEdgeJoinKind;
            followingSharedPart.WaypointsAsString = GetMergedWaypoints(sharedPartToDelete, followingSharedPart, edgeJoinKind);
            // The parent is copied before Remove is called, while the deleted part's links can
            // still be read.
            followingSharedPart.PreviousSharedPart = sharedPartToDelete.PreviousSharedPart;
            sharedPartToDelete.Remove();
        }

        /// <summary>
        /// Turns the multi-edge back into a plain two-ended edge. The remaining unique part's
        /// element, label settings and relationship move onto the edge, and the common element
        /// becomes the other end.
        /// </summary>
        private static void MergeToSimpleEdge(RiaSession session, IAbstractSharedEdgePart sharedPartToDelete, IAbstractUniqueEdgePart uniquePartToMerge)
        {
            var diagramEdge = GetDiagramEdge(sharedPartToDelete);
            var edgeJoinKind = diagramEdge.CurrentEdgeJoinKind;
            // With SourceOnCommon the common element is the source, so the unique element and its
            // label go to the target side. Any other join kind puts them on the source side.
            if (edgeJoinKind == EdgeJoinKind.SourceOnCommon)
            {
                diagramEdge.IsTargetLabelVisible = uniquePartToMerge.IsLabelVisible;
                diagramEdge.TargetLabelAnchor = uniquePartToMerge.LabelAnchor;
                diagramEdge.TargetLabelX = uniquePartToMerge.LabelX;
                diagramEdge.TargetLabelY = uniquePartToMerge.LabelY;
                diagramEdge.Target = uniquePartToMerge.UniqueElement;
                diagramEdge.Source = diagramEdge.CommonElement;
            }
            else
            {
                diagramEdge.IsSourceLabelVisible = uniquePartToMerge.IsLabelVisible;
                diagramEdge.SourceLabelAnchor = uniquePartToMerge.LabelAnchor;
                diagramEdge.SourceLabelX = uniquePartToMerge.LabelX;
                diagramEdge.SourceLabelY = uniquePartToMerge.LabelY;
                diagramEdge.Source = uniquePartToMerge.UniqueElement;
                diagramEdge.Target = diagramEdge.CommonElement;
            }

            // The join kind was captured above, so it is still the original value when the
            // waypoints are merged, even though the edge is marked NoCommonElement here.
            diagramEdge.CommonElement = null;
            diagramEdge.CurrentEdgeJoinKind = EdgeJoinKind.NoCommonElement;
            diagramEdge.SemanticElement = uniquePartToMerge.SemanticElement;
            diagramEdge.WaypointsAsString = GetMergedWaypoints(sharedPartToDelete, uniquePartToMerge, edgeJoinKind);
            sharedPartToDelete.Remove();
        }

        /// <summary>
        /// Replaces an inner shared part with a fresh unique part that copies the surviving unique
        /// part's data. The join kind is read before the shared part is removed, because
        /// GetDiagramEdge walks up from it.
        /// </summary>
        private static void MergeToUniquePart(RiaSession session, IAbstractSharedEdgePart sharedPartToDelete, IAbstractUniqueEdgePart uniquePartToMerge)
        {
            var edgeJoinKind = GetDiagramEdge(sharedPartToDelete).CurrentEdgeJoinKind;
            CreateUniquePart(session, sharedPartToDelete, uniquePartToMerge, edgeJoinKind);
            sharedPartToDelete.Remove();
        }

        /// <summary>
        /// The new part hangs from the deleted shared part's parent and carries the joined
        /// waypoints of both parts. It is persisted through session.Save; the part it replaces is
        /// not removed here.
        /// </summary>
        private static void CreateUniquePart(RiaSession session, IAbstractSharedEdgePart sharedPartToDelete, IAbstractUniqueEdgePart uniquePartToReplace, EdgeJoinKind multiEdgeJoinKind)
        {
            var uniquePart = new IAbstractUniqueEdgePart();
            uniquePart.StereoType = uniquePartToReplace.StereoType;
            uniquePart.IsLabelVisible = uniquePartToReplace.IsLabelVisible;
            uniquePart.LabelAnchor = uniquePartToReplace.LabelAnchor;
            uniquePart.LabelX = uniquePartToReplace.LabelX;
            uniquePart.LabelY = uniquePartToReplace.LabelY;
            uniquePart.Name = uniquePartToReplace.Name;
            uniquePart.UniqueElement = uniquePartToReplace.UniqueElement;
            uniquePart.SubtypeName = uniquePartToReplace.SubtypeName;
            uniquePart.WaypointsAsString = GetMergedWaypoints(sharedPartToDelete, uniquePartToReplace, multiEdgeJoinKind);
            uniquePart.PreviousSharedPart = sharedPartToDelete.PreviousSharedPart;
            uniquePart.SemanticElement = uniquePartToReplace.SemanticElement;

            var savedUniquePart = uniquePart;
            session.Save(savedUniquePart);
        }

        #endregion

        #region Data Conversion

        /// <summary>
        /// A waypoint coordinate pair. == and Equals compare X and Y exactly, which
        /// GetMergedWaypoints uses to check that two waypoint lists meet at the same point.
        /// </summary>
        private class Position
        {
            public Position(double x, double y)
            {
                X = x;
                Y = y;
            }

            public double X { get; set; }

            public double Y { get; set; }

            public static bool operator !=(Position position1, Position position2)
            {
                return !(position1 == position2);
            }

            /// <summary>
            /// The object casts make the null checks use reference comparison instead of calling
            /// this operator again. Two nulls are equal; one null and one Position are not.
            /// </summary>
            public static bool operator ==(Position position1, Position position2)
            {
                if ((Object)position1 == null || (Object)position2 == null)
                {
                    // return true if both are null
                    return (Object)position1 == null && (Object)position2 == null;
                }

                return position1.X == position2.X && position1.Y == position2.Y;
            }

            /// <summary>
            /// XOR of the two coordinate hashes, so positions that are equal under Equals also
            /// share a hash code.
            /// </summary>
            public override int GetHashCode()
            {
                return X.GetHashCode() ^ Y.GetHashCode();
            }

            /// <summary>
            /// Only an exact Position type matches. Any other runtime type returns false even if it
            /// has the same coordinates.
            /// </summary>
            public override bool Equals(Object o)
            {
                if (o.GetType() == typeof(Position))
                {
                    var position = (Position)o;
                    return position.X == X && position.Y == Y;
                }

                return false;
            }
        }

        /// <summary>
        /// A null string yields an empty array. Otherwise each space-separated token must be an
        /// "x,y" pair parsed with the invariant culture, so " 1.5,2 3,4" gives two positions.
        /// </summary>
        private static Position[] ConvertStringToPositionArray(string str)
        {
            if (str == null)
            {
                return new Position[0];
            }

            // RemoveEmptyEntries absorbs the leading space that ConvertPositionArrayToString
            // writes, as well as repeated spaces.
            string[] stringArray = str.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            int len = stringArray.Length;
            Position[] result = new Position[len];
            for (int i = 0; i < len; i++)
            {
                string[] stringArrayTemp = stringArray[i].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                result[i] = new Position(Convert.ToDouble(stringArrayTemp[0], CultureInfo.InvariantCulture), Convert.ToDouble(stringArrayTemp[1], CultureInfo.InvariantCulture));
            }

            return result;
        }

        /// <summary>
        /// Each pair is written with a leading space and invariant-culture numbers, so (1.5, 2) and
        /// (3, 4) become " 1.5,2 3,4". An empty array gives an empty string.
        /// </summary>
        private static string ConvertPositionArrayToString(Position[] array)
        {
            string resultString = string.Empty;
            foreach (var position in array)
            {
                resultString = resultString + " " + position.X.ToString(CultureInfo.InvariantCulture) + "," + position.Y.ToString(CultureInfo.InvariantCulture);
            }

            return resultString;
        }

        #endregion

        #region Waypoint Adjustment

        /// <summary>
        /// Joins two waypoint lists that meet at a shared point. The join kind decides which list
        /// comes first, and the point where they meet appears once in the result.
        /// </summary>
        private static string GetMergedWaypoints(IAbstractSharedEdgePart parentSharedPart, object followingPart, EdgeJoinKind joinKind)
        {
            IList<Position> parenthWaypoints = new List<Position>(ConvertStringToPositionArray(parentSharedPart.WaypointsAsString));

            string followingChildWaypoints;
            if (followingPart is IAbstractSharedEdgePart)
            {
                followingChildWaypoints = (followingPart as IAbstractSharedEdgePart).WaypointsAsString;
            }
            else if (followingPart is IAbstractUniqueEdgePart)
            {
                followingChildWaypoints = (followingPart as IAbstractUniqueEdgePart).WaypointsAsString;
            }
            else
            {
                throw new ArgumentException("followingPart must be of type IAbstractSharedEdgePart or IAbstractUniqueEdgePart");
            }

            IList<Position> followingWaypoins = new List<Position>(ConvertStringToPositionArray(followingChildWaypoints));

            // With SourceOnCommon the parent's points lead into the follower's. For any other join
            // kind the follower's points come first and end at the parent's first point.
            var firstPart = joinKind == EdgeJoinKind.SourceOnCommon ? parenthWaypoints : followingWaypoins;
            var secondPart = joinKind == EdgeJoinKind.SourceOnCommon ? followingWaypoins : parenthWaypoints;
            // The first list must end exactly where the second begins. Otherwise the parts are not
            // connected, and an ArgumentException is thrown before anything is changed.
            if (firstPart.Last() != secondPart.First())
            {
                throw new ArgumentException("'childPartToUpdate' is not attached to 'parentSharedPart'.");
            }

            // When the meeting point lies in the middle of one straight line, it is dropped from
            // the first list. For example, "0,0 0,10" joined with "0,10 0,20" gives " 0,0 0,20".
            if (DoWaypointsMeetWithSameOrientation(firstPart, secondPart))
            {
                firstPart.RemoveAt(firstPart.Count - 1);
            }

            // Skip(1) drops the duplicate meeting point from the second list. For example, "0,0
            // 0,10" with "0,10 5,10" has a bend, so it keeps all three points: " 0,0 0,10 5,10".
            return ConvertPositionArrayToString(firstPart.Concat(secondPart.Skip(1)).ToArray());
        }

        /// <summary>
        /// Lists with fewer than two points cannot form a segment on both sides, so they never
        /// count as the same orientation.
        /// </summary>
        private static bool DoWaypointsMeetWithSameOrientation(IList<Position> firstPart, IList<Position> secondPart)
        {
            if (firstPart == null || secondPart == null || firstPart.Count < 2 || secondPart.Count < 2)
            {
                return false;
            }

            // The last segment of the first list and the first segment of the second list are
            // compared. All four points must share one X (a vertical line) or one Y (a horizontal
            // line), compared exactly.
            var firstPartLastWaypointIndex = firstPart.Count;
            var lastSegmentStartWaypoint = firstPart[firstPartLastWaypointIndex - 2];
            var lastSegmentEndWaypoint = firstPart[firstPartLastWaypointIndex - 1];
            var firstSegmentStartWaypoint = secondPart[0];
            var firstSegmentEndWaypoint = secondPart[1];

            // lastSegment and firstSegment have same orientation if X or Y coordinate is equal on lastSegmentStartWaypoint, lastSegmentEndWaypoint, firstSegmentStartWaypoint and firstSegmentEndWaypoint
            return (lastSegmentStartWaypoint.X == lastSegmentEndWaypoint.X && lastSegmentEndWaypoint.X == firstSegmentStartWaypoint.X &&
                    firstSegmentStartWaypoint.X == firstSegmentEndWaypoint.X) ||
                   (lastSegmentStartWaypoint.Y == lastSegmentEndWaypoint.Y && lastSegmentEndWaypoint.Y == firstSegmentStartWaypoint.Y &&
                    firstSegmentStartWaypoint.Y == firstSegmentEndWaypoint.Y);
        }

        #endregion
    }
}
