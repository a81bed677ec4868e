/*
 * Holds the editable state of an organization dialog: CopyFromViewData loads the fields from an
 * OrganizationDialogData, the properties expose them with change notifications, and CopyToViewData
 * writes them back. Most setters rerun Validate when their value changes, and Validate refreshes
 * the error entry of every property, although only Name and ShortName can ever produce an error.
 * The geographical region list is held privately and exposed read-only. A locally built
 * placeholder region is appended on each load and filtered out again on save. The grid paging
 * flag, its three-state GridPagingKind view and the default page size update one another through
 * their setters.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
#pragma warning disable 1591
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Runtime.CompilerServices;
	using System.Text.RegularExpressions;
	using Ixtevo.RiaFramework;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
	using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;

	#region ViewModel

	/// <summary>
	/// The attribute pairs this view model with OrganizationDialogData, which is the type that
	/// CopyFromViewData and CopyToViewData cast their argument to.
	/// </summary>
	[ViewModel(typeof(OrganizationDialogData))]
	public class OrganizationDialogModel : ValidatingViewModel
	{
		/// <summary>
		/// This collection is the single store for the region list. It is mutated only through
		/// CreateItemInAllAvailableGeographicalRegions,
		/// RemoveItemFromAllAvailableGeographicalRegions, AddChild and CopyFromViewData.
		/// </summary>
		private readonly ViewModelCollection<GeographicalRegionViewModel> _allAvailableGeographicalRegions = new ViewModelCollection<GeographicalRegionViewModel>();

		/// <summary>
		/// This field remembers the placeholder region appended by the latest CopyFromViewData. The
		/// next load removes that entry, and CopyToViewData excludes it by reference. It stays null
		/// until the first load.
		/// </summary>
		private GeographicalRegionViewModel _placeholderGeographicalRegion;

		public OrganizationDialogModel()
		{
			// The read-only wrapper shows every later change to the private collection. Views can
			// observe the list but cannot add or remove regions through it.
			AllAvailableGeographicalRegions = new ReadOnlyObservableCollection<GeographicalRegionViewModel>(_allAvailableGeographicalRegions);
		}

		#region Note

		private string _note;

		public string Note
		{
			get { return _note; }
			set
			{
				if (_note != value)
				{
					string oldValue = _note;
					_note = value;
					Validate();
					FirePropertyChanged("Note");
				}
			}
		}

		#endregion Note

		#region Name

		private string _name;

		public string Name
		{
			get
			{
				return _name;
			}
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

		/// <summary>
		/// Any single property change reruns every validator below, so each property's error entry
		/// is recomputed each time. Validators that have no rule pass null, which clears any error
		/// previously stored under their key.
		/// </summary>
		protected override void Validate()
		{
			ValidateNote();
			ValidateName();
			ValidateShortName();
			ValidateGeographicalRegionId();
			ValidateAllAvailableGeographicalRegions();
			ValidateTabPositionSettings();
			ValidateElement();
			ValidateIsReadOnly();
            ValidateCurrencyUnit();
            ValidateDefaultFontName();
            ValidateDefaultFontSize();
            ValidateDefaultFontSizeAsString();
            ValidateDeleteProtectionDisabled();
            ValidateSourceTemplateName();
            ValidateGridPagingIsEnabled();
            ValidateGridPagingDefaultSize();
            ValidateGridPagingKind();
            ValidateGridPagingDisplaySize();
		}

		private void ValidateNote()
		{
			string errorMessage = null;
			SetValidationError("Note", errorMessage);
		}

		/// <summary>
		/// Only null or "" are rejected. A name made only of spaces passes, because IsNullOrEmpty
		/// does not trim.
		/// </summary>
		private void ValidateName()
		{
			string errorMessage = null;
			if (string.IsNullOrEmpty(_name))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
			}

			SetValidationError("Name", errorMessage);
		}

		#endregion Name

		#region ShortName

		private string _shortName;

		public string ShortName
		{
			get
			{
				return _shortName;
			}
			set
			{
				if (_shortName != value)
				{
					string oldValue = _shortName;
					_shortName = value;
					Validate();
					FirePropertyChanged("ShortName");
				}
			}
		}

		/// <summary>
		/// The checks run in order, and the first failure wins. A null value gets the empty
		/// message, and a length over 12 gets the length message. Anything else must be one or more
		/// ASCII letters or digits. The empty string "" passes the first two checks but fails the
		/// regex, because of the "+" quantifier. So "" reports the must-be-valid message rather
		/// than the empty one. Likewise "AB-1" fails only at the regex.
		/// </summary>
		private void ValidateShortName()
		{
			string errorMessage = null;
			if (_shortName == null)
			{
				errorMessage = LocalizationService.Localize("CreateOrganizationView_Validation_ShortNameIsEmpty");
			}
			else if (_shortName.Length > 12)
			{
				errorMessage = LocalizationService.Localize("CreateOrganizationView_Validation_ShortNameMaxSixChars");
			}
			else if (!Regex.IsMatch(_shortName, @"^[a-zA-Z0-9]+$"))
			{
				errorMessage = LocalizationService.Localize("CreateOrganizationView_Validation_ShortNameMustBeValid");
			}

			SetValidationError("ShortName", errorMessage);
		}

		#endregion ShortName

		/// <summary>
		/// Every value is assigned through its property, so each assignment can raise a change
		/// notification and rerun Validate.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			OrganizationDialogData dialogData = (OrganizationDialogData)viewData;
			Note = dialogData.Note;
			Name = dialogData.Name;
			ShortName = dialogData.ShortName;
			GeographicalRegionId = dialogData.GeographicalRegionId;
			TabPositionSettings = dialogData.TabPositionSettings;
			CurrencyUnit = dialogData.CurrencyUnit;
            DefaultFontName = dialogData.DefaultFontName;
            DefaultFontSize = dialogData.DefaultFontSize;
            DeleteProtectionDisabled = dialogData.DeleteProtectionDisabled;
            SourceTemplateName = dialogData.SourceTemplateName;                       
			// GridPagingDefaultSize is assigned after GridPagingIsEnabled on purpose. Enabling
			// paging makes the flag's setter choose a size of its own, and the loaded size then
			// replaces that choice.
			GridPagingIsEnabled = dialogData.GridPagingIsEnabled;
            GridPagingDefaultSize = dialogData.GridPagingDefaultSize;
            // The old placeholder is taken out before the copy, so CopyFromViewDataCollection sees
            // only regions that came from view data.
            if (_placeholderGeographicalRegion != null)
                _allAvailableGeographicalRegions.Remove(_placeholderGeographicalRegion);
            _allAvailableGeographicalRegions.CopyFromViewDataCollection(this, dialogData.AllAvailableGeographicalRegions);
			// A null element in the data becomes a null Element. Otherwise the factory returns a
			// view model for the element, with this dialog passed in.
			Element = dialogData.Element == null ? default(ElementViewModel) : ViewModelFactory.GetOrCreate<ElementViewModel>(this, dialogData.Element); 
			// The placeholder region is added after the copied regions, so it always ends up last.
			// It is built locally with the current EntityId rather than read from the dialog data.
			// Each call to this method replaces the placeholder added by the previous call.
			var geographicalRegionViewModel = CreateItemInAllAvailableGeographicalRegions(localInitialization: true);
			// The placeholder gets only a localized display name. It is not given any region id
			// from the dialog data.
			geographicalRegionViewModel.Name = LocalizationService.Localize("GeographicalRegion_Uninitialized");
			_placeholderGeographicalRegion = geographicalRegionViewModel;
		}

		/// <summary>
		/// This method reads the current property values without calling Validate, so it writes
		/// whatever is held, even when validation errors are present.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			OrganizationDialogData dialogData = (OrganizationDialogData)viewData;
			dialogData.Note = Note;
			dialogData.Name = Name;
			dialogData.ShortName = ShortName;
			dialogData.GeographicalRegionId = GeographicalRegionId;
            dialogData.CurrencyUnit = CurrencyUnit;
            dialogData.DefaultFontName = DefaultFontName;
            dialogData.DefaultFontSize = DefaultFontSize;
            dialogData.DeleteProtectionDisabled = DeleteProtectionDisabled;
            dialogData.GridPagingIsEnabled = GridPagingIsEnabled;
            dialogData.GridPagingDefaultSize = GridPagingDefaultSize;
			// The region list written back leaves out the local placeholder region added in
			// CopyFromViewData.
			dialogData.AllAvailableGeographicalRegions = _allAvailableGeographicalRegions.GetViewDataCollection<GeographicalRegionViewData>(vm => vm != _placeholderGeographicalRegion);
			dialogData.Element = Element == null ? default(ElementViewData) : Element.GetViewData<ElementViewData>();
			dialogData.TabPositionSettings = TabPositionSettings;
		}

		/// <summary>
		/// This is a lazy iterator. It yields the dialog's own EntityId and the selected region id,
		/// skipping any that are null. So it yields zero, one or two ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (GeographicalRegionId != null)
				yield return GeographicalRegionId;
		}

		#region GeographicalRegionId

		private EntityId _geographicalRegionId;

		public EntityId GeographicalRegionId
		{
			get { return _geographicalRegionId; }
			// Unlike the other setters, this one always stores the value and reruns Validate. Only
			// the change notification depends on the comparison below.
			set
			{
				EntityId oldValue = _geographicalRegionId;
				_geographicalRegionId = value;
				Validate();
				// When both ids are null, nothing changes and no event fires. A null old id with a
				// non-null new one counts as a change. Otherwise the ids are compared with
				// EqualsIgnoreVersion.
				bool differ = (oldValue == null && _geographicalRegionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_geographicalRegionId));
				if (differ)
				{
					FirePropertyChanged("GeographicalRegionId");
				}
			}
		}

		#endregion GeographicalRegionId

		#region AllAvailableGeographicalRegions

		public ReadOnlyObservableCollection<GeographicalRegionViewModel> AllAvailableGeographicalRegions { get; private set; }

		/// <summary>
		/// When localInitialization is true, the region is constructed here and initialized with
		/// this dialog's EntityId. When it is false, ViewModelService builds the region. In both
		/// cases the new region is appended to the end of the list and returned to the caller.
		/// </summary>
		public GeographicalRegionViewModel CreateItemInAllAvailableGeographicalRegions(bool localInitialization)
		{
			GeographicalRegionViewModel GeographicalRegion;
			if (localInitialization)
			{
				GeographicalRegion = new GeographicalRegionViewModel();
				GeographicalRegion.InitNew(EntityId, this);
			}
			else
			{				
				GeographicalRegion = ViewModelService.InitViewModel<GeographicalRegionViewModel>(this);
			}

			_allAvailableGeographicalRegions.Add(this, GeographicalRegion);
			return GeographicalRegion;
		}

		/// <summary>
		/// No view model is created or released here. The item is only taken out of the list.
		/// </summary>
		public void RemoveItemFromAllAvailableGeographicalRegions(GeographicalRegionViewModel item)
		{
			_allAvailableGeographicalRegions.Remove(item);
		}		

		#endregion AllAvailableGeographicalRegions

		private void ValidateGeographicalRegionId()
		{
			string errorMessage = null;
			SetValidationError("GeographicalRegionId", errorMessage);
		}

		/// <summary>
		/// The result contains the base children, then every region including the placeholder, then
		/// the current Element field.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_allAvailableGeographicalRegions);
			children.Add(_element);
			return children;
		}

		/// <summary>
		/// Regions are appended straight to the collection, and an element is stored straight in
		/// the field. This bypasses the Element setter, so that path raises no notification and
		/// runs no Validate.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if(propertyName == "AllAvailableGeographicalRegions")
				_allAvailableGeographicalRegions.Add((GeographicalRegionViewModel)childViewModel);			
		    else if (propertyName == "Element")
                _element = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel)childViewModel;
            else
			    base.AddChild(childViewModel, propertyName);

			// The parent link is set for every child, including those handed to the base class.
			childViewModel.SetParentViewModel(this);
		}

		#region TabPositionSettings

		private string _tabPositionSettings;

		public string TabPositionSettings
		{
			get
			{
				return _tabPositionSettings;
			}
			set
			{
				if (_tabPositionSettings != value)
				{
					string oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}

		private void ValidateTabPositionSettings()
		{
			string errorMessage = null;
			SetValidationError("TabPositionSettings", errorMessage);
		}

		#endregion TabPositionSettings

		private void ValidateAllAvailableGeographicalRegions()
		{
			string errorMessage = null;
			SetValidationError("AllAvailableGeographicalRegions", errorMessage);
		}

		#region Element

		private ElementViewModel _element;

		public ElementViewModel Element
		{
			get
			{
				return _element;
			}
			// Before Validate and the notification run, a non-null new element gets this dialog as
			// its parent.
			set
			{
				if (_element != value)
				{
					_element = value;
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		private void ValidateElement()
		{
			string errorMessage = null;
			SetValidationError("Element", errorMessage);
		}

		#endregion Element

		#region IsReadOnly

		private bool _isReadOnly;

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			// This setter only raises a notification. It does not rerun Validate.
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string errorMessage = null;
			SetValidationError("IsReadOnly", errorMessage);
		}

		#endregion IsReadOnly

        #region CurrencyUnit

        private string _currencyUnit;

        public string CurrencyUnit
        {
            get
            {
                return _currencyUnit;
            }
            set
            {
                if (_currencyUnit != value)
                {
                    string oldValue = _currencyUnit;
                    _currencyUnit = value;
                    Validate();
                    FirePropertyChanged("CurrencyUnit");
                }
            }
        }

        private void ValidateCurrencyUnit()
        {
            string errorMessage = null;
            SetValidationError("CurrencyUnit", errorMessage);
        }

        #endregion CurrencyUnit

        #region DefaultFontName

        private string _defaultFontName;

        public string DefaultFontName
        {
            get
            {
                return _defaultFontName;
            }
            set
            {
                if (_defaultFontName != value)
                {
                    string oldValue = _defaultFontName;
                    _defaultFontName = value;
                    Validate();
                    FirePropertyChanged("DefaultFontName");
                }
            }
        }

        #endregion DefaultFontName

        #region DefaultFontSize

        private double? _defaultFontSize;

        public double? DefaultFontSize
        {
            get
            {
                return _defaultFontSize;
            }
            // The notification for DefaultFontSizeAsString is raised before Validate, so bindings
            // to the text form refresh on every size change.
            set
            {
                if (_defaultFontSize != value)
                {
                    double? oldValue = _defaultFontSize;
                    _defaultFontSize = value;
                    FirePropertyChanged("DefaultFontSizeAsString");
                    Validate();
                    FirePropertyChanged("DefaultFontSize");
                }
            }
        }

        /// <summary>
        /// A null size reads as "". Otherwise the text is the nullable double's ToString.
        /// </summary>
        public string DefaultFontSizeAsString
        {
            get
            {
                if (!DefaultFontSize.HasValue)
                {
                    return string.Empty;
                }

                return DefaultFontSize.ToString();
            }
            // Text that is null, blank, or not parsable by double.TryParse under the current
            // culture sets the size to null. For example, "abc" clears the size, while "14" sets
            // it to 14. The assignment goes through DefaultFontSize, so its notifications and
            // validation run.
            set
            {
                double val;
                if (!string.IsNullOrWhiteSpace(value) && double.TryParse(value, out val))
                {
                    DefaultFontSize = val;
                }
                else
                {
                    DefaultFontSize = null;
                }
            }
        }

        private void ValidateDefaultFontName()
        {
            string errorMessage = null;
            SetValidationError("DefaultFontName", errorMessage);
        }

        private void ValidateDefaultFontSize()
        {
            string errorMessage = null;
            SetValidationError("DefaultFontSize", errorMessage);
        }

        private void ValidateDefaultFontSizeAsString()
        {
            string errorMessage = null;
            SetValidationError("DefaultFontSizeAsString", errorMessage);
        }
        #endregion DefaultFontSize

        /// <summary>
        /// The result is "EUR" only when the culture name is exactly "DE". Otherwise it is "USD".
        /// When ApplicationSettings is null, the null-conditional yields null, which is not "DE",
        /// so the result is "USD".
        /// </summary>
        public string GetDefaultCurrencyUnit()
        {           
            if (ApplicationService.Application.ApplicationSettings?.CultureName == "DE")
            {
                return "EUR";
            }

            return "USD";
        }

        #region DeleteProtectionDisabled

        private bool _deleteProtectionDisabled;

        public bool DeleteProtectionDisabled
        {
            get
            {
                return _deleteProtectionDisabled;
            }
            set
            {
                if (_deleteProtectionDisabled != value)
                {
                    bool oldValue = _deleteProtectionDisabled;
                    _deleteProtectionDisabled = value;
                    Validate();
                    FirePropertyChanged("DeleteProtectionDisabled");
                }
            }
        }

        private void ValidateDeleteProtectionDisabled()
        {
            string errorMessage = null;
            SetValidationError("DeleteProtectionDisabled", errorMessage);
        }

        #endregion DeleteProtectionDisabled

        #region SourceTemplateName

        private string _sourceTemplateName;

        public string SourceTemplateName
        {
            get
            {
                return _sourceTemplateName;
            }
            set
            {
                if (_sourceTemplateName != value)
                {
                    string oldValue = _sourceTemplateName;
                    _sourceTemplateName = value;
                    Validate();
                    FirePropertyChanged("SourceTemplateName");
                }
            }
        }

        private void ValidateSourceTemplateName()
        {
            string errorMessage = null;
            SetValidationError("SourceTemplateName", errorMessage);
        }

        #endregion SourceTemplateName

        #region GridPaging

        private bool? _gridPagingIsEnabled;

        public bool? GridPagingIsEnabled
        {
            get
            {
                return _gridPagingIsEnabled;
            }
            // The GridPagingKind notification is raised first because that property is derived
            // from this flag. Then the page size is adjusted, and only after that are Validate and
            // the flag's own notification run.
            set
            {
                if (_gridPagingIsEnabled != value)
                {
                    bool? oldValue = _gridPagingIsEnabled;
                    _gridPagingIsEnabled = value;
                    FirePropertyChanged("GridPagingKind"); 

                    // Null and false both count as disabled here, because GetValueOrDefault
                    // returns false for null.
                    if (_gridPagingIsEnabled.GetValueOrDefault())
                    {
                        // The size from the last non-null assignment is restored. When that size
                        // is 0 or less, 50 is used instead. For example, setting the size to 100,
                        // then disabling, then enabling brings back 100. On a new instance,
                        // _lastGridPagingDefaultSize is 0, so the first enable gives 50.
                        GridPagingDefaultSize = (_lastGridPagingDefaultSize <= 0) ? 50L : _lastGridPagingDefaultSize; // Use last value
                    }
                    else
                    {
                        // Clearing the size leaves _lastGridPagingDefaultSize untouched, so a
                        // later enable can restore it.
                        GridPagingDefaultSize = null;                        
                    }
                    Validate();
                    FirePropertyChanged("GridPagingIsEnabled");
                }
            }
        }

        /// <summary>
        /// This holds the most recent non-null page size. Assigning null to GridPagingDefaultSize
        /// never overwrites it.
        /// </summary>
        private long _lastGridPagingDefaultSize;

        private long? _gridPagingDefaultSize;

        public long? GridPagingDefaultSize
        {
            get
            {
                return _gridPagingDefaultSize;
            }
            set
            {
                if (_gridPagingDefaultSize != value)
                {
                    long? oldValue = _gridPagingDefaultSize;
                    _gridPagingDefaultSize = value;
                    // Every non-null size is recorded, including 0 or negative values. The enable
                    // path above treats those as unset and substitutes 50.
                    if (_gridPagingDefaultSize.HasValue)
                    {
                        _lastGridPagingDefaultSize = _gridPagingDefaultSize.Value;
                    }
                    Validate();
                    FirePropertyChanged("GridPagingDefaultSize");
                }
            }
        }        

        private void ValidateGridPagingIsEnabled()
        {
            string errorMessage = null;
            SetValidationError("GridPagingIsEnabled", errorMessage);
        }

        private void ValidateGridPagingDefaultSize()
        {
            string errorMessage = null;
            SetValidationError("GridPagingDefaultSize", errorMessage);
        }

        /// <summary>
        /// Maps the nullable flag to three states: null is Default, true is Enabled, false is Disabled.
        /// The setter is the exact inverse. Any other enum value is ignored and leaves the flag
        /// unchanged.
        /// </summary>
        public GridPagingKind GridPagingKind
        {
            get
            {
                if (!GridPagingIsEnabled.HasValue)
                {
                    return GridPagingKind.Default;
                }

                if (GridPagingIsEnabled.Value)
                {
                    return GridPagingKind.Enabled;
                }

                return GridPagingKind.Disabled;
            }
            set
            {
                // Each case assigns through GridPagingIsEnabled, so choosing a kind also runs that
                // setter's page-size adjustment and notifications.
                switch (value)
                {
                    case GridPagingKind.Default:
                        GridPagingIsEnabled = null;
                        break;
                    case GridPagingKind.Enabled:
                        GridPagingIsEnabled = true;
                        break;
                    case GridPagingKind.Disabled:
                        GridPagingIsEnabled = false;
                        break;
                }
            }
        }

        #endregion GridPaging

        #region GridPagingDisplaySize

        private long _gridPagingDisplaySize;

        /// <summary>
        /// Validate covers this property, but CopyFromViewData and CopyToViewData never copy it. So
        /// its value lives only in this view model.
        /// </summary>
        public long GridPagingDisplaySize
        {
            get
            {
                return _gridPagingDisplaySize;
            }
            set
            {
                if (_gridPagingDisplaySize != value)
                {
                    long oldValue = _gridPagingDisplaySize;
                    _gridPagingDisplaySize = value;
                    Validate();
                    FirePropertyChanged("GridPagingDisplaySize");
                }
            }
        }        

        /// <summary>
        /// There is a separate error key for the derived GridPagingKind property, which is cleared
        /// on each Validate call like the others.
        /// </summary>
        private void ValidateGridPagingKind()
        {
            string errorMessage = null;
            SetValidationError("GridPagingKind", errorMessage);
        }

        private void ValidateGridPagingDisplaySize()
        {
            string errorMessage = null;
            SetValidationError("GridPagingDisplaySize", errorMessage);
        }

        #endregion GridPagingDisplaySize
    }

	#endregion ViewModel

#pragma warning restore 1591
}
