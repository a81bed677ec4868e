namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

	/// <summary>
	/// Converter to calculate the visibility of the save button.
	/// </summary>
    public class FormLayoutSaveButtonVisibilityConverter : IMultiValueConverter
    {
        #region Public Fields

		/// <summary>
		/// Instance of the converter.
		/// </summary>
        public static readonly FormLayoutSaveButtonVisibilityConverter Instance = new FormLayoutSaveButtonVisibilityConverter();

        #endregion Public Fields

        #region Public Methods

		/// <summary>
		/// Returns the visibility of the save button calculated from the bool values and the form type.
		/// </summary>
		/// <param name="values">
		/// An array of values that has been source bindings in the target.
		/// 0: true if the form has uncommitted changes, 1: true if the form is dirty (in open tab), 2: true if the form is dirty (in inactive tab), 3: true if the parent form is dirty, 4: form type.
		/// </param>
		/// <returns>
		/// Visible if the save button shall be shown, otherwise Collapsed.
		/// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The five bindings must all be present; any other count leaves the target unchanged
            // instead of guessing a visibility.
            if (values.Count() != 5)
            {
                return Binding.DoNothing;
            }

            // The first three flags are required; a missing or non-bool value, e.g. while a
            // binding is still unresolved, keeps the previous visibility.
            if (!(values[0] is bool isChanged))
            {
                return Binding.DoNothing;
            }

            if (!(values[1] is bool isDirty))
            {
                return Binding.DoNothing;
            }

            if (!(values[2] is bool isInactiveTabAndDirty))
            {
                return Binding.DoNothing;
            }

            // Unlike the first three, a missing parent flag is tolerated and counts as not dirty,
            // so forms without a parent still work.
            var isInParentFormDirty = false;

            if (values[3] is bool parentFormIsDirty)
            {
                isInParentFormDirty = parentFormIsDirty;
            }

            // A missing or unexpected form type falls back to Directory, which adds no visibility
            // on its own.
            var formLayoutKind = FormUsageKind.EditElementProperties;

            if (values[4] is FormUsageKind layoutKind)
            {
                formLayoutKind = layoutKind;
            }

            // Search forms always show the button; uncommitted changes always show it; dirty state
            // of this or the parent form shows it only while the tab is not the inactive dirty
            // one.
            return formLayoutKind == FormUsageKind.EditQueryFilter ||
                   isChanged ||
                   ((isInParentFormDirty || isDirty) && !isInactiveTabAndDirty)
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;
        }

		/// <summary>
		/// Not supported since there is no use case for this in the FormsDesigner.
		/// </summary>
		/// <param name="value">The property form to convert back. Will be null.</param>
		/// <param name="targetTypes">The type to convert to.</param>
		/// <param name="parameter">The command parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns>Nothing.</returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods
	}
}
