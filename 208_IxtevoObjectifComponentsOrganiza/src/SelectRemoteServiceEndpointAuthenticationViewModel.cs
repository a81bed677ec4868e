/*
 * Lists endpoint authentication items and holds one chosen item. The items sit in a private
 * ViewModelCollection exposed read-only as RemoteServiceEndpointAuthentications. They are added by
 * CreateItemInRemoteServiceEndpointAuthentications or by name in AddChild, and rebuilt from view
 * data in CopyFromViewData. SelectedEndpointAuthentication exists only on the view model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels { [ViewModel(typeof (SelectRemoteServiceEndpointAuthenticationViewData))] public class SelectRemoteServiceEndpointAuthenticationViewModel : ValidatingViewModel { private readonly ViewModelCollection<RemoteServiceEndpointAuthenticationViewModel> _remoteServiceEndpointAuthentications = new ViewModelCollection<RemoteServiceEndpointAuthenticationViewModel>(); private RemoteServiceEndpointAuthenticationViewModel _selectedEndpointAuthentication;
/// <summary>
/// SelectedEndpointAuthentication raises its change event with a second argument of false and does
/// not rerun Validate; assigning the same reference does nothing.
/// CreateItemInRemoteServiceEndpointAuthentications builds the item through InitNew with this
/// model's EntityId when localInitialization is true, or through ViewModelService otherwise, and
/// then adds it to the collection. AddChild also adds items by property name and sets this model as
/// their parent.
/// </summary>
public RemoteServiceEndpointAuthenticationViewModel SelectedEndpointAuthentication { get { return _selectedEndpointAuthentication; } set { if (_selectedEndpointAuthentication != value) { _selectedEndpointAuthentication = value; FirePropertyChanged("SelectedEndpointAuthentication", false); } } } public ReadOnlyObservableCollection<RemoteServiceEndpointAuthenticationViewModel> RemoteServiceEndpointAuthentications { get; private set; } public SelectRemoteServiceEndpointAuthenticationViewModel() { RemoteServiceEndpointAuthentications = new ReadOnlyObservableCollection<RemoteServiceEndpointAuthenticationViewModel>(_remoteServiceEndpointAuthentications); } protected override void Validate() { ValidateRemoteServiceEndpointAuthentications(); ValidateSelectedEndpointAuthentication(); } private void ValidateRemoteServiceEndpointAuthentications() { string validationError = null;  SetValidationError("RemoteServiceEndpointAuthentications", validationError); } public RemoteServiceEndpointAuthenticationViewModel CreateItemInRemoteServiceEndpointAuthentications(bool localInitialization) { RemoteServiceEndpointAuthenticationViewModel viewModel; if (localInitialization) { viewModel = new RemoteServiceEndpointAuthenticationViewModel(); viewModel.InitNew(EntityId, this); } else { viewModel = ViewModelService.InitViewModel<RemoteServiceEndpointAuthenticationViewModel>(this); } this._remoteServiceEndpointAuthentications.Add(this, viewModel); return viewModel; } public void RemoveItemFromRemoteServiceEndpointAuthentications(RemoteServiceEndpointAuthenticationViewModel item) { this._remoteServiceEndpointAuthentications.Remove(item); } protected override List<ViewModel> GetChildren() { List<ViewModel> list = base.GetChildren(); list.AddRange(this._remoteServiceEndpointAuthentications.Cast<ViewModel>()); return list; } protected override void AddChild(ViewModel childViewModel, string propertyName) { switch (propertyName) { case "RemoteServiceEndpointAuthentications":	_remoteServiceEndpointAuthentications.Add((RemoteServiceEndpointAuthenticationViewModel)childViewModel); break; default: base.AddChild(childViewModel, propertyName); break; } childViewModel.SetParentViewModel(this); } protected override void CopyFromViewData(ViewData viewData) { var data = (SelectRemoteServiceEndpointAuthenticationViewData)viewData;
            // Only the collection crosses to and from view data; neither copy method resets or
            // writes the chosen item.
            _remoteServiceEndpointAuthentications.CopyFromViewDataCollection(this, data.RemoteServiceEndpointAuthentications); } protected override void CopyToViewData(ViewData viewData) { ((SelectRemoteServiceEndpointAuthenticationViewData)viewData).RemoteServiceEndpointAuthentications = _remoteServiceEndpointAuthentications.GetViewDataCollection<RemoteServiceEndpointAuthenticationViewData>(); }
/// <summary>
/// Yields only this model's own EntityId, or nothing when it is null.
/// </summary>
protected override IEnumerable<EntityId> GetObservedEntityIds() { if (EntityId != null) yield return EntityId;
 }																	  private void ValidateSelectedEndpointAuthentication() { string validationError = null;  SetValidationError("SelectedEndpointAuthentication", validationError); } } }
