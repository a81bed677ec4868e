/*
 * Attribute for a designer property that is both default and editable. It passes its settings
 * through DefaultCustomizablePropertyAttribute, which sets _isDefaultProperty, and then sets
 * _isEditableProperty itself.
 */
using System.ComponentModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public class EditableCustomizablePropertyAttribute : DefaultCustomizablePropertyAttribute
    {
        /// <summary>
        /// Defaults match the parent attribute: Common group, the manual, property, localization
        /// and condition value sources, and no type filters, relationships or preferred control.
        /// </summary>
        public EditableCustomizablePropertyAttribute(
            PropertyGroupKind propertyGroup = PropertyGroupKind.Common,
            string propertySubGroup = null,
            ValueSourceKind valueSource = ValueSourceKind.Manual | ValueSourceKind.Property |
                                          ValueSourceKind.Localization | ValueSourceKind.Condition,
            string[] acceptedTypes = null,
            string[] rejectedTypeFormats = null,
            RelationshipPropertyKind relationshipProperty = RelationshipPropertyKind.None,
            RelationshipPropertyDirectionKind relationshipPropertyDirection = RelationshipPropertyDirectionKind.None,
            PreferedControlKind preferedControl = PreferedControlKind.None)
            : base(propertyGroup,
                propertySubGroup,
                valueSource,
                acceptedTypes,
                rejectedTypeFormats,
                relationshipProperty,
                relationshipPropertyDirection,
                preferedControl)
        {
            // Runs after both base constructors, so every instance carries both the default and
            // the editable flag.
            _isEditableProperty = true;
        }

        /// <summary>
        /// Shorthand that fills the subgroup and rejected formats with null and both relationship
        /// settings with None.
        /// </summary>
        public EditableCustomizablePropertyAttribute(PropertyGroupKind propertyGroup, PreferedControlKind preferedControl, ValueSourceKind valueSource, string[] acceptedTypes = null)
            : this(propertyGroup, null, valueSource, acceptedTypes, null, RelationshipPropertyKind.None, RelationshipPropertyDirectionKind.None, preferedControl)
        {
        }
    }

}
