/*
 * Holds the settings of a formula that counts elements: a recursion flag and three child lists
 * (stereotypes, states and property types), each with a selected item. The lists live in private
 * ViewModelCollections and are exposed only through read-only wrappers built in the constructor.
 * Items therefore enter through CreateItemIn..., AddChild or CopyFromViewData and leave through
 * RemoveItemFrom.... CopyFromViewData and CopyToViewData move the state to and from view data.
 * AppendConfigurationToXml turns the current lists into a
 * CountElementsFormulaPropertyConfiguration written under a given XML element. The only rule that
 * can fail validation is that at least one stereotype must be present.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.FormulaPropertyServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Viewmodel for FormulaConfigurationContentViewData : CountElementsFormulaPropertyTypeConfiguration
    /// </summary>
    [ViewModel(typeof(CountElementsFormulaPropertyTypeConfigurationViewData))]
    public class CountElementsFormulaPropertyTypeConfigurationViewModel : FormulaConfigurationContentViewModel
    {
        private bool _countRecursive;

        /// <summary>
        /// Backing stores for the three lists. They are created with the object and never
        /// reassigned in this class, so the read-only wrappers keep pointing at them.
        /// </summary>
        private ViewModelCollection<CountElementsConfigurationStereoTypeViewModel> _stereoTypes =
            new ViewModelCollection<CountElementsConfigurationStereoTypeViewModel>();

        private ViewModelCollection<CountElementsConfigurationStateViewModel> _states =
            new ViewModelCollection<CountElementsConfigurationStateViewModel>();

        private ViewModelCollection<CountElementsConfigurationPropertyTypeViewModel> _propertyTypes =
            new ViewModelCollection<CountElementsConfigurationPropertyTypeViewModel>();

        private CountElementsConfigurationStereoTypeViewModel _selectedStereoType;

        private CountElementsConfigurationStateViewModel _selectedState;

        private CountElementsConfigurationPropertyTypeViewModel _selectedPropertyType;

        /// <summary>
        /// ctor
        /// </summary>
        public CountElementsFormulaPropertyTypeConfigurationViewModel()
        {
            // ReadOnlyObservableCollection forwards change notifications from the wrapped
            // collection. Bound views therefore see adds and removes, while callers cannot change
            // the list through these properties.
            StereoTypes = new ReadOnlyObservableCollection<CountElementsConfigurationStereoTypeViewModel>(
                _stereoTypes);
            States = new ReadOnlyObservableCollection<CountElementsConfigurationStateViewModel>(
                _states);
            PropertyTypes = new ReadOnlyObservableCollection<CountElementsConfigurationPropertyTypeViewModel>(
                _propertyTypes);
        }

        protected override void Validate()
        {
            // Base checks run first, then this class's own; of these, only ValidateStereoTypes can
            // produce an error.
            base.Validate();
            ValidateCountRecursive();
            ValidateStereoTypes();
            ValidateStates();
            ValidatePropertyTypes();
            ValidateSelectedStereoType();
            ValidateSelectedState();
            ValidateSelectedPropertyType();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The base copy runs first so that base state is in place before the derived flag and
            // lists are filled.
            base.CopyFromViewData(viewData);
            var data = (CountElementsFormulaPropertyTypeConfigurationViewData)viewData;
            CountRecursive = data.CountRecursive;
            // Each child collection is filled from its view data collection, with this model
            // passed as owner.
            _stereoTypes.CopyFromViewDataCollection(this, data.StereoTypes);
            _states.CopyFromViewDataCollection(this, data.States);
            _propertyTypes.CopyFromViewDataCollection(this, data.PropertyTypes);

            // The handler is attached only after the lists are filled, so on a first call the fill
            // itself does not trigger it. Only the stereotype list is watched; changes to States
            // or PropertyTypes do not revalidate through this path.
            _stereoTypes.CollectionChanged += _stereoTypes_CollectionChanged;

            // One final pass covers the loaded lists; for example, an empty stereotype list in the
            // data sets the StereoTypesEmpty error at once.
            Validate();
        }

        private void _stereoTypes_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Revalidating on each list change keeps the empty-list error current: removing the
            // last stereotype sets it, and adding one clears it.
            Validate();
            FirePropertyChanged("StereoTypes");
        }

        public void SortStereoTypes()
        {
            // An empty list is left alone; otherwise items are ordered by Name, so C, A, B becomes
            // A, B, C.
            if (_stereoTypes.Any())
            {
                _stereoTypes.Sort(s => s.Name);
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            var data = (CountElementsFormulaPropertyTypeConfigurationViewData)viewData;
            data.CountRecursive = CountRecursive;
            // Each list is converted to its view data collection. The three selections are not
            // written to the view data.
            data.StereoTypes = _stereoTypes.GetViewDataCollection<CountElementsConfigurationStereoTypeViewData>();
            data.States = _states.GetViewDataCollection<CountElementsConfigurationStateViewData>();
            data.PropertyTypes = _propertyTypes.GetViewDataCollection<CountElementsConfigurationPropertyTypeViewData>();
        }

        /// <summary>
        /// Constructs the observed entity ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The model's own EntityId comes first, then every id the base reports.
            if (this.EntityId != null)
                yield return this.EntityId;

            foreach (var entityId in base.GetObservedEntityIds())
            {
                yield return entityId;
            }
        }

        /// <summary>
        /// Gets or sets the CountRecursive value.
        /// </summary>
        public bool CountRecursive
        {
            get
            {
                return _countRecursive;
            }

            set
            {
                if (_countRecursive != value)
                {
                    _countRecursive = value;
                    Validate();
                    this.FirePropertyChanged("CountRecursive");
                }
            }
        }

        private void ValidateCountRecursive()
        {
            string validateCountRecursiveError = null;
            SetValidationError("CountRecursive", validateCountRecursiveError);
        }

        /// <summary>
        /// Gets the StereoTypes value.
        /// </summary>
        public ReadOnlyObservableCollection<CountElementsConfigurationStereoTypeViewModel> StereoTypes { get; private set; }

        /// <summary>
        /// Creates a new instance of ConfigurationStereoType for the current view model.
        /// </summary>
        public CountElementsConfigurationStereoTypeViewModel CreateItemInStereoTypes(bool localInitialization)
        {
            CountElementsConfigurationStereoTypeViewModel item;
            // When localInitialization is true, the item is built here and initialised with this
            // model's EntityId and this model as parent; otherwise ViewModelService creates it
            // with this model as parent.
            if (localInitialization)
            {
                item = new CountElementsConfigurationStereoTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CountElementsConfigurationStereoTypeViewModel>(this);
            }

            // The item is added with this model as owner and returned so the caller can fill it
            // in.
            _stereoTypes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the StereoTypes collection.
        /// </summary>
        public void RemoveItemFromStereoTypes(CountElementsConfigurationStereoTypeViewModel item)
        {
            // Once the handler from CopyFromViewData is attached, removing the last stereotype
            // leaves the list empty and so sets the StereoTypesEmpty error.
            _stereoTypes.Remove(item);
        }

        /// <summary>
        /// Gets the States value.
        /// </summary>
        public ReadOnlyObservableCollection<CountElementsConfigurationStateViewModel> States { get; private set; }

        /// <summary>
        /// Creates a new instance of ConfigurationState for the current view model.
        /// </summary>
        public CountElementsConfigurationStateViewModel CreateItemInStates(bool localInitialization)
        {
            CountElementsConfigurationStateViewModel item;
            if (localInitialization)
            {
                item = new CountElementsConfigurationStateViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CountElementsConfigurationStateViewModel>(this);
            }

            _states.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the States collection.
        /// </summary>
        public void RemoveItemFromStates(CountElementsConfigurationStateViewModel item)
        {
            _states.Remove(item);
        }

        /// <summary>
        /// Gets the PropertyTypes value.
        /// </summary>
        public ReadOnlyObservableCollection<CountElementsConfigurationPropertyTypeViewModel> PropertyTypes { get; private set; }

        private void ValidateStereoTypes()
        {
            string validateStereoTypesError = null;
            // An empty or null stereotype list produces the localized StereoTypesEmpty message; a
            // list with any item clears the error.
            if (_stereoTypes == null || !_stereoTypes.Any())
            {
                validateStereoTypesError = LocalizationService.Localize("CountElementsFormulaDialog_Validate_StereoTypesEmpty");
            }

            SetValidationError("StereoTypes", validateStereoTypesError);
        }

        /// <summary>
        /// Creates a new instance of ConfigurationPropertyType for the current view model.
        /// </summary>
        public CountElementsConfigurationPropertyTypeViewModel CreateItemInPropertyTypes(bool localInitialization)
        {
            CountElementsConfigurationPropertyTypeViewModel item;
            if (localInitialization)
            {
                item = new CountElementsConfigurationPropertyTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CountElementsConfigurationPropertyTypeViewModel>(this);
            }

            _propertyTypes.Add(this, item);
            return item;
        }

        private void ValidateStates()
        {
            string validateStatesError = null;

            // States may be empty; the error stored under this name is always cleared.
            SetValidationError("States", validateStatesError);
        }

        /// <summary>
        /// Removes an item from the PropertyTypes collection.
        /// </summary>
        public void RemoveItemFromPropertyTypes(CountElementsConfigurationPropertyTypeViewModel item)
        {
            _propertyTypes.Remove(item);
        }

        private void ValidatePropertyTypes()
        {
            string validatePropertyTypesError = null;

            // Property types may be empty too; their error is always cleared.
            SetValidationError("PropertyTypes", validatePropertyTypesError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Children follow the base children, in the order stereotypes, states, property types.
            children.AddRange(_stereoTypes.Cast<ViewModel>());
            children.AddRange(_states.Cast<ViewModel>());
            children.AddRange(_propertyTypes.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Picks the list by property name. These adds use the single-argument Add, and the
            // parent link below is set in every branch, including the base one.
            if (propertyName == "StereoTypes")
            {
                _stereoTypes.Add((CountElementsConfigurationStereoTypeViewModel)childViewModel);
            }
            else if (propertyName == "States")
            {
                _states.Add((CountElementsConfigurationStateViewModel)childViewModel);
            }
            else if (propertyName == "PropertyTypes")
            {
                _propertyTypes.Add((CountElementsConfigurationPropertyTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void AppendConfigurationToXml(System.Xml.Linq.XElement parentElement)
        {
            // Built from the read-only views at call time. ToDictionary throws ArgumentException
            // if two stereotypes or two property types share a Name. Example: stereotypes A
            // (Hierarchical true) and B (false) give {A: true, B: false}, and states X and Y give
            // the name list [X, Y].
            var configuration = new CountElementsFormulaPropertyConfiguration
            {
                StereoTypesWithRecursiveFlag = StereoTypes.ToDictionary(s => s.Name, s => s.Hierarchical),
                StateNames = States.Select(s => s.Name).ToList(),
                FilterPropertyTypeValues = PropertyTypes.ToDictionary(p => p.Name, p => p.SelectedValues),
                CountRecursive = this.CountRecursive
            };

            // The configuration object writes itself under the given parent element.
            configuration.AppendToXmlElement(parentElement);
        }

        /// <summary>
        /// Gets or sets the SelectedStereoType value.
        /// </summary>
        public CountElementsConfigurationStereoTypeViewModel SelectedStereoType
        {
            get
            {
                return _selectedStereoType;
            }

            set
            {
                // Compared by reference; every change revalidates the whole model before
                // notifying.
                if (_selectedStereoType != value)
                {
                    _selectedStereoType = value;
                    Validate();
                    this.FirePropertyChanged("SelectedStereoType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the SelectedState value.
        /// </summary>
        public CountElementsConfigurationStateViewModel SelectedState
        {
            get
            {
                return _selectedState;
            }

            set
            {
                if (_selectedState != value)
                {
                    _selectedState = value;
                    Validate();
                    this.FirePropertyChanged("SelectedState");
                }
            }
        }

        /// <summary>
        /// Gets or sets the SelectedPropertyType value.
        /// </summary>
        public CountElementsConfigurationPropertyTypeViewModel SelectedPropertyType
        {
            get
            {
                return _selectedPropertyType;
            }

            set
            {
                if (_selectedPropertyType != value)
                {
                    _selectedPropertyType = value;
                    Validate();
                    this.FirePropertyChanged("SelectedPropertyType");
                }
            }
        }

        /// <summary>
        /// Selections carry no rule; the three selection checks always clear their errors.
        /// </summary>
        private void ValidateSelectedStereoType()
        {
            string validateSelectedStereoTypeError = null;
            SetValidationError("SelectedStereoType", validateSelectedStereoTypeError);
        }

        private void ValidateSelectedState()
        {
            string validateSelectedStateError = null;
            SetValidationError("SelectedState", validateSelectedStateError);
        }

        private void ValidateSelectedPropertyType()
        {
            string validateSelectedPropertyTypeError = null;
            SetValidationError("SelectedPropertyType", validateSelectedPropertyTypeError);
        }
    }
}
