using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class StandardPortRealizesRelationshipValidationExtension : EntityWrapperExtensionBase<StandardPortRealizesRelationship>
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
        /// Validates a standard port realizes relationship for duplicate realizations.
        /// </summary>
        /// <param name="session">RIA session.</param>
        /// /// <param name="standardPortRealizesRelationship">standard port realizes relationship</param>
        /// <returns></returns>
        public override string OnValidate(RiaSession session, StandardPortRealizesRelationship standardPortRealizesRelationship)
        {
            // Deleted relationships are not validated, so deleting one never reports an error.
            if (standardPortRealizesRelationship.IsEntityDeleted)
            {
                return string.Empty;
            }

            // A port must realize a block interface only once:
            if (standardPortRealizesRelationship.StandardPort.StandardPortRealizesRelationships.Count(cur => cur.BlockInterface.Id.Equals(standardPortRealizesRelationship.BlockInterface.Id)) > 1)
            {
                // The message is a resource key plus the port and interface names, separated by
                // '|'.
                return String.Format("_MESSAGE_|{0}|{1}|{2}", "StandardPortRealizesRelationshipValidationExtension_Exceptions_StandardPortAlreadyRealizes", standardPortRealizesRelationship.StandardPort.Name, standardPortRealizesRelationship.BlockInterface.Name);
            }

            return string.Empty;
        }
    }
}
