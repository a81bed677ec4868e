/*
 * Extension methods that spread an import selection through a tree of conflict view models.
 * SetIsMarkedForImport is the public entry point. It picks a three-state value (true, false, or
 * null for partial) and sends deleted-in-source conflicts to
 * SetIsMarkedForImportDeleteConflictEntity and all other kinds to
 * SetIsMarkedForImportWithChildEntities, which recurses into children. Marking also cascades to
 * referenced conflicts, tracked as id lists in ReferencingEntities, and to dependent delete
 * conflicts, tracked as a ReferencesCount counter. These targets move between MARKED, CASCADED,
 * INDIRECT_CASCADED and NOT_MARKED. After each change, UpdateParent recomputes each ancestor's
 * state from its children, and UpdateParentSubtreeReferences keeps the ancestors'
 * ExternalSubtreeConflicts in step. A shared callingEntities list of hierarchical ids stops the
 * reference recursion from revisiting an entity in the same pass.
 */
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// Stateless: all selection state lives on the view models passed in, so every method here
    /// changes those objects directly.
    /// </summary>
    public static class ConflictSelectionService
    {
        /// <summary>
        /// Records that a conflict outside this entity's subtree holds it, then refreshes the
        /// disabled flag; duplicates are ignored, so the list acts as a set.
        /// </summary>
        internal static void AddExternalSubtreeConflict(this ConflictEntityViewModel context, string conflictId)
        {
            // Ids that start with this entity's hierarchical id lie inside its own subtree, so
            // they are not external. During the upward walk in UpdateParentSubtreeReferences, this
            // stops the id being added at ancestors that contain the referenced entity.
            if (conflictId.StartsWith(context.HierarchicalEntityId))
            {
                return;
            }
            if (context.ExternalSubtreeConflicts.Contains(conflictId))
            {
                return;
            }
            context.ExternalSubtreeConflicts.Add(conflictId);
            context.UpdateIsElementDisabled();
        }

        /// <summary>
        /// Keeps those delete conflicts whose Identifier, ignoring version, appears in the
        /// referencing entity's InternalDeleteConflicts and that are not suspended (see
        /// ContainsDeletion).
        /// </summary>
        private static IList<ConflictEntityViewModel> GetDependOnDeleteEntityConflicts(
            this ConflictEntityViewModel referencingEntity,
            IList<ConflictEntityViewModel> allDeleteConflicts)
        {
            return allDeleteConflicts.Where<ConflictEntityViewModel>(ci => ContainsDeletion(referencingEntity, ci)).ToList();
        }

        /// <summary>
        /// Keeps, on the browser's delete conflict matching dependingDeleteConflict.EntityId, the
        /// set of variant-disabled contexts that depend on it. Work beyond editing that set happens
        /// only when the set switches between empty and non-empty; the change is then pushed on to
        /// that delete conflict's own depending delete conflicts.
        /// </summary>
        private static void SetDependingContextEnableForSelectionState(this ConflictEntityViewModel context,
            DeleteConflictEntityViewModel dependingDeleteConflict, bool isVariantDisabled)
        {
            var deleteConflict = context.GetConflictBrowserViewModel().DeleteConflictEntityViewModels
                .FirstOrDefault(cvd => cvd.Identifier.EqualsIgnoreVersion(dependingDeleteConflict.EntityId));

            if (deleteConflict == null)
            {
                return;
            }

            // Count before the edit; it is compared with the count after to detect a change in
            // emptiness.
            long subtreeCountAsBool = deleteConflict.DependingSubtreeDisableConflicts.Count;
            // Nothing to remove and nothing to add, so neither the set nor any disabled state can
            // change.
            if (subtreeCountAsBool == 0 && !isVariantDisabled)
            {
                return;
            }

            if (isVariantDisabled)
            {
                if (!deleteConflict.DependingSubtreeDisableConflicts.Contains(context.HierarchicalEntityId))
                {
                    deleteConflict.DependingSubtreeDisableConflicts.Add(context.HierarchicalEntityId);
                }
            }
            else
            {
                if (deleteConflict.DependingSubtreeDisableConflicts.Contains(context.HierarchicalEntityId))
                {
                    deleteConflict.DependingSubtreeDisableConflicts.Remove(context.HierarchicalEntityId);
                }
            }

            // Count after adding or removing this context's hierarchical id.
            long subtreeCount = deleteConflict.DependingSubtreeDisableConflicts.Count;

            // Stop unless emptiness flipped. For example 0→1 or 1→0 continue, while 1→2 or 2→1
            // return, because the delete conflict's disabled state is unchanged.
            if ((subtreeCountAsBool == 0) == (subtreeCount == 0))
            {
                return;
            }

            deleteConflict.UpdateIsElementDisabled();

            foreach (var depDeleteConflict in deleteConflict.DependingDeleteConflicts)
            {
                // subtreeCountAsBool < subtreeCount is true exactly when the set went from empty
                // to non-empty, so dependents are disabled on 0→1 and re-enabled on 1→0.
                SetDependingContextEnableForSelectionState(deleteConflict, depDeleteConflict, subtreeCountAsBool < subtreeCount);
            }
        }

        /// <summary>
        /// Keeps candidates that this entity lists in ReferencedEntities and that are not suspended
        /// (see ContainsReference).
        /// </summary>
        private static IList<ConflictEntityViewModel> GetReferencedEntityConflicts(
            this ConflictEntityViewModel referencingEntity,
            IList<ConflictEntityViewModel> allReferenceConflicts)
        {
            return allReferenceConflicts.Where(ci => ContainsReference(referencingEntity, ci)).ToList();
        }

        /// <summary>
        /// State after a direct user toggle. Any value other than false counts as marked, so null
        /// also enters the switch. A fresh mark becomes MARKED. INDIRECT_CASCADED, held only by
        /// references, becomes CASCADED, held by user and references, and CASCADED swaps back to
        /// INDIRECT_CASCADED.
        /// </summary>
        private static SelectionState GetUserSelectionState(ConflictEntityViewModel context)
        {
            if (context.IsMarkedForImport == false)
            {
                return SelectionState.NOT_MARKED;
            }

            switch (context.SelectionState)
            {
                case SelectionState.NOT_MARKED:
                    return SelectionState.MARKED;
                case SelectionState.MARKED:
                    return SelectionState.MARKED;
                case SelectionState.INDIRECT_CASCADED:
                    return SelectionState.CASCADED;
                case SelectionState.CASCADED:
                    return SelectionState.INDIRECT_CASCADED;
                default:
                    return SelectionState.NOT_MARKED;
            }
        }

        /// <summary>
        /// Pushes this entity's marking to the conflicts it references, starting a new reference
        /// walk with an empty callingEntities list.
        /// </summary>
        internal static void NotifyReferencedEntities(this ConflictEntityViewModel context)
        {
            if (context.ReferencedEntities.Count == 0)
            {
                return;
            }

            var markForImport = true;
            // DeletedInSource and ChildChanged never propagate. DeletedInTarget passes true only
            // when explicitly true. Attribute passes true for true or null. Any other kind passes
            // true.
            switch (context.ConflictKind)
            {
                case ConflictKind.DeletedInSource:
                case ConflictKind.ChildChanged:
                    return;
                case ConflictKind.DeletedInTarget:
                    markForImport = context.IsMarkedForImport ?? false;
                    break;
                case ConflictKind.Attribute:
                    markForImport = context.IsMarkedForImport != false;
                    break;
            }

            var allReferenceConflicts = context.GetConflictBrowserViewModel().AvailableReferencedConflictEntityViewModels;
            ProcessReferencedConflictEntities(context, allReferenceConflicts, new List<string>(), markForImport);
        }

        /// <summary>
        /// Applies setReferences to each conflict that referencingEntity references. The callee
        /// recurses back here for targets whose own marked state flipped.
        /// </summary>
        private static void ProcessReferencedConflictEntities(
            ConflictEntityViewModel referencingEntity,
            IList<ConflictEntityViewModel> possibleReferencedConflicts,
            IList<string> callingEntities, bool setReferences)
        {
            var referencedConflicts = GetReferencedEntityConflicts(referencingEntity, possibleReferencedConflicts);

            if (referencedConflicts.Count == 0)
            {
                return;
            }

            // The id is added before the loop, and the list is shared down the recursion, so a
            // reference cycle leading back to any entity already on the chain is filtered out.
            callingEntities.Add(referencingEntity.HierarchicalEntityId);

            foreach (var referencedConflict in referencedConflicts.Where(rc => !callingEntities.Contains(rc.HierarchicalEntityId)))
            {
                // A referenced conflict whose id prefixes the referencing entity's id is that
                // entity itself or one of its ancestors, so it is skipped.
                if (referencingEntity.HierarchicalEntityId.StartsWith(referencedConflict.HierarchicalEntityId))
                {
                    continue;
                }

                // Here the source goes in as context and the referenced conflict as the third
                // argument; the third argument is the one whose state is changed.
                SetIsMarkedForImportReferencedConflictEntity(referencingEntity,
                    referencingEntity.HierarchicalEntityId,
                    referencedConflict, possibleReferencedConflicts, callingEntities, setReferences);
            }
        }

        /// <summary>
        /// Same walk as ProcessReferencedConflictEntities, but for delete conflicts this entity
        /// depends on, passing the nullable mark through unchanged.
        /// </summary>
        private static void ProcessReferenceDeleteConflictEntities(
            ConflictEntityViewModel referencingEntity,
            IList<ConflictEntityViewModel> allDeleteConflicts,
            IList<string> callingEntities, bool? markForImport)
        {
            var deleteConflicts = GetDependOnDeleteEntityConflicts(referencingEntity, allDeleteConflicts);

            if (deleteConflicts.Count == 0)
            {
                return;
            }

            callingEntities.Add(referencingEntity.HierarchicalEntityId);

            foreach (var conflictViewModel in deleteConflicts.Where(rc => !callingEntities.Contains(rc.HierarchicalEntityId)))
            {
                SetIsMarkedForImportReferencedDeleteConflictEntity(referencingEntity,
                    referencingEntity.HierarchicalEntityId, conflictViewModel,
                    allDeleteConflicts, callingEntities, markForImport);
            }
        }

        /// <summary>
        /// Counterpart of AddExternalSubtreeConflict. It refreshes the disabled flag only when the
        /// id was actually present.
        /// </summary>
        internal static void RemoveExternalSubtreeConflict(this ConflictEntityViewModel context, string conflictId)
        {
            if (!context.ExternalSubtreeConflicts.Contains(conflictId))
            {
                return;
            }
            context.ExternalSubtreeConflicts.Remove(conflictId);
            context.UpdateIsElementDisabled();
        }

        /// <summary>
        /// Toggles the user's selection. For DeletedInSource the result is true only if the entity
        /// was false, so true or null both turn it off.
        /// </summary>
        public static void SetIsMarkedForImport(this ConflictEntityViewModel context)
        {
            var forImport = context.IsMarkedForImport == false;
            if (context.ConflictKind == ConflictKind.DeletedInSource)
            {
                context.SetIsMarkedForImportDeleteConflictEntity(forImport, true);
            }
            else
            {
                // true becomes null when something outside still holds the entity (external
                // subtree conflicts or referencing entities), otherwise false. false becomes true.
                // null becomes true only when held. Example: marked with two referencing entities
                // gives null, which SetIsMarkedForImportWithChildEntities keeps because it is
                // held.
                bool? markForImport;
                if (context.IsMarkedForImport.HasValue)
                {
                    if ((bool)context.IsMarkedForImport)
                    {
                        markForImport = context.HasExternalSubtreeConflicts || context.ReferencingEntities.Count > 0 ? null : false;
                    }
                    else
                    {
                        markForImport = true;
                    }
                }
                else
                {
                    markForImport = context.HasExternalSubtreeConflicts || context.ReferencingEntities.Count > 0;
                }

                context.SetIsMarkedForImportWithChildEntities(markForImport, true);
            }
        }

        /// <summary>
        /// Sets a deleted-in-source conflict's mark and cascades to the delete conflicts it depends
        /// on. Calls for other kinds are ignored.
        /// </summary>
        internal static void SetIsMarkedForImportDeleteConflictEntity(this ConflictEntityViewModel context,
            bool? markForImport,
            bool withParent)
        {
            if (context.ConflictKind != ConflictKind.DeletedInSource)
            {
                return;
            }
            
            // Unchanged value means no work, including null onto null before null is resolved
            // below.
            if (context.IsMarkedForImport == markForImport)
            {
                return;
            }

            if (markForImport == null)
            {
                // A null request resolves to true only while other delete conflicts still count
                // references to this one.
                markForImport = context.ReferencesCount > 0;
            }

            // A disabled element may be unmarked but never marked.
            if (context.IsElementDisabled && markForImport.GetValueOrDefault())
            {
                return;
            }

            context.IsMarkedForImport = markForImport;
            // Direct setting discards earlier reference counts. Only later increments from
            // SetIsMarkedForImportReferencedDeleteConflictEntity hold the entity after this.
            context.ReferencesCount = 0;
            context.SelectionState = markForImport.GetValueOrDefault() ? SelectionState.MARKED : SelectionState.NOT_MARKED;

            // Cascade only when this entity depends on other deletions; a new callingEntities list
            // starts a fresh walk.
            if (context.InternalDeleteConflicts.Count != 0)
            {
                var alldeleteConflicts = context.GetConflictBrowserViewModel().DeleteConflictEntityViewModels.ToList();
                ProcessReferenceDeleteConflictEntities(context, alldeleteConflicts, new List<string>(), markForImport);
            }

            if (withParent)
            {
                UpdateParent(context);
            }
        }

        /// <summary>
        /// Applies the mark of context, the referencing conflict, to the third argument, one of its
        /// referenced conflicts. For true it adds context's id to the target's ReferencingEntities
        /// and raises its state. For false it removes the id and lowers the state once no holders
        /// remain. For null it changes no selection, but parents are still updated.
        /// </summary>
        internal static void SetIsMarkedForImportReferencedConflictEntity(
            this ConflictEntityViewModel context,
            string referencedEntityHierarchicalId,
            ConflictEntityViewModel referencingEntity,
            IList<ConflictEntityViewModel> projectDeleteConflicts,
            IList<string> callingEntities, bool? markForImport)
        {
            bool checkReferencingEntityChildren = false;
            bool isMarkedForImportAsReferenced = false;

            if (markForImport != null)
            {
                if ((bool)markForImport)
                {
                    isMarkedForImportAsReferenced = true;

                    if (!referencingEntity.ReferencingEntities.Contains(context.HierarchicalEntityId))
                    {
                        referencingEntity.ReferencingEntities.Add(context.HierarchicalEntityId);
                    }

                    // An unmarked target becomes marked only through the reference, so it is
                    // INDIRECT_CASCADED, and its own references must be walked.
                    if (referencingEntity.IsMarkedForImport == false)
                    {
                        referencingEntity.IsMarkedForImport = true;
                        referencingEntity.SelectionState = SelectionState.INDIRECT_CASCADED;
                        checkReferencingEntityChildren = true;
                    }
                    else
                    {
                        // An already marked target keeps its mark and gains the reference
                        // component: NOT_MARKED→INDIRECT_CASCADED, MARKED→CASCADED; CASCADED and
                        // INDIRECT_CASCADED stay.
                        switch (referencingEntity.SelectionState)
                        {
                            case SelectionState.NOT_MARKED:
                                referencingEntity.SelectionState = SelectionState.INDIRECT_CASCADED;
                                break;
                            case SelectionState.MARKED:
                                referencingEntity.SelectionState = SelectionState.CASCADED;
                                break;
                        }
                    }
                }
                else
                {
                    // Both true and null count as marked here, so a partially marked target also
                    // releases this holder.
                    if (referencingEntity.IsMarkedForImport != false)
                    {
                        if (referencingEntity.ReferencingEntities.Contains(context.HierarchicalEntityId))
                        {
                            referencingEntity.ReferencingEntities.Remove(context.HierarchicalEntityId);
                        }

                        // Only the last holder's removal lowers the state. A user mark survives
                        // (CASCADED→MARKED), while a reference-only mark is dropped and its own
                        // references walked again.
                        if (referencingEntity.ReferencingEntities.Count == 0)
                        {
                            switch (referencingEntity.SelectionState)
                            {
                                case SelectionState.CASCADED:
                                    referencingEntity.SelectionState = SelectionState.MARKED;
                                    break;
                                case SelectionState.INDIRECT_CASCADED:
                                    referencingEntity.SelectionState = SelectionState.NOT_MARKED;
                                    referencingEntity.IsMarkedForImport = false;
                                    checkReferencingEntityChildren = true;
                                    break;
                            }
                        }
                    }
                }
            }

            // Recomputes the tri-state value. For a leaf just set INDIRECT_CASCADED this yields
            // null, which the kind rules below then read.
            VerifyIsMarkedForImportState(referencingEntity);
            bool currentConflictMarkedForImport = true;
            // Same kind rules as NotifyReferencedEntities. For a null leaf, DeletedInTarget
            // propagates false and Attribute propagates true. DeletedInSource and ChildChanged
            // never recurse.
            switch (referencingEntity.ConflictKind)
            {
                case ConflictKind.DeletedInSource:
                case ConflictKind.ChildChanged:
                    checkReferencingEntityChildren = false;
                    break;
                case ConflictKind.DeletedInTarget:
                    currentConflictMarkedForImport = referencingEntity.IsMarkedForImport ?? false;
                    break;
                case ConflictKind.Attribute:
                    currentConflictMarkedForImport = referencingEntity.IsMarkedForImport != false;
                    break;
            }

            if (checkReferencingEntityChildren)
            {
                // Continues with the same candidate list and callingEntities, so the cycle guard
                // covers the whole chain.
                ProcessReferencedConflictEntities(referencingEntity, projectDeleteConflicts, callingEntities,
                    currentConflictMarkedForImport);
            }

            UpdateParent(referencingEntity);
            // Only a true mark adds the referencing id to the target's ancestors. false and null
            // both remove it.
            UpdateParentSubtreeReferences(referencingEntity, referencedEntityHierarchicalId,
                isMarkedForImportAsReferenced);
        }

        /// <summary>
        /// Delete-conflict counterpart of SetIsMarkedForImportReferencedConflictEntity. Holders are
        /// tracked as the ReferencesCount number instead of a list of ids, and the incoming mark is
        /// passed on unchanged instead of being re-derived from the conflict kind.
        /// </summary>
        internal static void SetIsMarkedForImportReferencedDeleteConflictEntity(
            this ConflictEntityViewModel context,
            string referencedEntityHierarchicalId,
            ConflictEntityViewModel referencingEntity,
            IList<ConflictEntityViewModel> projectDeleteConflicts,
            IList<string> callingEntities, bool? markForImport)
        {
            bool checkReferencingEntityChildren = false;
            bool isMarkedForImportAsReferenced = false;

            if (markForImport != null)
            {
                if ((bool)markForImport)
                {
                    isMarkedForImportAsReferenced = true;
                    referencingEntity.ReferencesCount++;

                    if (referencingEntity.IsMarkedForImport == false)
                    {
                        referencingEntity.IsMarkedForImport = true;
                        referencingEntity.SelectionState = SelectionState.INDIRECT_CASCADED;
                        checkReferencingEntityChildren = true;
                    }
                    else
                    {
                        switch (referencingEntity.SelectionState)
                        {
                            case SelectionState.NOT_MARKED:
                                referencingEntity.SelectionState = SelectionState.INDIRECT_CASCADED;
                                break;
                            case SelectionState.MARKED:
                                referencingEntity.SelectionState = SelectionState.CASCADED;
                                break;
                        }
                    }
                }
                else
                {
                    // Only an explicitly true target is released. A null target keeps its count.
                    if (referencingEntity.IsMarkedForImport == true)
                    {
                        // Guard keeps the counter from going negative when a release arrives
                        // without a matching increment.
                        if (referencingEntity.ReferencesCount > 0)
                        {
                            referencingEntity.ReferencesCount--;
                        }

                        // For example, a count of 2 needs two releases before a reference-only
                        // mark is dropped, while a user mark just falls back to MARKED.
                        if (referencingEntity.ReferencesCount == 0)
                        {
                            switch (referencingEntity.SelectionState)
                            {
                                case SelectionState.CASCADED:
                                    referencingEntity.SelectionState = SelectionState.MARKED;
                                    break;
                                case SelectionState.INDIRECT_CASCADED:
                                    referencingEntity.SelectionState = SelectionState.NOT_MARKED;
                                    referencingEntity.IsMarkedForImport = false;
                                    checkReferencingEntityChildren = true;
                                    break;
                            }
                        }
                    }
                }
            }

            if (checkReferencingEntityChildren)
            {
                ProcessReferenceDeleteConflictEntities(referencingEntity, projectDeleteConflicts, callingEntities,
                    markForImport);
            }

            UpdateParent(referencingEntity);
            UpdateParentSubtreeReferences(referencingEntity, referencedEntityHierarchicalId,
                isMarkedForImportAsReferenced);
        }

        /// <summary>
        /// Sets this entity and its whole subtree to markForImport, then refreshes references and
        /// optionally ancestors.
        /// </summary>
        internal static void SetIsMarkedForImportWithChildEntities(
            this ConflictEntityViewModel context,
            bool? markForImport, bool withParent)
        {
            var pendingConflictMarkForImport = markForImport;
            // Held means another conflict references this entity or something in its subtree.
            var hasExtentalConflicts = context.HasExternalSubtreeConflicts || context.ReferencingEntities.Count > 0;
            // A partial request with nothing holding the entity collapses to false.
            if (!markForImport.HasValue && !hasExtentalConflicts)
            {
                markForImport = false;
                pendingConflictMarkForImport = false;
            }
            else if (markForImport.GetValueOrDefault() && context.HasMultiVariantsInHierarchy)
            {
                pendingConflictMarkForImport = null;
            }

            context.IsMarkedForImport = pendingConflictMarkForImport;
            context.SelectionState = GetUserSelectionState(context);

            // When unmarked, this entity no longer keeps the holder list of entities marked
            // through it.
            if (context.IsMarkedForImport == false)
            {
                context.ReferencingEntities.Clear();
            }

            IList<EntityId> processedMultivariantEntityIds = new List<EntityId>();

            // Null is treated as not marking for the child checks below.
            bool isMarkForImport = markForImport.GetValueOrDefault();
            // Set even for skipped children, so the state is re-verified whenever there is at
            // least one child.
            bool anyProcessed = false;
            foreach (var subConflictEntity in context.SubConflictEntities)
            {
                anyProcessed = true;
                if (subConflictEntity.IsInvalidForSelection())
                {
                    continue;
                }

                // When unmarking, variant-disabled children are re-enabled with their subtrees
                // instead of being descended into.
                if (subConflictEntity.IsVariantDisabled && !isMarkForImport)
                {
                    subConflictEntity.SetIsVariantDisableForSubtree(false);
                    continue;
                }

                var processChildren = true;
                // Among VariantSingleFiltered or ManyToOne children, only the first with a given
                // Identifier is selected normally. Later ones with the same Identifier are
                // variant-disabled when marking, or re-enabled otherwise.
                if (context.HasMultiVariantsInHierarchy)
                {
                    if (subConflictEntity.MultiVariantKind == MultiVariantKind.VariantSingleFiltered ||
                        subConflictEntity.MultiVariantKind == MultiVariantKind.ManyToOne)
                    {
                        if (processedMultivariantEntityIds.Contains(subConflictEntity.Identifier))
                        {
                            processChildren = false;
                        }
                        else
                        {
                            processedMultivariantEntityIds.Add(subConflictEntity.Identifier);
                        }
                    }
                }

                // Deleted-in-source children use the delete-specific rules; their Identifier was
                // still recorded above.
                if (subConflictEntity.ConflictKind == ConflictKind.DeletedInSource)
                {
                    subConflictEntity.SetIsMarkedForImportDeleteConflictEntity(markForImport, false);
                    continue;
                }

                if (processChildren)
                {
                    // withParent is false because this method verifies and updates its own
                    // ancestors after the loop.
                    subConflictEntity.SetIsMarkedForImportWithChildEntities(markForImport, false);
                }
                else
                {
                    subConflictEntity.SetIsVariantDisableForSubtree(markForImport.GetValueOrDefault());
                }
            }

            if (anyProcessed)
            {
                VerifyIsMarkedForImportState(context);
            }

            context.NotifyReferencedEntities();

            if (withParent)
            {
                UpdateParent(context);
            }
        }

        /// <summary>
        /// Sets the variant-disabled flag, tells dependent delete conflicts, refreshes this
        /// element's disabled state, then repeats for every descendant.
        /// </summary>
        internal static void SetIsVariantDisableForSubtree(this ConflictEntityViewModel context, bool value)
        {
            context.IsVariantDisabled = value;
            if (context.DependingDeleteConflicts.Count > 0)
            {
                foreach (DeleteConflictEntityViewModel dependingDeleteConflict in context.DependingDeleteConflicts)
                {
                    SetDependingContextEnableForSelectionState(context, dependingDeleteConflict,
                        context.IsVariantDisabled);
                }
            }

            context.UpdateIsElementDisabled();

            SetIsVariantDisableForSubtree(context.SubConflictEntities, value);
        }

        internal static void SetIsVariantDisableForSubtree(IEnumerable<ConflictEntityViewModel> siblings, bool value)
        {
            foreach (ConflictEntityViewModel sibling in siblings)
            {
                SetIsVariantDisableForSubtree(sibling, value);
            }
        }

        /// <summary>
        /// Walks from this entity up to the root, re-deriving each ancestor's tri-state from its
        /// children. The walk stops at the first parent that is not a ConflictEntityViewModel.
        /// </summary>
        internal static void UpdateParent(this ConflictEntityViewModel context)
        {
            if (!((context.ParentViewModel) is ConflictEntityViewModel parent))
            {
                return;
            }

            // Sibling variants share an Identifier but differ in XmiId. When this one is marked or
            // partial (null counts), they are disabled; when it is false, they are re-enabled.
            if (context.MultiVariantKind == MultiVariantKind.VariantSingleFiltered ||
                context.MultiVariantKind == MultiVariantKind.ManyToOne)
            {
                var siblings = parent.SubConflictEntities.Where(c =>
                        c.Identifier != null && c.Identifier.Equals(context.Identifier) && c.XmiId != context.XmiId)
                    .ToList();

                bool value = !context.IsMarkedForImport.HasValue || (bool)context.IsMarkedForImport;
                SetIsVariantDisableForSubtree(siblings, value);
            }

            VerifyIsMarkedForImportState(parent);
            UpdateParent(parent);
        }

        /// <summary>
        /// Adds or removes the referenced id in ExternalSubtreeConflicts of each ancestor, starting
        /// at the parent. An empty or whitespace id does nothing.
        /// </summary>
        internal static void UpdateParentSubtreeReferences(this ConflictEntityViewModel context,
            string referencedEntityHierarchicalId, bool addSubtreeReference)
        {
            if (string.IsNullOrWhiteSpace(referencedEntityHierarchicalId))
            {
                return;
            }

            if (!((context.ParentViewModel) is ConflictEntityViewModel parent))
            {
                return;
            }

            if (addSubtreeReference)
            {
                AddExternalSubtreeConflict(parent, referencedEntityHierarchicalId);
            }
            else
            {
                RemoveExternalSubtreeConflict(parent, referencedEntityHierarchicalId);
            }

            UpdateParentSubtreeReferences(parent, referencedEntityHierarchicalId, addSubtreeReference);
        }

        /// <summary>
        /// Derives IsMarkedForImport from SelectionState for a leaf, or from its children
        /// otherwise.
        /// </summary>
        private static void VerifyIsMarkedForImportState(this ConflictEntityViewModel conflictViewModel)
        {
            if (!conflictViewModel.SubConflictEntities.Any())
            {
                // Leaf: NOT_MARKED→false, INDIRECT_CASCADED→null, MARKED, CASCADED and any other
                // value→true.
                switch (conflictViewModel.SelectionState)
                {
                    case SelectionState.NOT_MARKED:
                        conflictViewModel.IsMarkedForImport = false;
                        return;
                    case SelectionState.MARKED:
                    default:
                        conflictViewModel.IsMarkedForImport = true;
                        return;
                    case SelectionState.INDIRECT_CASCADED:
                        conflictViewModel.IsMarkedForImport = null;
                        return;
                }
            }
            else
            {
                // All children false gives false, or null if other conflicts still reference this
                // entity. Any child that is null, or a mix such as true plus false, gives null.
                if (conflictViewModel.SubConflictEntities.All(c => c.IsMarkedForImport.HasValue && !c.IsMarkedForImport.Value))
                {
                    conflictViewModel.IsMarkedForImport = conflictViewModel.ReferencingEntities.Count == 0 ? false : null;
                    return;
                }

                if (conflictViewModel.SubConflictEntities.All(c => c.IsMarkedForImport.HasValue && c.IsMarkedForImport.Value))
                {
                    conflictViewModel.IsMarkedForImport = true;
                    return;
                }

                conflictViewModel.IsMarkedForImport = null;
            }
        }

        /// <summary>
        /// Returns the entity itself or its nearest ancestor whose EntityType equals the fixed type
        /// name below, or null when none matches, including for null input.
        /// </summary>
        public static ConflictEntityViewModel GetParentRequestingSelectionOfWholeHierarchy(this ConflictEntityViewModel conflictViewModel)
        {
            if (conflictViewModel == null)
            {
                return null;
            }
           
            if (conflictViewModel.EntityType == "Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview")
            {
                return conflictViewModel;
            }
            
            // The as cast yields null at a parent of another type, which ends the recursion with
            // null.
            return GetParentRequestingSelectionOfWholeHierarchy(conflictViewModel.ParentViewModel as ConflictEntityViewModel);
        }

        /// <summary>
        /// True when contextEntity depends on deletedEntity's deletion (version-insensitive id
        /// match) and deletedEntity is not suspended, so suspended entities are left out of
        /// cascades.
        /// </summary>
        internal static bool ContainsDeletion(ConflictEntityViewModel contextEntity, ConflictEntityViewModel deletedEntity)
        {
            return contextEntity.InternalDeleteConflicts.Any(ici => ici.EntityId.EqualsIgnoreVersion(deletedEntity.Identifier)) &&
                   !deletedEntity.SuspendUpdate;
        }

        /// <summary>
        /// A reference matches only when both the conflict uuid and the hierarchical id agree.
        /// Suspended referenced entities never match.
        /// </summary>
        internal static bool ContainsReference(ConflictEntityViewModel contextEntity, ConflictEntityViewModel referencedEntity)
        {
            return contextEntity.ReferencedEntities.Any(c =>
                c.ConflictUuid == referencedEntity.ConflictInfoUuid &&
                c.HierarchicalEntityId == referencedEntity.HierarchicalEntityId) && !referencedEntity.SuspendUpdate;
        }
    }
}
