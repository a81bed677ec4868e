using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels {
/// <summary>
/// Provides the viewmodel for the objectif UI
/// </summary>
[ViewModel(typeof(DynamicHierarchicalQueryGridViewData))]
public class DynamicHierarchicalQueryGridViewModel : ValidatingViewModel,IDynamicHierarchicalQueryGrid {
#pragma warning disable 108, 114

#region Properties

/// <summary>
/// Gets or sets the ContextElementId.
/// </summary>
public EntityId ContextElementId {
get { return _contextElementId; }
set {
var oldValue = _contextElementId;
this._contextElementId= value;
Validate();
// The notification fires only when the id actually changes, ignoring version. Validate still runs
// on every assignment.
if ((oldValue == null && _contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId))) FirePropertyChanged("ContextElementId");
}
}

/// <summary>
/// Gets or sets the ContextElementName.
/// </summary>
public string ContextElementName {
get { return _contextElementName; }
set {
if (_contextElementName != value) {
var preValue = _contextElementName;
this._contextElementName= value;
Validate();
FirePropertyChanged("ContextElementName");
}
}
}

/// <summary>
/// Gets the ContextQueryId.
/// </summary>
public EntityId ContextQueryId {
// This is derived from the current HierarchicalQuery and is null when there is no query. It raises
// no notification of its own.
get { return HierarchicalQuery?.EntityId; }
}

/// <summary>
/// Gets or sets the HierarchicalQuery.
/// </summary>
public HierarchicalQueryGridViewModel HierarchicalQuery {
get { return _hierarchicalQuery; }
set {
if( _hierarchicalQuery != value ) {
_hierarchicalQuery = value;
if (_hierarchicalQuery != null) {
// The parent is attached only when the query is not null. Clearing the property does not detach
// the old query from this parent.
_hierarchicalQuery.SetParentViewModel(this);
}
Validate();
FirePropertyChanged("HierarchicalQuery");
}
}
}

/// <summary>
/// Gets or sets the Name.
/// </summary>
public string Name {
get { return _name; }
set {
if (_name == value) {
return;
}
_name = value;
FirePropertyChanged(nameof(Name));
}
}

private HierarchicalQueryGridViewModel _hierarchicalQuery;
private EntityId _contextElementId;
private string _contextElementName;
private string _name;

/// <summary>
/// Initializes a new instance of the <see cref="DynamicHierarchicalQueryGridViewModel"/> class.
/// </summary>
public DynamicHierarchicalQueryGridViewModel() {
			
}
#endregion Properties

#region Validation

/// <summary>
/// Validates this instance.
/// </summary>
protected override void Validate() {
            ValidateContextElementId();
            ValidateContextElementName();
            ValidateHierarchicalQuery();
            ValidateName();
}
private void ValidateContextElementId() {
            string validationError = null;

           
            
SetValidationError("ContextElementId", validationError);
}
private void ValidateContextElementName() {
            string validationError = null;

           
            
SetValidationError("ContextElementName", validationError);
}
private void ValidateHierarchicalQuery() {
            string validationError = null;

           
            
SetValidationError("HierarchicalQuery", validationError);
}
private void ValidateName() {
            string validationError = null;

           
            
SetValidationError("Name", validationError);
}
#endregion Validation

#region Protected Methods
protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "HierarchicalQuery") {
            // Unlike the HierarchicalQuery setter, this assigns the field directly, so no
            // validation or PropertyChanged runs here. The parent is set on the line below
            // instead.
            _hierarchicalQuery = (HierarchicalQueryGridViewModel) childViewModel;
	} else
	base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
}
/// <summary>
/// Copies the values to the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyToViewData(ViewData viewData) {
var vd = (DynamicHierarchicalQueryGridViewData)viewData;

// ContextElementName and Name are not copied back. Name is rebuilt from the query name and the
// element name in CopyFromViewData.
vd.HierarchicalQuery = HierarchicalQuery?.GetViewData<HierarchicalQueryGridViewData>();
vd.ContextElementId = ContextElementId;
}


/// <summary>
/// Copies the values from the specified view data.
/// </summary>
/// <param name="viewData">The view data.</param>
protected override void CopyFromViewData(ViewData viewData) {
var vd = (DynamicHierarchicalQueryGridViewData)viewData;

// ContextElementName must be assigned before the query because it is used to build Name. For
// example, a query named Costs with element Site A gives "Costs (Site A)".
ContextElementId = vd.ContextElementId;
ContextElementName = vd.ContextElementName;
HierarchicalQuery = vd.HierarchicalQuery != null ? ViewModelFactory.GetOrCreate<HierarchicalQueryGridViewModel>(this, vd.HierarchicalQuery) : null;
// When there is no query, Name keeps whatever value it had before.
if (HierarchicalQuery != null) this.Name = HierarchicalQuery.Name + " (" + ContextElementName + ")";
}


/// <summary>
/// Gets the children.
/// </summary>
protected override List<ViewModel> GetChildren() {
var result= base.GetChildren();
// The query is added even when it is null, so callers walking the children list can receive a null
// entry.
result.Add(_hierarchicalQuery);
return result;
}
/// <summary>
/// Returns all observed entity ids for <b>this</b> view model. 
/// This might be a different list than <see cref="ViewModel.ObservedEntityIds"/> because that property contains all observed entityids of this view model's subtree.
/// </summary>
/// <returns>A new collection of EntityIds "observed" by <b>this</b> view model</returns>
protected override IEnumerable<EntityId> GetObservedEntityIds() {
if (EntityId != null) yield return EntityId;
if (ContextElementId != null) yield return ContextElementId;
}
/// <summary>
/// Returns if this viewmodel's auto-refresh should be invalidated because of some changes in the provided entity ids.
/// The auto-refresh will be invalidated if this model depends on an entityid that is only found in this list with a different version.
/// </summary>
/// <param name="modifiedEntityIds">The version-less modified entity ids</param>
/// <returns>True if the auto-refresh has been invalidated, false otherwise</returns>
public override bool InsertViewModelIntoAutoRefreshQueue(IEnumerable<EntityId> modifiedEntityIds) {
if (IsAutoRefreshDisabled) {
return false;
}
// The model is queued only if one of the modified ids matches an observed id ignoring version but
// differs from it in version. An exact match with the same version does not queue a refresh. An
// empty list returns false.
foreach (var observedEntityId in GetObservedEntitiesFromList(modifiedEntityIds)) {
var didModelObservedTheEntityWithPreviousVersion = modifiedEntityIds.Any(observed => observed.EqualsIgnoreVersion(observedEntityId) && observed.Equals(observedEntityId) == false);
if (didModelObservedTheEntityWithPreviousVersion == false) {
continue;
}

return true;
}
return false;
}
#endregion Protected Methods
/// <summary>
/// These ids are observed on top of GetObservedEntityIds: the query's id and the dynamic query
/// context id, each included only when it is not null.
/// </summary>
protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds() {
if (HierarchicalQuery?.EntityId != null) {
yield return HierarchicalQuery.EntityId;
}
if (DynamicQueryContextEntityId != null) {
yield return DynamicQueryContextEntityId;
}
}
#region IDynamicHierarchicalQueryGrid implementation
EntityId IDynamicHierarchicalQueryGrid.EntityId {
get { return EntityId; }
}
EntityId IDynamicHierarchicalQueryGrid.QueryId {
get { return QueryId; }
}
EntityId IDynamicHierarchicalQueryGrid.DynamicQueryContextEntityId {
get { return DynamicQueryContextEntityId; }
}
#endregion 
}
}
