using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels {
/// <summary>
/// Provides the viewmodel for the objectif UI
/// </summary>
[ViewModel(typeof(ContextFilterPropertyViewData))]
public class ContextFilterPropertyViewModel : ValidatingViewModel {
#pragma warning disable 108, 114

#region Properties

/// <summary>
/// Gets or sets the NavigationPath.
/// </summary>
public string NavigationPath {
// Every setter in this class stores the new value first, then calls Validate, then raises
// PropertyChanged, so listeners always see the validation state that matches the value they are
// told about.
get { return _navigationPath; }
set {
if (_navigationPath != value) {
var preValue = _navigationPath;
this._navigationPath= value;
Validate();
FirePropertyChanged("NavigationPath");
}
}
}

/// <summary>
/// Gets or sets the PropertyName.
/// </summary>
public string PropertyName {
get { return _propertyName; }
set {
if (_propertyName != value) {
var preValue = _propertyName;
this._propertyName= value;
Validate();
FirePropertyChanged("PropertyName");
}
}
}

/// <summary>
/// Gets or sets the PropertyKind.
/// </summary>
public EntityComponent.EntityEnums.QueryPropertyKind PropertyKind {
get { return _propertyKind; }
set {
if (_propertyKind != value) {
var preValue = _propertyKind;
this._propertyKind= value;
Validate();
FirePropertyChanged("PropertyKind");
}
}
}

/// <summary>
/// Gets or sets the PropertyTypeKind.
/// </summary>
public CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind PropertyTypeKind {
get { return _propertyTypeKind; }
set {
if (_propertyTypeKind != value) {
var preValue = _propertyTypeKind;
this._propertyTypeKind= value;
Validate();
FirePropertyChanged("PropertyTypeKind");
}
}
}

/// <summary>
/// Gets or sets the AcceptedValues.
/// </summary>
public List<string> AcceptedValues {
get { return _acceptedValues; }
set {
// This compares list references, not contents. Assigning a different list with the same items
// still revalidates and raises a notification, while changing items inside the current list does
// neither.
if ((_acceptedValues != value) ) {
var preValue = _acceptedValues;
this._acceptedValues= value;
Validate();
FirePropertyChanged("AcceptedValues");
}
}
}

/// <summary>
/// Gets or sets the NavigationPathLocalizationStrings.
/// </summary>
public List<string> NavigationPathLocalizationStrings {
get { return _navigationPathLocalizationStrings; }
set {
if ((_navigationPathLocalizationStrings != value) ) {
var preValue = _navigationPathLocalizationStrings;
this._navigationPathLocalizationStrings= value;
Validate();
FirePropertyChanged("NavigationPathLocalizationStrings");
}
}
}

/// <summary>
/// Gets or sets the PropertyLocalizationString.
/// </summary>
public string PropertyLocalizationString {
get { return _propertyLocalizationString; }
set {
if (_propertyLocalizationString != value) {
var preValue = _propertyLocalizationString;
this._propertyLocalizationString= value;
Validate();
FirePropertyChanged("PropertyLocalizationString");
}
}
}

private string _navigationPath;
private string _propertyName;
private EntityComponent.EntityEnums.QueryPropertyKind _propertyKind;
private CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind _propertyTypeKind;
private List<string> _acceptedValues;
private List<string> _navigationPathLocalizationStrings;
private string _propertyLocalizationString;

/// <summary>
/// Initializes a new instance of the <see cref="ContextFilterPropertyViewModel"/> class.
/// </summary>
public ContextFilterPropertyViewModel() {
			
}
#endregion Properties

#region Validation

/// <summary>
/// Validates this instance.
/// </summary>
protected override void Validate() {
            // Each Validate helper writes its own entry with SetValidationError, so calling all of
            // them in sequence refreshes every property's error state together. A property added
            // later needs its helper listed here, or its error state is never refreshed.
            ValidateNavigationPath();
            ValidatePropertyName();
            ValidatePropertyKind();
            ValidatePropertyTypeKind();
            ValidateAcceptedValues();
            ValidateNavigationPathLocalizationStrings();
            ValidatePropertyLocalizationString();
            ValidateLocalizedDisplayName();
}
private void ValidateNavigationPath() {
            string validationError = null;

           
            
SetValidationError("NavigationPath", validationError);
}
private void ValidatePropertyName() {
            string validationError = null;

            
            SetValidationError("PropertyName", validationError);
}
private void ValidatePropertyKind() {
            string validationError = null;

            
            SetValidationError("PropertyKind", validationError);
}
private void ValidatePropertyTypeKind() {
            string validationError = null;

            
            SetValidationError("PropertyTypeKind", validationError);
}
private void ValidateAcceptedValues() {
            string validationError = null;

            
            SetValidationError("AcceptedValues", validationError);
}
private void ValidateNavigationPathLocalizationStrings() {
            string validationError = null;

            
            SetValidationError("NavigationPathLocalizationStrings", validationError);
}
private void ValidatePropertyLocalizationString() {
            string validationError = null;

            
            SetValidationError("PropertyLocalizationString", validationError);
}
#endregion Validation

#region Protected Methods
/// <summary>
/// Copies the values from the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyFromViewData(ViewData viewData) {
var vd = (ContextFilterPropertyViewData)viewData;

NavigationPath = vd.NavigationPath;
PropertyName = vd.PropertyName;
PropertyKind = vd.PropertyKind;
PropertyTypeKind = vd.PropertyTypeKind;
AcceptedValues = vd.AcceptedValues;
NavigationPathLocalizationStrings = vd.NavigationPathLocalizationStrings;
PropertyLocalizationString = vd.PropertyLocalizationString;
// When there is no localization key (null, empty or whitespace only), the raw PropertyName is
// shown instead. When a key is present, PropertyName is also passed to GetLocalizedString.
if (!string.IsNullOrWhiteSpace(PropertyLocalizationString) ) {

// This runs only after PropertyLocalizationString and PropertyName have been assigned above.
// Moving it earlier would build the display name from the previous values.
LocalizedDisplayName = CoreComponent.CoreViewModels.Extensions.LocalizationExtension.GetLocalizedString(PropertyLocalizationString, PropertyName);

            } else {
LocalizedDisplayName = PropertyName;
            }
}


/// <summary>
/// Copies the values to the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyToViewData(ViewData viewData) {
// LocalizedDisplayName is not copied back because it is always derived from the other fields in
// CopyFromViewData.
var vd = (ContextFilterPropertyViewData)viewData;

vd.NavigationPath = NavigationPath;
vd.PropertyName = PropertyName;
vd.PropertyKind = PropertyKind;
vd.PropertyTypeKind = PropertyTypeKind;
vd.AcceptedValues = AcceptedValues;
vd.NavigationPathLocalizationStrings = NavigationPathLocalizationStrings;
vd.PropertyLocalizationString = PropertyLocalizationString;
}
/// <summary>
/// Returns all observed entity ids for <b>this</b> view model. 
/// This might be a different list than <see cref="ViewModel.ObservedEntityIds"/> because that property contains all observed entityids of this view model's subtree.
/// </summary>
/// <returns>A new collection of EntityIds "observed" by <b>this</b> view model</returns>
protected override IEnumerable<EntityId> GetObservedEntityIds() {
// Only this model's own id is observed, so a change to any other entity does not mark this view
// model as affected.
if (EntityId != null) yield return EntityId;
}
#endregion Protected Methods
#region LocalizedDisplayName

/// <summary>
/// Gets the LocalizedDisplayName.
/// </summary>
public string LocalizedDisplayName {
get { return _localizedDisplayName; }
// The setter is private so the display name can only be rebuilt from the localization key and
// property name, never set directly by a caller.
private set {
if (_localizedDisplayName != value) {
_localizedDisplayName = value;
FirePropertyChanged(nameof(LocalizedDisplayName));
}
}
}
private string _localizedDisplayName;
/// <summary>
/// Validates the LocalizedDisplayName
/// </summary>
private void ValidateLocalizedDisplayName() {
string validationError = null;
SetValidationError(nameof(LocalizedDisplayName), validationError);
}

#endregion LocalizedDisplayName
}
}
