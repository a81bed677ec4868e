using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels {
/// <summary>
/// Provides the viewmodel for the objectif UI
/// </summary>
[ViewModel(typeof(SelectCSVSeparatorDialogData))]
public class SelectCSVSeparatorDialogModel : ValidatingViewModel {
#pragma warning disable 108, 114

#region Properties

/// <summary>
/// Gets or sets the Separators.
/// </summary>
public List<string> Separators {
get { return _separators; }
set {
if ((_separators != value) ) {
var preValue = _separators;
this._separators= value;
Validate();
FirePropertyChanged("Separators");
}
}
}

/// <summary>
/// Gets or sets the SelectedSeparator.
/// </summary>
public string SelectedSeparator {
get { return _selectedSeparator; }
set {
if (_selectedSeparator != value) {
var preValue = _selectedSeparator;
this._selectedSeparator= value;
Validate();
FirePropertyChanged("SelectedSeparator");
}
}
}

private System.Collections.Generic.List<string> _separators;
private string _selectedSeparator;

/// <summary>
/// Initializes a new instance of the <see cref="SelectCSVSeparatorDialogModel"/> class.
/// </summary>
public SelectCSVSeparatorDialogModel() {
// The default choices are comma and semicolon. This assigns the field directly, so no validation
// or PropertyChanged runs during construction. CopyFromViewData later replaces the list with the
// one from the view data.
_separators = new List<string>() {",", ";"};
			
}
#endregion Properties

#region Validation

/// <summary>
/// Validates this instance.
/// </summary>
protected override void Validate() {
            ValidateSeparators();
            ValidateSelectedSeparator();
}
private void ValidateSeparators() {
            string validationError = null;

           
            
SetValidationError("Separators", validationError);
}
private void ValidateSelectedSeparator() {
            string validationError = null;

            
            SetValidationError("SelectedSeparator", validationError);
}
#endregion Validation

#region Protected Methods
/// <summary>
/// Copies the values from the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyFromViewData(ViewData viewData) {
var vd = (SelectCSVSeparatorDialogData)viewData;

// Separators is assigned before SelectedSeparator, so by the time the selection is validated, the
// list it refers to is already in place.
Separators = vd.Separators;
SelectedSeparator = vd.SelectedSeparator;
}


/// <summary>
/// Copies the values to the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyToViewData(ViewData viewData) {
var vd = (SelectCSVSeparatorDialogData)viewData;

vd.Separators = Separators;
vd.SelectedSeparator = SelectedSeparator;
}
/// <summary>
/// Returns all observed entity ids for <b>this</b> view model. 
/// This might be a different list than <see cref="ViewModel.ObservedEntityIds"/> because that property contains all observed entityids of this view model's subtree.
/// </summary>
/// <returns>A new collection of EntityIds "observed" by <b>this</b> view model</returns>
protected override IEnumerable<EntityId> GetObservedEntityIds() {
if (EntityId != null) yield return EntityId;
}
#endregion Protected Methods
}
}
