/*
 * Picks a brush for a view group based on its grandparent view model. A group under a navigation
 * bar or an organization navigation bar gets a gray theme brush from the application resources.
 * Any other parented group gets a fixed dark gray, and a value that is not a group gets the
 * transparent brush.
 */
using System;
using System.Windows.Data;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Brushes = Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceXaml.Converters
{
    public class NavigationBarViewGroupToBrushConverter :
        IValueConverter
    {
        #region static Instance

        /// <summary>
        /// This is the only instance, because the constructor is private; bindings reach the
        /// converter through this field.
        /// </summary>
        public static NavigationBarViewGroupToBrushConverter Instance = new NavigationBarViewGroupToBrushConverter();

        #endregion

        private NavigationBarViewGroupToBrushConverter()
        {
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ViewGroupViewModel viewGroupVM = value as ViewGroupViewModel;
            if (viewGroupVM == null)
            {
                return Application.Current.TryFindResource(Brushes.TransparentColorBrush);
            }

            if (viewGroupVM.ParentViewModel == null)
            {
                // Binding.DoNothing leaves the target property unchanged, so a group without a
                // parent keeps the brush it already has.
                return Binding.DoNothing;
            }

            // The test looks two levels up, from the group to its parent and then to that parent's
            // parent.
            if (viewGroupVM.ParentViewModel.ParentViewModel is NavigationBarViewModel
                || viewGroupVM.ParentViewModel.ParentViewModel is OrganizationNavigationBarViewModel)
            {
                return Application.Current.TryFindResource(Brushes.MediumGrayThreeColorBrush);
            }

            // A new opaque dark gray brush is built on every call that reaches this line.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF575757"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter, because converting back throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
