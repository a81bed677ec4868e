/*
 * Models one directory node of a tree: a name, a mapped flag, a full path, subdirectories of the
 * same type and files held as NoticeFileViewModel. Both child lists live in private
 * ViewModelCollections and are exposed read-only, so children enter or leave only through the
 * Create and Remove methods, AddChild, or CopyFromViewData. GetChildren and AddChild let the base
 * class walk the tree and rebuild it by property name. CopyFromViewData and CopyToViewData map the
 * scalars and both lists to and from NoticeDirectoryViewData. Each scalar setter revalidates
 * before it notifies.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(NoticeDirectoryViewData))]
    public class NoticeDirectoryViewModel : ValidatingViewModel
    {
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // An equal name returns early, so reassigning the same text neither revalidates
                // nor notifies.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        private string _name;
        private bool _isMapped;
        private string _fullPath;

        /// <summary>
        /// This is a read-only wrapper, built once in the constructor over _subDirectories, so
        /// changes made to that backing collection show through it.
        /// </summary>
        public ReadOnlyObservableCollection<NoticeDirectoryViewModel> SubDirectories { get; private set; }

        private readonly ViewModelCollection<NoticeDirectoryViewModel> _subDirectories = new ViewModelCollection<NoticeDirectoryViewModel>();

        /// <summary>
        /// When localInitialization is true, the child is constructed here and given this node's
        /// EntityId and this node through InitNew. Otherwise ViewModelService creates it with this
        /// node passed in. In both cases it is added with this node as owner and returned for the
        /// caller to fill.
        /// </summary>
        public NoticeDirectoryViewModel CreateItemInSubDirectories(bool localInitialization)
        {
            NoticeDirectoryViewModel item;
            if (localInitialization)
            {
                item = new NoticeDirectoryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<NoticeDirectoryViewModel>(this);
            }
            _subDirectories.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removal goes through the private collection, which is the only way to change what
        /// SubDirectories shows.
        /// </summary>
        public void RemoveItemFromSubDirectories(NoticeDirectoryViewModel item)
        {
            _subDirectories.Remove(item);
        }

        public ReadOnlyObservableCollection<NoticeFileViewModel> SubFiles { get; private set; }

        private readonly ViewModelCollection<NoticeFileViewModel> _subFiles = new ViewModelCollection<NoticeFileViewModel>();

        public NoticeFileViewModel CreateItemInSubFiles(bool localInitialization)
        {
            NoticeFileViewModel item;
            if (localInitialization)
            {
                item = new NoticeFileViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<NoticeFileViewModel>(this);
            }
            _subFiles.Add(this, item);
            return item;
        }

        public void RemoveItemFromSubFiles(NoticeFileViewModel item)
        {
            _subFiles.Remove(item);
        }

        /// <summary>
        /// The wrappers are created once over the readonly backing fields, so the exposed
        /// collections are never replaced, only their contents change.
        /// </summary>
        public NoticeDirectoryViewModel()
        {
            SubDirectories = new ReadOnlyObservableCollection<NoticeDirectoryViewModel>(_subDirectories);
            SubFiles = new ReadOnlyObservableCollection<NoticeFileViewModel>(_subFiles);
        }

        /// <summary>
        /// This rechecks every property, the two child lists included, whenever a single scalar
        /// changes. Each check passes a null message.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateSubDirectories();
            ValidateSubFiles();
            ValidateIsMapped();
            ValidateFullPath();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidateSubDirectories()
        {
            string errorMessage = null;
            SetValidationError("SubDirectories", errorMessage);
        }

        private void ValidateSubFiles()
        {
            string errorMessage = null;
            SetValidationError("SubFiles", errorMessage);
        }

        /// <summary>
        /// Returns the base class's children followed by every subdirectory and then every file,
        /// each in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_subDirectories.Cast<ViewModel>());
            children.AddRange(_subFiles.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // propertyName must match a collection's property name exactly, and any other name
            // falls through to the base class. A child whose runtime type does not fit the chosen
            // list makes the cast throw InvalidCastException.
            if (propertyName == "SubDirectories")
                _subDirectories.Add((NoticeDirectoryViewModel)childViewModel);
            else if (propertyName == "SubFiles")
                _subFiles.Add((NoticeFileViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            // This runs for every branch, including the base one, so each child added here points
            // back to this node.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (NoticeDirectoryViewData)viewData;
            // Scalars are set through their properties first, so each differing value revalidates
            // and notifies before the child lists are loaded.
            Name = data.Name;
            IsMapped = data.IsMapped;
            FullPath = data.FullPath;
            _subDirectories.CopyFromViewDataCollection(this, data.SubDirectories);
            _subFiles.CopyFromViewDataCollection(this, data.SubFiles);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (NoticeDirectoryViewData)viewData;
            data.Name = Name;
            data.IsMapped = IsMapped;
            data.FullPath = FullPath;
            // Both child lists are turned into view-data collections of the matching types, so the
            // whole subtree under this node is written out.
            data.SubDirectories = _subDirectories.GetViewDataCollection<NoticeDirectoryViewData>();
            data.SubFiles = _subFiles.GetViewDataCollection<NoticeFileViewData>();
        }

        /// <summary>
        /// Only this node's own id is observed, and nothing is yielded while EntityId is null.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
        public bool IsMapped
        {
            get
            {
                return _isMapped;
            }
            set
            {
                if (_isMapped != value)
                {
                    var oldValue = _isMapped;
                    _isMapped = value;
                    Validate();
                    FirePropertyChanged("IsMapped");
                }
            }
        }
        public string FullPath
        {
            get
            {
                return _fullPath;
            }
            set
            {
                // String != compares text, so a path with identical contents fires no
                // notification.
                if (_fullPath != value)
                {
                    var oldValue = _fullPath;
                    _fullPath = value;
                    Validate();
                    FirePropertyChanged("FullPath");
                }
            }
        }

        private void ValidateIsMapped()
        {
            string errorMessage = null;
            SetValidationError("IsMapped", errorMessage);
        }

        private void ValidateFullPath()
        {
            string errorMessage = null;
            SetValidationError("FullPath", errorMessage);
        }
    }
}
