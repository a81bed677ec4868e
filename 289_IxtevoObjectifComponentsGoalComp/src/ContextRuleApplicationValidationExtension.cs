/*
 * Rejects a context rule application when the applied system context rule already has another
 * application for the same applying planned system. Matches are counted in the rule's
 * RuleApplications by planned system Id. A duplicate yields a pipe-delimited message key with the
 * rule and system names. Otherwise an empty string signals success.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// This extension validates the ContextRuleApplication instances on creation. It checks if there is already a relationship between two nodes and if so returns an error.
    /// </summary>
    public class ContextRuleApplicationValidationExtension : EntityWrapperExtensionBase<ContextRuleApplication>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.NotifyOnValidation;
        }

        public override string OnValidate(RiaSession session, ContextRuleApplication contextRuleApplication)
        {
            // Deleted applications return success at once and are never counted against.
            if (contextRuleApplication.IsEntityDeleted)
            {
                return string.Empty;
            }
            // A single match (count 1) is accepted; only when another application with the same
            // planned system Id is present (count 2 or more) does validation fail.
            var numberOfExistingRelationships = contextRuleApplication.AppliedSystemContextRule.RuleApplications.Count(
                cur => cur.ApplyingPlannedSystem.Id.Equals(contextRuleApplication.ApplyingPlannedSystem.Id));

            string sourceElementName = contextRuleApplication.AppliedSystemContextRule.Name;
            string targetElementName = contextRuleApplication.ApplyingPlannedSystem.Name;

            if (numberOfExistingRelationships > 1)
            {
                // {0} receives the rule's name and {1} the planned system's name.
                return
                    string.Format(
                        "_MESSAGE_|ContextRuleApplicationValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}",
                        sourceElementName, targetElementName);
            }

            return string.Empty;
        }
    }
}
