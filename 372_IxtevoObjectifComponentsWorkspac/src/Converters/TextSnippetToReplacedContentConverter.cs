/*
 * Produces the display text of one text snippet, with its placeholders resolved against the full
 * snippet collection through TextSnippetService.ResolveTextSnippetPlaceholders. Binding order
 * matters: the collection comes first, then the snippet itself. Any bad input yields an empty
 * string instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    /// <summary>
    /// converter to replace the text of the TextSnippetViewmodel with all possible substitution
    /// </summary>
    public class TextSnippetToReplacedContentConverter : IMultiValueConverter
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static TextSnippetToReplacedContentConverter Instance = new TextSnippetToReplacedContentConverter();

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns empty text, rather than throwing, for a null array or any count other than
            // two.
            if (values == null || values.Length != 2)
            {
                return string.Empty;
            }

            try
            {
                IEnumerable<TextSnippetViewModel> textSnippetViewModels = values[0] as IEnumerable<TextSnippetViewModel>;
                TextSnippetViewModel textSnippetViewModel = values[1] as TextSnippetViewModel;

                if (textSnippetViewModels != null && textSnippetViewModel != null)
                {
                    // The collection is copied into a list before resolving, and the false
                    // argument is passed to the service unchanged.
                    return TextSnippetService.ResolveTextSnippetPlaceholders(textSnippetViewModels.ToList(),
                        textSnippetViewModel, false);
                }
            }
            catch (Exception)
            {
            }

            // Reached when either value has the wrong type or when the service throws.
            return string.Empty;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
