using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels {
/// <summary>
/// Provides the viewmodel for the objectif UI
/// </summary>
[ViewModel(typeof(SelectDerivedEntityTypeDialogData))]
public class SelectDerivedEntityTypeDialogModel : ValidatingViewModel {
#pragma warning disable 108, 114

#region Properties

/// <summary>
/// Gets or sets the EntityOrWrapperTypeFullName.
/// </summary>
public string EntityOrWrapperTypeFullName {
get { return _entityOrWrapperTypeFullName; }
set {
if (_entityOrWrapperTypeFullName != value) {
var preValue = _entityOrWrapperTypeFullName;
this._entityOrWrapperTypeFullName= value;
Validate();
FirePropertyChanged("EntityOrWrapperTypeFullName");
}
}
}

/// <summary>
/// Gets or sets the StereoTypeName.
/// </summary>
public string StereoTypeName {
get { return _stereoTypeName; }
set {
if (_stereoTypeName != value) {
var preValue = _stereoTypeName;
this._stereoTypeName= value;
Validate();
FirePropertyChanged("StereoTypeName");
}
}
}

/// <summary>
/// Gets or sets the StereoTypeId.
/// </summary>
public EntityId StereoTypeId {
get { return _stereoTypeId; }
set {
var oldValue = _stereoTypeId;
this._stereoTypeId= value;
Validate();
// The notification fires only when the id actually changes, ignoring version. Going from one id to
// null fires because EqualsIgnoreVersion returns false. Going from null to null does not fire. The
// stored id is always updated, even when no notification is raised.
if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) FirePropertyChanged("StereoTypeId");
}
}

private string _entityOrWrapperTypeFullName;
private string _stereoTypeName;
private EntityId _stereoTypeId;

/// <summary>
/// Initializes a new instance of the <see cref="SelectDerivedEntityTypeDialogModel"/> class.
/// </summary>
public SelectDerivedEntityTypeDialogModel() {
// The read-only wrapper is created once over the private collection, so it reflects later
// additions and removals without being reassigned. Outside code must use
// CreateItemInDerivedEntityTypes and RemoveItemFromDerivedEntityTypes to change the list.
DerivedEntityTypes = new ReadOnlyObservableCollection<DerivedEntityTypeViewModel>(_derivedEntityTypes);

}
#endregion Properties

#region Validation

/// <summary>
/// Validates this instance.
/// </summary>
protected override void Validate() {
            ValidateEntityOrWrapperTypeFullName();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
            ValidateDerivedEntityTypes();
            ValidateSelectedDerivedEntityType();
            ValidateLocalizedNavigationPath();
}
private void ValidateEntityOrWrapperTypeFullName() {
            string validationError = null;

           
            
SetValidationError("EntityOrWrapperTypeFullName", validationError);
}
private void ValidateStereoTypeName() {
            string validationError = null;

           
            
SetValidationError("StereoTypeName", validationError);
}
private void ValidateStereoTypeId() {
            string validationError = null;

           
            
SetValidationError("StereoTypeId", validationError);
}
#endregion Validation

#region Protected Methods
private readonly ViewModelCollection<DerivedEntityTypeViewModel> _derivedEntityTypes = new ViewModelCollection<DerivedEntityTypeViewModel>();
private void ValidateDerivedEntityTypes() {
            string validationError = null;

            
            SetValidationError("DerivedEntityTypes", validationError);
}
protected override List<ViewModel> GetChildren() {
                var result = base.GetChildren();
                // Derived entity type items are included as children so that traversals over the
                // tree reach every list item, not only the base children.
                result.AddRange(_derivedEntityTypes.Cast<ViewModel>());
                return result;
}

      
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // Children that arrive under the "DerivedEntityTypes" property name go into the
            // private list. Every other child goes to the base class. In both cases the child's
            // parent is set afterwards.
            if (propertyName == "DerivedEntityTypes") {
            _derivedEntityTypes.Add((DerivedEntityTypeViewModel) childViewModel);
	} else
	base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
}
/// <summary>
/// Copies the values from the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyFromViewData(ViewData viewData) {
var vd = (SelectDerivedEntityTypeDialogData)viewData;

EntityOrWrapperTypeFullName = vd.EntityOrWrapperTypeFullName;
// StereoTypeId is copied before StereoTypeName. LocalizedEntityTypeName is computed on each read,
// so the order of these assignments does not affect it.
StereoTypeId = vd.StereoTypeId;
StereoTypeName = vd.StereoTypeName;
// This passes the dialog itself as the owner of the items it copies from the view data.
_derivedEntityTypes.CopyFromViewDataCollection(this, vd.DerivedEntityTypes); 
}


/// <summary>
/// Copies the values to the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyToViewData(ViewData viewData) {
var vd = (SelectDerivedEntityTypeDialogData)viewData;

vd.EntityOrWrapperTypeFullName = EntityOrWrapperTypeFullName;
vd.StereoTypeId = StereoTypeId;
vd.StereoTypeName = StereoTypeName;
vd.DerivedEntityTypes = _derivedEntityTypes.GetViewDataCollection<DerivedEntityTypeViewData>();
}
/// <summary>
/// Returns all observed entity ids for <b>this</b> view model. 
/// This might be a different list than <see cref="ViewModel.ObservedEntityIds"/> because that property contains all observed entityids of this view model's subtree.
/// </summary>
/// <returns>A new collection of EntityIds "observed" by <b>this</b> view model</returns>
protected override IEnumerable<EntityId> GetObservedEntityIds() {
if (EntityId != null) yield return EntityId;
// The selected stereotype id is observed in addition to this model's own id, so a change to that
// stereotype entity also reaches this dialog.
if (StereoTypeId != null) yield return StereoTypeId;
}
#endregion Protected Methods
/// <summary>
/// Creates a new item and adds it to the DerivedEntityTypes.
/// </summary>
public DerivedEntityTypeViewModel CreateItemInDerivedEntityTypes(bool localInitialization) {
DerivedEntityTypeViewModel result;
            // When localInitialization is true, the item is built locally with InitNew, using this
            // dialog's EntityId. When it is false, the item is created through ViewModelService
            // with a null conversation. Either way it is then added with this dialog as its owner.
            if (localInitialization) {
                result = new DerivedEntityTypeViewModel();
                result.InitNew(EntityId, this);
            } else {
                result = ViewModelService.InitViewModel<DerivedEntityTypeViewModel>(this, 0, null);
            }
            _derivedEntityTypes.Add(this, result);
            return result;
}
public void RemoveItemFromDerivedEntityTypes(DerivedEntityTypeViewModel item) {      
                this._derivedEntityTypes.Remove(item);
                  
}
/// <summary>
/// Gets the DerivedEntityTypes.
/// </summary>
public ReadOnlyObservableCollection<DerivedEntityTypeViewModel> DerivedEntityTypes {
get;
private set;
}

/// <summary>
/// Gets or sets the SelectedDerivedEntityType.
/// </summary>
public DerivedEntityTypeViewModel SelectedDerivedEntityType {
get { return _selectedDerivedEntityType; }
set {
if ( _selectedDerivedEntityType != value ) {
_selectedDerivedEntityType= value;
Validate();
FirePropertyChanged("SelectedDerivedEntityType");
}
}
}

/// <summary>
/// Gets or sets the LocalizedNavigationPath.
/// </summary>
public string LocalizedNavigationPath {
// This property is a plain auto-property and raises no PropertyChanged, so a bound view will not
// update if the value is changed after binding.
get;
set;
}

/// <summary>
/// Gets the LocalizedEntityTypeName.
/// </summary>
public string LocalizedEntityTypeName {
get {
// If there is no stereotype name (null, empty or whitespace only), the localized type full name is
// used instead, with the full name itself also passed to GetLocalizedString. Otherwise the
// stereotype name is returned as is. DerivedEntityTypeViewModel.InitLocalizedName applies the same
// rule.
if(string.IsNullOrWhiteSpace(StereoTypeName))
return CoreComponent.CoreViewModels.Extensions.LocalizationExtension.GetLocalizedString(EntityOrWrapperTypeFullName, EntityOrWrapperTypeFullName);
return StereoTypeName;
}
}

private DerivedEntityTypeViewModel _selectedDerivedEntityType;

#region Validations
private void ValidateSelectedDerivedEntityType() {
            string validationError = null;
            
            SetValidationError("SelectedDerivedEntityType", validationError);
}
private void ValidateLocalizedNavigationPath() {
            string validationError = null;
            
            SetValidationError("LocalizedNavigationPath", validationError);
}
#endregion Validations
}

/// <summary>
/// Provides the viewmodel for the objectif UI
/// </summary>
[ViewModel(typeof(DerivedEntityTypeViewData))]
public class DerivedEntityTypeViewModel : ValidatingViewModel {
#pragma warning disable 108, 114

#region Properties

/// <summary>
/// Gets or sets the StereoTypeId.
/// </summary>
public EntityId StereoTypeId {
get { return _stereoTypeId; }
set {
var oldValue = _stereoTypeId;
this._stereoTypeId= value;
Validate();
if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) FirePropertyChanged("StereoTypeId");
}
}

/// <summary>
/// Gets or sets the StereoTypeName.
/// </summary>
public string StereoTypeName {
get { return _stereoTypeName; }
set {
if (_stereoTypeName != value) {
var preValue = _stereoTypeName;
this._stereoTypeName= value;
Validate();
FirePropertyChanged("StereoTypeName");
}
}
}

/// <summary>
/// Gets or sets the EntityOrWrapperTypeFullName.
/// </summary>
public string EntityOrWrapperTypeFullName {
get { return _entityOrWrapperTypeFullName; }
set {
if (_entityOrWrapperTypeFullName != value) {
var preValue = _entityOrWrapperTypeFullName;
this._entityOrWrapperTypeFullName= value;
Validate();
FirePropertyChanged("EntityOrWrapperTypeFullName");
}
}
}

private EntityId _stereoTypeId;
private string _stereoTypeName;
private string _entityOrWrapperTypeFullName;

/// <summary>
/// Initializes a new instance of the <see cref="DerivedEntityTypeViewModel"/> class.
/// </summary>
public DerivedEntityTypeViewModel() {
			
}
#endregion Properties

#region Validation

/// <summary>
/// Validates this instance.
/// </summary>
protected override void Validate() {
            ValidateEntityOrWrapperTypeFullName();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
            ValidateLocalizedName();
}
private void ValidateStereoTypeId() {
            string validationError = null;

           
            
SetValidationError("StereoTypeId", validationError);
}
private void ValidateStereoTypeName() {
            string validationError = null;

           
            
SetValidationError("StereoTypeName", validationError);
}
private void ValidateEntityOrWrapperTypeFullName() {
            string validationError = null;

           
            
SetValidationError("EntityOrWrapperTypeFullName", validationError);
}
#endregion Validation

#region Protected Methods
/// <summary>
/// Copies the values from the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyFromViewData(ViewData viewData) {
var vd = (DerivedEntityTypeViewData)viewData;

EntityOrWrapperTypeFullName = vd.EntityOrWrapperTypeFullName;
StereoTypeId = vd.StereoTypeId;
StereoTypeName = vd.StereoTypeName;
// This runs after all three fields are copied, because the localized name depends on both
// StereoTypeName and EntityOrWrapperTypeFullName.
InitLocalizedName();
}


/// <summary>
/// Copies the values to the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyToViewData(ViewData viewData) {
var vd = (DerivedEntityTypeViewData)viewData;

vd.EntityOrWrapperTypeFullName = EntityOrWrapperTypeFullName;
vd.StereoTypeId = StereoTypeId;
vd.StereoTypeName = StereoTypeName;
}
/// <summary>
/// Returns all observed entity ids for <b>this</b> view model. 
/// This might be a different list than <see cref="ViewModel.ObservedEntityIds"/> because that property contains all observed entityids of this view model's subtree.
/// </summary>
/// <returns>A new collection of EntityIds "observed" by <b>this</b> view model</returns>
protected override IEnumerable<EntityId> GetObservedEntityIds() {
if (EntityId != null) yield return EntityId;
if (StereoTypeId != null) yield return StereoTypeId;
}
#endregion Protected Methods
#region LocalizedName

/// <summary>
/// Gets the LocalizedName.
/// </summary>
public string LocalizedName {
get { return _localizedName; }
private set {
if (_localizedName != value) {
_localizedName = value;
// Unlike the display name in ContextFilterPropertyViewModel, changing the localized name here also
// triggers revalidation of the whole model.
Validate();
FirePropertyChanged(nameof(LocalizedName));
}
}
}
private string _localizedName;

private void InitLocalizedName() {
if (string.IsNullOrWhiteSpace(StereoTypeName))
LocalizedName =  CoreComponent.CoreViewModels.Extensions.LocalizationExtension.GetLocalizedString(EntityOrWrapperTypeFullName, EntityOrWrapperTypeFullName);
else
    LocalizedName = StereoTypeName;  
            
}

/// <summary>
/// Validates the LocalizedName
/// </summary>
private void ValidateLocalizedName() {
string validationError = null;
SetValidationError(nameof(LocalizedName), validationError);
}

#endregion LocalizedName
}
}
