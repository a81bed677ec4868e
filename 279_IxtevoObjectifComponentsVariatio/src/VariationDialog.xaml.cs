using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationXaml.Dialogs
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class VariationDialog : Window
    {
        public VariationDialog()
        {
            this.InitializeComponent();
        }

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

        /// <summary>
        /// Runs on every close attempt, including the title bar close button and setting
        /// DialogResult, so an unfinished save keeps the dialog open.
        /// </summary>
        private void Window_Closing(Object sender, CancelEventArgs e)
        {
            // ignore if there's no binding
            if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null || this.SaveButton == null ||
                this.SaveButton.Command == null)
            {
                // Without commands bound to both buttons there is no running save to wait for, so
                // closing proceeds.
                return;
            }

            // The cast assumes both commands are ViewCommand instances; any other command type
            // throws here.
            if (((ViewCommand)this.SaveAndNewButton.Command).IsWorking ||
                ((ViewCommand)this.SaveButton.Command).IsWorking)
            {
                // Cancelling leaves the window open; the user must close it again once both
                // commands report they are no longer working.
                e.Cancel = true;
            }
        }
    }
}
