/*
 * Resolves clipboard selection for an Infragistics XamDataGrid from the grid's selected data
 * records instead of from the view model's children. A target exists only when exactly one
 * distinct view model is selected.
 */
using Infragistics.Windows.DataPresenter;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.ClipboardStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class XamDataGridClipboardAdapter : ExtendableClipboardAdapter
    {
        protected override ViewModel GetTargetViewModel(object sender, RoutedEventArgs e, ClipboardEventParams eventParams)
        {
            // Recomputes the selection from the grid rather than reading
            // eventParams.SelectedViewModels.
            var viewModels = GetSelectedViewModels(sender, e, eventParams);
            if (viewModels.Count() != 1)
                return null;
            return viewModels.First();
        }

        protected override IEnumerable<ViewModel> GetSelectedViewModels(object sender, RoutedEventArgs e, ClipboardEventParams eventParams)
        {
            var dataPresenter = sender as DataPresenterBase;
            if (dataPresenter != null)
            {
                // Only DataRecord entries count, and records whose DataItem is not a ViewModel are
                // dropped.
                var selectedRecords = dataPresenter.SelectedItems.Records.OfType<DataRecord>();
                var viewModels = new List<ViewModel>();
                foreach (var node in selectedRecords.Select(record => record.DataItem).OfType<ViewModel>())
                {
                    // Keeps each view model once even when several records point to it.
                    if (!viewModels.Contains(node))
                        viewModels.Add(node);
                }
                return viewModels;
            }
            return new List<ViewModel>();
        }
    }
}
