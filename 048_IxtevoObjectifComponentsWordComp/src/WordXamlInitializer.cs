/*
 * When the resource initializer runs, it assigns new Word document generator and loader instances
 * to static WordViewService properties, replacing any previously assigned ones.
 */
using Ixtevo.Objectif.Components.WordComponent.WordViewModels;
using Ixtevo.RiaFramework.RiaResources;

namespace Ixtevo.Objectif.Components.WordComponent.WordXaml
{
    public class WordXamlInitializer : IResourceInitializer
    {
        public void OnInitialize()
        {
            WordViewService.DocumentGenerator = (new WordDocumentGenerator());
            WordViewService.DocumentLoader = (new WordDocumentLoader());
        }
    }
}
