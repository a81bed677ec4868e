/*
 * Checks a goal conflict relationship before it is accepted. A deleted one passes. Otherwise it
 * fails when another conflict, or any demand relationship, already links the same two goals in
 * either direction. Relationships are gathered from both goals' collections through two static
 * helpers, which the demand relationship check also calls. An empty string means valid; otherwise
 * a message key is returned, and the first match found wins.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;

    public class GoalConflictRelationshipValidation : EntityWrapperExtensionBase<GoalConflictRelationship>
    {

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Custom;
        }

        /// <summary>
        /// The conflict loop runs first, so when a pair has both a duplicate conflict and a demand,
        /// the duplicate message is the one returned.
        /// </summary>
        public override string OnValidate(RiaSession session, GoalConflictRelationship goalConflictRelationship)
        {
            if (goalConflictRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }

            var source = goalConflictRelationship.SourceGoal;
            var target = goalConflictRelationship.TargetGoal;

            var allConflictRelationships = GetAllConflictRelationships(source, target);
            var allDemandRelationships = GetAllDemandRelationships(source, target);

            foreach (var conflictRelationship in allConflictRelationships)
            {
                // The relationship being validated is normally in its goals' collections too;
                // without skipping it by Id it would always match itself.
                if (goalConflictRelationship.Id == conflictRelationship.Id)
                {
                    continue;
                }

                if (conflictRelationship.SourceGoal.Id == source.Id && conflictRelationship.TargetGoal.Id == target.Id ||
                    conflictRelationship.SourceGoal.Id == target.Id && conflictRelationship.TargetGoal.Id == source.Id)
                {
                    return "_MESSAGE_|GoalConflictRelationshipValidation_Exceptions_NoDuplicatedConflictRelationships";
                }
            }

            foreach (var demandRelationship in allDemandRelationships)
            {
                if (demandRelationship.SourceGoal.Id == source.Id && demandRelationship.TargetGoal.Id == target.Id ||
                    demandRelationship.SourceGoal.Id == target.Id && demandRelationship.TargetGoal.Id == source.Id)
                {
                    return "_MESSAGE_|GoalConflictRelationshipValidation_Exceptions_NoConflictRelationshipsAllowedWhenDemands";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Starts from the source goal's list and appends only target entries whose Id is not
        /// already present, so a relationship held by both goals appears once; for source {1, 2}
        /// and target {2, 3} the result is {1, 2, 3}.
        /// </summary>
        internal static List<GoalConflictRelationship> GetAllConflictRelationships(Goal source, Goal target)
        {
            var conflictRelationships = new List<GoalConflictRelationship>(source.GoalConflictRelationships);
            conflictRelationships.AddRange(target.GoalConflictRelationships.Where(c => !conflictRelationships.Any(cc => cc.Id == c.Id)));
            return conflictRelationships;
        }

        internal static List<GoalDemandRelationship> GetAllDemandRelationships(Goal source, Goal target)
        {
            var demandRelationships = new List<GoalDemandRelationship>(source.GoalDemandRelationships);
            demandRelationships.AddRange(target.GoalDemandRelationships.Where(d => !demandRelationships.Any(dd => dd.Id == d.Id)));
            return demandRelationships;
        }
    }
}
