/*
 * Carries a read-only file preview for a dialog: CopyFromViewData copies the file's size, name,
 * content, position and directory count from its view data into the properties declared in the
 * companion accessor file, and GetObservedEntityIds reports which entity the model watches.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(ShowFileProductDialogViewData))]
    public partial class ShowFileProductDialogViewModel : ViewModel
    {
        private long _fileSizeInBytes;
        private string _name;
        private string _content;
        private long _filePosition;
        private long _filesInDirectory;
        private string _mimeType;
        private string _path;

        /// <summary>
        /// Assigns through the property setters, so each changed value raises its own change
        /// notification; MimeType and Path are left unchanged by this copy.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ShowFileProductDialogViewData)viewData;
            {
                FileSizeInBytes = data.FileSizeInBytes;
                Name = data.Name;
                Content = data.Content;
                FilePosition = data.FilePosition;
                FilesInDirectory = data.FilesInDirectory;
            }
        }

        #region //// Generator-Region Custom methods
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
