/*
 * Marks a property as customizable in the form designer and also flags it as a default property.
 * It forwards every setting to CustomizablePropertyAttribute, then sets the inherited
 * _isDefaultProperty flag.
 */
using System.ComponentModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public class DefaultCustomizablePropertyAttribute : CustomizablePropertyAttribute
    {
        /// <summary>
        /// With no arguments the property lands in the Common group with no subgroup and takes
        /// values from manual, property, localization and condition sources. It has no type
        /// filters, relationship or preferred control, and the base always receives true as its
        /// third argument.
        /// </summary>
        public DefaultCustomizablePropertyAttribute(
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
                true,
                valueSource,
                acceptedTypes,
                rejectedTypeFormats,
                relationshipProperty,
                relationshipPropertyDirection,
                preferedControl)
        {
            _isDefaultProperty = true;
        }

        /// <summary>
        /// Shorthand that reorders its arguments into the full constructor, fixing the subgroup and
        /// rejected formats to null and both relationship settings to None.
        /// </summary>
        public DefaultCustomizablePropertyAttribute(PropertyGroupKind propertyGroup, PreferedControlKind preferedControl, ValueSourceKind valueSource, string[] acceptedTypes = null)
            : this(propertyGroup, null, valueSource, acceptedTypes, null, RelationshipPropertyKind.None, RelationshipPropertyDirectionKind.None, preferedControl)
        {
        }
    }

}
