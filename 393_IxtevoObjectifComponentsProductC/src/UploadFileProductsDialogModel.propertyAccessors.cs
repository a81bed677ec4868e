/*
 * Provides the upload dialog's collection plumbing and selection properties. Files and
 * OrganizationsOrProjects expose the private collections read-only. Children are added only
 * through the CreateItemIn methods, AddOrganisationOrProject or AddChild, and AddChild also links
 * each child to this dialog as parent. GetChildren exposes both lists to the framework's tree
 * walks. SelectedDirectoryId validates on every assignment but notifies only when the directory's
 * identity changes, ignoring entity version.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    public partial class UploadFileProductsDialogModel
    {
        #region Files
        
        public ReadOnlyObservableCollection<UploadFileProductFileModel> Files { get; private set; }

        /// <summary>
        /// With local initialization, the file model is built here and InitNew is called with this
        /// dialog's EntityId and this as parent; otherwise ViewModelService supplies it. The result
        /// is added to Files with this as owner before it is returned.
        /// </summary>
        public UploadFileProductFileModel CreateItemInFiles(bool localInitialization)
        {
            UploadFileProductFileModel viewModel;

            if (localInitialization)
            {
                viewModel = new UploadFileProductFileModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UploadFileProductFileModel>(
                    this, 0, null);
            }

            _files.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromFiles(UploadFileProductFileModel item)
        {
            _files.Remove(item);
        }
        
        private void ValidateProjects()
        {
            string error = null;

            SetValidationError("Projects", error);
        }
        
        private void ValidateOrganisations()
        {
            string error = null;

            SetValidationError("Organisations", error);
        }
        
        private void ValidateFiles()
        {
            string error = null;

            SetValidationError("Files", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();

            // Files come before organisations or projects in the returned list, after the base
            // class's own children.
            list.AddRange(_files.Cast<ViewModel>());
            list.AddRange(_organizationsOrProjects.Cast<ViewModel>());

            return list;
        }

        /// <summary>
        /// Routes by property name: Files and OrganizationsOrProjects go into their lists, with a
        /// cast that throws InvalidCastException for a mismatched type, and other names fall
        /// through to the base class. The parent is set in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Files")
            {
                _files.Add((UploadFileProductFileModel)childViewModel);
            }
            else if (propertyName == "OrganizationsOrProjects")
            {
                _organizationsOrProjects.Add((UploadFileProductOrganizationOrProjectViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion
        #region OrganizationsOrProjects
        
        public ReadOnlyObservableCollection<UploadFileProductOrganizationOrProjectViewModel>
            OrganizationsOrProjects { get; private set; }

        public UploadFileProductOrganizationOrProjectViewModel CreateItemInOrganizationsOrProjects(bool localInitialization)
        {
            UploadFileProductOrganizationOrProjectViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new UploadFileProductOrganizationOrProjectViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UploadFileProductOrganizationOrProjectViewModel>(
                    this, 0, null);
            }

            _organizationsOrProjects.Add(this, viewModel);

            return viewModel;
        }
        
        /// <summary>
        /// A plain auto-property: setting it raises no change notification, and it is not copied to
        /// or from view data.
        /// </summary>
        public ViewModel SelectedContext { get; set; }
        
        public void RemoveItemFromOrganizationsOrProjects(UploadFileProductOrganizationOrProjectViewModel item)
        {
            _organizationsOrProjects.Remove(item);
        }
        
        private void ValidateSelectedContext()
        {
            string error = null;

            SetValidationError("SelectedContext", error);
        }

        private void ValidateOrganizationsOrProjects()
        {
            string error = null;

            SetValidationError("OrganizationsOrProjects", error);
        }

        #endregion
        #region SelectedDirectoryId
        
        public EntityId SelectedDirectoryId
        {
            get { return _selectedDirectoryId; }
            set
            {
                // The value is stored and Validate runs on every assignment, even when the id is
                // unchanged.
                EntityId oldValue = _selectedDirectoryId;
                _selectedDirectoryId = value;
                Validate();

                // Notifies when a null id becomes set, or when a set id is replaced by one that
                // differs apart from version. Replacing an id with the same entity at a newer
                // version raises nothing, and neither does null to null.
                if ((oldValue == null && _selectedDirectoryId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedDirectoryId)))
                {
                    FirePropertyChanged("SelectedDirectoryId");
                }
            }
        }

        private void ValidateSelectedDirectoryId()
        {
            string error = null;

            SetValidationError("SelectedDirectoryId", error);
        }
        #endregion

        /// <summary>
        /// Uses the OrganizationsOrProjects branch of AddChild, so the item joins the list and gets
        /// this dialog as parent.
        /// </summary>
        public void AddOrganisationOrProject(UploadFileProductOrganizationOrProjectViewModel orgOrPro)
        {
            AddChild(orgOrPro, "OrganizationsOrProjects");
        }

    }
}
