/*
 * Holds how one source property maps onto a target property type: source key, name, kind,
 * read-only and state flags, the chosen target, a sync direction and child value mappings.
 * InitAvailablePropertyTypes builds the target choices from the parent artifact mapping's
 * stereotype chain and filters them by kind, read-only and state rules. It then reselects the
 * previous choice or an empty placeholder. Setting MappedPropertyType rebuilds each child's value
 * list, forces the direction when either side is read-only, auto-fills empty child values by name,
 * and revalidates this mapping and its siblings. The _initializingPropertyTypes flag holds back
 * sibling revalidation, value auto-fill and dialog propagation while the choice list is rebuilt.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    [ViewModel(typeof(RestApiArtifactPropertyMappingViewData))]
    public partial class RestApiArtifactPropertyMappingViewModel : ValidatingViewModel
    {
        /// <summary>
        /// True only inside the try block of InitAvailablePropertyTypes. While it is set, the
        /// MappedPropertyType setter skips sibling revalidation and default value matching, and
        /// IsValid skips PropagateDialogValidation.
        /// </summary>
        private bool _initializingPropertyTypes;
        private string _sourceKey;
        private string _sourceName;
        private PropertyTypeKind _propertyTypeKind;
        /// <summary>
        /// Either a real candidate or the empty placeholder built by BuildEmptyPropertyType. It is
        /// compared by reference in the setter and in the duplicate check.
        /// </summary>
        private AvailablePropertyTypeViewModel _mappedPropertyType;
        /// <summary>
        /// Not read from the view data. CopyFromViewData derives it from IsSyncOnlyInOneDirection,
        /// and the MappedPropertyType setter can overwrite it.
        /// </summary>
        private RestApiSynchronizationDirection _synchronizationDirection;
        private bool _sourceIsReadOnly;
        private bool _isState;
        private bool _isSyncOnlyInOneDirection;
        private bool _showSyncOnlyInOneDirectionWarning;

        public string SourceKey
        {
            get { return _sourceKey; }
            // Every setter here works the same way: on a real change it stores the value, reruns
            // all Validate steps so errors match the new state, then raises PropertyChanged.
            // Assigning an equal value does nothing.
            set
            {
                if (_sourceKey != value)
                {
                    var oldValue = _sourceKey;
                    _sourceKey = value;
                    Validate();
                    FirePropertyChanged("SourceKey");
                }
            }
        }

        public string SourceName
        {
            get { return _sourceName; }
            set
            {
                if (_sourceName != value)
                {
                    var oldValue = _sourceName;
                    _sourceName = value;
                    Validate();
                    FirePropertyChanged("SourceName");
                }
            }
        }

        /// <summary>
        /// IsCompatiblePropertyType compares candidates against this kind. Changing the kind does
        /// not rebuild AvailablePropertyTypes; only InitAvailablePropertyTypes does that.
        /// </summary>
        public PropertyTypeKind PropertyTypeKind
        {
            get { return _propertyTypeKind; }
            set
            {
                if (_propertyTypeKind != value)
                {
                    var oldValue = _propertyTypeKind;
                    _propertyTypeKind = value;
                    Validate();
                    FirePropertyChanged("PropertyTypeKind");
                }
            }
        }

        /// <summary>
        /// Use "CreateItemInPropertyValueMappings" and "RemoveItemFromPropertyValueMappings" to change collection content.
        /// </summary>
        public ReadOnlyObservableCollection<RestApiArtifactPropertyValueMappingViewModel> PropertyValueMappings { get; private set; }

        /// <summary>
        /// With localInitialization the child is built here and initialised with this mapping's
        /// EntityId and this as parent; otherwise the view model service initialises it with this
        /// as parent. In both cases it is added to the backing collection, so it appears in
        /// PropertyValueMappings.
        /// </summary>
        public RestApiArtifactPropertyValueMappingViewModel CreateItemInPropertyValueMappings(bool localInitialization)
        {
            RestApiArtifactPropertyValueMappingViewModel newItem;
            if (localInitialization)
            {
                newItem = new RestApiArtifactPropertyValueMappingViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<RestApiArtifactPropertyValueMappingViewModel>(this);
            }

            _propertyValueMappings.Add(this, newItem);
                
            return newItem;
        }

        /// <summary>
        /// Use "CreateItemInPropertyValueMappings" and "RemoveItemFromPropertyValueMappings" to change collection content.
        /// </summary>
        public void RemoveItemFromPropertyValueMappings(RestApiArtifactPropertyValueMappingViewModel item)
        {
            _propertyValueMappings.Remove(item);
        }

        /// <summary>
        /// Backing store behind the read-only PropertyValueMappings. It changes through
        /// CreateItemInPropertyValueMappings, RemoveItemFromPropertyValueMappings, AddChild and
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<RestApiArtifactPropertyValueMappingViewModel> _propertyValueMappings = new ViewModelCollection<RestApiArtifactPropertyValueMappingViewModel>();

        /// <summary>
        /// Target choices for the selector. After each InitAvailablePropertyTypes run, index 0
        /// holds the empty placeholder.
        /// </summary>
        private ObservableCollection<AvailablePropertyTypeViewModel> _availablePropertyTypes = new ObservableCollection<AvailablePropertyTypeViewModel>();

        public RestApiArtifactPropertyMappingViewModel()
        {
            // The wrapper is a live view over _propertyValueMappings, so later adds and removes
            // reach bindings without the property being replaced.
            PropertyValueMappings = new ReadOnlyObservableCollection<RestApiArtifactPropertyValueMappingViewModel>(_propertyValueMappings);
        }

        /// <summary>
        /// Runs every field check, but only the MappedPropertyType check can set an error; the
        /// other steps always clear any error on their field.
        /// </summary>
        protected override void Validate()
        {
            ValidateSourceKey();
            ValidateSourceName();
            ValidatePropertyTypeKind();
            ValidatePropertyValueMappings();
            ValidateMappedPropertyType();
            ValidateSourceIsReadOnly();
            ValidateSynchronizationDirection();
            ValidateIsState();
            ValidateIsSyncOnlyInOneDirection();
            ValidateShowSyncOnlyInOneDirectionWarning();
        }

        private void ValidateSourceKey()
        {
            string errorMessage = null;
            SetValidationError("SourceKey", errorMessage);
        }

        private void ValidateSourceName()
        {
            string errorMessage = null;
            SetValidationError("SourceName", errorMessage);
        }

        private void ValidatePropertyTypeKind()
        {
            string errorMessage = null;
            SetValidationError("PropertyTypeKind", errorMessage);
        }

        private void ValidatePropertyValueMappings()
        {
            string errorMessage = null;
            SetValidationError("PropertyValueMappings", errorMessage);
        }

        /// <summary>
        /// Appends the value mappings to the base list, so anything that walks children through
        /// GetChildren also reaches them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_propertyValueMappings.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// A child announced under "PropertyValueMappings" goes into the value mapping collection;
        /// the cast throws for any other type. Other names go to the base class. The parent link is
        /// set in both cases so upward lookups such as GetThisOrParentViewModelOfType work from the
        /// child.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "PropertyValueMappings")
            {
                _propertyValueMappings.Add(((RestApiArtifactPropertyValueMappingViewModel)childViewModel));
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

//  * --- CopyToViewData, CopyFromViewData ---
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Each assignment goes through its setter, so Validate and a change event run once per
            // changed field.
            var vd = (RestApiArtifactPropertyMappingViewData)viewData;

            SourceKey = vd.SourceKey;
            SourceName = vd.SourceName;
            PropertyTypeKind = vd.PropertyTypeKind;
            SourceIsReadOnly = vd.SourceIsReadOnly;
            IsState = vd.IsState;
            IsSyncOnlyInOneDirection = vd.IsSyncOnlyInOneDirection;

            // After the children are loaded, the direction is rebuilt from
            // IsSyncOnlyInOneDirection rather than read: false gives Both, true gives
            // OnlyToRestApi.
            _propertyValueMappings.CopyFromViewDataCollection(this, vd.PropertyValueMappings);

            // 411745 REST: Setting the Mapping direction will revert to the default direction when you re-open the mapping dialog
            if (!IsSyncOnlyInOneDirection)
                SynchronizationDirection = RestApiSynchronizationDirection.Both;
            else
               SynchronizationDirection = RestApiSynchronizationDirection.OnlyToRestApi;

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes the key, name, kind, flags and the children's view data.
            // SynchronizationDirection and MappedPropertyType are not written here.
            var vd = (RestApiArtifactPropertyMappingViewData)viewData;

            vd.SourceKey = SourceKey;
            vd.SourceName = SourceName;
            vd.PropertyTypeKind = PropertyTypeKind;
            vd.SourceIsReadOnly = SourceIsReadOnly;
            vd.IsState = IsState;
            vd.IsSyncOnlyInOneDirection = IsSyncOnlyInOneDirection;
            vd.PropertyValueMappings = _propertyValueMappings.GetViewDataCollection<RestApiArtifactPropertyValueMappingViewData>();
        }

        /// <summary>
        /// Observes only this mapping's own entity, and nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Sets an error naming the target when another property mapping under the same artifact
        /// mapping already uses it; otherwise clears the error.
        /// </summary>
        private void ValidateMappedPropertyType()
        {
            string errorMessage = null;

            if (IsMappedPropertyTypeAlreadyInUse())
            {
                errorMessage = string.Format(LocalizationManager.Instance.LocalizeString("RestApiPropertyMappingDialog_Validation_MappedPropertyTypeInUse", true, false, false), MappedPropertyType.Name );
            }

            SetValidationError("MappedPropertyType", errorMessage);
        }

        /// <summary>
        /// No selection and the empty placeholder never count as in use, so any number of mappings
        /// can stay unselected. The comparison is by reference. Without a
        /// RestApiArtifactMappingViewModel above this mapping, it returns false.
        /// </summary>
        private bool IsMappedPropertyTypeAlreadyInUse()
        {
            if (MappedPropertyType == null || MappedPropertyType.IsEmptyValue)
            {
                return false;
            }

            var parentArtifactMapping = GetThisOrParentViewModelOfType<RestApiArtifactMappingViewModel>();
            if (parentArtifactMapping == null)
            {
                return false;
            }

            if (parentArtifactMapping.PropertyMappings.Any(pm => pm != this && pm.MappedPropertyType == MappedPropertyType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The order inside matters. Child value lists are rebuilt first, so the default matching
        /// further down sees the new target's values. The direction is forced before the final
        /// Validate.
        /// </summary>
        public AvailablePropertyTypeViewModel MappedPropertyType
        {
            get { return _mappedPropertyType; }
            set
            {
                if (_mappedPropertyType != value)
                {
                    var oldValue = _mappedPropertyType;
                    _mappedPropertyType = value;
                    // Each child reloads its choices from the new target's PropertyTypeValues.
                    // This needs _mappedPropertyType already assigned, because the child reads it
                    // back through MappedPropertyType.
                    InitAvailablePropertyTypeValues();
                    // During InitAvailablePropertyTypes the siblings are not revalidated here, and
                    // the Validate at the end of that method covers only this mapping.
                    if (!_initializingPropertyTypes)
                    {
                        ValidateSiblingPropertyMappings();
                    }

                    // A read-only source is forced to OnlyToObjectif; when the target is also
                    // read-only, the next check overrides this with OnlyToRestApi.
                    if (SourceIsReadOnly)
                    {
                        // 411750 REST: Mapping will show wrong  direction when remapping a ReadOnly source  to a ReadWrite target
                        SynchronizationDirection = RestApiSynchronizationDirection.OnlyToObjectif;
                    }

                    // A null target leaves the direction as it was before this check.
                    if (MappedPropertyType != null && MappedPropertyType.IsReadOnly)
                    {
                        // 411751 REST: Mapping to ReadOnly target using Bidirectional will let a broken mapping on close
                        SynchronizationDirection = RestApiSynchronizationDirection.OnlyToRestApi;
                    }

                    // Skipped during a type rebuild by its own guard, so selections reloaded there
                    // are not auto-filled.
                    InitDefaultPropertyValueMappings();

                    Validate();
                    FirePropertyChanged("MappedPropertyType");
                }
            }
        }

        /// <summary>
        /// Does nothing during a type rebuild or while the dialog loads mappings from
        /// configuration. Otherwise, each value mapping with no selection or the placeholder gets
        /// the first non-empty candidate whose Name equals its SourceName, ignoring case; for
        /// example, source "Open" picks a value named "OPEN". Existing real selections are kept.
        /// </summary>
        private void InitDefaultPropertyValueMappings()
        {
            if (_initializingPropertyTypes)
            {
                return;
            }

            var mappingDialog = GetThisOrParentViewModelOfType<RestApiPropertyMappingDialogModel>();
            if (mappingDialog != null && mappingDialog.InitializingMappingsFromConfiguration)
            {
                return;
            }

            foreach (var propertyValueMapping in PropertyValueMappings)
            {
                if (propertyValueMapping.MappedPropertyTypeValue == null || propertyValueMapping.MappedPropertyTypeValue.IsEmptyValue)
                {
                    var matchedPropertyTypeValue = propertyValueMapping.AvailablePropertyTypeValues.FirstOrDefault(
                        ptv => !ptv.IsEmptyValue &&  String.Equals(ptv.Name, propertyValueMapping.SourceName, StringComparison.OrdinalIgnoreCase) );
                    if (matchedPropertyTypeValue != null)
                    {
                        propertyValueMapping.MappedPropertyTypeValue = matchedPropertyTypeValue;
                    }
                }
            }
        }

        public RestApiSynchronizationDirection SynchronizationDirection
        {
            get { return _synchronizationDirection; }
            set
            {
                if (_synchronizationDirection != value)
                {
                    var oldValue = _synchronizationDirection;
                    _synchronizationDirection = value;
                    Validate();
                    FirePropertyChanged("SynchronizationDirection");
                }
            }
        }

        /// <summary>
        /// Delegates to each child; the child returns early when it has no property mapping or
        /// dialog above it, or when MappedPropertyType is null.
        /// </summary>
        private void InitAvailablePropertyTypeValues()
        {
            foreach (var pvm in PropertyValueMappings)
            {
                pvm.InitAvailablePropertyTypeValues();
            }
        }

        /// <summary>
        /// The other mappings' duplicate checks depend on this mapping's target, so each sibling
        /// under the owning artifact mapping revalidates. Without such an owner nothing happens.
        /// </summary>
        private void ValidateSiblingPropertyMappings()
        {
            var ownerArtifactMapping = GetThisOrParentViewModelOfType<RestApiArtifactMappingViewModel>();
            if (ownerArtifactMapping != null)
            {
                foreach (var pm in ownerArtifactMapping.PropertyMappings)
                {
                    if (pm != this)
                    {
                        pm.Validate();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds only when an artifact mapping with a MappedStereoType and a dialog are found
        /// above; otherwise the list and selection stay as they are. The flag is cleared in
        /// finally, so it resets even if the rebuild throws.
        /// </summary>
        public void InitAvailablePropertyTypes()
        {
            var artifactMapping = GetThisOrParentViewModelOfType<RestApiArtifactMappingViewModel>();
            var mappingDialog = GetThisOrParentViewModelOfType<RestApiPropertyMappingDialogModel>();

            if (artifactMapping == null || mappingDialog == null || artifactMapping.MappedStereoType == null)
            {
                return;
            }

            try
            {
                _initializingPropertyTypes = true;

                // Captured before Clear so the old choice can be looked for in the new list.
                var prevMappedPropertyType = MappedPropertyType;
                _availablePropertyTypes.Clear();

                AppendAvailablePropertyTypes(artifactMapping.MappedStereoType);

                AvailablePropertyTypeViewModel selectedPropertyType = null;
                if (prevMappedPropertyType != null)
                {
                    if (_availablePropertyTypes.Contains(prevMappedPropertyType))
                    {
                        selectedPropertyType = prevMappedPropertyType;
                    }
                    else
                    {
                        // When the same instance is gone, it falls back to the first entry equal
                        // in empty flag, built-in flag, kind and name. For example, a previous
                        // built-in "Priority" of the same kind matches a new built-in "Priority".
                        selectedPropertyType = _availablePropertyTypes.FirstOrDefault(
                            p => p.IsEmptyValue == prevMappedPropertyType.IsEmptyValue 
                                && p.IsBuiltIn == prevMappedPropertyType.IsBuiltIn
                                && p.PropertyTypeKind == prevMappedPropertyType.PropertyTypeKind
                                && p.Name == prevMappedPropertyType.Name);
                    }
                }

                // The placeholder is built after the fill so its label key can tell "not selected"
                // (candidates exist) from "no valid property type" (list empty). It is inserted at
                // index 0 and chosen when nothing matched.
                var nvp = BuildEmptyPropertyType(
                    _availablePropertyTypes.Any() ? "RestApiPropertyMappingDialog_ComboItem_NotSelected" : "RestApiPropertyMappingDialog_ComboItem_NoValidPropertyType");

                _availablePropertyTypes.Insert(0, nvp);

                if (selectedPropertyType == null)
                {
                    selectedPropertyType = nvp;
                }

                // Runs the full setter, including the child list rebuild and direction forcing,
                // but not sibling validation or value auto-fill.
                MappedPropertyType = selectedPropertyType;
            }
            finally
            {
                _initializingPropertyTypes = false;
            }

            // Runs even when the selection was unchanged and the setter therefore did nothing.
            Validate();
        }

        /// <summary>
        /// A new placeholder is made on each rebuild and inserted only after the reselect search,
        /// so a previous placeholder is never matched and the new one is selected instead.
        /// </summary>
        private AvailablePropertyTypeViewModel BuildEmptyPropertyType(string localizationKey)
        {
            var apt = new AvailablePropertyTypeViewModel();
            apt.InitNew(null);
            apt.Name = "<EMPTY>";
            apt.LocalizationKey = localizationKey;
            apt.IsEmptyValue = true;

            return apt;
        }

        /// <summary>
        /// Walks from the mapped stereotype up through ParentViewModel while it is an
        /// AvailableStereoTypeViewModel, so types of the nearer stereotype are added before
        /// inherited ones.
        /// </summary>
        private void AppendAvailablePropertyTypes(AvailableStereoTypeViewModel mappedStereoType)
        {
            foreach (var availableProperty in mappedStereoType.PropertyTypes)
            {
                if (!IsCompatiblePropertyType(availableProperty))
                {
                    continue;
                }

                // A built-in type whose name is already listed is skipped, so a built-in also
                // defined by an ancestor appears once, taken from the nearest stereotype.
                // Non-built-in types are not deduplicated.
                if (availableProperty.IsBuiltIn && _availablePropertyTypes.Any(p => p.IsBuiltIn && p.Name == availableProperty.Name))
                {
                    continue;
                }

                // State property types are offered only when this mapping is itself a state
                // mapping.
                if (availableProperty.IsState && !IsState)
                {
                    continue;
                }

                _availablePropertyTypes.Add(availableProperty);
            }

            var parentStereoType = mappedStereoType.ParentViewModel as AvailableStereoTypeViewModel;
            if (parentStereoType != null)
            {
                AppendAvailablePropertyTypes(parentStereoType);
            }
        }

        /// <summary>
        /// A candidate is rejected when both it and the source are read-only, whatever the kinds.
        /// Otherwise it is accepted when its kind equals this mapping's kind or its
        /// AdditionalAvailablePropertyTypeKinds contains that kind; a null list adds nothing.
        /// </summary>
        private bool IsCompatiblePropertyType(AvailablePropertyTypeViewModel availableProperty)
        {
            // 411754 REST: Should not be allowed to Map a ReadOnly source attribute to a ReadWrite target attribute
            if (availableProperty.IsReadOnly && SourceIsReadOnly)
            {
                return false;
            }
            if (availableProperty.PropertyTypeKind == PropertyTypeKind)
            {
                return true;
            }
            // 396110: mapping enums between RestApi and Objectif requires enums to be identical
            if (availableProperty.AdditionalAvailablePropertyTypeKinds != null && availableProperty.AdditionalAvailablePropertyTypeKinds.Contains(PropertyTypeKind))
            {
                return true;
            }

            return false;
        }

        public ObservableCollection<AvailablePropertyTypeViewModel> AvailablePropertyTypes
        {
            get { return _availablePropertyTypes; }
        }

        /// <summary>
        /// True when this mapping's base validity holds and every child is valid; an empty child
        /// list counts as valid. It reads base.IsValid, so no dialog propagation runs.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return base.IsValid && _propertyValueMappings.All(m => m.SelfAndChildrenAreValid);
            }
        }

        /// <summary>
        /// Each read outside a type rebuild calls PropagateDialogValidation before returning the
        /// base result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!_initializingPropertyTypes)
                {
                    PropagateDialogValidation();
                }
                return base.IsValid;
            }
        }

        public bool SourceIsReadOnly
        {
            get { return _sourceIsReadOnly; }
            set
            {
                if (_sourceIsReadOnly != value)
                {
                    var oldValue = _sourceIsReadOnly;
                    _sourceIsReadOnly = value;
                    Validate();
                    FirePropertyChanged("SourceIsReadOnly");
                }
            }
        }

        private void ValidateSourceIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError("SourceIsReadOnly", errorMessage);
        }

        private void ValidateSynchronizationDirection()
        {
            string errorMessage = null;
            SetValidationError("SynchronizationDirection", errorMessage);
        }

        public bool IsState
        {
            get { return _isState; }
            set
            {
                if (_isState != value)
                {
                    var oldValue = _isState;
                    _isState = value;
                    Validate();
                    FirePropertyChanged("IsState");
                }
            }
        }

        private void ValidateIsState()
        {
            string errorMessage = null;
            SetValidationError("IsState", errorMessage);
        }
  
        public bool IsSyncOnlyInOneDirection
        {
            get { return _isSyncOnlyInOneDirection; }
            set
            {
                if (_isSyncOnlyInOneDirection != value)
                {
                    var oldValue = _isSyncOnlyInOneDirection;
                    _isSyncOnlyInOneDirection = value;
                    Validate();
                    FirePropertyChanged("IsSyncOnlyInOneDirection");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one does not call Validate, and the flag is not copied to
        /// or from the view data.
        /// </summary>
        public bool ShowSyncOnlyInOneDirectionWarning
        {
            get { return _showSyncOnlyInOneDirectionWarning; }
            set
            {
                if (value != _showSyncOnlyInOneDirectionWarning)
                {
                    _showSyncOnlyInOneDirectionWarning = value;
                    FirePropertyChanged("ShowSyncOnlyInOneDirectionWarning");
                }
            }
        }

        private void ValidateIsSyncOnlyInOneDirection()
        {
            string errorMessage = null;
            SetValidationError("IsSyncOnlyInOneDirection", errorMessage);
        }

        private void ValidateShowSyncOnlyInOneDirectionWarning()
        {
            string errorMessage = null;
            SetValidationError("ShowSyncOnlyInOneDirectionWarning", errorMessage);
        }
    }
}
