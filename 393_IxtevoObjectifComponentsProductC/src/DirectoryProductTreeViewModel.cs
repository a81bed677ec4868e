/*
 * Holds one directory node of a product tree, exposing its child directories and files as
 * observable collections and joining them into one SubElements list with directories first. Data
 * comes in through CopyFromViewData and goes back out through CopyToViewData. Each data property
 * setter runs Validate, raises its own change notification and raises "Item[]", so bindings that
 * read through the string indexer see the new value. Keys the indexer does not map to a property
 * are stored in a shared AdditionalValues dictionary, and that dictionary is checked before the
 * named properties on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(DirectoryProductTreeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class DirectoryProductTreeViewModel : ValidatingViewModel
    {
        #region Subelement

        /// <summary>
        /// Built once in the constructor and never reassigned, so bindings to SubElements keep the
        /// same instance.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        ///     Initialize subelement collection
        /// </summary>
        private void InitSubElements()
        {
            // Directories are added before files, so a consumer of SubElements sees every
            // subdirectory ahead of every file.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(SubDirectoryProducts);
            _subElements.AddList(FileProducts);
        }

        /// <summary>
        /// Sorting defaults to Unknown: the items keep the order the data comes in.
        /// </summary>
        private TreeViewSortCriteria  _subElementsSortCriteria = TreeViewSortCriteria.Unknown;

        /// <summary>
        /// Unlike the data properties, this setter neither calls Validate nor raises "Item[]"; it
        /// only notifies on a real change.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        /// <summary>
        ///     Collection that returns the child elements
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        #endregion
        /// <summary>
        /// Private, writable backing lists; outside code sees them only through the read-only
        /// wrappers built in the constructor.
        /// </summary>
        private readonly ViewModelCollection<FileProductTreeViewModel> _fileProducts = new ViewModelCollection<FileProductTreeViewModel>();
        private readonly ViewModelCollection<DirectoryProductTreeViewModel> _subDirectoryProducts = new ViewModelCollection<DirectoryProductTreeViewModel>();

        public DirectoryProductTreeViewModel()
        {
            // The wrappers must exist before InitSubElements runs, because it passes FileProducts
            // and SubDirectoryProducts to the composite list.
            FileProducts = new ReadOnlyObservableCollection<FileProductTreeViewModel>(_fileProducts);
            SubDirectoryProducts = new ReadOnlyObservableCollection<DirectoryProductTreeViewModel>(_subDirectoryProducts);
            InitSubElements();
            // Only the file collection is handed to ObserveChildren here; subdirectories are not.
            ObserveChildren(_fileProducts);
        }
        private DateTime _creationDate;

        public DateTime CreationDate
        {
            get { return _creationDate; }
            set
            {
                if (_creationDate != value)
                {
                    _creationDate = value;
                    // Validate runs before the notifications, so listeners see validation state
                    // that already matches the new value.
                    Validate();
                    FirePropertyChanged("CreationDate");
                    // "Item[]" is raised because the indexer also returns CreationDate, and
                    // indexer bindings would not refresh from "CreationDate" alone.
                    FirePropertyChanged("Item[]");
                }
            }
        }



        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public ReadOnlyObservableCollection<FileProductTreeViewModel> FileProducts { get; private set; }

        /// <summary>
        /// When localInitialization is true the child is built here and given this node's EntityId
        /// and this node as parent; otherwise ViewModelService creates it. In both cases it is
        /// added with this node as owner and then returned.
        /// </summary>
        public FileProductTreeViewModel CreateItemInFileProducts(bool localInitialization)
        {
            FileProductTreeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new FileProductTreeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<FileProductTreeViewModel>(this);
            }

            _fileProducts.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromFileProducts(FileProductTreeViewModel item)
        {
            _fileProducts.Remove(item);
        }

        public ReadOnlyObservableCollection<DirectoryProductTreeViewModel> SubDirectoryProducts { get; private set; }

        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Reads return the stored dictionary itself, and the private setter replaces the
        /// reference. Changes made inside the dictionary do not raise any notification.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }


        /// <summary>
        /// Child rows that belong to neither the file list nor the subdirectory list. They are
        /// filled only from view data or through AddChild.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private bool _isExpanded;
        private DateTime _timeStamp;

        /// <summary>
        /// This is pure view state: it is not validated, not exposed through the indexer, and not
        /// copied to or from view data.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// A read checks AdditionalValues first, so a dictionary key named "Name" hides the Name
        /// property. For example, after this["Name"] = "a" goes through the setter, Name becomes
        /// "a". If the dictionary also holds "Name" -&gt; "b", reading this["Name"] returns "b".
        /// Unknown keys return null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                if(index == "CreationDate")
                {
                    return CreationDate;
                }

                if(index == "Name")
                {
                    return Name;
                }

                if(index == "TimeStamp")
                {
                    return TimeStamp;
                }
                return null;
            }
            set
            {
                // Only "CreationDate" and "Name" are routed to their properties. Every other key,
                // including "TimeStamp", goes to the dictionary, where it then takes precedence on
                // reads.
                if (index == "CreationDate")
                {
                    // This cast throws if value is not a DateTime, including when it is null.
                    CreationDate = (System.DateTime)value;
                }
                else if (index == "Name")
                {
                    Name = (string)value;
                }
                else
                {
                    // Creates the dictionary if AdditionalValues was never copied from view data.
                    if (_additionalValues == null)
                    {
                        // Writing directly to the field skips the AdditionalValues setter, so
                        // neither Validate nor the "AdditionalValues" notification runs here.
                        _additionalValues = new Dictionary<string, object>();
                    }
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// ViewModel collection of additional child items which are not part of a row collection.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            // A new wrapper is created on every get, so two reads return different instances over
            // the same list.
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }

        /// <summary>
        /// Each step clears the error for its own property name by passing a null message. In
        /// practice Validate resets errors and never adds one.
        /// </summary>
        protected override void Validate()
        {
            ValidateCreationDate();
            ValidateName();
            ValidateFileProducts();
            ValidateSubDirectoryProducts();
            ValidateAdditionalValues();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateTimeStamp();
        }

        private void ValidateCreationDate()
        {
            string validationError = null;
            SetValidationError("CreationDate", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateAdditionalValues()
        {
            string validationError = null;
            SetValidationError("AdditionalValues", validationError);
        }

        /// <summary>
        /// Child order is the base children first, then files, subdirectories and additional rows.
        /// GetTreeGridChildRows uses the same order without the base entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_fileProducts);
            children.AddRange(_subDirectoryProducts);
            children.AddRange(_additionalChildRows);
            return children;
        }

        /// <summary>
        /// The property name picks the target list, and the child is cast to that list's type. An
        /// unmatched name goes to the base class. In every branch the parent link is then set to
        /// this node.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "FileProducts")
            {
                _fileProducts.Add((FileProductTreeViewModel)childViewModel);
            }
            else if (propertyName == "SubDirectoryProducts")
            {
                _subDirectoryProducts.Add((DirectoryProductTreeViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildRows")
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar values are copied first and the collections after them. AdditionalValues is
        /// assigned last. Each setter that changes a value runs Validate and raises its
        /// notifications while the copy is in progress.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var directoryProductTreeViewData = (DirectoryProductTreeViewData)viewData;
            CreationDate = directoryProductTreeViewData.CreationDate;
            Name = directoryProductTreeViewData.Name;
            TimeStamp = directoryProductTreeViewData.TimeStamp;
            _fileProducts.CopyFromViewDataCollection(this, directoryProductTreeViewData.FileProducts);
            _subDirectoryProducts.CopyFromViewDataCollection(this, directoryProductTreeViewData.SubDirectoryProducts); 
            _additionalChildRows.CopyFromViewDataCollection(this, directoryProductTreeViewData.AdditionalChildRows);
            AdditionalValues = directoryProductTreeViewData.AdditionalValues;
        }

        /// <summary>
        /// Only CreationDate, Name, FileProducts and AdditionalValues are written back to the view
        /// data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var directoryProductTreeViewData = (DirectoryProductTreeViewData)viewData;
            directoryProductTreeViewData.CreationDate = CreationDate;
            directoryProductTreeViewData.Name = Name;
            directoryProductTreeViewData.FileProducts = _fileProducts.GetViewDataCollection<FileProductTreeViewData>();
            directoryProductTreeViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Yields at most one id. When EntityId is null, the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region SubElementsSortCriteria Validation

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError("SubElementsSortCriteria", validationError);
        }

        #endregion

        #region FileProducts Validation

        private void ValidateFileProducts()
        {
            string validationError = null;
            SetValidationError("FileProducts", validationError);
        }

        #endregion

        /// <summary>
        /// Builds a new list on each call, so callers can change the result without affecting this
        /// node's collections.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var result = new List<ViewModel>();
            result.AddRange(_fileProducts);
            result.AddRange(_subDirectoryProducts);
            result.AddRange(_additionalChildRows);
            return result;
        }

        #region SubDirectoryProducts Validation

        private void ValidateSubDirectoryProducts()
        {
            string validationError = null;
            SetValidationError("SubDirectoryProducts", validationError);
        }

        #endregion
        #region IsExpanded Validation

        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError("IsExpanded", validationError);
        }

        #endregion

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            // Outside the assembly this property is read-only. Its setter does not run Validate,
            // but it does raise "Item[]" because the indexer exposes TimeStamp.
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region TimeStamp Validation

        private void ValidateTimeStamp()
        {
            string validationError = null;
            SetValidationError("TimeStamp", validationError);
        }

        #endregion


    }
}
