/*
 * Holds an organization's product hierarchy as a sortable tree grid, with directory product rows
 * as children, grid columns and stored view settings. CopyFromViewData fills the fields and child
 * collections from the matching view data, applies the saved settings to the columns, then sorts
 * the rows once. After that, changing a column's SortIndex or SortOrder re-sorts SubElements
 * unless IsRefreshing is set. The string indexer reads and writes StereoTypeHierarchy and the
 * AdditionalValues dictionary under one key space. CopyToViewData writes back only the settings,
 * the directory products and the additional values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
	[ViewModel(typeof(OrganizationProductHierarchyViewData))]
	public class OrganizationProductHierarchyViewModel : ValidatingViewModel, ISettingsView, ISortableTreeGridView
	{
        #region prädefinierte Funktionalität


// Grid functionality begin:

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            // Raises "Item[]" as well, because the indexer exposes this value under the key
            // "StereoTypeHierarchy".
            get { return _stereoTypeHierarchy; }
            set
            {
                if(_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }



		private CustomizedViewTypeSettingsViewModel _settings;
		public CustomizedViewTypeSettingsViewModel Settings
		{
			get { return _settings; }
			set
			{
				// Compares by reference, so assigning the same instance again does nothing. A
				// non-null new value gets this view model as its parent.
				if(!ReferenceEquals(_settings, value))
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


        #region Children

        /// <summary>
        /// Backing store for the rows. DirectoryProducts and SubElements both wrap this collection,
        /// so adding or removing here shows in both.
        /// </summary>
        private readonly ViewModelCollection<DirectoryProductTreeViewModel> _directoryProducts =
            new ViewModelCollection<DirectoryProductTreeViewModel>();
        public ReadOnlyObservableCollection<DirectoryProductTreeViewModel> DirectoryProducts { get; private set; }

        public DirectoryProductTreeViewModel CreateItemInDirectoryProducts(bool localInitialization)
        {
            DirectoryProductTreeViewModel item;
            // With local initialization the item is built here and given this view model's
            // EntityId and parent. Otherwise ViewModelService creates it. Either way the item is
            // then appended to the rows.
            if (localInitialization)
            {
                item = new DirectoryProductTreeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<DirectoryProductTreeViewModel>(this, 0, null);
            }
            _directoryProducts.Add(this, item);
            return item;
        }

        public void RemoveItemFromDirectoryProducts(DirectoryProductTreeViewModel item)
        {
            _directoryProducts.Remove(item);
        }

        #endregion

		private Dictionary<string, object> _additionalValues;
		/// <summary>
		/// Dictionary for additional, dynamic properties.
		/// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                // The comparison is by reference, and only CopyFromViewData calls this setter,
                // replacing the whole dictionary at once.
                if(_additionalValues != value)
                {
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <value>
        /// Access properties by index. E.g. "this["StereoTypeHierarchy"]" is equivalent to "StereoTypeHierarchy" <br></br>
        /// But it can also be used to get data of additional values.           
        /// </value>
        public object this[string index]
        {
            get 
            {
                // The dictionary is checked first, so a "StereoTypeHierarchy" entry in it hides
                // the property. For example, with {"Color": "red"}, this["Color"] returns "red",
                // and this["Size"] returns null.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else
                {
                     if(index == "StereoTypeHierarchy")
                        return StereoTypeHierarchy;
                }
                return null;
            }
            set 
            {
                if (index == "StereoTypeHierarchy")
                    StereoTypeHierarchy = (string)value;
                else
                {
                    // Creates the dictionary if AdditionalValues was never set. Assigning an
                    // existing key overwrites it without error.
                    if (_additionalValues == null)
                    {
                        _additionalValues = new Dictionary<string, object>();
                    }
                    // This path skips Validate and the "AdditionalValues" notification; only
                    // "Item[]" is raised.
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns =
            new ViewModelCollection<GridColumnViewModel>();
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            get
            {
                // A new wrapper is built on each get, but it still reflects later changes to the
                // underlying columns.
                return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
            }
        }


        public event EventHandler<EventArgs> ChildViewModelsChanged;

        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            // Raises the event only when it has subscribers.
            if (ChildViewModelsChanged != null)
            {
                ChildViewModelsChanged(this, e);
            }
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            // Returns a fresh list holding only the directory product rows; grid columns and
            // settings are not rows.
            var childConnections = new List<ViewModel>();
            childConnections.AddRange(_directoryProducts.Cast<ViewModel>());

            return childConnections;
        }
// Grid functionality end:

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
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

        #region _subElements

        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        private void InitSubElements()
        {
            // Depends on DirectoryProducts already being assigned, which is why the constructor
            // sets it before calling this.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(DirectoryProducts);
        }

        #endregion
        #endregion

        #region Constructors
        public OrganizationProductHierarchyViewModel()
        {
            DirectoryProducts =
                new ReadOnlyObservableCollection<DirectoryProductTreeViewModel>(_directoryProducts);
            InitSubElements();

            // Runs whenever any column's SortIndex or SortOrder changes. The IsRefreshing check
            // skips re-sorting while columns change during a refresh; CopyFromViewData sorts once
            // at its end.
            _gridColumns.Observe(this, () =>
                {
                    FirePropertyChanged("GridColumns");
                    if (IsRefreshing == false)
                        TreeQueryViewModelHelper.SortSubElements(
                            this, GridColumns, "SubElements");
                },
                "SortIndex", "SortOrder"
            );

            // Registers the rows with the base class so that changes in them are tracked.
            ObserveChildren(_directoryProducts);
        }
        #endregion

        #region Validation Functions

        protected override void Validate()
        {
            // Each check sets a null error, so a call clears the stored error for all five
            // properties. The setters call this after each change.
            ValidateStereoTypeHierarchy();
            ValidateSettings();
            ValidateDirectoryProducts();
            ValidateAdditionalValues();
            ValidateName();
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        private void ValidateSettings()
        {
            string validationError = null;
            SetValidationError("Settings", validationError);
        }

        private void ValidateDirectoryProducts()
        {
            string validationError = null;
            SetValidationError("DirectoryProducts", validationError);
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

        #endregion

		protected override List<ViewModel> GetChildren()
		{
			// Order is base children, then settings, directory products and grid columns.
			// _settings is added even when it is null.
			List<ViewModel> children = base.GetChildren();
			children.Add(_settings);
			children.AddRange(_directoryProducts.Cast<ViewModel>());
			children.AddRange(_gridColumns.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Chooses the target by property name. The casts throw if the child's type does not
			// match its name. Settings is assigned to the field directly, so the setter's Validate
			// and notification do not run.
			switch (propertyName)
			{
				case "Settings":
					_settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
					break;
				case "DirectoryProducts":
					_directoryProducts.Add((DirectoryProductTreeViewModel)childViewModel);
					break;
				case "GridColumns":
					_gridColumns.Add((GridColumnViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child, including one handled by the base class, gets this view model as its
			// parent.
			childViewModel.SetParentViewModel(this);
		}
                protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (OrganizationProductHierarchyViewData) viewData;

            StereoTypeHierarchy = vd.StereoTypeHierarchy;
            // Reuses or creates the settings view model for the incoming data; null data clears
            // Settings.
            Settings = vd.Settings != null ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, vd.Settings) : null;
            _directoryProducts.CopyFromViewDataCollection(this, vd.DirectoryProducts);
            _gridColumns.CopyFromViewDataCollection(this, vd.GridColumns);
            Name = vd.Name;
            AdditionalValues = vd.AdditionalValues;

            // Runs only after both Settings and the grid columns are filled, since it applies the
            // first to the second.
            GridSettingsHandler.ApplySettings(GridColumns, Settings);

            // Sorts once after all data is loaded, because the column observer may have skipped
            // sorting during the refresh.
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (OrganizationProductHierarchyViewData) viewData;
            
            // StereoTypeHierarchy, Name and GridColumns are not written back. AdditionalValues is
            // passed as the same dictionary instance.
            vd.Settings = this.Settings != null ? this.Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;
            vd.DirectoryProducts = _directoryProducts.GetViewDataCollection<DirectoryProductTreeViewData>();
            vd.AdditionalValues = AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id; a view model without an EntityId observes nothing.
            if (this.EntityId != null)
                yield return this.EntityId;
        }

        public IEnumerable<ViewModel> GetSettings()
        {
            // Hands the current columns and Settings to GridSettingsHandler, which builds the
            // settings view models to return.
            return GridSettingsHandler.GetSettings(this, GridColumns, Settings);
        }
   }
}
