using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class StandardPortUsesRelationshipValidationExtension : EntityWrapperExtensionBase<StandardPortUsesRelationship>
    {
        /// <summary>
        /// Returns the extension type.
        /// </summary>
        /// <returns></returns>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        /// <summary>
        /// Validates a standard port uses relationship for duplicate uses.
        /// </summary>
        /// <param name="session">RIA session.</param>
        /// /// <param name="standardPortUsesRelationship">standard port uses relationship</param>
        /// <returns></returns>
        public override string OnValidate(RiaSession session, StandardPortUsesRelationship standardPortUsesRelationship)
        {
            // Deleted relationships are not validated, so deleting one never reports an error.
            if (standardPortUsesRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }

            // A port must use a block interface only once:
            if (standardPortUsesRelationship.StandardPort.StandardPortUsesRelationships.Count(cur => cur.BlockInterface.Id.Equals(standardPortUsesRelationship.BlockInterface.Id)) > 1)
            {
                // The message is a resource key plus the port and interface names, separated by
                // '|'.
                return String.Format("_MESSAGE_|{0}|{1}|{2}", "StandardPortUsesRelationshipValidationExtension_Exceptions_StandardPortAlreadyUses", standardPortUsesRelationship.StandardPort.Name, standardPortUsesRelationship.BlockInterface.Name);
            }

            return string.Empty;
        }
    }
}
