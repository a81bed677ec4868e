/*
 * Models one node of a directory tree: a name, the default and current-user working-folder paths,
 * and child lists of file view models and of nested view models of this same type, so the tree can
 * nest to any depth. CopyFromViewData fills the scalars through their setters and hands both child
 * lists to the collection's copy routine with this node as parent, while CopyToViewData writes
 * back only Name. The private lists are exposed through read-only wrappers and filled through
 * AddChild or that copy routine. Each setter, when its value changes, reruns Validate over every
 * property before notifying.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// The attribute pairs this view model with GetDirectoryProductViewData; both copy methods cast
    /// to that type and throw InvalidCastException for any other view data.
    /// </summary>
    [ViewModel(typeof(GetDirectoryProductViewData))]
    public class GetDirectoryProductViewModel : ValidatingViewModel
    {
        private string _defaultWorkingFolderPath;
        private string _currentUserWorkingFolderPath;
        private string _name;
        /// <summary>
        /// Field initializers run before the constructor body, so both lists exist when the
        /// constructor wraps them.
        /// </summary>
        private ViewModelCollection<GetFileProductViewModel> _fileProducts = new ViewModelCollection<GetFileProductViewModel>();
        private ViewModelCollection<GetDirectoryProductViewModel> _subDirectoryProducts = new ViewModelCollection<GetDirectoryProductViewModel>();

        public GetDirectoryProductViewModel()
        {
            // ReadOnlyObservableCollection wraps the private list rather than copying it, so items
            // added later show up here and raise collection notifications, while callers cannot
            // add or remove.
            FileProducts = new ReadOnlyObservableCollection<GetFileProductViewModel>(_fileProducts);
            SubDirectoryProducts = new ReadOnlyObservableCollection<GetDirectoryProductViewModel>(_subDirectoryProducts);
        }

        /// <summary>
        /// The local file system path to the working folder configured as default.
        /// </summary>
        public string DefaultWorkingFolderPath
        {
            get { return _defaultWorkingFolderPath; }
            set
            {
                // String != compares text, so assigning an equal path held in another string
                // instance skips validation and notification.
                if (_defaultWorkingFolderPath != value)
                {
                    string oldValue = _defaultWorkingFolderPath;
                    _defaultWorkingFolderPath = value;
                    // Validate reruns every validator, not only this property's, and runs before
                    // FirePropertyChanged so handlers see the refreshed errors.
                    Validate();

                    FirePropertyChanged("DefaultWorkingFolderPath");
                }
            }
        }

        /// <summary>
        /// The local file system path to the current user's working folder.
        /// </summary>
        public string CurrentUserWorkingFolderPath
        {
            get { return _currentUserWorkingFolderPath; }
            set
            {
                if (_currentUserWorkingFolderPath != value)
                {
                    string oldValue = _currentUserWorkingFolderPath;
                    _currentUserWorkingFolderPath = value;
                    Validate();

                    FirePropertyChanged("CurrentUserWorkingFolderPath");
                }
            }
        }

        /// <summary>
        /// The directory's list of files.
        /// </summary>
        public ReadOnlyObservableCollection<GetFileProductViewModel> FileProducts { get; private set; }
        /// <summary>
        /// The directory's list of subdirectories.
        /// </summary>
        public ReadOnlyObservableCollection<GetDirectoryProductViewModel> SubDirectoryProducts { get; private set; }

        protected override void Validate()
        {
            // Each validator passes a null message under its property's name; the keys match the
            // names used in FirePropertyChanged.
            ValidateDefaultWorkingFolderPath();
            ValidateCurrentUserWorkingFolderPath();
            ValidateFileProducts();
            ValidateSubDirectoryProducts();
            ValidateName();
        }

        private void ValidateDefaultWorkingFolderPath()
        {
            string message = null;

            SetValidationError("DefaultWorkingFolderPath", message);
        }

        private void ValidateCurrentUserWorkingFolderPath()
        {
            string message = null;

            SetValidationError("CurrentUserWorkingFolderPath", message);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Order is base children, then every file, then every subdirectory; nested levels are
            // not flattened here.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_fileProducts);
            children.AddRange(_subDirectoryProducts);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Names are compared through nameof, so renaming a property keeps the dispatch in
            // step; the cast throws if a child of the wrong type arrives under one of these names.
            if (propertyName == nameof(FileProducts))
            {
                _fileProducts.Add((GetFileProductViewModel)childViewModel);
            }
            else if (propertyName == nameof(SubDirectoryProducts))
            {
                _subDirectoryProducts.Add((GetDirectoryProductViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after every branch, including names handed to the base class, so each added
            // child points back to this node.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GetDirectoryProductViewData)viewData;

            // Going through the setters means each changed value validates and notifies, while
            // values equal to the current ones stay silent.
            DefaultWorkingFolderPath = data.DefaultWorkingFolderPath;
            CurrentUserWorkingFolderPath = data.CurrentUserWorkingFolderPath;
            Name = data.Name;

            // This node is passed as the parent of the children built or updated by the copy.
            _fileProducts.CopyFromViewDataCollection(this, data.FileProducts);
            _subDirectoryProducts.CopyFromViewDataCollection(this, data.SubDirectoryProducts);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GetDirectoryProductViewData)viewData;

            // Only Name travels back; the two working-folder paths and both child lists are copied
            // inward but never written to the view data.
            data.Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this node's own id, or nothing for a node without one; child ids are not
            // included.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateName()
        {
            string message = null;

            SetValidationError("Name", message);
        }

        /// <summary>
        /// The name of the directory or null if it is the root item.
        /// </summary>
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

        private void ValidateFileProducts()
        {
            string message = null;

            SetValidationError("FileProducts", message);
        }

        private void ValidateSubDirectoryProducts()
        {
            string message = null;

            SetValidationError("SubDirectoryProducts", message);
        }
    }
}
