/*
 * Two validators check goal And-relationships and Or-relationships. Each returns an empty string
 * when the relationship is valid, or else a "_MESSAGE_|" key string for the first rule it breaks.
 * Both validators enforce the same three rules, in this order: a source goal cannot mix outgoing
 * And and Or relationships, the same source/target pair cannot be linked twice by the same kind,
 * and the new link must not close a cycle. The cycle check is the shared HasParentGoal walk. The
 * conflict helpers find the goals that sit on the far side of a goal's conflict relationships.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// This class validates whether an AndRelationship is valid
    /// </summary>
    public class GoalAndRelationshipValidation: EntityWrapperExtensionBase<GoalAndRelationship>
    {
        /// <summary>
        /// Marks this extension as one the framework runs during validation, so OnValidate is the
        /// only hook it uses.
        /// </summary>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidateExtension;
        }

        public override string OnValidate(RiaSession session, GoalAndRelationship goalAndRelationship)
        {
            // A deleted relationship is never checked, so deleting one can never fail validation.
            if (goalAndRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }

            var sourceGoal = goalAndRelationship.SourceGoal;
            var targetGoal = goalAndRelationship.TargetGoal;

            // Check whether the sourceGoal already has an outgoing 'Or-relationship'
            foreach (var orRelationship in sourceGoal.OutgoingGoalOrRelationships)
            {
                // The loop walks the source goal's own outgoing Or-relationships, and each is
                // compared by source Id, so any match blocks adding an And-relationship.
                if (orRelationship.SourceGoal.Id == goalAndRelationship.SourceGoal.Id)
                {
                    return "_MESSAGE_|GoalAndRelationshipValidation_Exceptions_AlreadyOrRelationShips";
                }
            }

            // Check whether the same 'And-relationship' already exists and collect the other 'And' target goals
            var andTargetGoalIds = new List<long>();
            foreach (var andRelationship in sourceGoal.OutgoingGoalAndRelationships)
            {
                // The source goal's outgoing list can already hold this relationship. Skipping it
                // by Id stops it from being reported as a duplicate of itself.
                if (andRelationship.Id != goalAndRelationship.Id)
                {
                    if (andRelationship.SourceGoal.Id == goalAndRelationship.SourceGoal.Id && andRelationship.TargetGoal.Id == goalAndRelationship.TargetGoal.Id)
                    {
                        return "_MESSAGE_|GoalAndRelationshipValidation_Exceptions_AlreadyAndRelationShipsJoin";
                    }
                    else if (andRelationship.SourceGoal.Id == goalAndRelationship.SourceGoal.Id && andRelationship.TargetGoal.Id != goalAndRelationship.TargetGoal.Id && !andTargetGoalIds.Contains(andRelationship.TargetGoal.Id))
                    {
                        andTargetGoalIds.Add(andRelationship.TargetGoal.Id);
                    }
                }
            }

            // Check whether there are no circular dependencies
            var alreadyCheckedGoalIds = new List<long>();
            // If the target goal already sits above the source goal, adding source→target would
            // close a loop. Example: A→B exists and B→A is validated. The walk starts at B and
            // finds an incoming link from A, and A is the target, so the result is true.
            if (HasParentGoal(goalAndRelationship.SourceGoal, targetGoal.Id, ref alreadyCheckedGoalIds))
            {
                return "_MESSAGE_|GoalAndRelationshipValidation_Exceptions_CircularDependenciesNotAllowed";
            }

            return string.Empty;
        }

        /// <summary>
        /// Depth-first walk upward through incoming And-relationships first, then Or-relationships.
        /// alreadyCheckedGoalIds is shared across the whole recursion, so each goal is expanded
        /// once. This keeps the walk finite even when a cycle already exists. Callers pass a fresh
        /// empty list.
        /// </summary>
        internal static bool HasParentGoal(Goal sourceGoal, long targetGoalId, ref List<long> alreadyCheckedGoalIds)
        {
            if (alreadyCheckedGoalIds.Contains(sourceGoal.Id))
            {
                return false;
            }

            alreadyCheckedGoalIds.Add(sourceGoal.Id);

            foreach(var incomingGoalAndRelationship in sourceGoal.IncomingGoalAndRelationships)
            {
                // A direct parent is tested before recursing, so a match one level up returns
                // without a deeper walk.
                if (incomingGoalAndRelationship.SourceGoal.Id == targetGoalId)
                {
                    return true;
                }

                if (HasParentGoal(incomingGoalAndRelationship.SourceGoal, targetGoalId, ref alreadyCheckedGoalIds))
                {
                    return true;
                }
            }

            foreach(var incomingGoalOrRelationship in sourceGoal.IncomingGoalOrRelationships)
            {
                if (incomingGoalOrRelationship.SourceGoal.Id == targetGoalId)
                {
                    return true;
                }

                if (HasParentGoal(incomingGoalOrRelationship.SourceGoal, targetGoalId, ref alreadyCheckedGoalIds))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when any of the given goal Ids is linked to contextGoal through a conflict
        /// relationship. An empty list on either side returns false at once.
        /// </summary>
        static bool ExistConflictRelationshipToContextGoal(Goal contextGoal, IList<long> andRelationshipGoalIds)
        {
            if (andRelationshipGoalIds.Count == 0)
            {
                return false;
            }

            IList<long> conflictRelationshipGoalIds = GetAllConflictGoalIds(contextGoal);
            if (conflictRelationshipGoalIds.Count == 0)
            {
                return false;
            }

            return andRelationshipGoalIds.Any(andId => conflictRelationshipGoalIds.Contains(andId));
        }

        /// <summary>
        /// Incoming and outgoing conflict relationships are both collected, so the direction of a
        /// conflict does not matter.
        /// </summary>
        internal static IList<long> GetAllConflictGoalIds(Goal contextGoal)
        {
            IList<long> conflictingGoals = new List<long>();
            CollectConflictingGoals(contextGoal.IncomingGoalConflictRelationships, true, conflictingGoals);
            CollectConflictingGoals(contextGoal.OutgoingGoalConflictRelationships, false, conflictingGoals);
            return conflictingGoals;
        }

        static void CollectConflictingGoals(IList<GoalConflictRelationship> relationships, bool processesIncomingRelationships, IList<long> conflictingGoals)
        {
            foreach (var conflictRelationship in relationships)
            {
                // The goal taken is always the one at the far end of the relationship. For
                // contextGoal C, an incoming X→C gives X and an outgoing C→Y gives Y. Each Id is
                // added once.
                var conflictGoalId = processesIncomingRelationships ? conflictRelationship.SourceGoal.Id : conflictRelationship.TargetGoal.Id;
                if (!conflictingGoals.Contains(conflictGoalId))
                {
                    conflictingGoals.Add(conflictGoalId);
                }
            }
        }
    }

    /// <summary>
    /// This class validates whether an OrRelationship is valid
    /// </summary>
    public class GoalOrRelationshipValidation : EntityWrapperExtensionBase<GoalOrRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidateExtension;
        }

        public override string OnValidate(RiaSession session, GoalOrRelationship goalOrRelationship)
        {
            // As for And-relationships, a deleted Or-relationship passes without checks.
            if (goalOrRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }

            var sourceGoal = goalOrRelationship.SourceGoal;
            var targetGoal = goalOrRelationship.TargetGoal;

            // Check whether the sourceGoal already has an outgoing 'And-relationship'
            foreach (var andRelationship in sourceGoal.OutgoingGoalAndRelationships)
            {
                // Mirrors the And rule: any outgoing And-relationship from the same source blocks
                // a new Or-relationship.
                if (andRelationship.SourceGoal.Id == goalOrRelationship.SourceGoal.Id)
                {
                    return "_MESSAGE_|GoalOrRelationshipValidation_Exceptions_AlreadyAndRelationShipExists";
                }
            }

            // Check whether the goalOrRelationship does not already exists
            foreach (var orRelationship in sourceGoal.OutgoingGoalOrRelationships)
            {
                // Skipping the relationship itself by Id keeps it from matching its own
                // source/target pair.
                if (orRelationship.Id != goalOrRelationship.Id)
                {
                    if (orRelationship.SourceGoal.Id == goalOrRelationship.SourceGoal.Id && orRelationship.TargetGoal.Id == goalOrRelationship.TargetGoal.Id)
                    {
                        return "_MESSAGE_|GoalOrRelationshipValidation_Exceptions_AlreadyOrRelationShipExists";
                    }
                }
            }

            // Check whether there are no circular dependencies
            var alreadyCheckedGoalIds = new List<long>();
            // Reuses the And walk, which follows both incoming And and Or links, so cycles are
            // detected across both relationship kinds.
            if (GoalAndRelationshipValidation.HasParentGoal(goalOrRelationship.SourceGoal, targetGoal.Id, ref alreadyCheckedGoalIds))
            {
                return "_MESSAGE_|GoalOrRelationshipValidation_Exceptions_CircularDependenciesNotAllowed";
            }

            return string.Empty;
        }
    }
}
