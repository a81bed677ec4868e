/*
 * Focuses the name text box of a value stream just added to the portfolio and selects its text.
 * When the list view loads, it subscribes to the view model's ContainedValueStreams changes. Added
 * items that have no project, or a project without an EntityId, are remembered in
 * _latestCreatedValueStreams. When a name text box later loads with one of those items as its
 * DataContext, it takes focus and the item is forgotten. Items already in the collection before
 * the subscription are never remembered.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class CreateValueStreamsDialogPortfolioView
    {
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private List<CreateValueStreamsDialogValueStreamViewModel> _latestCreatedValueStreams = new List<CreateValueStreamsDialogValueStreamViewModel>();

        private void ValueStreamsListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement eventSender)) return;
            // Without the expected sender or view model type, no subscription is made and no text
            // box is ever auto-focused.
            if (!(eventSender.DataContext is CreateValueStreamsDialogPortfolioViewModel viewModel)) return;

            ((INotifyCollectionChanged) viewModel.ContainedValueStreams).CollectionChanged += ContainedValueStreams_CollectionChanged;
        }

        private void ContainedValueStreams_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only additions are tracked; removals and resets leave the remembered list
                // unchanged.
                RegisterNewValueStreams(e.NewItems.OfType<CreateValueStreamsDialogValueStreamViewModel>());
            }

        }

        private void RegisterNewValueStreams(IEnumerable<CreateValueStreamsDialogValueStreamViewModel> valueStreams)
        {
            // The filter is lazy and is evaluated when AddRange enumerates it.
            var newValueStreams = valueStreams.Where(s => s.ValueStreamProject == null || s.ValueStreamProject.EntityId == null);
            _latestCreatedValueStreams.AddRange(newValueStreams);
        }

        private void ValueStreamNameTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox eventSender)) return;

            FocusTextBoxIfRepresentsNewValueStream(eventSender);
        }

        private void FocusTextBoxIfRepresentsNewValueStream(TextBox textBox)
        {
            if (!(textBox.DataContext is CreateValueStreamsDialogValueStreamViewModel viewModel)) return;
            if (!_latestCreatedValueStreams.Contains(viewModel)) return;

            textBox.Focus();
            textBox.SelectAll();
            // Removing the entry keeps a later reload of the same item's text box from taking
            // focus again.
            _latestCreatedValueStreams.Remove(viewModel);
        }
    }
}
