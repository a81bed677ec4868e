/*
 * Validates a block value type property and returns an empty string when it passes, or a
 * "_MESSAGE_|key|args" string when it fails. A deleted property skips every check. A property
 * fails if a sibling under the same parent already has its name, or if its value type is its own
 * parent. The checks run in order, and the first failure decides the message.
 */
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class BlockValueTypePropertyValidationExtension : EntityWrapperExtensionBase<BlockValueTypeProperty>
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
        /// Validates a block value type property.
        /// </summary>
        /// <param name="session">RIA session.</param>
        /// /// <param name="blockValueTypeProperty">block value type property</param>
        /// <returns></returns>
        public override string OnValidate(RiaSession session, BlockValueTypeProperty blockValueTypeProperty)
        {
            if (blockValueTypeProperty.IsEntityDeleted)
            {
                return string.Empty;
            }

            // Siblings are matched by a different Id but an equal Name, compared case-sensitively
            // with ==. Example: a parent holds A (Id 1, "x") and B (Id 2, "x"). Validating A finds
            // B, so the message carries "x" and the parent's name.
            if (blockValueTypeProperty.ParentBlockValueType.ChildBlockValueTypeProperties.Any(cur => (!cur.Id.Equals(blockValueTypeProperty.Id) && cur.Name == blockValueTypeProperty.Name)))
            {
                return String.Format("_MESSAGE_|{0}|{1}|{2}", "BlockValueTypePropertyValidationExtension_Exceptions_BlockValueTypePropertyNameAlreadyExists", blockValueTypeProperty.Name, blockValueTypeProperty.ParentBlockValueType.Name);
            }

            // Outside structured-copy mode, a property with no value type passes here. In that
            // mode the null check on the next condition also lets it through.
            if ((session.Mode & RiaSessionMode.StructuredCopy) != RiaSessionMode.StructuredCopy && blockValueTypeProperty.BlockValueType == null)
            {
                return string.Empty;
            }

            // The property's value type is compared with its parent by Id, not by reference.
            if (blockValueTypeProperty.BlockValueType != null && blockValueTypeProperty.BlockValueType.Id.Equals(blockValueTypeProperty.ParentBlockValueType.Id))
            {
                return "_MESSAGE_|BlockComponent_Exceptions_BlockValueTypePropertyEqualsParent";
            }

            return string.Empty;
        }
    }
}
