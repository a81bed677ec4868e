/*
 * Acts as the root of a product hierarchy view: it holds the top-level directory nodes, the grid
 * columns and a customized settings object. CopyFromViewData loads all of these, applies the
 * settings to the columns, and then sorts SubElements by the column sort state. After that, the
 * constructor's observer re-sorts SubElements whenever a column's SortIndex or SortOrder changes,
 * unless a refresh is in progress. Keys that are not named properties are kept in an
 * AdditionalValues dictionary and reached through the string indexer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(ProductHierarchyViewData))]
    public class ProductHierarchyViewModel : ValidatingViewModel, ISettingsView, ISortableTreeGridView
    {
        #region Subelement

        /// <summary>
        /// Wraps only DirectoryProducts. The sort helper is given the property name "SubElements"
        /// to find this list.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        ///     Collection that returns the child elements
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        ///     Initialize subelement collection
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();

            _subElements.AddList(DirectoryProducts);



        }

        #endregion


        private readonly ViewModelCollection<DirectoryProductTreeViewModel> _directoryProducts = new ViewModelCollection<DirectoryProductTreeViewModel>();
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();
        public ProductHierarchyViewModel()
        {
            DirectoryProducts = new ReadOnlyObservableCollection<DirectoryProductTreeViewModel>(_directoryProducts);
            InitSubElements();
            // When a column's SortIndex or SortOrder changes, "GridColumns" is raised. The
            // directories are re-sorted only when IsRefreshing is false, which avoids a sort on
            // each column update during a refresh; CopyFromViewData sorts once at its end instead.
            _gridColumns.Observe(this, () => { FirePropertyChanged("GridColumns"); if (!IsRefreshing) { TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements"); } }, "SortIndex", "SortOrder");
            ObserveChildren(_directoryProducts);
        }

        public ReadOnlyObservableCollection<DirectoryProductTreeViewModel> DirectoryProducts { get; private set; }

        /// <summary>
        /// When localInitialization is true the directory is built here with this root's EntityId
        /// and this root as parent; otherwise ViewModelService creates it. In both cases it is
        /// added to the collection with this root as owner.
        /// </summary>
        public DirectoryProductTreeViewModel CreateItemInDirectoryProducts(bool localInitialization)
        {
            DirectoryProductTreeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new DirectoryProductTreeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<DirectoryProductTreeViewModel>(this);
            }

            _directoryProducts.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromDirectoryProducts(DirectoryProductTreeViewModel item)
        {
            _directoryProducts.Remove(item);
        }

        private Dictionary<string, object> _additionalValues;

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
        /// A read checks AdditionalValues first, so a stored key "StereoTypeHierarchy" hides the
        /// property. Only that one name is mapped to a property, and other missing keys return
        /// null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }
                return null;
            }
            set
            {
                if (index == "StereoTypeHierarchy")
                {
                    // This cast throws if value is a non-string object.
                    StereoTypeHierarchy = (string)value;
                }
                else
                {
                    // Creates the dictionary if AdditionalValues was never set.
                    if (_additionalValues == null)
                    {
                        // Assigning the field directly bypasses the private setter, so no Validate
                        // call or "AdditionalValues" notification happens.
                        _additionalValues = new Dictionary<string, object>();
                    }
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Returns a new read-only wrapper on every access. The sort and settings helpers get a
        /// view over the same backing list.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns { get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); } }

        private string _name;

        public string Name
        {
            get { return _name; }
            // Name is set only from view data. It is not reachable through the indexer, so its
            // setter does not raise "Item[]".
            private set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }


        #region ChildViewModelsChanged event handler

        public event EventHandler<EventArgs> ChildViewModelsChanged;
        /// <summary>
        /// Nothing in this class raises the event itself. It fires only when a caller invokes this
        /// method, and only if a handler is attached.
        /// </summary>
        public void InvokeChildViewModelsChanged(EventArgs e) { if (ChildViewModelsChanged != null) ChildViewModelsChanged.Invoke(this, e); }


        #endregion

        /// <summary>
        /// Each step passes a null message, which clears any stored error for that property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateDirectoryProducts();
            ValidateAdditionalValues();
            ValidateName();
            ValidateSettings();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateAdditionalValues()
        {
            string validationError = null;
            SetValidationError("AdditionalValues", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        /// <summary>
        /// _settings is added as a single entry after the directories and before the grid columns.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_directoryProducts);
            children.Add(_settings);
            children.AddRange(_gridColumns);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "DirectoryProducts")
            {
                _directoryProducts.Add((DirectoryProductTreeViewModel)childViewModel);
            }
            else if (propertyName == "Settings")
            {
                // Assigns the field rather than the Settings property, so no Validate or
                // "Settings" notification runs. The parent link is still set below.
                _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
            }
            else if (propertyName == "GridColumns")
            {
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters here. Settings and GridColumns must both be loaded before ApplySettings
        /// combines them, and the sort runs last so it uses the column sort state after settings
        /// are applied. This call sorts whether or not IsRefreshing is set.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var productHierarchyViewData = (ProductHierarchyViewData)viewData;
            StereoTypeHierarchy = productHierarchyViewData.StereoTypeHierarchy;
            _directoryProducts.CopyFromViewDataCollection(this, productHierarchyViewData.DirectoryProducts);
            // A null Settings in the view data clears the property. Otherwise the factory supplies
            // the settings view model for that data.
            Settings = productHierarchyViewData.Settings == null ? null : ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, productHierarchyViewData.Settings);
            _gridColumns.CopyFromViewDataCollection(this, productHierarchyViewData.GridColumns);
            Name = productHierarchyViewData.Name;
            AdditionalValues = productHierarchyViewData.AdditionalValues;
            GridSettingsHandler.ApplySettings(GridColumns, Settings);
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
        }

        /// <summary>
        /// Writes back only DirectoryProducts, Settings (null when none is set) and
        /// AdditionalValues. StereoTypeHierarchy, Name and GridColumns are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var productHierarchyViewData = (ProductHierarchyViewData)viewData;
            productHierarchyViewData.DirectoryProducts = _directoryProducts.GetViewDataCollection<DirectoryProductTreeViewData>();
            productHierarchyViewData.Settings = Settings == null ? null : Settings.GetViewData<CustomizedViewTypeSettingsViewData>();
            productHierarchyViewData.AdditionalValues = AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Only the directories are returned; settings and columns are not tree rows.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var result = new List<ViewModel>();
            result.AddRange(_directoryProducts);
            return result;
        }

        private CustomizedViewTypeSettingsViewModel _settings;

        public CustomizedViewTypeSettingsViewModel Settings
        {
            get { return _settings; }
            // A non-null value is attached to this root as its parent before Validate runs and the
            // change is announced.
            set
            {
                if (_settings != value)
                {
                    _settings = value;
                    if (_settings != null)
                    {
                        _settings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Settings");
                }
            }
        }

        #region Settings Validation

        private void ValidateSettings()
        {
            string validationError = null;
            SetValidationError("Settings", validationError);
        }

        #endregion

        #region ISettingsView Members

        /// <summary>
        /// Delegates to GridSettingsHandler, using the current grid columns and the Settings value,
        /// which may be null.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
        }

        #endregion

        private void ValidateDirectoryProducts()
        {
            string validationError = null;
            SetValidationError("DirectoryProducts", validationError);
        }
        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            // Because the indexer exposes this property by name, the setter raises "Item[]" as
            // well as its own notification.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region StereoTypeHierarchy Validation

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        #endregion


    }
}
