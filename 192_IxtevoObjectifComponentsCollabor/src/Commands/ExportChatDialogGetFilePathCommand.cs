/*
 * Lets the user choose the target .txt file for a chat export in a save dialog and stores the
 * chosen path in the export dialog model's FilePath.
 */
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExportChatDialogGetFilePathCommand : ViewModelCommand<ExportChatDialogModel>
    {
        #region ViewModelCommand<ExportChatDialogModel>

        public override void Execute(ExportChatDialogModel contextViewModel, object contextView)
        {
            SaveFileDialog openFileDialog = new SaveFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Filter = LocalizationService.Localize("FileFormat_TXT") + " (*.txt)|*.txt;";
            // ShowDialog returns a nullable bool and GetValueOrDefault turns null into false.
            // Cancelling or closing the dialog therefore leaves FilePath at its previous value.
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                contextViewModel.FilePath = openFileDialog.FileName;
            }

        }

        #endregion
    }
}
