/*
 * Holds one property row of a query-hierarchy selection tree and mirrors a
 * SelectQueryHierarchyPropertyViewData through CopyFromViewData and CopyToViewData. Its display
 * name comes from the LocalizationManager, falling back to the raw property name. Every setter
 * follows one pattern: compare, store, run Validate, then raise PropertyChanged. Each change
 * therefore reruns all twelve per-property validators. Checking a row through ToggleSelection asks
 * the parent entity view model to recompute its own check state, and in a filter-property dialog
 * it first unchecks from the top-most entity so the row is picked alone. After loading, a missing
 * description is derived from a "|Description" localization key and dropped when it only echoes
 * the property name.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// Pairs this view model with SelectQueryHierarchyPropertyViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(SelectQueryHierarchyPropertyViewData))]
    public class SelectQueryHierarchyPropertyViewModel : ValidatingViewModel
    {
        #region Localized name

        public string Name
        {
            // Formatting a null LocalizedName with "{0}" yields an empty string, so Name is ""
            // when both the translation and PropertyName are missing.
            get { return string.Format("{0}", this.LocalizedName); }
        }

        public string LocalizedName
        {
            get
            {
                // The lookup uses LocalizationKey and runs on every read; nothing is cached.
                string localizedKey =
                    LocalizationManager.Instance.LocalizeString(LocalizationKey, false, false, false);

                // A result equal to the key itself is treated as "no translation". For example, an
                // unresolved key "Order.Date" comes back as "Order.Date", so the getter returns
                // PropertyName, say "Date".
                if (!string.IsNullOrEmpty(localizedKey) && !localizedKey.Equals(LocalizationKey))
                {
                    return localizedKey;
                }

                return PropertyName;
            }
        }

        /// <summary>
        /// This is a constant, so every property row reports the same sort position of 0.
        /// </summary>
        public long DialogSortPosition
        {
            get { return 0; }
        }

        #endregion

        #region PropertyName

        private string _propertyName;
        public string PropertyName
        {
            get { return this._propertyName; }
            set
            {
                // The guard keeps assigning the same value from raising events or validating; the
                // same pattern repeats in every setter below.
                if (this._propertyName != value)
                {
                    string oldValue = this._propertyName;
                    this._propertyName = value;
                    // Name and LocalizedName both derive from PropertyName, so bound views must be
                    // told to re-read them when it changes.
                    this.FirePropertyChanged("LocalizedName");
                    this.FirePropertyChanged("Name");
                    // Validation runs before the PropertyName notification, so listeners reacting
                    // to that event already see the updated validation state.
                    this.Validate();
                    this.FirePropertyChanged("PropertyName");
                }
            }
        }

        #endregion

        #region IsChecked

        // Allow select property for filter
        private void SetIsChecked(bool value, bool updateParent)
        {
            // Going through the IsChecked setter rather than the field keeps validation and change
            // notification in step.
            IsChecked = value;
            if (updateParent)
            {
                // The parent entity's check state depends on its children, so it is recomputed
                // after this row changes.
                UpdateParentCheckState();
            }
        }

        private void UpdateParentCheckState()
        {
            // The "as" cast makes this a no-op when there is no parent or the parent is not an
            // entity view model.
            SelectQueryHierarchyEntityViewModel parentEntity = ParentViewModel as SelectQueryHierarchyEntityViewModel;
            parentEntity?.UpdateCheckState();
        }

        public void ToggleSelection()
        {
            // The dialog model is looked up on this view model or up the parent chain, and may be
            // absent outside a dialog.
            var dialogModel = GetThisOrParentViewModelOfType<SelectQueryHierarchyPropertiesDialogModel>();
            // The single-selection branch runs only when a row is being turned on inside a
            // filter-property dialog. Clicking an already checked row there falls to the else
            // branch and unchecks it.
            if (dialogModel != null && dialogModel.IsSelectFilterPropertyDialog && !IsChecked)
            {
                // The top-most entity is unchecked with downward propagation off and change events
                // raised, before this row is checked.
                dialogModel.TopMostEntity.SetIsChecked(false, propagateDown:false, raiseChangedEvents:true);
                // This row is checked afterwards, so it stays checked after the tree is cleared,
                // and its parent is refreshed.
                SetIsChecked(true, updateParent: true);
            }
            else
            {
                // Normal Case
                SetIsChecked(!IsChecked, updateParent: true);
            }
        }


        private bool _isChecked;
        /// <summary>
        /// Setting IsChecked directly, as CopyFromViewData does, does not refresh the parent
        /// entity; only ToggleSelection does that.
        /// </summary>
        public bool IsChecked
        {
            get { return this._isChecked; }
            set
            {
                if (this._isChecked != value)
                {
                    bool oldValue = this._isChecked;
                    this._isChecked = value;
                    this.Validate();
                    this.FirePropertyChanged("IsChecked");
                }
            }
        }

        #endregion

        #region LocalizationKey

        /// <summary>
        /// LocalizedName and SetPropertyDescription read this key when they resolve display text.
        /// </summary>
        private string _localizationKey;
        public string LocalizationKey
        {
            get { return this._localizationKey; }
            set
            {
                if (this._localizationKey != value)
                {
                    string oldValue = this._localizationKey;
                    this._localizationKey = value;
                    this.Validate();
                    this.FirePropertyChanged("LocalizationKey");
                }
            }
        }

        #endregion

        #region PropertyKind

        /// <summary>
        /// The value is carried to and from the view data unchanged; no logic in this class
        /// branches on it.
        /// </summary>
        private QueryPropertyKind _propertyKind;
        public QueryPropertyKind PropertyKind
        {
            get { return this._propertyKind; }
            set
            {
                if (this._propertyKind != value)
                {
                    QueryPropertyKind oldValue = this._propertyKind;
                    this._propertyKind = value;
                    this.Validate();
                    this.FirePropertyChanged("PropertyKind");
                }
            }
        }

        #endregion

        #region PropertyTypeKind

        private PropertyTypeKind _propertyTypeKind;
        public PropertyTypeKind PropertyTypeKind
        {
            get { return this._propertyTypeKind; }
            set
            {
                if (this._propertyTypeKind != value)
                {
                    PropertyTypeKind oldValue = this._propertyTypeKind;
                    this._propertyTypeKind = value;
                    this.Validate();
                    this.FirePropertyChanged("PropertyTypeKind");
                }
            }
        }

        #endregion

        #region CalculatedPropertyFullTypeName

        private string _calculatedPropertyFullTypeName;
        public string CalculatedPropertyFullTypeName
        {
            get { return this._calculatedPropertyFullTypeName; }
            set
            {
                if (this._calculatedPropertyFullTypeName != value)
                {
                    string oldValue = this._calculatedPropertyFullTypeName;
                    this._calculatedPropertyFullTypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("CalculatedPropertyFullTypeName");
                }
            }
        }

        #endregion

        /// <summary>
        /// SubElements is created here and has no setter, so the same list instance lasts for the
        /// object's lifetime.
        /// </summary>
        public SelectQueryHierarchyPropertyViewModel()
            : base()
        {
            this.InitSubElements();
        }

        /// <summary>
        /// Any single property change triggers all twelve validators, so each property's validation
        /// error entry is rewritten on every setter call.
        /// </summary>
        protected override void Validate()
        {
            this.ValidatePropertyName();
            this.ValidateIsChecked();
            this.ValidateLocalizationKey();
            this.ValidatePropertyKind();
            this.ValidatePropertyTypeKind();
            this.ValidateCalculatedPropertyFullTypeName();
            this.ValidateCanHaveIcon();
            this.ValidateIsExpanded();
            this.ValidateEnumTypeName();
            this.ValidateEnumValues();
            this.ValidateCalculatedPropertyGenericPropertyTargetTypeFullTypeName();
            this.ValidatePropertyDescription();
        }

        /// <summary>
        /// Each validator hands SetValidationError a message keyed by its property name. The
        /// message stays null because the constraint block assigns nothing.
        /// </summary>
        private void ValidatePropertyName()
        {
            string message = null;
            { // Begin PropertyName constraint validation
                
            } // End PropertyName constraint validation
            this.SetValidationError("PropertyName", message);
        }

        private void ValidateIsChecked()
        {
            string message = null;
            { // Begin IsChecked constraint validation
                
            } // End IsChecked constraint validation
            this.SetValidationError("IsChecked", message);
        }

        private void ValidateLocalizationKey()
        {
            string message = null;
            { // Begin LocalizationKey constraint validation
                
            } // End LocalizationKey constraint validation
            this.SetValidationError("LocalizationKey", message);
        }

        private void ValidatePropertyKind()
        {
            string message = null;
            { // Begin PropertyKind constraint validation
                
            } // End PropertyKind constraint validation
            this.SetValidationError("PropertyKind", message);
        }

        private void ValidatePropertyTypeKind()
        {
            string message = null;
            { // Begin PropertyTypeKind constraint validation
                
            } // End PropertyTypeKind constraint validation
            this.SetValidationError("PropertyTypeKind", message);
        }

        private void ValidateCalculatedPropertyFullTypeName()
        {
            string message = null;
            { // Begin CalculatedPropertyFullTypeName constraint validation
                
            } // End CalculatedPropertyFullTypeName constraint validation
            this.SetValidationError("CalculatedPropertyFullTypeName", message);
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if a different ViewData type is passed. Each
        /// assignment below goes through a setter, so each changed value validates and fires its
        /// own event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectQueryHierarchyPropertyViewData typeData = (SelectQueryHierarchyPropertyViewData)viewData;

            this.PropertyName = typeData.PropertyName;
            this.IsChecked = typeData.IsChecked;
            this.LocalizationKey = typeData.LocalizationKey;
            this.PropertyKind = typeData.PropertyKind;
            this.PropertyTypeKind = typeData.PropertyTypeKind;
            this.CalculatedPropertyFullTypeName = typeData.CalculatedPropertyFullTypeName;
            this.CanHaveIcon = typeData.CanHaveIcon;
            this.EnumTypeName = typeData.EnumTypeName;
            // The dictionary reference is shared with the view data rather than duplicated, so
            // later edits to its entries are visible on both sides.
            this.EnumValues = typeData.EnumValues;
            this.CalculatedPropertyGenericPropertyTargetTypeFullTypeName =
                typeData.CalculatedPropertyGenericPropertyTargetTypeFullTypeName;
            this.PropertyDescription = typeData.PropertyDescription;

            // SubElements is announced even though the list instance itself is not replaced here.
            this.FirePropertyChanged("SubElements");
            // A description supplied by the view data is kept as is; one is only derived when the
            // view data supplied none.
            if (this.PropertyDescription == null)
            {
                this.SetPropertyDescription();
            }

        }
        /// <summary>
        /// This is the reverse mapping. IsExpanded and SubElements are not copied in either
        /// direction and stay local to the view model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            SelectQueryHierarchyPropertyViewData typeData = (SelectQueryHierarchyPropertyViewData)viewData;
            typeData.PropertyName = this.PropertyName;
            typeData.IsChecked = this.IsChecked;
            typeData.LocalizationKey = this.LocalizationKey;
            typeData.PropertyKind = this.PropertyKind;
            typeData.PropertyTypeKind = this.PropertyTypeKind;
            typeData.CalculatedPropertyFullTypeName = this.CalculatedPropertyFullTypeName;
            typeData.CanHaveIcon = this.CanHaveIcon;
            typeData.EnumTypeName = this.EnumTypeName;
            typeData.EnumValues = this.EnumValues;
            typeData.CalculatedPropertyGenericPropertyTargetTypeFullTypeName =
                this.CalculatedPropertyGenericPropertyTargetTypeFullTypeName;
            typeData.PropertyDescription = this.PropertyDescription;
        }

        /// <summary>
        /// Yields the base EntityId when there is one and an empty sequence otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds(){
            if (EntityId != null) { 
                yield return EntityId;
            }
        }

        #region CanHaveIcon

        private bool _canHaveIcon;
        public bool CanHaveIcon
        {
            get { return this._canHaveIcon; }
            set
            {
                if (this._canHaveIcon != value)
                {
                    bool oldValue = this._canHaveIcon;
                    this._canHaveIcon = value;
                    this.Validate();
                    this.FirePropertyChanged("CanHaveIcon");
                }
            }
        }
        
        private void ValidateCanHaveIcon()
        {
            string message = null;
            { // Begin CanHaveIcon constraint validation
                
            } // End CanHaveIcon constraint validation

            SetValidationError("CanHaveIcon", message);
        }
        #endregion CanHaveIcon
        #region IsExpanded

        /// <summary>
        /// This is tree-expansion state; it is not read from or written to the view data.
        /// </summary>
        private bool _isExpanded;
        public bool IsExpanded
        {
            get { return this._isExpanded; }
            set
            {
                if (this._isExpanded != value)
                {
                    bool oldValue = this._isExpanded;
                    this._isExpanded = value;
                    this.Validate();
                    this.FirePropertyChanged("IsExpanded");
                }
            }
        }
        #endregion IsExpanded
        #region SubElements

        /// <summary>
        /// This is assigned only in InitSubElements; the class never adds items to it.
        /// </summary>
        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get { return this._subElements; }
        }

        private void InitSubElements()
        {
            this._subElements = new ObservableCompositeList();
        }

        private void ValidateIsExpanded()
        {
            string message = null;
            { // Begin IsExpanded constraint validation
                
            } // End IsExpanded constraint validation
            SetValidationError("IsExpanded", message);
        }
        #endregion SubElements
        #region EnumTypeName

        private string _enumTypeName;
        public string EnumTypeName
        {
            get { return this._enumTypeName; }
            set
            {
                if (this._enumTypeName != value)
                {
                    string oldValue = this._enumTypeName;
                    this._enumTypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("EnumTypeName");
                }
            }
        }
        #endregion EnumTypeName
        #region EnumValues

        /// <summary>
        /// The setter compares references, so mutating the current dictionary in place raises no
        /// change event.
        /// </summary>
        private Dictionary<string, string> _enumValues;
        public Dictionary<string, string> EnumValues
        {
            get { return this._enumValues; }
            set
            {
                if (this._enumValues != value)
                {
                    Dictionary<string, string> oldValue = this._enumValues;
                    this._enumValues = value;
                    this.Validate();
                    this.FirePropertyChanged("EnumValues");
                }
            }
        }
        #endregion EnumValues

        /// <summary>
        /// This follows the same null-message pattern as the other validators, keyed
        /// "EnumTypeName".
        /// </summary>
        private void ValidateEnumTypeName()
        {
            string message = null;
            { // Begin EnumTypeName constraint validation
                
            } // End EnumTypeName constraint validation
            this.SetValidationError("EnumTypeName", message);
        }

        private void ValidateEnumValues()
        {
            string message = null;
            { // Begin EnumValues constraint validation
                
            } // End EnumValues constraint validation
            this.SetValidationError("EnumValues", message);
        }

        #region CalculatedPropertyGenericPropertyTargetTypeFullTypeName

        private string _calculatedPropertyGenericPropertyTargetTypeFullTypeName;
        public string CalculatedPropertyGenericPropertyTargetTypeFullTypeName
        {
            get { return this._calculatedPropertyGenericPropertyTargetTypeFullTypeName; }
            set
            {
                if (this._calculatedPropertyGenericPropertyTargetTypeFullTypeName != value)
                {
                    string oldValue = this._calculatedPropertyGenericPropertyTargetTypeFullTypeName;
                    this._calculatedPropertyGenericPropertyTargetTypeFullTypeName = value;
                    this.Validate();
                    this.FirePropertyChanged("CalculatedPropertyGenericPropertyTargetTypeFullTypeName");
                }
            }
        }

        #endregion

        /// <summary>
        /// The key passed matches the public property name, so bindings on that property can pick
        /// up the error.
        /// </summary>
        private void ValidateCalculatedPropertyGenericPropertyTargetTypeFullTypeName()
        {
            string message = null;
            { // Begin CalculatedPropertyGenericPropertyTargetTypeFullTypeName constraint validation

            } // End CalculatedPropertyGenericPropertyTargetTypeFullTypeName constraint validation

            this.SetValidationError("CalculatedPropertyGenericPropertyTargetTypeFullTypeName", message);
        }

        #region PropertyDescription

        private string _propertyDescription;
        public string PropertyDescription
        {
            get { return this._propertyDescription; }
            set
            {
                if (this._propertyDescription != value)
                {
                    string oldValue = this._propertyDescription;
                    this._propertyDescription = value;
                    this.Validate();
                    this.FirePropertyChanged("PropertyDescription");
                }
            }
        }

        #endregion

        /// <summary>
        /// This is keyed "PropertyDescription" and is rerun even when the description is set from
        /// SetPropertyDescription.
        /// </summary>
        private void ValidatePropertyDescription()
        {
            string message = null;
            { // Begin PropertyDescriptionconstraint validation

            } // End PropertyDescription constraint validation

            this.SetValidationError("PropertyDescription", message);
        }
        /// <summary>
        /// Both the key and the name must be non-blank; otherwise the description is cleared.
        /// Because it assigns through the setter, an echoed name is first published and then
        /// replaced by null, raising two change events.
        /// </summary>
        private void SetPropertyDescription()
        {
            if (!string.IsNullOrWhiteSpace(this.LocalizationKey) && !string.IsNullOrWhiteSpace(this.PropertyName))
            {
                // For example, with key "Order.Date" and name "Date", this looks up
                // "Order.Date|Description" and passes "Date" as the fallback text.
                this.PropertyDescription = (this.LocalizationKey + "|Description").GetLocalizedString(this.PropertyName);

                // from reflection attributes we always get the decription key, but if there is none localized we will always get the property name, 
                // so we set it to null to prevent showing a tooltip that doesnt give any form of information
                // and thus we have the check if the description is the same as the property name and the comment in the xml to be able to do this check
                if (this.PropertyDescription == this.PropertyName)
                {
                    this.PropertyDescription = null;
                }
            }
            else
            {
                // With no usable key or name there is nothing to look up, so no description is
                // shown.
                this.PropertyDescription = null;
            }
        }
    }
}
