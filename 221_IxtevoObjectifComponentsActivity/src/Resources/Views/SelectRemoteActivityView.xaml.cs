/*
 * Code-behind for a resource dictionary that filters a list of remote activities by name. Each
 * text change in the filter box stores the box and rebuilds a Filter predicate on the default view
 * of the collection source's View. That predicate needs the collection source captured by
 * FilterByInputName, so typing has no effect until that filter event has fired.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class SelectRemoteActivityView : ResourceDictionary
    {
        private TextBox _filterByNameTextBox;
        private CollectionViewSource _availableRemoteProjectsCollection;

        /// <summary>
        /// Filters the remote activities by their name if the active filter input is set.
        /// </summary>
        /// <param name="sender">The filter input.</param>
        /// <param name="e">The filter parameters.</param>
        private void FilterByInputName(object sender, FilterEventArgs e)
        {
            // Only a sender that is not a CollectionViewSource gets an explicit decision, which
            // accepts the item.
            _availableRemoteProjectsCollection = sender as CollectionViewSource;
            if (_availableRemoteProjectsCollection == null)
            {
                e.Accepted = true;
                return;
            }
        }

        /// <summary>
        /// Update the filter state.
        /// </summary>
        private void RefreshFilter()
        {
            if (_filterByNameTextBox == null)
            {
                return;
            }

            if (_availableRemoteProjectsCollection == null)
                return;

            ICollectionView defaultView = CollectionViewSource.GetDefaultView(_availableRemoteProjectsCollection.View);
            string filterText = _filterByNameTextBox.Text;
            // The text is read once per refresh. The predicate clears IsSelected on every
            // SimpleActivityViewModel it checks and keeps those whose Name contains the text,
            // ignoring case; an empty text keeps them all.
            defaultView.Filter = delegate (object item)
            {
                SimpleActivityViewModel activity = item as SimpleActivityViewModel;
                if (activity == null)
                    return false;
                activity.IsSelected = false;
                return activity.Name.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0;
            };
        }

        private void FilterByNameTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            _filterByNameTextBox = sender as TextBox;
            RefreshFilter();
        }
    }
}
