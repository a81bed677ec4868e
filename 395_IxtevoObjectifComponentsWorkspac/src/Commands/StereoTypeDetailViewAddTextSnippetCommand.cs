/*
 * Adds a new text snippet to a stereotype detail view model with a unique localized name and a
 * position one past the current maximum, selects it, then renumbers and revalidates the snippets.
 * Name and position are worked out from the existing snippets before the new one is created, so
 * the new item plays no part in either.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using System.Globalization;
    using System.Linq;

    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(4500)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class StereoTypeDetailViewAddTextSnippetCommand : ViewModelCommand<StereoTypeDetailViewModel>
    {
        public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
        {
            var newTemplateSnippetName = LocalizationManager.Instance.LocalizeString("StereoTypesViewDialog_TextSnippet_Prefix");
            // Every character with code 160 in the localized prefix becomes an ordinary space, so
            // generated names use plain spaces.
            newTemplateSnippetName = newTemplateSnippetName.Replace(System.Convert.ToChar(160).ToString(CultureInfo.InvariantCulture), " ");

            var newSnippetName = GetNextSnippetName(contextViewModel, newTemplateSnippetName);
            // With positions 0, 1 and 4 the new snippet gets 5; with no snippets it gets 0.
            var nextSnippetPosition = contextViewModel.TextSnippets.Any() ? contextViewModel.TextSnippets.Max(s => s.Position) + 1 : 0;

            var newSnippet = contextViewModel.CreateItemInTextSnippets(true);

            newSnippet.Name = newSnippetName;
            newSnippet.Position = nextSnippetPosition;            
            contextViewModel.SelectedTextSnippet = newSnippet;

            contextViewModel.InitSnippetPositions();
            contextViewModel.ValidateTextSnippets(null);
        }

        /// <summary>
        /// Returns the prefix when no snippet has that name, else appends the first free counter
        /// starting at 2; with "Snippet" and "Snippet 2" taken, the loop tries "Snippet 2" and
        /// returns "Snippet 3".
        /// </summary>
        private string GetNextSnippetName(StereoTypeDetailViewModel contextViewModel, string prefix)
        {
            var result = prefix;
            if (contextViewModel.TextSnippets.Any() == false)
            {
                return result;
            }

            var snippetNames = contextViewModel.TextSnippets.Select(snippet => snippet.Name).ToList();

            var counter = 1L;
            while (snippetNames.Contains(result))
            {
                counter++;
                result = $"{prefix} {counter}";
            }

            return result;
        }
    }
}
