/*
 * Chooses a brush for a view model from its runtime type name, with the five brushes exposed as
 * dependency properties so XAML can set or bind them. An optional converter parameter limits which
 * type names may be colored, and every other case falls back to the neutral brush. Input that is
 * not a view model leaves the target unchanged.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Converters
{
    /// <summary>
    /// Derives from FrameworkElement because dependency properties can only be stored on a
    /// DependencyObject.
    /// </summary>
    public class ViewModelTypeToColorConverter : FrameworkElement, IValueConverter
    {
        #region properties & private members 

        public Brush NeutralColorBrush
        {
            get { return (Brush)GetValue(NeutralColorBrushProperty); }
            set { SetValue(NeutralColorBrushProperty, value); }
        }

        public Brush ProductColorBrush
        {
            get { return (Brush)GetValue(ProductColorBrushProperty); }
            set { SetValue(ProductColorBrushProperty, value); }
        }

        public Brush RequirementColorBrush
        {
            get { return (Brush)GetValue(RequirementColorBrushProperty); }
            set { SetValue(RequirementColorBrushProperty, value); }
        }

        public Brush ResourceColorBrush
        {
            get { return (Brush)GetValue(ResourceColorBrushProperty); }
            set { SetValue(ResourceColorBrushProperty, value); }
        }

        public Brush ActivityColorBrush
        {
            get { return (Brush)GetValue(ActivityColorBrushProperty); }
            set { SetValue(ActivityColorBrushProperty, value); }
        }

        /// <summary>
        /// Each registration supplies a solid default, so an unset brush still renders: white for
        /// neutral, orange for product, dark sea green for requirement, medium purple for resource
        /// and light sky blue for activity.
        /// </summary>
        public static readonly DependencyProperty NeutralColorBrushProperty = DependencyProperty.Register("NeutralColorBrush", typeof(Brush), typeof(ViewModelTypeToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));
        public static readonly DependencyProperty ProductColorBrushProperty = DependencyProperty.Register("ProductColorBrush", typeof(Brush), typeof(ViewModelTypeToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.Orange)));
        public static readonly DependencyProperty RequirementColorBrushProperty = DependencyProperty.Register("RequirementColorBrush", typeof(Brush), typeof(ViewModelTypeToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.DarkSeaGreen)));
        public static readonly DependencyProperty ResourceColorBrushProperty = DependencyProperty.Register("ResourceColorBrush", typeof(Brush), typeof(ViewModelTypeToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.MediumPurple)));
        public static readonly DependencyProperty ActivityColorBrushProperty = DependencyProperty.Register("ActivityColorBrush", typeof(Brush), typeof(ViewModelTypeToColorConverter), new UIPropertyMetadata(new SolidColorBrush(Colors.LightSkyBlue)));

        #endregion

        #region public functions

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or unset binding source is treated as "no item" and shown with the neutral
            // brush.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return NeutralColorBrush;
            }

            var vm = value as ViewModel;
            if (vm == null)
            {
                // Binding.DoNothing tells WPF to keep the current target value instead of applying
                // a brush.
                return Binding.DoNothing;
            }

            // The parameter is a pipe-separated list of allowed type names, such as
            // "ActivityTreeViewModel|ResourceTreeViewModel". Empty segments are dropped, so "A||B"
            // gives two names. With no parameter, every type may be colored.
            var typesToConvert = new string[0];
            if (parameter != null)
            {
                typesToConvert = ((string)parameter).Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            }

            // Name is the simple type name without its namespace, and the match is exact, so a
            // subclass of a listed type gets the neutral brush.
            var viewModelType = (value as ViewModel).GetType().Name;
            if (typesToConvert.Length != 0 && !typesToConvert.Contains(viewModelType))
            {
                return NeutralColorBrush;
            }

            // Two type names share the activity brush. Any unlisted type gets the neutral brush,
            // even one that passes the parameter list.
            switch (viewModelType)
            {
                case "ActivityPortTreeViewModel":
                    return ProductColorBrush;
                case "ActivityRealizeRelationshipViewModel":
                    return RequirementColorBrush;
                case "ActivityTreeViewModel":
                    return ActivityColorBrush;
                case "ResourceTreeViewModel":
                    return ResourceColorBrush;
                case "RequirementsHierarchyRealizingActivityViewModel":
                    return ActivityColorBrush;
                default:
                    return NeutralColorBrush;
            }
      }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
  }

}
