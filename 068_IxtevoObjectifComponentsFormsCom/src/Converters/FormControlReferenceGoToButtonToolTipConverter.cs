namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

	/// <summary>
	/// Converter for converting a <see cref="FormControlReferenceViewModel" /> and a <see cref="QueryRelationshipPropertyViewModel" /> for goto button tooltips.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IMultiValueConverter" />
	public class FormControlReferenceGoToButtonToolTipConverter : IMultiValueConverter
    {
        #region Public Methods

		/// <summary>
		/// Function for converting a <see cref="FormControlReferenceViewModel" /> and a <see cref="QueryRelationshipPropertyViewModel" /> for goto button tooltips.
		/// </summary>
		/// <param name="values">
		/// An array of values that has been source bindings in the target.
		/// Values must contain a <see cref="FormControlReferenceViewModel" /> and a <see cref="QueryRelationshipPropertyViewModel" />.
		/// </param>
		/// <param name="targetType">
		/// The type of the binding target property.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>The ToolTip.</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }

            var formControlReference = values[0] as FormControlReferenceViewModel;

            if (formControlReference == null)
            {
                return Binding.DoNothing;
            }

            // With a hidden navigation button, no tooltip is computed and the target keeps its
            // previous value.
            if (!formControlReference.IsNavigationButtonVisible)
            {
                return Binding.DoNothing;
            }

            var navigationProperty = values[1] as QueryRelationshipPropertyViewModel;

            if (navigationProperty == null)
            {
                return Binding.DoNothing;
            }

            // This generic "go to" text is used for JumpToSearch, for unknown kinds and when no
            // single accepted stereotype hierarchy exists.
            var resourceKey = "FormControlReference_GoToButton_ToolTip_GoTo";
            string acceptedReferencedEntityStereotypeHierarchy = null;
            // The checks run from most to least specific: file, then directory, then query.
            switch (formControlReference.NavigationKind)
            {
                case FormControlReferenceNavigationKind.Open:
                    // Null means there is no single accepted hierarchy, and the generic key then
                    // stays in place.
                    acceptedReferencedEntityStereotypeHierarchy = navigationProperty.GetUniqueAcceptedStereoTypeHierarchy();
                    if (acceptedReferencedEntityStereotypeHierarchy != null)
                    {
                        if (acceptedReferencedEntityStereotypeHierarchy.IsValidAcceptedStereoTypeHierarchy("FileProduct"))
						{
							resourceKey = "FormControlReference_GoToButton_ToolTip_OpenFile";
						}
						else if (acceptedReferencedEntityStereotypeHierarchy.IsValidAcceptedStereoTypeHierarchy("DirectoryProduct"))
						{
							resourceKey = "FormControlReference_GoToButton_ToolTip_OpenDirectory";
						}
						else if (acceptedReferencedEntityStereotypeHierarchy.IsValidAcceptedStereoTypeHierarchy("QueryInstance") ||
							acceptedReferencedEntityStereotypeHierarchy.IsValidAcceptedStereoTypeHierarchy("HierarchicalQuery"))
						{
							resourceKey = "FormControlReference_GoToButton_ToolTip_OpenQuery";
						}
						else
						{
							// Any other single hierarchy gets the generic "open" text.
							resourceKey = "FormControlReference_GoToButton_ToolTip_Open";
						}
                    }

                    break;
                case FormControlReferenceNavigationKind.OpenInVisualStudioCode:
                    // For the Visual Studio variant only files and directories have their own
                    // texts; other hierarchies keep the generic "go to" key.
                    acceptedReferencedEntityStereotypeHierarchy = navigationProperty.GetUniqueAcceptedStereoTypeHierarchy();
                    if (acceptedReferencedEntityStereotypeHierarchy != null)
                    {
                        if (acceptedReferencedEntityStereotypeHierarchy.IsValidAcceptedStereoTypeHierarchy("FileProduct"))
						{
							resourceKey = "FormControlReference_GoToButton_ToolTip_OpenFileVS";
						}
						else if (acceptedReferencedEntityStereotypeHierarchy.IsValidAcceptedStereoTypeHierarchy("DirectoryProduct"))
						{
							resourceKey = "FormControlReference_GoToButton_ToolTip_OpenDirectoryVS";
						}
					}

                    break;
                case FormControlReferenceNavigationKind.GoToDefinition:
                    break;
            }

            // The localized text for the chosen resource key becomes the tooltip.
            return LocalizationManager.Instance.LocalizeString(resourceKey, true);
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

		#region Public Fields

		/// <summary>
		/// An instance of this converter.
		/// </summary>
		public static readonly FormControlReferenceGoToButtonToolTipConverter Instance = new FormControlReferenceGoToButtonToolTipConverter();
        #endregion Public Fields
    }
}
