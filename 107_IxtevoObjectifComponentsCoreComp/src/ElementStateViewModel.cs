/*
 * Holds the editable state of one element: the stereotype chosen from a supplied list, the state
 * the element is in, the event to raise, and the user property values defined by the chosen
 * stereotype and its super stereotypes. CopyFromViewData fills the child collections from an
 * ElementStateViewData and remembers the loaded stereotype and state. It then derives the visible
 * property list, a starting state and a default raise event. Setting StereoTypeId repeats those
 * derivations, so the shown properties, the current state and the raise event follow the
 * selection. CopyToViewData writes the selection back and keeps only the user properties that are
 * worth saving, judged against their defaults and whether they already have an id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// The attribute ties this view model to ElementStateViewData, which CopyFromViewData and
    /// CopyToViewData cast the incoming view data to.
    /// </summary>
    [ViewModel(typeof(ElementStateViewData))]
    public class ElementStateViewModel : ValidatingViewModel
    {
        #region Fields
        private EntityId _stereoTypeId;
        private EntityId _raiseEventId;
        private StateViewModel _currentState;
        /// <summary>
        /// Set only at the end of CopyFromViewData. UpdateCurrentStateForSelectedStereoType
        /// compares it with the current selection so that switching back to the loaded stereotype
        /// restores the loaded state.
        /// </summary>
        private EntityId _originalStereoTypeId;
        /// <summary>
        /// The state the element had when loaded. It is reused instead of the initial state
        /// whenever the newly chosen initial state belongs to the same state machine.
        /// </summary>
        private StateViewModel _originalState;
        private bool _elementHasDefaultStateMachine;
        private bool _setDefaultStateMachineInitialState;
        #endregion

        /// <summary>
        /// True when the loaded view data already contained at least one user property value. It is
        /// computed once in CopyFromViewData and not updated when properties are added or removed
        /// later.
        /// </summary>
        public bool HasUserPropertyValues { get; private set; }
        private readonly ViewModelCollection<UserPropertyViewModel> _userProperties = new ViewModelCollection<UserPropertyViewModel>();
        private readonly ViewModelCollection<ElementStateStereoTypeViewModel> _availableStereoTypes = new ViewModelCollection<ElementStateStereoTypeViewModel>();
        /// <summary>
        /// Cache of every user property view model built for any stereotype since the last load.
        /// Switching to another stereotype and back reuses these entries, so values typed in
        /// earlier are kept.
        /// </summary>
        private ViewModelCollection<ViewModel> _allUserProperties = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// The list shown through AllUserProperties. It is replaced by a new instance on each
        /// rebuild rather than cleared, so bindings only see the change when "AllUserProperties" is
        /// raised.
        /// </summary>
        private ViewModelCollection<ViewModel> _allUserPropertiesForSelectedStereoType = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<InverseUserPropertyViewModel> _inverseUserProperties = new ViewModelCollection<InverseUserPropertyViewModel>();

        #region Constructor
        public ElementStateViewModel()
        {
            // Each public collection is a read-only wrapper over a private one, so callers must go
            // through the CreateItemIn and RemoveItemFrom methods to change membership.
            UserProperties = new ReadOnlyObservableCollection<UserPropertyViewModel>(_userProperties);
            AvailableStereoTypes = new ReadOnlyObservableCollection<ElementStateStereoTypeViewModel>(_availableStereoTypes);
            InverseUserProperties = new ReadOnlyObservableCollection<InverseUserPropertyViewModel>(_inverseUserProperties);
            PropertyTypesFromAvailableStereotypes = new ReadOnlyObservableCollection<PropertyTypeViewModel>(_propertyTypesFromAvailableStereotypes);
            // Only the user property collection is observed as children here; the other
            // collections are not passed to ObserveChildren.
            ObserveChildren(_userProperties);
        }
        #endregion

        #region Properties

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // A null assignment is ignored: the old id is put back. The dependent updates
                // below still run, so setting null re-derives properties, state and raise event
                // for the unchanged stereotype.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (value == null)
                {
                    _stereoTypeId = oldValue;
                }

                // The order matters: the current state must be settled before the raise event is
                // derived from its outgoing transitions.
                UpdateUserPropertyListForSelectedStereoType();
                // For an element without an EntityId the loaded state is ignored, so a new element
                // always starts from the initial state of the chosen stereotype.
                UpdateCurrentStateForSelectedStereoType(EntityId == null);
                UpdateRaiseEventIdForDefaultEventTypeId();
                FirePropertyChanged("AllUserProperties");
                SetDefaultCalculatedPropertiesEnabled();

                Validate();

                // The change is only announced when the id really differs, ignoring version. For
                // example, going from null to an id fires, while replacing an id with the same
                // entity in another version does not.
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private void SetDefaultCalculatedPropertiesEnabled()
        {
            // The per-stereotype default for calculated properties is applied only to elements
            // that have no EntityId yet; existing elements keep the loaded flag.
            if (EntityId == null && SelectedStereoType != null)
            {
                CalculatedPropertiesEnabled = SelectedStereoType.CalculatedPropertiesForAllInstancesActivated;
            }
        }

        private void UpdateCurrentStateForSelectedStereoType(bool ignoreOriginalState)
        {
            // Switching back to the stereotype that was loaded restores the loaded state instead
            // of recomputing it. This is skipped when ignoreOriginalState is true.
            if (!ignoreOriginalState && _originalStereoTypeId != null && _originalStereoTypeId == _stereoTypeId && _originalState != null)
            {
                CurrentState = _originalState;
                return;
            }

            ElementStateStereoTypeViewModel stereoType = SelectedStereoType;
            if (stereoType == null)
            {
                // With no matching stereotype in AvailableStereoTypes, CurrentState keeps whatever
                // value it had.
                return;
            }

            StateViewModel selectedState = null;
            if (stereoType.InitialState != null)
            {
                selectedState = stereoType.InitialState;
            }
            else
            {
                // When the stereotype has no initial state of its own, its comma-separated
                // hierarchy is walked from the last entry to the first. For a hierarchy "a,b,c",
                // "c" is checked before "b" and "a", and the first entry with an initial state
                // wins.
                string[] superStereoTypeIds = stereoType.HierarchicalSuperStereoTypeId.Split(',');
                for (int hierarchyLevel = superStereoTypeIds.Count() - 1; hierarchyLevel >= 0; hierarchyLevel--)
                {
                    // Entries are matched against the Id of each available stereotype. An entry
                    // with no matching stereotype is skipped.
                    ElementStateStereoTypeViewModel containingStereoType = AvailableStereoTypes.FirstOrDefault(s => s.Id == superStereoTypeIds[hierarchyLevel]);
                    if (containingStereoType != null && containingStereoType.InitialState != null)
                    {
                        selectedState = containingStereoType.InitialState;
                        break;
                    }
                }
            }

            // If there is an Initial State but not in the current Context
            if (selectedState != null && selectedState.EntityId != null && EntityId != null && EntityId.ContextId != selectedState.EntityId.ContextId)
            {
                // CurrentState is left unchanged here, so the element does not move to a state
                // from another context.
                return;
            }

            // If the original State should be kept (when opening instances), keep it and do not set to the Initial State
            if (selectedState != null && _originalState != null && selectedState.StateMachineId.EqualsIgnoreVersion(_originalState.StateMachineId))
            {
                // A state from the same state machine as the loaded one means the element is still
                // in that machine, so its loaded state is kept. If selectedState is null,
                // CurrentState becomes null in the else branch.
                CurrentState = _originalState;
            }
            else
            {
                CurrentState = selectedState;
            }
        }

        public EntityId RaiseEventId
        {
            get { return _raiseEventId; }
            set
            {
                EntityId oldValue = _raiseEventId;
                // Unlike StereoTypeId, a null value is accepted here and clears the raise event.
                _raiseEventId = value;

                Validate();

                if ((oldValue == null && _raiseEventId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_raiseEventId)))
                {
                    FirePropertyChanged("RaiseEventId");
                }
            }
        }

        public ReadOnlyObservableCollection<UserPropertyViewModel> UserProperties { get; private set; }

        /// <summary>
        /// With localInitialization the child is created and initialised here with this element's
        /// EntityId; otherwise ViewModelService builds it. Either way it is added with this view
        /// model as its parent.
        /// </summary>
        public UserPropertyViewModel CreateItemInUserProperties(bool localInitialization)
        {
            UserPropertyViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new UserPropertyViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UserPropertyViewModel>(this);
            }
            _userProperties.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromUserProperties(UserPropertyViewModel item)
        {
            _userProperties.Remove(item);
        }

        public ReadOnlyObservableCollection<ElementStateStereoTypeViewModel> AvailableStereoTypes { get; private set; }

        /// <summary>
        /// Uses the same creation pattern as CreateItemInUserProperties, for the list of
        /// stereotypes that the user can choose from.
        /// </summary>
        public ElementStateStereoTypeViewModel CreateItemInAvailableStereoTypes(bool localInitialization)
        {
            ElementStateStereoTypeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ElementStateStereoTypeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ElementStateStereoTypeViewModel>(this);
            }
            _availableStereoTypes.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromAvailableStereoTypes(ElementStateStereoTypeViewModel item)
        {
            _availableStereoTypes.Remove(item);
        }

        public StateViewModel CurrentState
        {
            get { return _currentState; }
            set
            {
                // Reference comparison means that assigning a different instance with equal
                // content still counts as a change and fires notification.
                if (!ReferenceEquals(_currentState, value))
                {
                    _currentState = value;
                    if (_currentState != null)
                    {
                        // The new state is re-parented to this view model so that it belongs to
                        // this element's child tree.
                        _currentState.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("CurrentState");
                }
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Runs every per-member validator in turn; each one records its result under the property
        /// name it covers.
        /// </summary>
        protected override void Validate()
        {
            ValidateStereoTypeId();
            ValidateRaiseEventId();
            ValidateUserProperties();
            ValidateAvailableStereoTypes();
            ValidateCurrentState();
            ValidateElementHasDefaultStateMachine();
            ValidateSetDefaultStateMachineInitialState();
            ValidateHasUserPropertyValues();
            ValidateInverseUserProperties();
            ValidateCalculatedPropertiesEnabled();
            ValidatePropertyTypesFromAvailableStereotypes();
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            // The message is always null, so this call only clears any error stored under
            // "StereoTypeId".
            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateRaiseEventId()
        {
            string errorMessage = null;
            SetValidationError("RaiseEventId", errorMessage);
        }

        private void ValidateCurrentState()
        {
            string errorMessage = null;
            SetValidationError("CurrentState", errorMessage);
        }
        #endregion

        #region Children handling
        protected override List<ViewModel> GetChildren()
        {
            // The base list is extended with every child collection and the current state. This is
            // the set of view models that the framework treats as belonging to this element.
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_userProperties.Cast<ViewModel>());
            children.AddRange(_availableStereoTypes.Cast<ViewModel>());
            children.Add(_currentState);
            children.AddRange(_inverseUserProperties.Cast<ViewModel>());
            children.AddRange(_propertyTypesFromAvailableStereotypes.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// The framework hands back children by property name. Each known name goes to its private
        /// collection, and unknown names go to the base class.
        /// </summary>
        protected override void AddChild(
            ViewModel childViewModel,
            string propertyName)
        {
            switch (propertyName)
            {
                case "UserProperties":
                    _userProperties.Add((UserPropertyViewModel)childViewModel);
                    break;
                case "AvailableStereoTypes":
                    _availableStereoTypes.Add((ElementStateStereoTypeViewModel)childViewModel);
                    break;
                case "CurrentState":
                    // The field is set directly, bypassing the CurrentState setter, so no
                    // validation or change notification happens for this path.
                    _currentState = (StateViewModel)childViewModel;
                    break;
                case "InverseUserProperties":
                    _inverseUserProperties.Add((InverseUserPropertyViewModel)childViewModel);
                    break;
                case "PropertyTypesFromAvailableStereotypes":
                    _propertyTypesFromAvailableStereotypes.Add((PropertyTypeViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Every child is parented to this view model, including those handled by the base
            // class.
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Update/Apply from/to ViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            ElementStateViewData specificViewData = (ElementStateViewData)viewData;
            
            // Assigning through the setters runs their derivations while the child collections
            // still hold their previous contents. The derivations are run again below, after the
            // collections are refreshed.
            StereoTypeId = specificViewData.StereoTypeId;
            RaiseEventId = specificViewData.RaiseEventId;
            ElementHasDefaultStateMachine = specificViewData.ElementHasDefaultStateMachine;
            SetDefaultStateMachineInitialState = specificViewData.SetDefaultStateMachineInitialState;
            CalculatedPropertiesEnabled = specificViewData.CalculatedPropertiesEnabled;

            _userProperties.CopyFromViewDataCollection(this, specificViewData.UserProperties);
            _availableStereoTypes.CopyFromViewDataCollection(this, specificViewData.AvailableStereoTypes);
            // The state view model is fetched or created through the factory with this as parent.
            // A null state in the view data clears CurrentState.
            CurrentState = specificViewData.CurrentState != null ? ViewModelFactory.GetOrCreate<StateViewModel>(this, specificViewData.CurrentState) : null;
            _inverseUserProperties.CopyFromViewDataCollection(this, specificViewData.InverseUserProperties);
            _propertyTypesFromAvailableStereotypes.CopyFromViewDataCollection(this, specificViewData.PropertyTypesFromAvailableStereotypes);

            // The originals are captured only after the setters above have run, so they reflect
            // the loaded data.
            _originalStereoTypeId = StereoTypeId;
            _originalState = CurrentState;

            HasUserPropertyValues = UserProperties.Count > 0;

            // The caches are reset so that user property view models from an earlier load are not
            // reused for the new data.
            _allUserProperties = new ViewModelCollection<ViewModel>();
            _allUserPropertiesForSelectedStereoType = new ViewModelCollection<ViewModel>();

            UpdateUserPropertyListForSelectedStereoType();
            // A loaded state is kept as it is; only an element without a state gets an initial
            // state. The loaded state is ignored for that choice because there is none.
            if (CurrentState == null)
            {
                UpdateCurrentStateForSelectedStereoType(true);
            }
            UpdateRaiseEventIdForDefaultEventTypeId();
            SetDefaultCalculatedPropertiesEnabled();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ElementStateViewData specificViewData = (ElementStateViewData)viewData;

            // The stereotype, flags, state and raise event are copied as they are; the user
            // property list is replaced by the filtered list from GetUserPropertyViewDatasForSave.
            specificViewData.StereoTypeId = StereoTypeId;
            specificViewData.CalculatedPropertiesEnabled = CalculatedPropertiesEnabled;
            specificViewData.UserProperties = _userProperties.GetViewDataCollection<UserPropertyViewData>();
            specificViewData.CurrentState = CurrentState != null ? CurrentState.GetViewData<StateViewData>() : null;
            specificViewData.UserProperties = GetUserPropertyViewDatasForSave();
            specificViewData.RaiseEventId = RaiseEventId;
            specificViewData.ElementHasDefaultStateMachine = ElementHasDefaultStateMachine;
            specificViewData.SetDefaultStateMachineInitialState = SetDefaultStateMachineInitialState;
        }
        #endregion

        #region GetObservedEntityIds

        /// <summary>
        /// Yields the element's own id, then the stereotype, then the raise event, skipping any
        /// that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (RaiseEventId != null)
            {
                yield return RaiseEventId;
            }
        }
        #endregion

        #region User Properties methods
        /// <summary>
        /// Rebuilds the visible list for the selected stereotype. It reuses a cached view model
        /// first, then an already loaded user property, and only then creates one from the property
        /// type.
        /// </summary>
        internal void UpdateUserPropertyListForSelectedStereoType()
        {
            _allUserPropertiesForSelectedStereoType = new ViewModelCollection<ViewModel>();
            foreach (PropertyTypeViewModel propertyTypeViewModel in GetPropertyTypesOfSelectedStereoType())
            {
                // Inverse reference property types do not get new view models. They appear only if
                // a matching InverseUserPropertyViewModel was loaded.
                if (propertyTypeViewModel.Type != PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY)
                {
                    UserPropertyViewModel userPropertyViewModel =
                        _allUserProperties.OfType<UserPropertyViewModel>().FirstOrDefault(u => u.PropertyTypeId == propertyTypeViewModel.EntityId);
                    if (userPropertyViewModel == null)
                    {
                        userPropertyViewModel =
                            UserProperties.FirstOrDefault(u => u.PropertyTypeId == propertyTypeViewModel.EntityId) ??
                            CreateUserPropertyViewModel(propertyTypeViewModel);
                        // A newly found or created view model goes into the cache, so the next
                        // rebuild returns the same instance with its edited values.
                        _allUserProperties.Add(userPropertyViewModel);
                    }
                    _allUserPropertiesForSelectedStereoType.Add(userPropertyViewModel);
                }
                else
                {
                    InverseUserPropertyViewModel userPropertyViewModel =
                        InverseUserProperties.FirstOrDefault(u => u.PropertyTypeId == propertyTypeViewModel.EntityId);
                    if (userPropertyViewModel != null)
                    {
                        _allUserPropertiesForSelectedStereoType.Add(userPropertyViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Property types are matched by hierarchy prefix, so inherited ones are included. For a
        /// selected hierarchy "a,b,c", a type whose parent hierarchy is "a,b" matches and one with
        /// "a,d" does not. Results are sorted by name.
        /// </summary>
        public IEnumerable<PropertyTypeViewModel> GetPropertyTypesOfSelectedStereoType()
        {
            if (SelectedStereoType == null)
            {
                return Enumerable.Empty<PropertyTypeViewModel>();
            }
            return PropertyTypesFromAvailableStereotypes.Where(pt => SelectedStereoType.HierarchicalSuperStereoTypeId.StartsWith(pt.ParentStereoTypeHierarchicalId)).OrderBy(pt => pt.Name);
        }

        public ElementStateStereoTypeViewModel SelectedStereoType
        {
            get
            {
                // Returns null when StereoTypeId is null or matches none of the available
                // stereotypes.
                return _availableStereoTypes.FirstOrDefault(s => s.EntityId == StereoTypeId);
            }
        }

        private UserPropertyViewModel CreateUserPropertyViewModel(PropertyTypeViewModel propertyTypeViewModel)
        {
            UserPropertyViewModel userPropertyViewModel = new UserPropertyViewModel();
            // No EntityId is passed, so the created property counts as new until it is saved.
            userPropertyViewModel.InitNew(null, this);
            userPropertyViewModel.SetPropertyTypeName(propertyTypeViewModel.Name);
            userPropertyViewModel.PropertyTypeId = propertyTypeViewModel.EntityId;
            userPropertyViewModel.SetPropertyTypetype(propertyTypeViewModel.Type);
            userPropertyViewModel.SetPropertyTypeIsHidden(propertyTypeViewModel.IsHidden);
            userPropertyViewModel.SetByteArrayFormat(propertyTypeViewModel.ByteArrayFormat);
            userPropertyViewModel.SetLargeTextFormat(propertyTypeViewModel.LargeTextFormat);
            userPropertyViewModel.AcceptedStereoTypeId = propertyTypeViewModel.AcceptedStereoTypeId;
            userPropertyViewModel.AcceptedStereoTypeName = propertyTypeViewModel.AcceptedStereoTypeName;
            userPropertyViewModel.AcceptedStereoTypeHierarchicalId = propertyTypeViewModel.AcceptedStereoTypeHierarchicalId;
            userPropertyViewModel.AcceptedStereoTypeHierarchy = propertyTypeViewModel.AcceptedStereoTypeHierarchy;
            DefaultPropertyViewModel defaultValue = propertyTypeViewModel.DefaultValue;
            // Default values are copied field by field; without a default the value fields keep
            // whatever InitNew leaves in them.
            if (defaultValue != null)
            {
                userPropertyViewModel.ValueAsString = defaultValue.ValueAsString;
                userPropertyViewModel.ValueAsBool = defaultValue.ValueAsBool;
                userPropertyViewModel.ValueAsLong = defaultValue.ValueAsLong;
                userPropertyViewModel.ValueAsDouble = defaultValue.ValueAsDouble;
                userPropertyViewModel.ValueAsEnumValueId = defaultValue.ValueAsEnumValueId;
                userPropertyViewModel.ValueAsReferenceId = defaultValue.ValueAsReferenceId;
            }
            // XML text and element reference properties are placed in the view model cache.
            if (userPropertyViewModel.LargeTextFormat == LargeTextFormat.XML || userPropertyViewModel.PropertyTypetype == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                // Only XML large-text and element-reference properties go into the cache; other
                // kinds of property do not.
                ViewModelCache.CacheViewModel(userPropertyViewModel);
            }
            return userPropertyViewModel;
        }

        public ReadOnlyObservableCollection<ViewModel> AllUserProperties
        {
            get
            {
                // Each read wraps the current list in a new read-only collection, so callers must
                // read the property again after a rebuild to see the change.
                return new ReadOnlyObservableCollection<ViewModel>(_allUserPropertiesForSelectedStereoType);
            }
        }

        /// <summary>
        /// Builds the list of user properties to save from the visible list only; inverse
        /// properties and properties hidden by another stereotype are not included.
        /// </summary>
        private ViewDataCollection<UserPropertyViewData> GetUserPropertyViewDatasForSave()
        {
            List<UserPropertyViewData> relevantUserProperties = new List<UserPropertyViewData>();

            foreach (UserPropertyViewModel userProperty in _allUserPropertiesForSelectedStereoType.OfType<UserPropertyViewModel>())
            {
                // Starts as true, so a property whose type is not found in
                // PropertyTypesFromAvailableStereotypes is treated as modified.
                bool isModified = true;

                PropertyTypeViewModel propertyType = PropertyTypesFromAvailableStereotypes.FirstOrDefault(p => p.EntityId.EqualsIgnoreVersion(userProperty.PropertyTypeId));
                if (propertyType != null)
                {
                    if (propertyType.Type.IsFormulaPropertyTypeType())
                    {
                        // Formula-type properties are never saved from here.
                        continue;
                    }

                    // When the type has a default, a value equal to that default counts as
                    // unchanged. For example, a numeric type with default 5 and a value of 5 gives
                    // isModified false.
                    if (propertyType.DefaultValue != null)
                    {
                        switch (propertyType.Type)
                        {
                            case PropertyTypeType.PTT_STRINGPROPERTY:
                            case PropertyTypeType.PTT_CODEPROPERTY:
                            case PropertyTypeType.PTT_LINKPROPERTY:
                                isModified = propertyType.DefaultValue.ValueAsString != userProperty.ValueAsString;
                                break;
                            case PropertyTypeType.PTT_NUMERICPROPERTY:
                                isModified = propertyType.DefaultValue.ValueAsLong != userProperty.ValueAsLong;
                                break;
                            case PropertyTypeType.PTT_DOUBLEPROPERTY:
                                isModified = propertyType.DefaultValue.ValueAsDouble != userProperty.ValueAsDouble;
                                break;
                            case PropertyTypeType.PTT_BOOLEANPROPERTY:
                                // A missing boolean is treated as false on both sides, so null and
                                // false compare as equal.
                                isModified = propertyType.DefaultValue.ValueAsBool.GetValueOrDefault() != userProperty.ValueAsBool.GetValueOrDefault();
                                break;
                            case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                                isModified = userProperty.ValueAsReferenceId != null &&
                                             (propertyType.DefaultValue.ValueAsReferenceId == null ||
                                              !propertyType.DefaultValue.ValueAsReferenceId.EqualsIgnoreVersion(userProperty.ValueAsReferenceId));
                                break;
                            case PropertyTypeType.PTT_FORMULAPROPERTY:
                                isModified = userProperty.EntityId != null;
                                break;
                            case PropertyTypeType.PTT_ENUMPROPERTY:
                                isModified = userProperty.ValueAsEnumValueId != null &&
                                             (propertyType.DefaultValue.ValueAsEnumValueId == null ||
                                              !propertyType.DefaultValue.ValueAsEnumValueId.EqualsIgnoreVersion(userProperty.ValueAsEnumValueId));
                                break;
                            case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                                // For large strings the default is not compared: any text that is
                                // not blank counts as a change.
                                isModified = !String.IsNullOrWhiteSpace(userProperty.ValueAsString);
                                break;
                            case PropertyTypeType.PTT_DATEPROPERTY:
                            case PropertyTypeType.PTT_DATETIMEPROPERTY:
                                isModified = userProperty.ValueAsDateTime != null;
                                break;
                            case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                                isModified = userProperty.ValueAsByteArray != null;
                                break;
                        }
                    }
                    else
                    {
                        // Without a default, a value counts as modified when it differs from
                        // empty: a non-empty string, a non-zero number, a true boolean, or any set
                        // reference, enum, date or byte array.
                        switch (propertyType.Type)
                        {
                            case PropertyTypeType.PTT_STRINGPROPERTY:
                            case PropertyTypeType.PTT_CODEPROPERTY:
                            case PropertyTypeType.PTT_LINKPROPERTY:
                                isModified = !String.IsNullOrEmpty(userProperty.ValueAsString);
                                break;
                            case PropertyTypeType.PTT_NUMERICPROPERTY:
                                isModified = userProperty.ValueAsLong != 0;
                                break;
                            case PropertyTypeType.PTT_DOUBLEPROPERTY:
                                isModified = userProperty.ValueAsDouble != 0;
                                break;
                            case PropertyTypeType.PTT_BOOLEANPROPERTY:
                                isModified = userProperty.ValueAsBool != false;
                                break;
                            case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                                isModified = userProperty.ValueAsReferenceId != null;
                                break;
                            case PropertyTypeType.PTT_FORMULAPROPERTY:
                                isModified = userProperty.EntityId != null;
                                break;
                            case PropertyTypeType.PTT_ENUMPROPERTY:
                                isModified = userProperty.ValueAsEnumValueId != null;
                                break;
                            case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                                isModified = !String.IsNullOrWhiteSpace(userProperty.ValueAsString);
                                break;
                            case PropertyTypeType.PTT_DATEPROPERTY:
                            case PropertyTypeType.PTT_DATETIMEPROPERTY:
                                isModified = userProperty.ValueAsDateTime != null;
                                break;
                            case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                                isModified = userProperty.ValueAsByteArray != null;
                                break;
                        }
                    }
                }

                // References and dates are saved only when they carry a value. Other kinds are
                // also saved when they already have an EntityId, so a stored value that was reset
                // to its default is still written out.
                switch (propertyType.Type)
                {
                    case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    case PropertyTypeType.PTT_DATEPROPERTY:
                    case PropertyTypeType.PTT_DATETIMEPROPERTY:
                        if (isModified)
                        {
                            relevantUserProperties.Add(userProperty.GetViewData<UserPropertyViewData>());
                        }
                        break;
                    default:
                        if (isModified || userProperty.EntityId != null)
                        {
                            relevantUserProperties.Add(userProperty.GetViewData<UserPropertyViewData>());                            
                        }
                        break;
                }
            }

            return new ViewDataCollection<UserPropertyViewData>(relevantUserProperties);
        }

        /// <summary>
        /// Sets the Raise Event of Current State to the Default Event if the RaiseEvent is not existing in transitions of Current State
        /// </summary>
        private void UpdateRaiseEventIdForDefaultEventTypeId()
        {
            // Without a current state there are no transitions to check, so RaiseEventId keeps its
            // value.
            if (CurrentState == null)
            {
                return;
            }

            // An event is kept only if some outgoing transition uses it, ignoring version.
            // Otherwise the state's default event is used if some transition uses that; if none
            // does, the raise event is cleared.
            if (RaiseEventId == null || !CurrentState.OutgoingTransitions.Any(transition => RaiseEventId.EqualsIgnoreVersion(transition.EventTypeId)))
            {
                // The assignment goes through the RaiseEventId setter, so validation and change
                // notification happen here too.
                RaiseEventId = CurrentState.OutgoingTransitions.Any(transition => transition.EventTypeId != null &&
                                                                                  transition.EventTypeId.EqualsIgnoreVersion(CurrentState.DefaultEventTypeId))
                                   ? CurrentState.DefaultEventTypeId
                                   : null;
            }
        }

        public bool ElementHasDefaultStateMachine
        {
            get { return _elementHasDefaultStateMachine; }
            set
            {
                // The setter only validates and notifies when the flag actually changes.
                if (_elementHasDefaultStateMachine != value)
                {
                    _elementHasDefaultStateMachine = value;

                    Validate();

                    FirePropertyChanged("ElementHasDefaultStateMachine");
                }
            }
        }

        public bool SetDefaultStateMachineInitialState
        {
            get { return _setDefaultStateMachineInitialState; }
            set
            {
                if (_setDefaultStateMachineInitialState != value)
                {
                    _setDefaultStateMachineInitialState = value;

                    Validate();

                    FirePropertyChanged("SetDefaultStateMachineInitialState");
                }
            }
        }

        private void ValidateElementHasDefaultStateMachine()
        {
            string errorMessage = null;
            SetValidationError("ElementHasDefaultStateMachine", errorMessage);
        }

        private void ValidateSetDefaultStateMachineInitialState()
        {
            string errorMessage = null;
            SetValidationError("SetDefaultStateMachineInitialState", errorMessage);
        }

        /// <summary>
        /// Removes the property from the cache, the visible list and the loaded list. This stops a
        /// rebuild from bringing it back and keeps it out of the next save.
        /// </summary>
        internal void RemoveUserProperty(UserPropertyViewModel userPropertyViewModel)
        {
            if (userPropertyViewModel == null)
            {
                return;
            }
            _allUserProperties.Remove(userPropertyViewModel);
            _allUserPropertiesForSelectedStereoType.Remove(userPropertyViewModel);
            _userProperties.Remove(userPropertyViewModel);
        }

        private void ValidateUserProperties()
        {
            string errorMessage = null;
            SetValidationError("UserProperties", errorMessage);
        }

        private void ValidateAvailableStereoTypes()
        {
            string errorMessage = null;
            SetValidationError("AvailableStereoTypes", errorMessage);
        }
        private void ValidateHasUserPropertyValues()
        {
            string errorMessage = null;
            SetValidationError("HasUserPropertyValues", errorMessage);
        }

        public ReadOnlyObservableCollection<InverseUserPropertyViewModel> InverseUserProperties { get; private set; }

        /// <summary>
        /// Uses the same creation pattern as the other collections, for loaded inverse reference
        /// properties.
        /// </summary>
        public InverseUserPropertyViewModel CreateItemInInverseUserProperties(bool localInitialization)
        {
            InverseUserPropertyViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new InverseUserPropertyViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<InverseUserPropertyViewModel>(this);
            }
            _inverseUserProperties.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromInverseUserProperties(InverseUserPropertyViewModel item)
        {
            _inverseUserProperties.Remove(item);
        }
        private void ValidateInverseUserProperties()
        {
            string errorMessage = null;
            SetValidationError("InverseUserProperties", errorMessage);
        }

        public bool CalculatedPropertiesEnabled
        {
            get
            {
                return _calculatedPropertiesEnabled;
            }
            set
            {
                if (_calculatedPropertiesEnabled != value)
                {
                    _calculatedPropertiesEnabled = value;

                    // "AllUserProperties" is raised before validation so that views refresh the
                    // property list when calculated properties are switched.
                    FirePropertyChanged("AllUserProperties");

                    Validate();

                    FirePropertyChanged("CalculatedPropertiesEnabled");
                }
            }
        }
        private void ValidateCalculatedPropertiesEnabled()
        {
            string errorMessage = null;
            SetValidationError("CalculatedPropertiesEnabled", errorMessage);
        }
        #endregion

        /// <summary>
        /// Returns IsValid unchanged; GetChildren is what makes the child view models part of this
        /// element's tree.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return IsValid;
            }
        }

        private bool _calculatedPropertiesEnabled;
        public ReadOnlyObservableCollection<PropertyTypeViewModel> PropertyTypesFromAvailableStereotypes
        {
            get; private set;
        }
        /// <summary>
        /// Holds the property types of all available stereotypes.
        /// GetPropertyTypesOfSelectedStereoType filters them by hierarchy, and the save filter
        /// looks up defaults in them.
        /// </summary>
        private readonly ViewModelCollection<PropertyTypeViewModel> _propertyTypesFromAvailableStereotypes =
            new ViewModelCollection<PropertyTypeViewModel>();

        /// <summary>
        /// Uses the same creation pattern as the other collections, for property types supplied
        /// with the element.
        /// </summary>
        public PropertyTypeViewModel CreateItemInPropertyTypesFromAvailableStereotypes(bool localInitialization)
        {
            PropertyTypeViewModel propertyType;
            if (localInitialization)
            {
                propertyType = new PropertyTypeViewModel();
                propertyType.InitNew(this.EntityId, this);
            }
            else
            {
                propertyType = ViewModelService.InitViewModel<PropertyTypeViewModel>(this);
            }
            this._propertyTypesFromAvailableStereotypes.Add(this, propertyType);
            return propertyType;
        }
        public void RemoveItemFromPropertyTypesFromAvailableStereotypes(PropertyTypeViewModel item)
        {
            this._propertyTypesFromAvailableStereotypes.Remove(item);
        }
        private void ValidatePropertyTypesFromAvailableStereotypes()
        {
            string errorMessage = null;
            this.SetValidationError("PropertyTypesFromAvailableStereotypes", errorMessage);
        }
        /// <summary>
        /// Gets the selected ElementStateStereoType.
        /// </summary>
        public ElementStateStereoTypeViewModel GetSelectedStereoType()
        {
            if (StereoTypeId == null)
            {
                return null;
            }
            // Unlike SelectedStereoType, this uses First, so it throws when StereoTypeId is set
            // but no available stereotype has that EntityId.
            return this.AvailableStereoTypes.First(st => st.EntityId == StereoTypeId);
        }
    }
}
