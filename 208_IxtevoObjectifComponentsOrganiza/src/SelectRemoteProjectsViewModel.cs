/*
 * Presents a list of AvailableRemoteProjectViewModel items and tracks which of them are selected.
 * Items live in a private ViewModelCollection exposed through a read-only wrapper. They are added
 * through CreateItemInAvailableRemoteProjects or AddChild, removed through
 * RemoveItemFromAvailableRemoteProjects, and rebuilt from view data in CopyFromViewData, which
 * also clears the selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels { [ViewModel(typeof (SelectRemoteProjectsViewData))] public class SelectRemoteProjectsViewModel : ValidatingViewModel { public string HeaderText = null; private readonly ViewModelCollection<AvailableRemoteProjectViewModel> _availableRemoteProjects = new ViewModelCollection<AvailableRemoteProjectViewModel>(); public string KonfigurationName = null;
/// <summary>
/// The getter returns the children from GetSelectedChildren(true). The setter first clears
/// IsSelected on every currently selected child, then sets it on each given element, so an empty
/// list deselects everything. A null value makes the foreach throw.
/// </summary>
public IEnumerable<ViewModel> SelectedElements { get { return GetSelectedChildren(true); } set { foreach (var item in GetSelectedChildren(true)) item.IsSelected = false; foreach (var item in value) item.IsSelected = true;

			 // When localInitialization is true, the item is built here and initialized through
			 // InitNew with this model's EntityId and this model; otherwise ViewModelService
			 // creates it. Either way it joins the collection, and the read-only
			 // AvailableRemoteProjects wrapper reflects the change at once.
			 FirePropertyChanged("SelectedElements"); } } public ReadOnlyObservableCollection<AvailableRemoteProjectViewModel> AvailableRemoteProjects { get; private set; } public SelectRemoteProjectsViewModel() { AvailableRemoteProjects = new ReadOnlyObservableCollection<AvailableRemoteProjectViewModel>(_availableRemoteProjects); } protected override void Validate() { ValidateAvailableRemoteProjects(); ValidateSelectedElements(); } private void ValidateAvailableRemoteProjects() { string validationError = null;  SetValidationError("AvailableRemoteProjects", validationError); } public AvailableRemoteProjectViewModel CreateItemInAvailableRemoteProjects(bool localInitialization) { AvailableRemoteProjectViewModel viewModel; if (localInitialization) { viewModel = new AvailableRemoteProjectViewModel(); viewModel.InitNew(EntityId, this); } else { viewModel = ViewModelService.InitViewModel<AvailableRemoteProjectViewModel>(this); } this._availableRemoteProjects.Add(this, viewModel); return viewModel; } public void RemoveItemFromAvailableRemoteProjects(AvailableRemoteProjectViewModel item) { this._availableRemoteProjects.Remove(item); } protected override List<ViewModel> GetChildren() { List<ViewModel> list = base.GetChildren(); list.AddRange(this._availableRemoteProjects.Cast<ViewModel>()); return list; } protected override void AddChild(ViewModel childViewModel, string propertyName) { switch (propertyName) { case "AvailableRemoteProjects":	_availableRemoteProjects.Add((AvailableRemoteProjectViewModel)childViewModel); break; default: base.AddChild(childViewModel, propertyName); break; } childViewModel.SetParentViewModel(this); } protected override void CopyFromViewData(ViewData viewData) { var data = (SelectRemoteProjectsViewData)viewData;
            _availableRemoteProjects.CopyFromViewDataCollection(this, data.AvailableRemoteProjects);
            // Assigning an empty list clears any selection left over from before the reload.
            // CopyToViewData writes only the item collection back.
            SelectedElements = new List<ViewModel>(); } protected override void CopyToViewData(ViewData viewData) { ((SelectRemoteProjectsViewData)viewData).AvailableRemoteProjects = _availableRemoteProjects.GetViewDataCollection<AvailableRemoteProjectViewData>(); }
/// <summary>
/// Yields only this model's own EntityId, or nothing when it is null.
/// </summary>
protected override IEnumerable<EntityId> GetObservedEntityIds() { if (EntityId != null) yield return EntityId;
 }																		  private void ValidateSelectedElements() { string validationError = null;  SetValidationError("SelectedElements", validationError); }  } }
