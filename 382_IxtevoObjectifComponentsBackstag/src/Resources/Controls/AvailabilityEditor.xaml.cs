using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Infragistics.Windows.Editors;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for AvailabilityEditor.xaml
    /// </summary>
    public partial class AvailabilityEditor : UserControl
    {
        /// <summary>
        /// Defaults to false, so the editor is editable unless the binding says otherwise.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly", typeof(bool),
            typeof(AvailabilityEditor), new UIPropertyMetadata(false));

        /// <summary>
        /// No command is set by default.
        /// </summary>
        public static readonly DependencyProperty AddCalendarCommandProperty = DependencyProperty.Register("AddCalendarCommand",
            typeof(RoutedUICommand), typeof(AvailabilityEditor), new UIPropertyMetadata(null));

        /// <summary>
        /// Bindable dependency property which indicates whether the editor is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public RoutedUICommand AddCalendarCommand
        {
            get => (RoutedUICommand)GetValue(AddCalendarCommandProperty);
            set => SetValue(AddCalendarCommandProperty, value);
        }

        public AvailabilityEditor()
        {
            InitializeComponent();

            // The default view wraps the list box items, so adding or removing an availability
            // raises CollectionChanged here.
            var collectionView = CollectionViewSource.GetDefaultView(lbAvailabilities.Items);

            // Without a view no handler is attached and the selection is not moved on changes.
            if (collectionView != null)
              {
                   collectionView.CollectionChanged += OnAvailabilitiesChanged;
              }

        }

        private void OnAvailabilitiesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Selects the last item after every change, so a newly added availability is selected;
            // when the list becomes empty this sets -1 and clears the selection.
            lbAvailabilities.SelectedIndex = lbAvailabilities.Items.Count - 1;
        }

        /// <summary>
        /// Sets a start date to unspecified (empty start date in Objectif is a synonym of project start).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetToProjectStartClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
                return;

            // Null rather than a date, because an empty start date stands for the project start.
            xdteStartDate.Value = null;
        }

        /// <summary>
        /// Sets an end date to unspecified (empty end date in Objectif is a synonym of project end).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetToProjectEndClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
                return;

            // Null rather than a date, because an empty end date stands for the project end.
            xdteEndDate.Value = null;
        }
    }
}
