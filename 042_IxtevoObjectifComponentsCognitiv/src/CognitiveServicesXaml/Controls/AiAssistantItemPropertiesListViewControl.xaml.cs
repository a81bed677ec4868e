/*
 * Shows a list of item properties bound to a configurable path on the DataContext and sorted by
 * localized name. Setting the path or applying the template rebinds the list. Loading the list and
 * changing the culture both reapply the sort. A culture change first tells each property view
 * model about the new culture.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml.Controls
{
    /// <summary>
    /// Interaction logic for AiAssistantItemPropertiesListViewControl.xaml
    /// </summary>
    public partial class AiAssistantItemPropertiesListViewControl : UserControl
    {
        /// <summary>
        /// The default is the manager's culture, read once when this static field is initialized;
        /// later changes in the manager reach the control only if the property is set or bound.
        /// </summary>
        public static readonly DependencyProperty CurrentCultureProperty =
            DependencyProperty.Register(
                nameof(CurrentCulture),
                typeof(CultureInfo),
                typeof(AiAssistantItemPropertiesListViewControl),
                new PropertyMetadata(LocalizationManager.Instance.CurrentCulture, OnCurrentCultureChanged));

        public CultureInfo CurrentCulture
        {
            get => (CultureInfo)GetValue(CurrentCultureProperty);
            set => SetValue(CurrentCultureProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the stored value actually changes, and it forwards to the
        /// owning control's instance handler.
        /// </summary>
        private static void OnCurrentCultureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AiAssistantItemPropertiesListViewControl)d).OnCurrentCultureChanged();
        }

        private void OnCurrentCultureChanged()
        {
            // Notify all ViewModels that the culture has changed
            if (PropertiesList.ItemsSource is ReadOnlyObservableCollection<AiAssistantItemElementPropertyViewModel> properties)
            {
                // The view models are told before the sort runs, so the sort reads LocalizedName
                // after they have reacted to the new culture.
                foreach (var property in properties)
                {
                    property.NotifyCultureChanged();
                }
            }

            // Update sorting to use new culture
            ApplyLocalizedSorting();
        }

        private string _propertiesBindingPath = "Properties";

        public AiAssistantItemPropertiesListViewControl()
        {
            InitializeComponent();
        }

        public string PropertiesBindingPath
        {
            get => _propertiesBindingPath;
            set
            {
                // Rebinding happens only on a real change, so assigning the same path again keeps
                // the existing binding.
                if (_propertiesBindingPath != value)
                {
                    _propertiesBindingPath = value;
                    UpdatePropertiesList();
                }
            }
        }

        public void UpdatePropertiesList()
        {
            // No Source is set, so the path resolves against the inherited DataContext; for
            // example, Properties binds ItemsSource to DataContext.Properties.
            var binding = new Binding
            {
                Path = new PropertyPath(PropertiesBindingPath)
            };

            BindingOperations.SetBinding(PropertiesList, ListView.ItemsSourceProperty, binding);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdatePropertiesList();
        }

        private void ApplyLocalizedSorting()
        {
            // GetDefaultView returns null when ItemsSource is null, which makes the sort a no-op.
            var view = CollectionViewSource.GetDefaultView(PropertiesList.ItemsSource);
            if (view != null)
            {
                // Clearing first keeps a single sort key instead of stacking duplicates on every
                // culture change.
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription(nameof(AiAssistantItemElementPropertyViewModel.LocalizedName), ListSortDirection.Ascending));
                view.Refresh(); // refresh the view so the sorting will be updated
            }
        }

        /// <summary>
        /// Sorting on load covers the first display, which happens even if the culture never
        /// changes.
        /// </summary>
        private void PropertiesList_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ApplyLocalizedSorting();
        }
    }
}
