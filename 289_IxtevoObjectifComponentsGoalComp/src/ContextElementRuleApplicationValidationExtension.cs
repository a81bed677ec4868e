/*
 * Reports an error when a rule application duplicates another one that links the same applied
 * system context rule to the same applying context element. Matches are counted in the rule's
 * ContextElementRuleApplications. A non-empty result is a pipe-delimited message key with the rule
 * and element names. An empty result means valid.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    /// <summary>
    /// This extension validates the ContextElementRuleApplication instances on creation. It checks if there is already a relationship between two nodes and if so returns an error.
    /// </summary>
    public class ContextElementRuleApplicationValidationExtension : EntityWrapperExtensionBase<ContextElementRuleApplication>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.NotifyOnValidation;
        }

        public override string OnValidate(RiaSession session, ContextElementRuleApplication contextElementRuleApplication)
        {
            // A deleted application is never reported, which lets an existing duplicate be removed
            // without a validation error.
            if (contextElementRuleApplication.IsEntityDeleted)
            {
                return string.Empty;
            }
            // Entries are compared by the applying context element's Id; with two applications
            // from the same element on one rule the count is 2, which exceeds 1 and fails.
            var numberOfExistingRelationships = contextElementRuleApplication.AppliedSystemContextRule.ContextElementRuleApplications.Count(
                cur => cur.ApplyingContextElement.Id.Equals(contextElementRuleApplication.ApplyingContextElement.Id));

            string sourceElementName = contextElementRuleApplication.AppliedSystemContextRule.Name;
            string targetElementName = contextElementRuleApplication.ApplyingContextElement.Name;

            if (numberOfExistingRelationships > 1)
            {
                // {0} is the rule's name and {1} the applying element's name.
                return
                    string.Format(
                        "_MESSAGE_|ContextElementRuleApplicationValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}",
                        sourceElementName, targetElementName);
            }

            return string.Empty;
        }
    }
}
