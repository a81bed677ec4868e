/*
 * Binds the ItemsSource of the list UserPropertiesList to a path on its data context,
 * "Element.AllUserProperties" by default. When ItemsFilter is set, the items are passed through
 * FilterPropertyTypesFromArrayConverter with that array as the converter parameter.
 * UpdateUserPropertiesList rebuilds the binding whenever ItemsFilter changes, whenever
 * UserPropertiesBindingPath is set to a new value, and when the template is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    public partial class UserPropertiesListViewControl : UserControl
    {
        /// <summary>
        /// Each change of the filter rebinds the list through OnItemsFilterChanged.
        /// </summary>
        public static DependencyProperty ItemsFilterProperty = DependencyProperty.Register("ItemsFilter", typeof(Array), typeof(UserPropertiesListViewControl),
                                                                              new PropertyMetadata(null, OnItemsFilterChanged));

        public Array ItemsFilter
        {
            get => (Array)GetValue(ItemsFilterProperty);
            set => SetValue(ItemsFilterProperty, value);
        }

        public static void OnItemsFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UserPropertiesListViewControl control = d as UserPropertiesListViewControl;
            control.UpdateUserPropertiesList();
        }

        /// <summary>
        /// UserPropertiesBindingPath is a plain CLR property, so it cannot be a binding target.
        /// Setting it to its current value does not rebind.
        /// </summary>
        private string _UserPropertiesBindingPath = "Element.AllUserProperties";
        public string UserPropertiesBindingPath
        {
            get
            {
                return _UserPropertiesBindingPath;
            }
            set
            {
                if (_UserPropertiesBindingPath != value)
                {
                    _UserPropertiesBindingPath = value;
                    UpdateUserPropertiesList();
                }
            }
        }

        public UserPropertiesListViewControl()
        {
            InitializeComponent();
        }

        public void UpdateUserPropertiesList()
        {
            // The binding has no Source, so it resolves the path against UserPropertiesList's
            // DataContext.
            var binding = new Binding();
            binding.Path = new PropertyPath(UserPropertiesBindingPath);
            // Without a filter, no converter is used and the list shows every item at the path.
            if (ItemsFilter != null)
            {
                binding.Converter = FilterPropertyTypesFromArrayConverter.Instance;
                binding.ConverterParameter = ItemsFilter;
            }
            // SetBinding replaces any earlier binding on ItemsSource, so repeated updates do not
            // stack.
            BindingOperations.SetBinding(UserPropertiesList, ItemsControl.ItemsSourceProperty, binding);
        }

        /// <summary>
        /// Applying the template creates the binding even if neither property has changed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateUserPropertiesList();
        }
    }
}
