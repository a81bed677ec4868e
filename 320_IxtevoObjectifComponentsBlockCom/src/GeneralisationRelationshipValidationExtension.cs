/*
 * Checks a new generalisation relationship before it is accepted and returns a message key, or an
 * empty string when the relationship is valid. OnValidate first works out which pair of ends is
 * set: blocks, a generalisation set with a sub block, signals, flow specifications, value types or
 * interfaces. It then runs four checks in a fixed order, and the first one that fails decides the
 * result. It rejects a pair it does not recognise, a cycle found by the recursive HasParent
 * helpers walking up super relationships, a duplicate counted from both ends' existing
 * collections, and a sub block that reaches the same disjoint generalisation set more than once
 * through its ancestors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// Source for GeneralisationRelationship Property Validation
    /// </summary>
    public class GeneralisationRelationshipValidationExtension : EntityWrapperExtensionBase<GeneralisationRelationship>
    {
        private const string CircularDependenciesNotAllowed =
            "_MESSAGE_|BlockAggregationValidationExtension_Exceptions_CircularDependenciesNotAllowed";

        private const string InvalidGeneralisationPair =
            "_MESSAGE_|GeneralisationRelationshipValidationExtension_Exceptions_GeneralisationNA";

        private const string GeneralisationAlreadyExists =
            "_MESSAGE_|GeneralisationRelationshipValidationExtension_Exceptions_GeneralisationAlreadyExists";

        /// <summary>
        /// Marks this extension as a validation extension rather than another extension type.
        /// </summary>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        /// <summary>
        /// A failure is a "_MESSAGE_|" prefixed key; the disjoint-set failure also appends
        /// pipe-separated arguments.
        /// </summary>
        public override string OnValidate(RiaSession session, GeneralisationRelationship generalisation)
        {
            // Only relationships that are neither deleted nor already persistent are validated;
            // stored ones pass without any checks.
            if (generalisation.IsEntityDeleted || generalisation.IsEntityPersistent)
            {
                return string.Empty;
            }

            // More than one flag can be true at once. If SubBlock, SuperBlock and
            // SuperGeneralisationSet are all set, both the block flag and the set flag hold, and
            // the duplicate count below then uses the set's owning block.
            var isBlockGeneralisation = generalisation.SuperBlock != null && generalisation.SubBlock != null;
            var isSignalGeneralisation = generalisation.SuperSignal != null && generalisation.SubSignal != null;
            var isFlowSpecificationGeneralisation = generalisation.SuperFlowSpecification != null && generalisation.SubFlowSpecification != null;
            var isBlockValueTypeGeneralisation = generalisation.SuperBlockValueType != null && generalisation.SubBlockValueType != null;
            var isBlockInterfaceGeneralisation = generalisation.SuperBlockInterface != null && generalisation.SubBlockInterface != null;
            // In a set-based generalisation the generalisation set's owning Block acts as the
            // super end for the cycle and duplicate checks.
            var isGeneralisationFromSet = generalisation.SuperGeneralisationSet != null && generalisation.SubBlock != null;

            // Check for allowed generalisation
            if (!isBlockGeneralisation && !isSignalGeneralisation && !isFlowSpecificationGeneralisation && !isBlockValueTypeGeneralisation && !isBlockInterfaceGeneralisation && !isGeneralisationFromSet)
            {
                // Reached when no pair has both ends set, for example when only SuperSignal is
                // filled, or when SuperBlock is paired with SubSignal.
                return InvalidGeneralisationPair;
            }
            
            // Check for circular dependencies
            if (isBlockGeneralisation && HasParentBlock(generalisation.SuperBlock, generalisation.SubBlock.Id) ||
                isGeneralisationFromSet && HasParentBlock(generalisation.SuperGeneralisationSet.Block, generalisation.SubBlock.Id) ||
                isSignalGeneralisation && HasParentSignal(generalisation.SuperSignal, generalisation.SubSignal.Id) ||
                isFlowSpecificationGeneralisation && HasParentFlowSpecification(generalisation.SuperFlowSpecification, generalisation.SubFlowSpecification.Id) ||
                isBlockValueTypeGeneralisation && HasParentBlockValueType(generalisation.SuperBlockValueType, generalisation.SubBlockValueType.Id) ||
                isBlockInterfaceGeneralisation && HasParentBlockInterface(generalisation.SuperBlockInterface, generalisation.SubBlockInterface.Id))
            {
                // The helpers walk upward from the proposed super end and succeed if they meet the
                // sub end's id. Example: A is already under B, so A.SuperBlocks points to B.
                // Proposing A as super of B calls HasParentBlock(A, B.Id), which sees B directly
                // and returns true.
                return CircularDependenciesNotAllowed;
            }

            // Check for same generalisation
            int generalisationCount = 0;
            // Counts matches in both directions, because a link from sub to super would duplicate
            // the pair just as a second link from super to sub would. Only a count of two or more
            // is rejected, so one matching entry passes.
            if (isBlockGeneralisation || isGeneralisationFromSet)
            {
                var block = isGeneralisationFromSet ? generalisation.SuperGeneralisationSet.Block : generalisation.SuperBlock;
                var otherGeneralisationCount = 0;
                // Counts the sub block's appearances in generalisation sets owned by the super
                // block.
                foreach (var generalisationSet in block.GeneralisationSets)
                {
                    otherGeneralisationCount += generalisationSet.SubBlocks.Count(cur => cur.SubBlock.Id.Equals(generalisation.SubBlock.Id));
                }

                // Reverse direction: counts the super block's appearances in generalisation sets
                // owned by the sub block.
                foreach (var generalisationSet in generalisation.SubBlock.GeneralisationSets)
                {
                    otherGeneralisationCount += generalisationSet.SubBlocks.Count(cur => cur.SubBlock.Id.Equals(block.Id));
                }

                // Adds direct links both ways. The null check on SuperBlock is needed because
                // set-based entries in SuperBlocks carry no SuperBlock. Example: the super block
                // already lists the sub once in a set and once directly, so the count is 1 + 1 = 2
                // and the relationship is rejected.
                generalisationCount = otherGeneralisationCount
                    + block.SubBlocks.Count(cur => cur.SubBlock.Id.Equals(generalisation.SubBlock.Id))
                    + block.SuperBlocks.Count(cur => cur.SuperBlock != null && cur.SuperBlock.Id.Equals(generalisation.SubBlock.Id));
            }
            else if (isSignalGeneralisation)
            {
                // The same two-way count for signals, read only from the super signal's SubSignals
                // and SuperSignals.
                generalisationCount = generalisation.SuperSignal.SubSignals.Count(cur => cur.SubSignal.Id.Equals(generalisation.SubSignal.Id))
                    + generalisation.SuperSignal.SuperSignals.Count(cur => cur.SuperSignal.Id.Equals(generalisation.SubSignal.Id));
            }
            else if (isFlowSpecificationGeneralisation)
            {
                // The same two-way count for flow specifications.
                generalisationCount = generalisation.SuperFlowSpecification.SubFlowSpecifications.Count(cur => cur.SubFlowSpecification.Id.Equals(generalisation.SubFlowSpecification.Id))
                    + generalisation.SuperFlowSpecification.SuperFlowSpecifications.Count(cur => cur.SuperFlowSpecification.Id.Equals(generalisation.SubFlowSpecification.Id));
            }
            else if (isBlockValueTypeGeneralisation)
            {
                // The same two-way count for value types.
                generalisationCount = generalisation.SuperBlockValueType.SubBlockValueTypes.Count(cur => cur.SubBlockValueType.Id.Equals(generalisation.SubBlockValueType.Id))
                + generalisation.SuperBlockValueType.SuperBlockValueTypes.Count(cur => cur.SuperBlockValueType.Id.Equals(generalisation.SubBlockValueType.Id));
            }
            else if (isBlockInterfaceGeneralisation)
            {
                // The same two-way count for block interfaces.
                generalisationCount = generalisation.SuperBlockInterface.SubBlockInterfaces.Count(cur => cur.SubBlockInterface.Id.Equals(generalisation.SubBlockInterface.Id))
                + generalisation.SuperBlockInterface.SuperBlockInterfaces.Count(cur => cur.SuperBlockInterface.Id.Equals(generalisation.SubBlockInterface.Id));
            }

            if (generalisationCount > 1)
            {
                return GeneralisationAlreadyExists;
            }

            // check disjoint generalisation sets
            var groupByItem = GetDisjointSuperGeneralisationSets(generalisation.SubBlock).GroupBy(cur => cur.Id).FirstOrDefault(cur => cur.Count() > 1);
            // The disjoint-set check runs for every kind, but the collector returns nothing when
            // SubBlock is null, so only block and set-based relationships can fail here. Grouping
            // by set id finds a disjoint set that was reached more than once.
            if (groupByItem != null)
            {
                // The message arguments are the sub block's name followed by the repeated set's
                // name.
                return $"_MESSAGE_|GeneralisationRelationshipValidationExtension_Exceptions_BlockDisjointGeneralisation|{generalisation.SubBlock.Name}|{groupByItem.First().Name}";
            }

            return string.Empty;
        }

        /// <summary>
        /// Recursively gathers every non-overlapping generalisation set above a block and keeps
        /// repeats on purpose, because a repeat is the failure the caller looks for. Example: D
        /// sits directly in disjoint set S and also under C, which is itself in S. D contributes S,
        /// the recursion into C contributes S again, and the caller sees S twice.
        /// </summary>
        private static IEnumerable<GeneralisationSet> GetDisjointSuperGeneralisationSets(Block block)
        {
            if (block == null || block.SuperBlocks == null)
            {
                return Enumerable.Empty<GeneralisationSet>();
            }

            // Keeps only the entries that belong to a set whose IsOverlapping is false; direct
            // super-block entries are left out of this list.
            var generalisationSets = block.SuperBlocks
                 .Where(generalisation => generalisation.SuperGeneralisationSet != null)
                 .Select(generalisation => new { generalisation, isDisjoint = !generalisation.SuperGeneralisationSet.IsOverlapping })
                 .Where(p => p.isDisjoint)
                 .Select(p => p.generalisation.SuperGeneralisationSet)
                 .ToList();

            // Climbs one level through every entry, whether it is disjoint or not. It uses the
            // set's owning block when a set is present and otherwise the super block, so disjoint
            // sets higher up are still collected.
            foreach (var generalisation in block.SuperBlocks)
            {
                if (generalisation.SuperGeneralisationSet != null)
                {
                    generalisationSets.AddRange(GetDisjointSuperGeneralisationSets(generalisation.SuperGeneralisationSet.Block));
                }
                else if (generalisation.SuperBlock != null)
                {
                    generalisationSets.AddRange(GetDisjointSuperGeneralisationSets(generalisation.SuperBlock));
                }
            }

            return generalisationSets;
        }

        /// <summary>
        /// A depth-first walk up SuperBlocks that returns true as soon as the target id is found at
        /// any depth and false when the ancestry runs out. A null SuperBlocks collection counts as
        /// having no parents.
        /// </summary>
        private static bool HasParentBlock(Block sourceBlock, long targetBlockId)
        {
            var isParentBlock = false;
            if (sourceBlock.SuperBlocks is null)
                return isParentBlock;

            foreach (var generalisationRelationship in sourceBlock.SuperBlocks)
            {
                // Each entry is expected to have either a direct SuperBlock or a set whose owning
                // Block stands in as the parent.
                var parentBlock = generalisationRelationship.SuperBlock ?? generalisationRelationship.SuperGeneralisationSet.Block;
                if (parentBlock.Id == targetBlockId)
                {
                    return true;
                }
                isParentBlock = HasParentBlock(parentBlock, targetBlockId);
                if (isParentBlock)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The same upward depth-first search for signals, following SuperSignals only.
        /// </summary>
        private static bool HasParentSignal(Signal sourceSignal, long targetSignalId)
        {
            var isParentSignal = false;
            if (sourceSignal.SuperSignals is null)
                return isParentSignal;
            foreach (var generalisationRelationship in sourceSignal.SuperSignals)
            {
                if (generalisationRelationship.SuperSignal.Id == targetSignalId)
                {
                    return true;
                }
                isParentSignal = HasParentSignal(generalisationRelationship.SuperSignal, targetSignalId);
                if (isParentSignal)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The same upward depth-first search for block interfaces, following SuperBlockInterfaces.
        /// </summary>
        private static bool HasParentBlockInterface(BlockInterface sourceBlockInterface, long targetBlockInterfaceId)
        {
            var isParentBlockInterface = false;
            if (sourceBlockInterface.SuperBlockInterfaces is null)
                return isParentBlockInterface;

            foreach (var generalisationRelationship in sourceBlockInterface.SuperBlockInterfaces)
            {
                if (generalisationRelationship.SuperBlockInterface.Id == targetBlockInterfaceId)
                {
                    return true;
                }
                isParentBlockInterface = HasParentBlockInterface(generalisationRelationship.SuperBlockInterface, targetBlockInterfaceId);
                if (isParentBlockInterface)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The same upward depth-first search for block value types, following
        /// SuperBlockValueTypes.
        /// </summary>
        private static bool HasParentBlockValueType(BlockValueType sourceBlockValueType, long targetBlockValueTypeId)
        {
            var isParentBlockValueType = false;
            if (sourceBlockValueType.SuperBlockValueTypes is null)
                return isParentBlockValueType;

            foreach (var generalisationRelationship in sourceBlockValueType.SuperBlockValueTypes)
            {
                if (generalisationRelationship.SuperBlockValueType.Id == targetBlockValueTypeId)
                {
                    return true;
                }
                isParentBlockValueType = HasParentBlockValueType(generalisationRelationship.SuperBlockValueType, targetBlockValueTypeId);
                if (isParentBlockValueType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The same upward depth-first search for flow specifications, following
        /// SuperFlowSpecifications.
        /// </summary>
        private static bool HasParentFlowSpecification(FlowSpecification sourceFlowSpecification, long targetFlowSpecificationId)
        {
            var isParentFlowSpecification = false;
            if (sourceFlowSpecification.SuperFlowSpecifications is null)
                return isParentFlowSpecification;
            foreach (var generalisationRelationship in sourceFlowSpecification.SuperFlowSpecifications)
            {
                if (generalisationRelationship.SuperFlowSpecification.Id == targetFlowSpecificationId)
                {
                    return true;
                }
                isParentFlowSpecification = HasParentFlowSpecification(generalisationRelationship.SuperFlowSpecification, targetFlowSpecificationId);
                if (isParentFlowSpecification)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
