/*
 * Holds a context view model, a file product dialog model and a file path, all set once by the
 * constructor and readable but not writable from outside.
 */
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    internal class CreatePatternFileProductParameter
    {
        public ViewModel ContextViewModel { get; private set; }

        public FileProductDialogViewModel DialogModel { get; private set; }

        public string FilePath { get; private set; }

        public CreatePatternFileProductParameter(ViewModel contextViewModel, FileProductDialogViewModel dialogModel, string filePath)
        {
            ContextViewModel = contextViewModel;
            DialogModel = dialogModel;
            FilePath = filePath;
        }
    }
}
