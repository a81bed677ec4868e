/*
 * Filters the list of available remote projects by a name typed into a text box. The
 * CollectionViewSource filter handler stores its sender in a field. Each text change stores the
 * text box and then replaces the Filter on the default view with a case-insensitive substring
 * match. No filtering happens until both fields are set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Resources.Views
{
    public partial class SelectRemoteProjectsView
    {
        /// <summary>
        /// Both fields are filled from event senders rather than looked up by name.
        /// </summary>
        private TextBox _filterByNameTextBox;
        private CollectionViewSource _availableRemoteProjectsCollection;

        private void FilterByInputName(object sender,
            FilterEventArgs e)
        {
            _availableRemoteProjectsCollection = sender as CollectionViewSource;
            if (_availableRemoteProjectsCollection == null)
            {
                e.Accepted = true;
                return;
            }
        }

        private void RefreshFilter()
        {
            if (_filterByNameTextBox == null)
            {
                return;
            }

            if (_availableRemoteProjectsCollection == null) return;

            // The Filter is set on the default view of the source's View.
            ICollectionView itemSourceListCollectionView = CollectionViewSource.GetDefaultView(_availableRemoteProjectsCollection.View);
            string filterText = _filterByNameTextBox.Text;
            // Each call installs a new delegate that captures the text as it is now. Assigning
            // Filter makes the view re-evaluate its items.
            itemSourceListCollectionView.Filter = delegate(object item)
            {
                AvailableRemoteProjectViewModel projectToShow = item as AvailableRemoteProjectViewModel;

                // Every item tested is deselected, so editing the filter text clears earlier
                // selections.
                projectToShow.IsSelected = false;

                // For example, "dev" matches "Development" and "MyDEV". Empty text matches every
                // name, because IndexOf with an empty string returns 0.
                return projectToShow != null ? projectToShow.Name.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0 : false;
            };
        }

        private void FilterByNameTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            _filterByNameTextBox = sender as TextBox;
            RefreshFilter();
        }
    }
}
