/*
 * Represents one available property type for binding: scalar settings such as Name,
 * LocalizationKey, IsBuiltIn, PropertyTypeKind, IsState and IsReadOnly, plus a child collection of
 * AvailablePropertyTypeValueViewModel items. CopyFromViewData fills the properties and rebuilds
 * the children from an AvailablePropertyTypeViewData, and CopyToViewData writes them back,
 * including the children's view data. Children enter the collection through
 * CreateItemInPropertyTypeValues or, during deserialization, AddChild, and GetChildren reports
 * them to the base class. Every setter stores only a changed value, re-runs the full Validate pass
 * and raises PropertyChanged; Name and LocalizationKey also recompute LocalizedName.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq; using System;



namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    /// <summary>
    /// Paired with AvailablePropertyTypeViewData through the ViewModel attribute; both Copy methods
    /// cast to that type, so any other view data throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(AvailablePropertyTypeViewData))]
    public class AvailablePropertyTypeViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Mutable backing list for PropertyTypeValues; outside code sees only the read-only
        /// wrapper, so items change only through the create, remove, AddChild and copy methods of
        /// this class.
        /// </summary>
        private readonly ViewModelCollection<AvailablePropertyTypeValueViewModel> _propertyTypeValues = new ViewModelCollection<AvailablePropertyTypeValueViewModel>();

        /// <summary>
        /// Access to PropertyTypeValues collection.
        /// </summary>
        public ReadOnlyObservableCollection<AvailablePropertyTypeValueViewModel> PropertyTypeValues { get; private set; }

        ///<summary>
        ///Create an item in PropertyTypeValues collection.
        ///</summary>
        ///<param name="localInitialization">If true, the item is hold locally without sending
        ///any command to the microservice. Else initialization commands are sent to the microservice.</param>
        ///<remarks>
        ///The item returned is initialized and need not to receive the ViewModel.EntitiyInitialized
        ///event before to be used.
        ///</remarks>
        public AvailablePropertyTypeValueViewModel CreateItemInPropertyTypeValues(bool localInitialization)
        {
            AvailablePropertyTypeValueViewModel item;
            // A local item is built here and bound to this view model's EntityId with this view
            // model as parent; the other branch hands creation to ViewModelService.
            if (localInitialization)
            {
                item = new AvailablePropertyTypeValueViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AvailablePropertyTypeValueViewModel>(this);
            }
            // Both branches end here, so the new item is already in PropertyTypeValues when the
            // caller receives it.
            _propertyTypeValues.Add(this, item);
            return item;
        }

        ///<summary>
        ///Remove an item from PropertyTypeValues collection.
        ///</summary>
        public void RemoveItemFromPropertyTypeValues(AvailablePropertyTypeValueViewModel item)
        {
            _propertyTypeValues.Remove(item);
        }

        ///<summary>
        ///Constructor.
        ///</summary>
        public AvailablePropertyTypeViewModel()
        {
            // The wrapper is a live view of _propertyTypeValues, so bindings to PropertyTypeValues
            // see every add and remove without the property ever being reassigned.
            PropertyTypeValues = new ReadOnlyObservableCollection<AvailablePropertyTypeValueViewModel>(_propertyTypeValues);
        }

        /// <summary>
        /// Check if the value of the property is valid and update ValidationError member.
        /// </summary>
        protected override void Validate()
        {
            // Eleven checks run on every call, and every setter below calls Validate, so one
            // change refreshes the validation entry of every property; each check passes a null
            // error.
            ValidatePropertyTypeValues();
            ValidateName();
            ValidateLocalizationKey();
            ValidateIsBuiltIn();
            ValidatePropertyTypeKind();
            ValidateIsEmptyValue();
            ValidateLocalizedName();
            ValidateDefaultMappedArtifactPropertyKey();
            ValidateIsState();
            ValidateAdditionalAvailablePropertyTypeKinds();
            ValidateIsReadOnly();
        }

        private void ValidatePropertyTypeValues()
        {
            string error = null;
            SetValidationError("PropertyTypeValues", error);
        }

        /// <summary>
        /// Child view models of this view models.
        /// </summary>
        /// <remarks>
        /// Must be overridden by view models having child view models.
        /// </remarks>
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base class's list so any children it tracks are kept, then appends
            // each PropertyTypeValues item.
            List<ViewModel> ret = base.GetChildren();
            ret.AddRange(_propertyTypeValues.Cast<ViewModel>());
            return ret;
        }

        /// <summary>
        /// Add a child to this view model in the propertyName collection (for deserialization).
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the name "PropertyTypeValues" is routed to the local collection, through the
            // one-argument Add; any other name goes to the base class.
            if (propertyName == "PropertyTypeValues"){ _propertyTypeValues.Add((AvailablePropertyTypeValueViewModel)childViewModel); }
            else { base.AddChild(childViewModel, propertyName); }
            // Runs after either branch, so every deserialized child points back to this view model
            // as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var avPtVD = (AvailablePropertyTypeViewData)viewData;
            // Name is set before LocalizationKey, so its setter may localize with the previous
            // key; the key setter and the final InitLocalizedName call then recompute with the
            // loaded key.
            Name = avPtVD.Name;
            LocalizationKey = avPtVD.LocalizationKey;
            IsBuiltIn = avPtVD.IsBuiltIn;
            PropertyTypeKind = avPtVD.PropertyTypeKind;
            IsEmptyValue = avPtVD.IsEmptyValue;
            DefaultMappedArtifactPropertyKey = avPtVD.DefaultMappedArtifactPropertyKey;
            IsState = avPtVD.IsState;
            AdditionalAvailablePropertyTypeKinds = avPtVD.AdditionalAvailablePropertyTypeKinds;
            IsReadOnly = avPtVD.IsReadOnly;
            // Children are rebuilt from the view data's value list, with this view model as their
            // owner.
            _propertyTypeValues.CopyFromViewDataCollection<AvailablePropertyTypeValueViewData>(this, avPtVD.PropertyTypeValues);
            // Recomputes LocalizedName even when neither Name nor LocalizationKey changed, because
            // the setters skip InitLocalizedName for equal values; for example, reloading Name
            // "Status" with no key still leaves LocalizedName as "Status".
            InitLocalizedName();
        }

        /// <summary>
        /// Writes every scalar except LocalizedName, which is derived on load, and replaces the
        /// view data's value list with one built from the current children.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var av_PropertyTypeViewData = (AvailablePropertyTypeViewData)viewData;
            av_PropertyTypeViewData.Name = Name;
            av_PropertyTypeViewData.LocalizationKey = LocalizationKey;
            av_PropertyTypeViewData.IsBuiltIn = IsBuiltIn;
            av_PropertyTypeViewData.PropertyTypeKind = PropertyTypeKind;
            av_PropertyTypeViewData.IsEmptyValue = IsEmptyValue;
            av_PropertyTypeViewData.DefaultMappedArtifactPropertyKey = DefaultMappedArtifactPropertyKey;
            av_PropertyTypeViewData.IsState = IsState;
            av_PropertyTypeViewData.AdditionalAvailablePropertyTypeKinds = AdditionalAvailablePropertyTypeKinds;
            av_PropertyTypeViewData.IsReadOnly = IsReadOnly;
            av_PropertyTypeViewData.PropertyTypeValues = _propertyTypeValues.GetViewDataCollection<AvailablePropertyTypeValueViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this view model's own EntityId, or an empty sequence while it has none.
            if (EntityId != null) { yield return EntityId; }
        }

        /// <summary>
        /// Value of the Name property.
        /// </summary>
		public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _ = _name;
                    _name = value;
                    // LocalizedName is updated, with its own Validate pass and notification,
                    // before the Name notification fires.
                    InitLocalizedName();
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
/// <summary>
/// Backing field for Name, which InitLocalizedName also reads when no key is set.
/// </summary>
private string _name;
        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Value of the LocalizationKey property.
        /// </summary>
		public string LocalizationKey
        {
            get { return _localizationKey; }
            set
            {
                if (_localizationKey != value)
                {
                    _ = _localizationKey;
                    _localizationKey = value;
                    InitLocalizedName();
                    Validate();
                    FirePropertyChanged("LocalizationKey");
                }
            }
        }
/// <summary>
/// Backing field for LocalizationKey; a null or whitespace value here makes LocalizedName fall back
/// to Name.
/// </summary>
private string _localizationKey;
        private void ValidateLocalizationKey()
        {
            string error = null;
            SetValidationError("LocalizationKey", error);
        }

        /// <summary>
        /// Value of the IsBuiltIn property.
        /// </summary>
		public bool IsBuiltIn
        {
            get { return _isBuiltIn; }
            set
            {
                if (_isBuiltIn != value)
                {
                    _ = _isBuiltIn;
                    _isBuiltIn = value;
                    Validate();
                    FirePropertyChanged("IsBuiltIn");
                }
            }
        }
private bool _isBuiltIn;
        private void ValidateIsBuiltIn()
        {
            string error = null;
            SetValidationError("IsBuiltIn", error);
        }

        /// <summary>
        /// Value of the PropertyTypeKind property.
        /// </summary>
		public PropertyTypeKind PropertyTypeKind
        {
            get { return _propertyTypeKind; }
            set
            {
                // Enum values compare by value, so reassigning the current kind runs no validation
                // and raises no notification.
                if (_propertyTypeKind != value)
                {
                    _ = _propertyTypeKind;
                    _propertyTypeKind = value;
                    Validate();
                    FirePropertyChanged("PropertyTypeKind");
                }
            }
        }
private PropertyTypeKind _propertyTypeKind;
        private void ValidatePropertyTypeKind()
        {
            string error = null;
            SetValidationError("PropertyTypeKind", error);
        }

        /// <summary>
        /// Value of the IsEmptyValue property.
        /// </summary>
		public bool IsEmptyValue
        {
            get { return _isEmptyValue; }
            set
            {
                if (_isEmptyValue != value)
                {
                    _ = _isEmptyValue;
                    _isEmptyValue = value;
                    Validate();
                    FirePropertyChanged("IsEmptyValue");
                }
            }
        }
private bool _isEmptyValue;
        private void ValidateIsEmptyValue()
        {
            string error = null;
            SetValidationError("IsEmptyValue", error);
        }

        /// <summary>
        /// Value of the LocalizedName property.
        /// </summary>
		public string LocalizedName
        {
            get { return _localizedName; }
            set
            {
                if (_localizedName != value)
                {
                    _ = _localizedName;
                    _localizedName = value;
                    // LocalizedName runs the same full Validate pass as the other setters, so a
                    // change made through InitLocalizedName validates once here and again in the
                    // calling setter.
                    Validate();
                    FirePropertyChanged("LocalizedName");
                }
            }
        }
private string _localizedName;
        /// <summary>
        /// A missing or whitespace-only key makes LocalizedName equal Name; for example, key " "
        /// and Name "Priority" give "Priority". Otherwise the key is localized through
        /// LocalizationManager.Instance and Name is not used.
        /// </summary>
        private void InitLocalizedName()
        {
            if (string.IsNullOrWhiteSpace(LocalizationKey))
            {
                LocalizedName = Name;
            }
            else
            {
                LocalizedName = LocalizationManager.Instance.LocalizeString(LocalizationKey, true, false, false);
            }
        }
        private void ValidateLocalizedName()
        {
            string error = null;
            SetValidationError("LocalizedName", error);
        }

        /// <summary>
        /// Value of the DefaultMappedArtifactPropertyKey property.
        /// </summary>
		public string DefaultMappedArtifactPropertyKey
        {
            get { return _defaultMappedArtifactPropertyKey; }
            set
            {
                if (_defaultMappedArtifactPropertyKey != value)
                {
                    _ = _defaultMappedArtifactPropertyKey;
                    _defaultMappedArtifactPropertyKey = value;
                    Validate();
                    FirePropertyChanged("DefaultMappedArtifactPropertyKey");
                }
            }
        }
private string _defaultMappedArtifactPropertyKey;
        private void ValidateDefaultMappedArtifactPropertyKey()
        {
            string error = null;
            SetValidationError("DefaultMappedArtifactPropertyKey", error);
        }

        /// <summary>
        /// Value of the IsState property.
        /// </summary>
		public bool IsState
        {
            get { return _isState; }
            set
            {
                if (_isState != value)
                {
                    _ = _isState;
                    _isState = value;
                    Validate();
                    FirePropertyChanged("IsState");
                }
            }
        }
private bool _isState;
        private void ValidateIsState()
        {
            string error = null;
            SetValidationError("IsState", error);
        }

        /// <summary>
        /// Value of the AdditionalAvailablePropertyTypeKinds property.
        /// </summary>
		public List<PropertyTypeKind> AdditionalAvailablePropertyTypeKinds
        {
            get { return _additionalAvailablePropertyTypeKinds; }
            set
            {
                // The list is compared by reference, so assigning the same instance after editing
                // its contents skips Validate and raises no notification; only a different list
                // instance counts as a change.
                if (_additionalAvailablePropertyTypeKinds != value)
                {
                    _ = _additionalAvailablePropertyTypeKinds;
                    _additionalAvailablePropertyTypeKinds = value;
                    Validate();
                    FirePropertyChanged("AdditionalAvailablePropertyTypeKinds");
                }
            }
        }
private List<PropertyTypeKind> _additionalAvailablePropertyTypeKinds;
        private void ValidateAdditionalAvailablePropertyTypeKinds()
        {
            string error = null;
            SetValidationError("AdditionalAvailablePropertyTypeKinds", error);
        }

        /// <summary>
        /// Value of the IsReadOnly property.
        /// </summary>
		public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _ = _isReadOnly;
                    _isReadOnly = value;
                    Validate();
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
private bool _isReadOnly;
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }
    }
}
