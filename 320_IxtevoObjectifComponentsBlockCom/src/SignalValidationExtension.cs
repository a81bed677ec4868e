/*
 * Requires a signal's name to be unique within its owner and returns a message key, or an empty
 * string when it is valid or deleted. A signal under a pattern is compared with the pattern's
 * signals, and any other signal with its package's signals. Both lists are fetched through the
 * session.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class SignalValidationExtension : EntityWrapperExtensionBase<Signal>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, Signal signal)
        {
            if (signal.IsEntityDeleted)
            {
                return string.Empty;
            }

            // The pattern takes priority, so the package is not checked for a signal that has a
            // pattern parent.
            if (signal.ParentAsPattern != null)
            {
                if (BlockEntityWrappersPatternExt.GetPatternSignals(signal.ParentAsPattern, session).Any(cur => !cur.Id.Equals(signal.Id) && cur.Name == signal.Name))
                {
                    return string.Format("_MESSAGE_|SignalValidationExtension_Exceptions_SignalNameExistsPattern|{0}|{1}", signal.Name, signal.ParentAsPattern.Name);
                }
            }
            else
            {
                // The signal's own Id is excluded, and the package name fills {1} in the message.
                if (BlockEntityWrappersPackageExt.GetSignals(signal.Package, session).Any(cur => !cur.Id.Equals(signal.Id) && cur.Name == signal.Name))
                {
                    return string.Format("_MESSAGE_|SignalValidationExtension_Exceptions_SignalNameExists|{0}|{1}", signal.Name, signal.Package.Name);
                }
            }

            return string.Empty;
        }
    }
}
