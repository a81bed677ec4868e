/*
 * Holds the editable state of one element for the view: its stereotype id, a calculated-properties
 * flag, and child collections of user properties, available stereotypes and inverse user
 * properties, copied in from and out to an ElementViewData. Choosing a stereotype rebuilds a
 * per-stereotype list that pairs each property type of the selected stereotype with an existing
 * user property, or with a new one pre-filled from the type's default value. Inverse-reference
 * types are paired only with inverse user properties that already exist. On save, formula types
 * are skipped and other user properties of the selected stereotype are written out only when they
 * differ from their default, hold a value, or already have an EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// CopyFromViewData and CopyToViewData cast the ViewData they receive to ElementViewData, so it
    /// must be of that type.
    /// </summary>
    [ViewModel(typeof(ElementViewData))]
    public class ElementViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing field for StereoTypeId; once it is non-null the setter never sets it back to
        /// null, because a null value restores the old one.
        /// </summary>
        private EntityId _stereoTypeId;

        /// <summary>
        /// Property used by <see cref="ElementViewModel"/> and <see cref="ElementStereoTypeViewModel"/> when validating UserProperties
        /// Indicates that this ElementViewModel has UserProperty values for which an IUserPropertyDetailViewModel must be shown
        /// </summary>
        public bool HasUserPropertyValues { get; private set; }

        /// <summary>
        /// Flag that can be used by ZeroFiveImporter to patch the UserProperties.
        /// When ZeroFiveImporter imports SOA information it always saves back the full list of UserProperties. However user may have changed only StereoType from say, "Recommendation" to "FMEA". In that case calling Save with IsUserPropertyChanged false will prevent patching of UserProperties in Database.
        /// Since we also set IsUserPropertyChanged true in case UserProperty are patched in ZFI GUI, we don't break any other functionality.
        /// </summary>
        public bool IsUserPropertyChanged { get; set; }


        /// <summary>
        /// Backing field for CalculatedPropertiesEnabled; for a new element (null EntityId) it is
        /// seeded from the selected stereotype by SetDefaultCalculatedPropertiesEnabled.
        /// </summary>
        private bool _calculatedPropertiesEnabled;

        /// <summary>
        /// Mutable stores behind the read-only UserProperties and AvailableStereoTypes views built
        /// in the constructor; they change through the Create/Remove methods, AddChild and
        /// CopyFromViewData.
        /// </summary>
        private ViewModelCollection<UserPropertyViewModel> _userProperties = new ViewModelCollection<UserPropertyViewModel>();
        private ViewModelCollection<ElementStereoTypeViewModel> _availableStereoTypes = new ViewModelCollection<ElementStereoTypeViewModel>();

        /// <summary>
        /// Cache of every user property view model that has been paired with a property type,
        /// across all stereotypes selected so far; it is searched first when the per-stereotype
        /// list is rebuilt, so values entered under one stereotype are reused after switching away
        /// and back. CopyFromViewData empties it.
        /// </summary>
        private ViewModelCollection<ViewModel> _allUserProperties = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// The user properties and matching inverse user properties of the selected stereotype, in
        /// that stereotype's property type order; it is replaced on each rebuild, exposed through
        /// AllUserProperties and read when saving.
        /// </summary>
        private ViewModelCollection<ViewModel> _allUserPropertiesForSelectedStereoType = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Readonly and never replaced, so the InverseUserProperties wrapper built in the
        /// constructor stays bound to it.
        /// </summary>
        private readonly ViewModelCollection<InverseUserPropertyViewModel> _inverseUserProperties =
            new ViewModelCollection<InverseUserPropertyViewModel>();

        public ElementViewModel()
        {
            // These wrappers are created once over the backing collections, so they follow later
            // adds and removes; the two per-stereotype lists are replaced instead, which is why
            // AllUserProperties builds a new wrapper on every get.
            UserProperties = new ReadOnlyObservableCollection<UserPropertyViewModel>(_userProperties);
            AvailableStereoTypes = new ReadOnlyObservableCollection<ElementStereoTypeViewModel>(_availableStereoTypes);
            InverseUserProperties = new ReadOnlyObservableCollection<InverseUserPropertyViewModel>(_inverseUserProperties);

            // Only the user properties collection is passed to ObserveChildren; stereotypes and
            // inverse user properties are not.
            ObserveChildren(_userProperties);
        }

        /// <summary>
        /// Id of the Element's StereoType, i.e., the Id of an <see cref="ElementStereoTypeViewModel"/>
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // The previous id is kept to restore it on null and to decide below whether a
                // change notification is due.
                var oldValue = _stereoTypeId;

                _stereoTypeId = value;

                // A null value is undone, so an element that has an id keeps it, and one that
                // starts with null stays null.
                if (value == null)
                {
                    // this is added so that in the GUI the "null" is not shown in an empty ElementStereoType node, but rather "<Default>"
                    _stereoTypeId = oldValue;
                }

                // The rebuild and the dependent notifications run on every set, even for a null or
                // unchanged value, so AllUserProperties is refreshed even when no StereoTypeId
                // change is announced.
                UpdateUserPropertyListForSelectedStereoType();
                FirePropertyChanged(nameof(AllUserProperties));
                SetDefaultCalculatedPropertiesEnabled();

                Validate();

                // A StereoTypeId change is announced only when the id goes from null to non-null
                // or to an id that differs ignoring version; setting the same id with another
                // version announces nothing.
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>Set in <see cref="StereoTypeId"/></summary>
        private void SetDefaultCalculatedPropertiesEnabled()
        {
            // Only a new element (no EntityId yet) takes its default from the stereotype; an
            // existing element, or one whose StereoTypeId matches no available stereotype, keeps
            // its current value.
            if (EntityId == null && SelectedStereoType != null)
            {
                CalculatedPropertiesEnabled = SelectedStereoType.CalculatedPropertiesForAllInstancesActivated;
            }
        }

        public ReadOnlyObservableCollection<UserPropertyViewModel> UserProperties { get; private set; }

        /// <summary>
        /// Since this method is called from viewmodels that warrent that when their instances are asked,
        /// they must first initialize the "UserProperty"-field with default user properties.
        /// </summary>
        public UserPropertyViewModel CreateItemInUserProperties(bool localInitialization)
        {
            // With localInitialization the child is built here with this element's EntityId as
            // owner; otherwise the view model service initializes it.
            UserPropertyViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new UserPropertyViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UserPropertyViewModel>(this, 0);
            }
            // The new item appears in UserProperties, but it reaches AllUserProperties only when
            // UpdateUserPropertyListForSelectedStereoType runs again and finds it by
            // PropertyTypeId.
            _userProperties.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromUserProperties(UserPropertyViewModel item)
        {
            // Removes only from UserProperties; the item stays in the cache and in
            // AllUserProperties if present there, unlike RemoveUserProperty, which clears all
            // three lists.
            _userProperties.Remove(item);
        }

        public ReadOnlyObservableCollection<ElementStereoTypeViewModel> AvailableStereoTypes { get; private set; }

        public ElementStereoTypeViewModel CreateItemInAvailableStereoTypes(bool localInitialization)
        {
            // A stereotype added here becomes SelectedStereoType once its EntityId equals
            // StereoTypeId, but the per-stereotype list is not rebuilt by this method.
            ElementStereoTypeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ElementStereoTypeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ElementStereoTypeViewModel>(this, 0);
            }
            _availableStereoTypes.Add(this, viewModel);

            return viewModel;
        }

        /// <summary>
        /// Runs every per-property check; each check shown here sets a null error, so none of them
        /// records an error on its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsUserPropertyChanged();
            ValidateStereoTypeId();
            ValidateUserProperties();
            ValidateAvailableStereoTypes();
            ValidateHasUserPropertyValues();
            ValidateInverseUserProperties();
            ValidateCalculatedPropertiesEnabled();
        }

        /// <summary>
        /// Plain base validity, without the child dialog propagation that IsValid performs.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid;

        /// <summary>
        /// Replacement for IsValid  that takes also data from child dialogs into account.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Child dialog validation is pushed into this view model before the base result is
                // read, so every read of IsValid repeats the propagation.
                PropagateDialogValidation();

                return base.IsValid;
            }
        }

        private void ValidateStereoTypeId()
        {
            string error = null; // we show available stereo types with empty string in the combobox and it does not mean that the Element is invalid
            SetValidationError(nameof(StereoTypeId), error);
        }

        protected override List<ViewModel> GetChildren()
        {
            // All three child collections are appended after the base children; user properties
            // created only for AllUserProperties are not included unless they are also in
            // UserProperties.
            var children = base.GetChildren();

            children.AddRange(_userProperties.Cast<ViewModel>());
            children.AddRange(_availableStereoTypes.Cast<ViewModel>());
            children.AddRange(_inverseUserProperties.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child by the property name it belongs to; a child of the wrong type for a
            // matched name throws InvalidCastException.
            if (propertyName == nameof(UserProperties))
            {
                _userProperties.Add((UserPropertyViewModel)childViewModel);
            }
            else if (propertyName == nameof(AvailableStereoTypes))
            {
                _availableStereoTypes.Add((ElementStereoTypeViewModel)childViewModel);
            }
            else if (propertyName == nameof(InverseUserProperties))
            {
                _inverseUserProperties.Add((InverseUserPropertyViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every branch, including the base one, ends with this view model set as the child's
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var elementViewData = (ElementViewData)viewData;

            // The StereoTypeId setter runs here and rebuilds the per-stereotype list against the
            // old child collections; the list is rebuilt again below once the collections are
            // copied and the caches cleared. A null id in the view data leaves the current id in
            // place.
            StereoTypeId = elementViewData.StereoTypeId;
            CalculatedPropertiesEnabled = elementViewData.CalculatedPropertiesEnabled;

            _userProperties.CopyFromViewDataCollection(this, elementViewData.UserProperties);
            _availableStereoTypes.CopyFromViewDataCollection(this, elementViewData.AvailableStereoTypes);
            _inverseUserProperties.CopyFromViewDataCollection(this, elementViewData.InverseUserProperties);

            // True only when the loaded element had stored user properties; defaults created later
            // do not change it.
            HasUserPropertyValues = UserProperties.Count > 0;

            // Both caches are dropped so view models from an earlier load are not reused for the
            // newly copied values.
            _allUserProperties = new ViewModelCollection<ViewModel>();
            _allUserPropertiesForSelectedStereoType = new ViewModelCollection<ViewModel>();

            UpdateUserPropertyListForSelectedStereoType();

            // For a new element this can override the CalculatedPropertiesEnabled value just
            // copied from the view data.
            SetDefaultCalculatedPropertiesEnabled();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var elementViewData = (ElementViewData)viewData;

            elementViewData.StereoTypeId = StereoTypeId;
            elementViewData.CalculatedPropertiesEnabled = CalculatedPropertiesEnabled;
            elementViewData.UserProperties = _userProperties.GetViewDataCollection<UserPropertyViewData>();

            // UserProperties ends up holding the filtered per-stereotype list built for saving.
            elementViewData.UserProperties = GetUserPropertyViewDatasForSave();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids, the element's own and its stereotype's, skipping
            // whichever is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>Prepares userproperties to be saved. Called from <see cref="CopyToViewData"/></summary>
        private ViewDataCollection<UserPropertyViewData> GetUserPropertyViewDatasForSave()
        {
            // Here isValidValue means the value is worth saving: for most types it differs from
            // the property type's default, or it is non-empty when there is no default.
            var viewDatas = new List<UserPropertyViewData>();
            // OfType keeps only user properties, so inverse user properties in the same list are
            // never saved from here.
            foreach (UserPropertyViewModel userPropertyViewModel in _allUserPropertiesForSelectedStereoType.OfType<UserPropertyViewModel>())
            {
                // Starts true, so a property whose type is not found, or whose kind has no case
                // below, counts as worth saving.
                var isValidValue = true;

                // The property type is matched ignoring version.
                var propertyTypeViewModel = GetPropertyTypesOfSelectedStereoType()
                    .FirstOrDefault(p => p.EntityId.EqualsIgnoreVersion(userPropertyViewModel.PropertyTypeId));

                if (propertyTypeViewModel != null)
                {
                    // Formula properties are skipped entirely and never reach the saved list.
                    if (propertyTypeViewModel.Type.IsFormulaPropertyTypeType())
                    {
                        continue;
                    }

                    // With a default, a value is kept when it differs from it; for example, a
                    // numeric type with default 5 drops a user value of 5 and keeps 7.
                    if (propertyTypeViewModel.DefaultValue != null)
                    {
                        switch (propertyTypeViewModel.Type)
                        {
                            case PropertyTypeType.PTT_STRINGPROPERTY:
                            case PropertyTypeType.PTT_CODEPROPERTY:
                            case PropertyTypeType.PTT_LINKPROPERTY:
                                isValidValue = propertyTypeViewModel.DefaultValue.ValueAsString != userPropertyViewModel.ValueAsString;
                                break;
                            case PropertyTypeType.PTT_NUMERICPROPERTY:
                                isValidValue = propertyTypeViewModel.DefaultValue.ValueAsLong != userPropertyViewModel.ValueAsLong;
                                break;
                            case PropertyTypeType.PTT_DOUBLEPROPERTY:
                                isValidValue =
                                    propertyTypeViewModel.DefaultValue.ValueAsDouble !=
                                    userPropertyViewModel.ValueAsDouble;
                                break;
                            case PropertyTypeType.PTT_BOOLEANPROPERTY:
                                // Both sides are reduced to "is true", so false and an unset value
                                // count as equal; a default of true is kept only when the user
                                // value is not true.
                                isValidValue = (propertyTypeViewModel.DefaultValue.ValueAsBool == true) != (userPropertyViewModel.ValueAsBool == true);
                                break;
                            case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                                // A reference is kept only when it is set and either the default
                                // has none or the default points elsewhere, compared ignoring
                                // version.
                                isValidValue = userPropertyViewModel.ValueAsReferenceId != null &&
                                               (propertyTypeViewModel.DefaultValue.ValueAsReferenceId == null ||
                                                !propertyTypeViewModel.DefaultValue.ValueAsReferenceId
                                                    .EqualsIgnoreVersion(userPropertyViewModel
                                                        .ValueAsReferenceId));
                                break;
                            case PropertyTypeType.PTT_FORMULAPROPERTY:
                                isValidValue = userPropertyViewModel.EntityId != null;
                                break;
                            case PropertyTypeType.PTT_ENUMPROPERTY:
                                // Enum values follow the same rule as references: set, and
                                // different from the default ignoring version.
                                isValidValue = userPropertyViewModel.ValueAsEnumValueId != null &&
                                               (propertyTypeViewModel.DefaultValue.ValueAsEnumValueId == null ||
                                                !propertyTypeViewModel.DefaultValue.ValueAsEnumValueId
                                                    .EqualsIgnoreVersion(userPropertyViewModel
                                                        .ValueAsEnumValueId));
                                break;
                            case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                                // Large string, date, date-time and byte array kinds ignore the
                                // default and only require a value.
                                isValidValue = !string.IsNullOrWhiteSpace(userPropertyViewModel.ValueAsString);
                                break;
                            case PropertyTypeType.PTT_DATEPROPERTY:
                            case PropertyTypeType.PTT_DATETIMEPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsDateTime != null;
                                break;
                            case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsByteArray != null;
                                break;
                        }
                    }
                    else
                    {
                        // Without a default, a value is kept when it is not the kind's empty
                        // value: an empty string, 0 for numbers, false for bools, or a missing id,
                        // date or byte array.
                        switch (propertyTypeViewModel.Type)
                        {
                            case PropertyTypeType.PTT_STRINGPROPERTY:
                            case PropertyTypeType.PTT_CODEPROPERTY:
                            case PropertyTypeType.PTT_LINKPROPERTY:
                                // Plain strings use IsNullOrEmpty while large strings use
                                // IsNullOrWhiteSpace, so a string of spaces is kept but a large
                                // string of spaces is not.
                                isValidValue = !string.IsNullOrEmpty(userPropertyViewModel.ValueAsString);
                                break;
                            case PropertyTypeType.PTT_NUMERICPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsLong != 0;
                                break;
                            case PropertyTypeType.PTT_DOUBLEPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsDouble != 0;
                                break;
                            case PropertyTypeType.PTT_BOOLEANPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsBool != false;
                                break;
                            case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsReferenceId != null;
                                break;
                            case PropertyTypeType.PTT_FORMULAPROPERTY:
                                isValidValue = userPropertyViewModel.EntityId != null;
                                break;
                            case PropertyTypeType.PTT_ENUMPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsEnumValueId != null;
                                break;
                            case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                                isValidValue = !string.IsNullOrWhiteSpace(userPropertyViewModel.ValueAsString);
                                break;
                            case PropertyTypeType.PTT_DATEPROPERTY:
                            case PropertyTypeType.PTT_DATETIMEPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsDateTime != null;
                                break;
                            case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                                isValidValue = userPropertyViewModel.ValueAsByteArray != null;
                                break;
                        }
                    }
                }

                // special care for placeholders (i.e. before default value removal -> !isValidValue
                // sanity for element reference, date and date-time properties (i.e. remove placeholders) -> !isValidValue
                if (propertyTypeViewModel.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY ||
                    propertyTypeViewModel.Type == PropertyTypeType.PTT_DATEPROPERTY ||
                    propertyTypeViewModel.Type == PropertyTypeType.PTT_DATETIMEPROPERTY)
                {
                    // Element reference, date and date-time values are saved only when worth
                    // saving, even if the user property already has an EntityId, so clearing one
                    // drops it from the saved list.
                    if (isValidValue)
                    {
                        viewDatas.Add(userPropertyViewModel.GetViewData<UserPropertyViewData>());
                    }
                }
                // other types but almost always  Element, Date and DateTime
                else if (isValidValue || userPropertyViewModel.EntityId != null)
                {
                    // Other kinds are also saved when they already have an EntityId, so a stored
                    // value that now equals its default is still written back.
                    viewDatas.Add(userPropertyViewModel.GetViewData<UserPropertyViewData>());
                }
            }
            // The result holds user properties in the selected stereotype's property type order.
            return new ViewDataCollection<UserPropertyViewData>(viewDatas);
        }

        internal void UpdateUserPropertyListForSelectedStereoType()
        {
            // A new list is started on each call; an AllUserProperties wrapper fetched earlier
            // still points at the old list, so a fresh one must be read after a rebuild.
            _allUserPropertiesForSelectedStereoType = new ViewModelCollection<ViewModel>();

            foreach (var propertyTypeViewModel in GetPropertyTypesOfSelectedStereoType())
            {
                if (propertyTypeViewModel.Type != PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY)
                {
                    // The cross-stereotype cache is searched first, matching PropertyTypeId to the
                    // property type's EntityId with ==.
                    var userPropertyViewModel = _allUserProperties.OfType<UserPropertyViewModel>()
                        .FirstOrDefault(u => u.PropertyTypeId == propertyTypeViewModel.EntityId);

                    // On a cache miss the loaded UserProperties are tried, then a new view model
                    // carrying the type's defaults; whichever is found is cached so later
                    // stereotype switches reuse it.
                    if (userPropertyViewModel == null)
                    {
                        // we need to take into account userproperties are are may have been removed between StereoType selections
                        userPropertyViewModel = UserProperties.FirstOrDefault(u => u.PropertyTypeId == propertyTypeViewModel.EntityId);

                        if (userPropertyViewModel == null)
                        {
                            userPropertyViewModel = CreateUserPropertyViewModel(propertyTypeViewModel);
                        }

                        _allUserProperties.Add(userPropertyViewModel);
                    }

                   // Both found and newly created user properties join the per-stereotype list.
                   _allUserPropertiesForSelectedStereoType.Add(userPropertyViewModel);
                }

                else
                {
                    // Inverse reference types are never created here; they appear only when a
                    // loaded inverse user property matches, and they are not cached.
                    var inverseUserPropertyViewModel =
                        InverseUserProperties.FirstOrDefault(u => u.PropertyTypeId == propertyTypeViewModel.EntityId);

                    if (inverseUserPropertyViewModel != null)
                    {
                        _allUserPropertiesForSelectedStereoType.Add(inverseUserPropertyViewModel);
                    }
                }
            }
        }

        private IEnumerable<PropertyTypeViewModel> GetPropertyTypesOfSelectedStereoType()
        {
            // With no matching stereotype the element shows and saves no per-stereotype
            // properties.
            if (SelectedStereoType == null)
            {
                return new List<PropertyTypeViewModel>();
            }
            return SelectedStereoType.PropertyTypes;
        }
        /// <summary>SelectedStereoType is the StereoType viewmodel for the Element's StereoType. If not null, it is populated with UserProperty values if the Element has got them.</summary>
        internal ElementStereoTypeViewModel SelectedStereoType => AvailableStereoTypes.FirstOrDefault(s => s.EntityId == StereoTypeId);

        /// <summary>
        /// Builds a user property with a null owner id that is not added to UserProperties, copying
        /// the type's name, kind, hidden flag, formats and accepted stereotype details.
        /// </summary>
        private UserPropertyViewModel CreateUserPropertyViewModel(PropertyTypeViewModel propertyTypeViewModel)
        {
            var viewModel = new UserPropertyViewModel();
            viewModel.InitNew(null, this);
            viewModel.SetPropertyTypeName(propertyTypeViewModel.Name);
            viewModel.PropertyTypeId = propertyTypeViewModel.EntityId;
            viewModel.SetPropertyTypetype(propertyTypeViewModel.Type);
            viewModel.SetPropertyTypeIsHidden(propertyTypeViewModel.IsHidden);
            viewModel.SetByteArrayFormat(propertyTypeViewModel.ByteArrayFormat);
            viewModel.SetLargeTextFormat(propertyTypeViewModel.LargeTextFormat);

            viewModel.AcceptedStereoTypeId = propertyTypeViewModel.AcceptedStereoTypeId;
            viewModel.AcceptedStereoTypeName = propertyTypeViewModel.AcceptedStereoTypeName;
            viewModel.AcceptedStereoTypeHierarchicalId = propertyTypeViewModel.AcceptedStereoTypeHierarchicalId;
            viewModel.AcceptedStereoTypeHierarchy = propertyTypeViewModel.AcceptedStereoTypeHierarchy;

            // Defaults are copied for string, bool, long, double, enum and reference values; date,
            // date-time and byte array values get no default.
            var defaultPropertyViewModel = propertyTypeViewModel.DefaultValue;
            if (defaultPropertyViewModel != null)
            {
                viewModel.ValueAsString = defaultPropertyViewModel.ValueAsString;
                viewModel.ValueAsBool = defaultPropertyViewModel.ValueAsBool;
                viewModel.ValueAsLong = defaultPropertyViewModel.ValueAsLong;
                viewModel.ValueAsDouble = defaultPropertyViewModel.ValueAsDouble;
                viewModel.ValueAsEnumValueId = defaultPropertyViewModel.ValueAsEnumValueId;
                viewModel.ValueAsReferenceId = defaultPropertyViewModel.ValueAsReferenceId;
            }

            // Only properties with XML large text or of the element reference kind are registered
            // in the view model cache.
            if (viewModel.LargeTextFormat == LargeTextFormat.XML ||
                viewModel.PropertyTypetype == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                ViewModelCache.CacheViewModel(viewModel);
            }

            return viewModel;
        }

        /// <summary>AllUserProperties are the UserProperty values of the Element, based on selected StereoType.</summary>
        public ReadOnlyObservableCollection<ViewModel> AllUserProperties =>
            new ReadOnlyObservableCollection<ViewModel>(_allUserPropertiesForSelectedStereoType);

        public void RemoveItemFromAvailableStereoTypes(ElementStereoTypeViewModel item)
        {
            // The per-stereotype list is not rebuilt here, even when the removed item was the
            // selected stereotype.
            _availableStereoTypes.Remove(item);
        }

        private void ValidateIsUserPropertyChanged()
        {
            string error = null;
            // Always clears the error for IsUserPropertyChanged; no condition can set one.
            SetValidationError(nameof(IsUserPropertyChanged), error);
        }

        /// <summary>
        /// Removes the property from the cache, the per-stereotype list and UserProperties, so a
        /// later rebuild creates a fresh one from defaults instead of reusing it; null is ignored.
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
            string error = null;
            // Always clears the error for UserProperties.
            SetValidationError(nameof(UserProperties), error);
        }

        private void ValidateAvailableStereoTypes()
        {
            string error = null;
            SetValidationError(nameof(AvailableStereoTypes), error);
        }

        private void ValidateHasUserPropertyValues()
        {
            string error = null;
            // Always clears the error for HasUserPropertyValues.
            SetValidationError(nameof(HasUserPropertyValues), error);
        }

        public ReadOnlyObservableCollection<InverseUserPropertyViewModel> InverseUserProperties { get; private set; }

        /// <summary>
        /// Since this method is called from viewmodels that warrent that when their instances are asked,
        /// they must first initialize the "InverseUserProperty"-field with default user properties.
        /// </summary>
        public InverseUserPropertyViewModel CreateItemInInverseUserProperties(bool localInitialization)
        {
            // With localInitialization the child is built here with this element's EntityId as
            // owner; otherwise the view model service initializes it. Inverse items added here are
            // matched by PropertyTypeId on the next rebuild.
            InverseUserPropertyViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new InverseUserPropertyViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<InverseUserPropertyViewModel>(this, 0);
            }
            _inverseUserProperties.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromInverseUserProperties(InverseUserPropertyViewModel item)
        {
            // Removes only from InverseUserProperties; an item already in AllUserProperties stays
            // there until the next rebuild.
            _inverseUserProperties.Remove(item);
        }

        private void ValidateInverseUserProperties()
        {
            string error = null;
            SetValidationError(nameof(InverseUserProperties), error);
        }

        public bool CalculatedPropertiesEnabled
        {
            get => _calculatedPropertiesEnabled;
            set
            {
                // Only a real change notifies: AllUserProperties is announced before Validate, and
                // the flag's own change after it.
                if (_calculatedPropertiesEnabled != value)
                {
                    _calculatedPropertiesEnabled = value;

                    FirePropertyChanged(nameof(AllUserProperties));
                    Validate();
                    FirePropertyChanged(nameof(CalculatedPropertiesEnabled));
                }
            }
        }
        private void ValidateCalculatedPropertiesEnabled()
        {
            string error = null;
            // Always clears the error for CalculatedPropertiesEnabled.
            SetValidationError(nameof(CalculatedPropertiesEnabled), error);
        }
    }
}
