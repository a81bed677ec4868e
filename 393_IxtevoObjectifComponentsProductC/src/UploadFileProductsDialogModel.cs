/*
 * Holds the state of the upload dialog: the files to upload, the organisations or projects with
 * their directories, and the id of the chosen target directory. CopyFromViewData and
 * CopyToViewData move these three between the model and its view data, rebuilding both child
 * collections. GetObservedEntityIds reports the dialog's own entity plus the selected directory,
 * so both can be watched.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(UploadFileProductsDialogData))]
    public partial class UploadFileProductsDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Read and written through SelectedDirectoryId, whose setter validates on every assignment
        /// and notifies only on a real change.
        /// </summary>
        private EntityId _selectedDirectoryId;
        private readonly ViewModelCollection<UploadFileProductFileModel> _files =
                new ViewModelCollection<UploadFileProductFileModel>();
        private readonly ViewModelCollection<UploadFileProductOrganizationOrProjectViewModel>
            _organizationsOrProjects =
                new ViewModelCollection<UploadFileProductOrganizationOrProjectViewModel>();

        /// <summary>
        /// Both read-only wrappers are built here over the private collections, so the public
        /// properties are set once and relay later adds and removes.
        /// </summary>
        public UploadFileProductsDialogModel()
        {
            Files = new ReadOnlyObservableCollection<UploadFileProductFileModel>(_files);
            OrganizationsOrProjects =
                    new ReadOnlyObservableCollection<UploadFileProductOrganizationOrProjectViewModel>(
                        _organizationsOrProjects);
        }

        protected override void Validate()
        {
            ValidateFiles();
            ValidateSelectedContext();
            ValidateSelectedDirectoryId();
            ValidateOrganizationsOrProjects();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UploadFileProductsDialogData)viewData;
            {
                // Assigned through the setter, so it validates and may notify before the child
                // collections are rebuilt.
                SelectedDirectoryId = data.SelectedDirectoryId;
                _files.CopyFromViewDataCollection(this, data.Files);
                _organizationsOrProjects.CopyFromViewDataCollection(this, data.OrganizationsOrProjects);
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UploadFileProductsDialogData)viewData;
            {
                data.SelectedDirectoryId = SelectedDirectoryId;
                data.Files = _files.GetViewDataCollection<UploadFileProductFileData>();
                data.OrganizationsOrProjects =
                    _organizationsOrProjects.GetViewDataCollection<UploadFileProductOrganizationOrProjectViewData>(
                    );
            }
        }

        #region //// Generator-Region Custom methods
        /// <summary>
        /// Yields zero, one or two ids; for example, a dialog with no EntityId but a selected
        /// directory yields only the directory id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SelectedDirectoryId != null)
            {
                yield return SelectedDirectoryId;
            }
        }


        #endregion
    }
}
