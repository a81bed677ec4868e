/*
 * Checks a goal demand relationship before it is accepted, reusing the conflict validation's
 * helpers to gather every relationship held by either goal. Unlike conflicts, demands are
 * directional. Another demand in the same direction is a duplicate, one in the reverse direction
 * is rejected as recursive, and any conflict between the two goals in either direction also fails.
 * A deleted relationship passes, and an empty string means valid.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    using Ixtevo.RiaFramework.RiaServices;

    public class GoalDemandRelationshipValidation : EntityWrapperExtensionBase<GoalDemandRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Custom;
        }

        public override string OnValidate(RiaSession session, GoalDemandRelationship goalDemandRelationship)
        {
            if (goalDemandRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }

            var source = goalDemandRelationship.SourceGoal;
            var target = goalDemandRelationship.TargetGoal;

            var conflictRelationships = GoalConflictRelationshipValidation.GetAllConflictRelationships(source, target);
            var demandRelationships = GoalConflictRelationshipValidation.GetAllDemandRelationships(source, target);

            // With goals A and B and a new demand A→B, an existing A→B returns the duplicate key
            // and an existing B→A the recursive key; demand checks run before the conflict check.
            foreach (var demandRelationship in demandRelationships)
            {
                // Skips the relationship under validation, which would otherwise match itself as a
                // duplicate.
                if (goalDemandRelationship.Id == demandRelationship.Id)
                {
                    continue;
                }

                if (demandRelationship.SourceGoal.Id == source.Id && demandRelationship.TargetGoal.Id == target.Id)
                {
                    return "_MESSAGE_|GoalDemandRelationshipValidation_Exceptions_NoDuplicatedDemandRelationships";
                }

                if (demandRelationship.SourceGoal.Id == target.Id && demandRelationship.TargetGoal.Id == source.Id)
                {
                    return "_MESSAGE_|GoalDemandRelationshipValidation_Exceptions_NoRecursiveDemandsRelationships";
                }
            }

            // No self-skip is needed here, since the entity under check is a demand and cannot
            // appear among the conflicts.
            foreach (var conflictRelationship in conflictRelationships)
            {
                if (conflictRelationship.SourceGoal.Id == source.Id && conflictRelationship.TargetGoal.Id == target.Id ||
                    conflictRelationship.SourceGoal.Id == target.Id && conflictRelationship.TargetGoal.Id == source.Id)
                {
                    return "_MESSAGE_|GoalDemandRelationshipValidation_Exceptions_NoDemandRelationshipsAllowedWhenConflicts";
                }
            }

            return string.Empty;
        }
    }
}
