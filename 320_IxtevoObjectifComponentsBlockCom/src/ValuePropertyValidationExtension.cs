/*
 * Checks a value property of a block and returns a message key, or an empty string when it passes.
 * Its name must be unique among its block's value properties. A null BlockValueType is accepted
 * unless the session mode includes TraceabilityLocked.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class ValuePropertyValidationExtension : EntityWrapperExtensionBase<ValueProperty>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, ValueProperty valueProperty)
        {
            if (valueProperty.IsEntityDeleted)
            {
                return string.Empty;
            }

            // Only value properties of the same block are compared, and the property's own Id is
            // excluded.
            if (valueProperty.Block.ValueProperties.Any(cur => !cur.Id.Equals(valueProperty.Id) && cur.Name == valueProperty.Name))
            {
                return string.Format("_MESSAGE_|ValuePropertyValidationExtension_Exceptions_ValuePropertyNameExists|{0}|{1}", valueProperty.Name, valueProperty.Block.Name);
            }

			// Mode is tested as a bit flag, so other mode bits do not change the result; only the
			// TraceabilityLocked bit matters.
			if ((session.Mode & RiaSessionMode.TraceabilityLocked) != RiaSessionMode.TraceabilityLocked && valueProperty.BlockValueType == null) 
			{
				return string.Empty;
			}

			// A set BlockValueType is not checked any further, unlike the stereotype checks made
			// for ports and other properties.
			if (valueProperty.BlockValueType == null)
			{
				return "_MESSAGE_|ValuePropertyValidationExtension_Exceptions_ValueTypeNull";
			}

			return string.Empty;
		}
    }
}
