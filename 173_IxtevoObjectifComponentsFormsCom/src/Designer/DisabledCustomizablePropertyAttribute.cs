using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    /// <summary>
    /// Attribute for customizable properties in client-forms, disabled in the designer.
    /// </summary>
    public class DisabledCustomizablePropertyAttribute : CustomizablePropertyAttribute
    {
        /// <summary>
        /// Passing ValueSourceKind.None makes IsDisabled true, so the mapper only lists these
        /// properties as disabled.
        /// </summary>
        public DisabledCustomizablePropertyAttribute(): base(valueSource: ValueSourceKind.None)
        {
        }
    }
}
