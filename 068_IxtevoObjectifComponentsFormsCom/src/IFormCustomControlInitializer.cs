using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml
{
    /// <summary>
    /// Represents an initializer for a form custom control.
    /// </summary>
    public interface IFormCustomControlInitializer
    {
        /// <summary>
        /// Gets the type of the FormControlViewModel that is supported by this initializer.
        /// </summary>
        Type FormControlViewModelType { get; }

        /// <summary>
        /// Initializes the form's custom control and returns the FrameworkElement for it.
        /// </summary>
        /// <param name="parentGrid">The parent grid of the custom control (the grid that contains the complete control).</param>
        /// <param name="addedToParentGrid">Indicates whether the custom control was directly added to the parent grid. If false, the caller will add it.</param>
        /// <param name="formWindowModel">The form window model.</param>
        /// <param name="customControlViewModel">The FormControlViewModel for this custom control.</param>
        /// <param name="isReadOnly">Indicates whether the control should be shwon as read-only.</param>
        /// <returns>The FrameworkElement of the custom control (can be null).</returns>
        FrameworkElement InitControl(Grid parentGrid, out bool addedToParentGrid, ViewModel formWindowModel,
            FormControlViewModel customControlViewModel, bool isReadOnly);
    }
}
