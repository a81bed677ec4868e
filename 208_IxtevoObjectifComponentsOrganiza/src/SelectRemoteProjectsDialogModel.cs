/*
 * Drives a two-step dialog that holds one child for choosing an endpoint authentication and one
 * for choosing remote projects, and exposes whichever is shown as CurrentContentView. Callers
 * switch steps through the two Show methods, which also set IsContinueActivivated: true on the
 * endpoint step and false on the projects step. Both children are registered with this model as
 * parent on assignment, when rebuilt from view data through ViewModelFactory, and when added by
 * name in AddChild. AddChild writes the backing fields directly, without validation or change
 * events. GetChildren appends both fields, including null ones.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels { [ViewModel(typeof (SelectRemoteProjectsDialogData))] public class SelectRemoteProjectsDialogModel : ValidatingViewModel { private ViewModel _currentContentView;
/// <summary>
/// Only the Show methods can change CurrentContentView. It raises a change event only when the
/// reference differs, and it does not rerun Validate.
/// </summary>
public ViewModel CurrentContentView { get { return _currentContentView; } private set { if (_currentContentView != value) { _currentContentView = value; FirePropertyChanged("CurrentContentView"); } } } private bool _isContinueActivivated;
/// <summary>
/// A non-null argument replaces the stored endpoint step; a null argument reuses the one already
/// stored. If neither exists, the method returns false and leaves the current view and
/// IsContinueActivivated untouched.
/// </summary>
public bool ShowSelectRemoteServiceEndpointAuthenticationView(SelectRemoteServiceEndpointAuthenticationViewModel endpointView) { if (endpointView != null) { SelectRemoteServiceEndpointAuthenticationView = endpointView; SelectRemoteServiceEndpointAuthenticationView.SetParentViewModel(this); } if (SelectRemoteServiceEndpointAuthenticationView != null) { CurrentContentView = SelectRemoteServiceEndpointAuthenticationView; IsContinueActivivated = true; return true; } return false; } public bool IsContinueActivivated { get { return _isContinueActivivated; } private set { if (_isContinueActivivated != value) { _isContinueActivivated = value; FirePropertyChanged("IsContinueActivivated"); } } }
/// <summary>
/// Works like the endpoint method but for the projects step, and it clears IsContinueActivivated.
/// For example, calling it with null after CopyFromViewData built the projects child shows that
/// child and returns true.
/// </summary>
public bool ShowSelectRemoteProjectsView(SelectRemoteProjectsViewModel remoteProjectsView) { if (remoteProjectsView != null) { SelectRemoteProjectsView = remoteProjectsView; SelectRemoteProjectsView.SetParentViewModel(this); } if (SelectRemoteProjectsView != null) { CurrentContentView = SelectRemoteProjectsView; IsContinueActivivated = false; return true; } return false; } private SelectRemoteServiceEndpointAuthenticationViewModel _selectRemoteServiceEndpointAuthenticationView;
/// <summary>
/// Assigning a different child sets its parent, reruns Validate and raises the change event;
/// assigning the same reference does nothing.
/// </summary>
public SelectRemoteServiceEndpointAuthenticationViewModel SelectRemoteServiceEndpointAuthenticationView { get { return _selectRemoteServiceEndpointAuthenticationView; } set { if (_selectRemoteServiceEndpointAuthenticationView != value) { _selectRemoteServiceEndpointAuthenticationView = value; if (_selectRemoteServiceEndpointAuthenticationView != null) _selectRemoteServiceEndpointAuthenticationView.SetParentViewModel(this); Validate(); FirePropertyChanged("SelectRemoteServiceEndpointAuthenticationView"); } } } private SelectRemoteProjectsViewModel _selectRemoteProjectsView;
/// <summary>
/// Follows the same rules as the endpoint child. AlreadyUsedRemoteProjectViewModels is a public
/// list that starts empty.
/// </summary>
public SelectRemoteProjectsViewModel SelectRemoteProjectsView { get { return _selectRemoteProjectsView; } set { if (_selectRemoteProjectsView != value) { _selectRemoteProjectsView = value; if (_selectRemoteProjectsView != null) _selectRemoteProjectsView.SetParentViewModel(this); Validate(); FirePropertyChanged("SelectRemoteProjectsView"); } } } public List<RemoteProjectViewModel> AlreadyUsedRemoteProjectViewModels = new List<RemoteProjectViewModel>();
/// <summary>
/// Validate calls four helpers; each sets a null error, so validation marks no property as invalid.
/// </summary>
protected override void Validate() { ValidateSelectRemoteServiceEndpointAuthenticationView(); ValidateSelectRemoteProjectsView();
ValidateCurrentContentView();
ValidateIsContinueActivivated();
 }     private void ValidateSelectRemoteServiceEndpointAuthenticationView() { string validationError = null;  SetValidationError("SelectRemoteServiceEndpointAuthenticationView", validationError); } private void ValidateSelectRemoteProjectsView() { string validationError = null;  SetValidationError("SelectRemoteProjectsView", validationError); }  protected override List<ViewModel> GetChildren() { var children = base.GetChildren(); children.Add(_selectRemoteServiceEndpointAuthenticationView); children.Add(_selectRemoteProjectsView); return children; } protected override void AddChild(ViewModel childViewModel, string propertyName) { switch (propertyName) { case "SelectRemoteServiceEndpointAuthenticationView": _selectRemoteServiceEndpointAuthenticationView = (SelectRemoteServiceEndpointAuthenticationViewModel)childViewModel; break; case "SelectRemoteProjectsView": _selectRemoteProjectsView = (SelectRemoteProjectsViewModel)childViewModel; break; default: base.AddChild(childViewModel, propertyName); break; } childViewModel.SetParentViewModel(this); } protected override void CopyFromViewData(ViewData viewData) { var data = (SelectRemoteProjectsDialogData)viewData; SelectRemoteServiceEndpointAuthenticationView = data.SelectRemoteServiceEndpointAuthenticationView != null ? ViewModelFactory.GetOrCreate<SelectRemoteServiceEndpointAuthenticationViewModel>(this, data.SelectRemoteServiceEndpointAuthenticationView) : null; SelectRemoteProjectsView = data.SelectRemoteProjectsView != null ? ViewModelFactory.GetOrCreate<SelectRemoteProjectsViewModel>(this, data.SelectRemoteProjectsView) : null;
 // After both children are rebuilt from view data, with null for any child the data lacks, the
 // dialog is marked continuable, while CurrentContentView is left as it was. CopyToViewData then
 // stores each child's own view data, or null, so the dialog round-trips only through its two
 // children.
 IsContinueActivivated = true;
 } protected override void CopyToViewData(ViewData viewData) { var data = (SelectRemoteProjectsDialogData)viewData; data.SelectRemoteServiceEndpointAuthenticationView = SelectRemoteServiceEndpointAuthenticationView != null ? SelectRemoteServiceEndpointAuthenticationView.GetViewData<SelectRemoteServiceEndpointAuthenticationViewData>() : null; data.SelectRemoteProjectsView = SelectRemoteProjectsView != null ? SelectRemoteProjectsView.GetViewData<SelectRemoteProjectsViewData>() : null; } protected override IEnumerable<EntityId> GetObservedEntityIds() { if (EntityId != null) yield return EntityId; } private void ValidateCurrentContentView() { string validationError = null;  SetValidationError("CurrentContentView", validationError); } private void ValidateIsContinueActivivated() { string validationError = null;  SetValidationError("IsContinueActivivated", validationError); }   } }
