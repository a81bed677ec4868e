using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationXaml.Dialogs
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class VariationPointDialog : Window
    {
        /// <summary>
        /// Unlike the variation dialog, this one has no Closing handler, so it closes whenever
        /// asked.
        /// </summary>
        public VariationPointDialog()
        {
            // Loads the XAML, which wires the button Click to OnOk.
            this.InitializeComponent();
        }

        #region "Event routines"

        /// <summary>
        ///     Handles the Click event of the OK control.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        [SuppressMessage(ReSharper.Prefix.Naming, ReSharper.Id.ParameterNaming, Justification = Justification.Resource)]
        private void OnOk(Object sender, RoutedEventArgs e)
        {
            // Mark DialogResult true
            this.DialogResult = true;
        }

        #endregion
    }
}
