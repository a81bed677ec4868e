/*
 * Chooses which navigation command a reference control's button should be bound to, then hands
 * that command and the button to ViewModelCommandConverter to produce the bound value. It expects
 * three bound values: the reference view model, the relationship property and the button. A wrong
 * count or type, or a hidden navigation button, returns Binding.DoNothing so the target keeps its
 * value. A command key starts as the goto-definition command and is replaced according to the
 * navigation kind and the relationship's accepted stereotype hierarchy, then looked up in the view
 * model's Commands dictionary.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Show correct label of control reference view command
    /// </summary>
    public class FormControlReferenceGoToCommandConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert source to target type
        /// </summary>
        /// <param name="values">FormControlReferenceViewModel, QueryRelationshipPropertyViewModel and the button</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly three values are required; any other count leaves the target unchanged.
            if (values.Count() != 3)
            {
                return Binding.DoNothing;
            }

            if (!(values[0] is FormControlReferenceViewModel viewModel))
            {
                return Binding.DoNothing;
            }

            // When the navigation button is hidden, no command is resolved at all, so the binding
            // keeps whatever it held before.
            if (!viewModel.IsNavigationButtonVisible)
            {
                return Binding.DoNothing;
            }

            if (!(values[1] is QueryRelationshipPropertyViewModel relationship))
            {
                return Binding.DoNothing;
            }

            if (!(values[2] is Button button))
            {
                return Binding.DoNothing;
            }

            FormControlReferenceNavigationKind navigationKind = viewModel.NavigationKind;
            // This hierarchy string is what the branches below test against product kinds to pick
            // an open command.
            string relationshipStereoTypeHierarchy = relationship.GetUniqueAcceptedStereoTypeHierarchy();

            // This goto-definition key is kept for any kind other than Open and
            // OpenInVisualStudioCode, and for OpenInVisualStudioCode when neither file nor
            // directory products match.
            string key = "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormControlReferenceViewGotoDefinitionCommand";
            switch (navigationKind)
            {
                case FormControlReferenceNavigationKind.Open:
                    // With no hierarchy, Open keeps the goto-definition key.
                    if (relationshipStereoTypeHierarchy != null)
                    {
                        // The checks run in order, so a hierarchy accepted as FileProduct gets the
                        // file command even if it would also pass a later check.
                        if (relationshipStereoTypeHierarchy.IsValidAcceptedStereoTypeHierarchy("FileProduct"))
                        {
                            key = "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormControlReferenceViewOpenFileCommand";
                        }
                        else if (relationshipStereoTypeHierarchy.IsValidAcceptedStereoTypeHierarchy("DirectoryProduct"))
                        {
                            // For directories, a revision view model opens in Visual Studio Code
                            // rather than as a folder; for example, Open with DirectoryProduct and
                            // IsRevisionViewModel false ends with the open-folder key.
                            if (viewModel.IsRevisionViewModel)
                            {
                                key = "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormControlReferenceViewOpenWithVisualStudioCodeCommand";
                            }
                            else
                            {
                                key = "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormControlReferenceViewOpenFolderCommand";
                            }
                        }
                        else if (relationshipStereoTypeHierarchy.IsValidAcceptedStereoTypeHierarchy("QueryInstance") ||
                                 relationshipStereoTypeHierarchy.IsValidAcceptedStereoTypeHierarchy("HierarchicalQuery"))
                        {
                            // Query instances and hierarchical queries share the same open-query
                            // command.
                            key = "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormControlReferenceViewOpenQueryCommand";
                        }
                        else
                        {
                            // Any other accepted hierarchy is opened as an element.
                            key = "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormControlReferenceViewOpenElementCommand";
                        }
                    }
                    break;
                case FormControlReferenceNavigationKind.OpenInVisualStudioCode:
                    // Only file and directory products switch to the Visual Studio Code command;
                    // any other hierarchy keeps goto-definition.
                    if (relationshipStereoTypeHierarchy.IsValidAcceptedStereoTypeHierarchy("FileProduct") ||
                        relationshipStereoTypeHierarchy.IsValidAcceptedStereoTypeHierarchy("DirectoryProduct"))
                    {
                        key = "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormControlReferenceViewOpenWithVisualStudioCodeCommand";
                    }
                    break;
                default:
                    // use goto definition
                    break;
            }

            // A key that the view model has not registered in Commands gives DoNothing instead of
            // falling back to another command.
            if (key == null || !viewModel.Commands.TryGetValue(key, out IViewModelCommand command))
            {
                return Binding.DoNothing;
            }

            // The chosen command and the button go to ViewModelCommandConverter in that order,
            // with targetType, parameter and culture passed through unchanged.
            return ViewModelCommandConverter.Instance.Convert(new object?[] { command, button }, targetType, parameter, culture);
        }

        /// <summary>
        /// Convert target back to source type
        /// </summary>
        /// <param name="value">target value that should be converted</param>
        /// <param name="targetTypes">source value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton instance defined for xaml consumption
        /// </summary>
        public static readonly FormControlReferenceGoToCommandConverter Instance = new FormControlReferenceGoToCommandConverter();
    }
}
