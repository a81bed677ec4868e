/*
 * Represents an organisation or project in the upload dialog, with a Name, Uuid and Path plus a
 * nested list of directory models. The list lives in a private ViewModelCollection exposed through
 * the read-only Directories wrapper, so entries enter through CreateItemInDirectories or through
 * AddDirectory, which routes to AddChild. GetChildren and AddChild tie the directories into the
 * framework's view model tree. CopyFromViewData and CopyToViewData move the scalar fields and the
 * whole directory collection to and from view data. Every setter here, including Path, runs
 * Validate before notifying.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(UploadFileProductOrganizationOrProjectViewData))]
    public class UploadFileProductOrganizationOrProjectViewModel : ValidatingViewModel
    {
        private string _name;
        private Guid _uuid;
        private string _path;

        #region Name
        
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion
        #region Uuid
        
        public Guid Uuid
        {
            get { return _uuid; }
            set
            {
                if (_uuid != value)
                {
                    Guid oldValue = _uuid;
                    _uuid = value;
                    Validate();
                    FirePropertyChanged("Uuid");
                }
            }
        }
        #endregion
        #region Path
        
        public string Path
        {
            get { return _path; }
            set
            {
                if (_path != value)
                {
                    string oldValue = _path;
                    _path = value;
                    Validate();
                    FirePropertyChanged("Path");
                }
            }
        }
        #endregion
        #region Directories
        
        /// <summary>
        /// The wrapper is built once in the constructor over _directories. Because it requires an
        /// ObservableCollection, it relays every add and remove made to the private collection to
        /// bound views.
        /// </summary>
        public ReadOnlyObservableCollection<UploadFileProductDirectoryModel> Directories { get; private set; }
        private readonly ViewModelCollection<UploadFileProductDirectoryModel> _directories =
                new ViewModelCollection<UploadFileProductDirectoryModel>();

        /// <summary>
        /// With localInitialization true, the model is built here and InitNew receives this model's
        /// EntityId and this as parent; otherwise ViewModelService creates it with 0 and null.
        /// Either way it is added to Directories with this as owner and returned for the caller to
        /// fill in.
        /// </summary>
        public UploadFileProductDirectoryModel CreateItemInDirectories(bool localInitialization)
        {
            UploadFileProductDirectoryModel viewModel;

            if (localInitialization)
            {
                viewModel = new UploadFileProductDirectoryModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UploadFileProductDirectoryModel>(
                    this, 0, null);
            }

            _directories.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromDirectories(UploadFileProductDirectoryModel item)
        {
            _directories.Remove(item);
        }

        public UploadFileProductOrganizationOrProjectViewModel()
        {
            // Directories is assigned only here, so it is never null after construction.
            Directories = new ReadOnlyObservableCollection<UploadFileProductDirectoryModel>(_directories);
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateUuid();
            ValidatePath();
            ValidateDirectories();
        }

        private void ValidateName()
        {
            string error = null;

            SetValidationError("Name", error);
        }

        private void ValidateUuid()
        {
            string error = null;

            SetValidationError("Uuid", error);
        }

        private void ValidatePath()
        {
            string error = null;

            SetValidationError("Path", error);
        }

        private void ValidateDirectories()
        {
            string error = null;

            SetValidationError("Directories", error);
        }

        /// <summary>
        /// Appends the directories after the base children, so framework-wide passes over the tree
        /// also reach each nested directory model.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();

            list.AddRange(_directories.Cast<ViewModel>());

            return list;
        }

        /// <summary>
        /// The name Directories routes the child into the directory list, and a child of another
        /// type throws InvalidCastException at the cast; any other name goes to the base class. The
        /// parent link is set afterwards in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Directories")
            {
                _directories.Add((UploadFileProductDirectoryModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion

        /// <summary>
        /// The scalar fields go through their setters, each triggering Validate; the directory list
        /// is rebuilt from data.Directories by CopyFromViewDataCollection with this model as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UploadFileProductOrganizationOrProjectViewData)viewData;
            {
                Name = data.Name;
                Uuid = data.Uuid;
                Path = data.Path;
                _directories.CopyFromViewDataCollection(this, data.Directories);
            }
        }

        /// <summary>
        /// Unlike in the directory model, Path is written back here, and Directories is replaced by
        /// the collection that GetViewDataCollection returns.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UploadFileProductOrganizationOrProjectViewData)viewData;
            {
                data.Name = Name;
                data.Uuid = Uuid;
                data.Path = Path;
                data.Directories = _directories.GetViewDataCollection<UploadFileProductDirectoryData>();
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

        /// <summary>
        /// Goes through AddChild under the Directories name, so the directory joins the list and
        /// has its parent set to this model.
        /// </summary>
        public void AddDirectory(UploadFileProductDirectoryModel directoryModel)
        {
            AddChild(directoryModel, "Directories");
        }

        #endregion
    }
}
