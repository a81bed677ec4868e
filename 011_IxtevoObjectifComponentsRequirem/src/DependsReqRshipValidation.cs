/*
 * Rejects a dependency between two requirements when it duplicates an existing one in either
 * direction, or when the server requirement can already be reached from the client through
 * incoming dependencies. OnValidate is the validation hook for an existing DependsReqRship. It
 * returns an empty string on success or a pipe-separated message key otherwise.
 * ValidateBeforeCreation runs the same two checks for a pair not yet linked and returns a bool.
 * Both use the recursive HasParentRequirement walk, each call starting with a fresh visited list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    /// <summary>
    /// The validation extension for
    /// the type DependsReqRship in DSL RequirementEditor
    /// </summary>
    public class DependsReqRshipValidation : EntityWrapperExtensionBase<DependsReqRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, DependsReqRship dependsReqRship)
        {
            if (dependsReqRship.IsEntityDeleted)
            {
                // no need to check
                return string.Empty;
            }

            Requirement clientReq = dependsReqRship.ClientRequirement;
            Requirement serverReq = dependsReqRship.ServerRequirement;
            // The relationship itself is skipped by Id so it does not count as its own duplicate;
            // a link with client and server swapped also counts as a duplicate.
            if (clientReq.DependsReqRships.Any(rship => rship.Id != dependsReqRship.Id
                                                        && ((rship.ClientRequirement.Id == clientReq.Id && rship.ServerRequirement.Id == serverReq.Id)
                                                            || (rship.ServerRequirement.Id == clientReq.Id && rship.ClientRequirement.Id == serverReq.Id))))
            {

                // The message key is followed by its arguments, server name first and then client
                // name, all separated by pipes.
                return string.Format(
                    "_MESSAGE_|DependsReqRshpValidation_Exceptions_DependsRshpAlreadyExists|{0}|{1}",
                    serverReq.Name, clientReq.Name);
            }

            // check recursive validation
            var alreadyCheckedRequirementIds = new List<long>();
            // Runs only after no duplicate was found, so a duplicate is reported ahead of a
            // recursion.
            if (HasParentRequirement(dependsReqRship.ClientRequirement, dependsReqRship.ServerRequirement.Id, ref alreadyCheckedRequirementIds))
            {
                return "_MESSAGE_|DependsReqRshpValidation_Exceptions_RecursiveRshpNA";
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks, before a dependency between the given requirements is created,
        /// that it neither duplicates an existing dependency nor creates a cycle.
        /// </summary>
        public static bool ValidateBeforeCreation(Requirement clientReq, Requirement serverReq)
        {
            // No Id is excluded here because the pair is not yet linked; reversed pairs are
            // rejected too.
            if (clientReq.DependsReqRships.Any(rship => (rship.ClientRequirement.Id == clientReq.Id && rship.ServerRequirement.Id == serverReq.Id)
                                                        || (rship.ServerRequirement.Id == clientReq.Id && rship.ClientRequirement.Id == serverReq.Id)))
            {
                return false;
            }

            // check recursive validation
            var alreadyCheckedRequirementIds = new List<long>();
            if (HasParentRequirement(clientReq, serverReq.Id, ref alreadyCheckedRequirementIds))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// using recursion to check if the client requirement's client has the given server requirement
        /// </summary>
        private static bool HasParentRequirement(Requirement clientReq, long serverReqId, ref List<long> alreadyCheckedRequirementIds)
        {
            if (alreadyCheckedRequirementIds.Contains(clientReq.Id))
            {
                // already visited, stops endless recursion on cyclic dependencies
                return false;
            }

            alreadyCheckedRequirementIds.Add(clientReq.Id);

            // Example: A has an incoming link whose client is B, and B has one whose client is C;
            // with serverReqId C, A's link leads to B, and the recursion on B finds C and returns
            // true.
            foreach (DependsReqRship rship in clientReq.IncomingDependsReqRships)
            {
                if (rship.ClientRequirement.Id == serverReqId)
                {
                    return true;
                }
                else if (HasParentRequirement(rship.ClientRequirement, serverReqId, ref alreadyCheckedRequirementIds))
                {
                    // A match found further up the chain ends the whole walk at once.
                    return true;
                }
            }

            return false;
        }
    }
}
