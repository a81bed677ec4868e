using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Converts the view model (see parameter "value" of method Convert) to a visibility.
    /// In combination with a parameter (see method "Convert"), the profile 
    /// settings affect the visibility, i.e. the view model is hidden or visible 
    /// in combination with the passed profile settings.
    /// </summary>
    public class ProfileViewCompositionToVisibilityConverter
        : IValueConverter
    {
        #region Constructors
        /// <summary>
        /// Hide default constructor because there is a singleton in form
        /// of the static property 'Instance' (see below).
        /// </summary>
        private ProfileViewCompositionToVisibilityConverter()
        {
        }
        #endregion

        public static ProfileViewCompositionToVisibilityConverter Instance
            = new ProfileViewCompositionToVisibilityConverter();

        /// <summary>
        /// Asks the profile view composition service whether the sub-view named by the parameter is
        /// hidden for this view model's view data type.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            /*
             * Expects a view model and a parameter.
             * The parameter tells which sub view of the given view model.
             * The Profile View Composition Service is evaluated to decide 
             * wether this sub-view is allowed to be visible.
             */

            ViewModel vm = value as ViewModel;
            string subViewModelNameOrPath = parameter as string;

            // Visible is the fallback: a missing view model, a blank parameter or a service answer
            // of not hidden all keep the element shown.
            if (vm != null
                && !String.IsNullOrWhiteSpace(subViewModelNameOrPath)
                && ProfileViewCompositionService.IsSubViewHidden(
                        vm.ViewDataId.ViewDataTypeId, subViewModelNameOrPath
                )
                )
            {
                // Collapsed rather than Hidden, so the sub-view also frees its layout space.
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
