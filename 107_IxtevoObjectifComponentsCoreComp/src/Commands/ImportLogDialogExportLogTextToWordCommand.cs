/*
 * Saves the entries of an import log dialog to a plain text file the user chooses. A busy cursor
 * shows during the work, and the finally block restores it in every case.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Windows;
using System.Windows.Forms;
using System.IO;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    [CommandPosition(100)]
    public class ImportLogDialogExportLogTextToWordCommand : ViewModelCommand<ImportLogDialogModel>
    {
        #region Public Methods

        public override void Execute(ImportLogDialogModel contextViewModel, object contextView)
        {
            string logText = contextViewModel.LogText;


            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ImportLogDialogModel));
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel), null);

                ImportLogDialogModel importLogDialogModel = contextViewModel;

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // Only .txt files are offered, and the dialog opens on the user's desktop.
                saveFileDialog.Filter = "Text File (*.txt) | *.txt";
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.ShowDialog();

                // A cancelled dialog leaves FileName empty, so nothing is written.
                if (saveFileDialog.FileName != "")
                {
                    File.WriteAllText(saveFileDialog.FileName, String.Empty); // Empty the file if it exists

                    // Each entry becomes one line of localized text. When its detail messages are
                    // not blank, a second line follows with them in parentheses. For example, the
                    // text Imported with the detail Missing name gives "Imported" and then
                    // "(Missing name)".
                    foreach (var item in importLogDialogModel.LogEntriesList)
                    {
                        File.AppendAllText(saveFileDialog.FileName, item.LocalizedLogText + Environment.NewLine);
                        if (!string.IsNullOrWhiteSpace(item.LocalizedDetailMessages))
                            File.AppendAllText(saveFileDialog.FileName, "(" + item.LocalizedDetailMessages + ")" + Environment.NewLine);
                    }
                }
            }
            finally
            {
                // This runs even if writing the file throws, so the cursor override never outlives
                // the command.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        #endregion Public Methods

    }
}
