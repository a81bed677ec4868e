/*
 * Shared sizes for the validation icon shown beside the rich text box.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    public static class RichTextBoxConstants
    {
        public const double ValidationIconSize = 16; 
        /// <summary>
        /// The icon width plus left and right margins of 3 each: 16 + 6 = 22.
        /// </summary>
        public const double ValidationControlWidth = ValidationIconSize + 2 * 3; 
        public static readonly Thickness ValidationIconMargin = new Thickness(3, 2, 3, 0); 
    }
}
