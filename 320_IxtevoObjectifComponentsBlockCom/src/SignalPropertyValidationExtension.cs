/*
 * Checks a signal property and returns a message key, or an empty string when it passes. Its name
 * must be unique among the properties of its signal. A missing type is then allowed unless the
 * session mode includes TraceabilityLocked. A set type passes only if its stereotype maps to Block
 * or BlockValueType, which is the narrowest list among the port and property checks.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class SignalPropertyValidationExtension : EntityWrapperExtensionBase<SignalProperty>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, SignalProperty signalProperty)
        {
            if (signalProperty.IsEntityDeleted)
            {
                return string.Empty;
            }

            // Uniqueness is checked only within this signal, and the property's own Id is
            // excluded.
            if (signalProperty.Signal.SignalProperties.Any(cur => !cur.Id.Equals(signalProperty.Id) && cur.Name == signalProperty.Name))
            {
                return string.Format("_MESSAGE_|SignalPropertyValidationExtension_Exceptions_SignalPropertyNameExists|{0}|{1}", signalProperty.Name, signalProperty.Signal.Name);
            }

			// Without TraceabilityLocked, an untyped signal property is valid and skips the type
			// check; with it, an untyped signal property is rejected.
			if ((session.Mode & RiaSessionMode.TraceabilityLocked) != RiaSessionMode.TraceabilityLocked && signalProperty.Type == null)
			{
				return string.Empty;
			}

			// Only reached with a null Type when TraceabilityLocked is set.
			if (signalProperty.Type == null)
			{
				return "_MESSAGE_|SignalPropertyValidationExtension_Exceptions_SignalPropertyType";
			}

			if (signalProperty.Type != null)
            {
                string type = signalProperty.Type.StereoType.GetObjectifType();

                // For example, a type that maps to Signal is rejected here even though flow ports
                // and flow properties accept it. A missing type and a wrong type get the same key.
                if (type != typeof(Block).FullName && type != typeof(BlockValueType).FullName)
                {
                    return "_MESSAGE_|SignalPropertyValidationExtension_Exceptions_SignalPropertyType";
                }
            }

            return string.Empty;
        }
    }
}
