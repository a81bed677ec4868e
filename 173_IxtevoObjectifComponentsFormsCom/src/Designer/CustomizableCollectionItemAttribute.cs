using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    /// <summary>
    /// Attribute for items of customizable collections.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CustomizableCollectionItemAttribute : Attribute
    {
        /// <summary>
        /// Gets the attribute associated with a form control viewmodel.
        /// </summary>
        /// <param name="formControlType">The type of form control viewmodel.</param>
        /// <returns>CustomizableCollectionItemAttribute.</returns>
        public static CustomizableCollectionItemAttribute GetAttribute(Type formControlType)
        {
            if (typeof(FormControlViewModel).IsAssignableFrom(formControlType) == false)
                return null;

            // The lookup includes inherited attributes. The first one found is returned, and null
            // is returned when there is none.
            CustomizableCollectionItemAttribute[] attributes = (CustomizableCollectionItemAttribute[])formControlType.GetCustomAttributes(typeof(CustomizableCollectionItemAttribute), true);
            if (attributes.Any())
                return attributes.First();
            else
                return null;
        }
    }
}
