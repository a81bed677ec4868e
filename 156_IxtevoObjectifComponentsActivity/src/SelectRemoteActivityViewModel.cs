/*
 * Holds a list of SimpleActivityViewModel children plus an exchange project Guid, as a validating
 * view model paired with SelectRemoteActivityViewData. Children are added either through
 * CreateItemInSimpleActivities or by the framework through AddChild. Both paths set this model as
 * the parent. The list is exposed to callers only as a read-only view. CopyFromViewData and
 * CopyToViewData move the Guid and the child collection between this model and its view data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels{
	[ViewModelAttribute(typeof(SelectRemoteActivityViewData))]
	public class SelectRemoteActivityViewModel : ValidatingViewModel {
		/// <summary>
		/// This private collection is the only place children are stored; outside code changes it
		/// only through the create and remove methods.
		/// </summary>
		private readonly ViewModelCollection<SimpleActivityViewModel> _simpleActivities = new ViewModelCollection<SimpleActivityViewModel>();
		public ReadOnlyObservableCollection<SimpleActivityViewModel> SimpleActivities { get; private set; }

		// Create a new item in the SimpleActivities collection
		public SimpleActivityViewModel CreateItemInSimpleActivities(bool localInitialization) {
			SimpleActivityViewModel simpleActivityViewModel;
			if(localInitialization) {
				simpleActivityViewModel = new SimpleActivityViewModel();
				simpleActivityViewModel.InitNew(EntityId, this);
			} else {
				simpleActivityViewModel = ViewModelService.InitViewModel<SimpleActivityViewModel>(this);
			}

			// The two-argument Add, which also passes this model, is used here. AddChild uses the
			// one-argument form and sets the parent separately.
			this._simpleActivities.Add(this, simpleActivityViewModel);
			return simpleActivityViewModel;
		}

		public void RemoveItemFromSimpleActivities(SimpleActivityViewModel item) {
			this._simpleActivities.Remove(item);
		}

		public SelectRemoteActivityViewModel() {
			// ReadOnlyObservableCollection wraps the collection rather than copying it. Items
			// added or removed later appear in SimpleActivities, and change notifications pass
			// through.
			SimpleActivities = new ReadOnlyObservableCollection<SimpleActivityViewModel>(_simpleActivities);
		}

		#region Validation
		/// <summary>
		/// Checks the collection, then the exchange project Guid, each recording a null error under
		/// its property name.
		/// </summary>
		protected override void Validate () {
			this.ValidateSimpleActivities();
		this.ValidateExchangeRemoteProjectUuid();
		}

		private void ValidateSimpleActivities() {
			string error = null;

			this.SetValidationError("SimpleActivities", error);
		}
		#endregion

		#region Parent-Child handling
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren() {
			List<ViewModel> children = base.GetChildren();
			// Children from the base class come first, followed by each activity in collection
			// order.
			children.AddRange(_simpleActivities.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			// Only the property name "SimpleActivities" is routed to the local collection. Any
			// other name goes to the base class.
			if(propertyName == "SimpleActivities") {
				_simpleActivities.Add((SimpleActivityViewModel) childViewModel);
			} else {
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for both branches, so a child handled by the base class is also parented to
			// this model.
			childViewModel.SetParentViewModel(this);

		}
		#endregion

		#region View data manipulation
		// Copies the data from a view data object to this view model
		protected override void CopyFromViewData(ViewData viewData) {		 
			SelectRemoteActivityViewData selectRemoteActivityViewData = (SelectRemoteActivityViewData) viewData;
		// The Guid is assigned through its setter, so a changed value validates and raises an
		// event before the child collection is refreshed.
		this.ExchangeRemoteProjectUuid = selectRemoteActivityViewData.ExchangeRemoteProjectUuid;
		_simpleActivities.CopyFromViewDataCollection<SimpleActivityViewData>(this, selectRemoteActivityViewData.SimpleActivities);
		}

		// Copies the data from this view model to a view data object
		protected override void CopyToViewData(ViewData viewData) {		 
			SelectRemoteActivityViewData selectRemoteActivityViewData = (SelectRemoteActivityViewData) viewData;
		selectRemoteActivityViewData.ExchangeRemoteProjectUuid = this.ExchangeRemoteProjectUuid;
		selectRemoteActivityViewData.SimpleActivities = _simpleActivities.GetViewDataCollection<SimpleActivityViewData>();
		}

		// Get the observed EntityIds to load this ViewModel
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			// Only this model's own id is reported. The child activities are not included here.
			if (this.EntityId != null) yield return this.EntityId;
		}
		#endregion


		private System.Guid _exchangeRemoteProjectUuid;
		public System.Guid ExchangeRemoteProjectUuid{
			get{
				return _exchangeRemoteProjectUuid;
			}
			set{
				if(_exchangeRemoteProjectUuid != value){
					object oldValue = _exchangeRemoteProjectUuid;
					_exchangeRemoteProjectUuid = value;
					this.Validate();
					this.FirePropertyChanged("ExchangeRemoteProjectUuid");
				}
			}
		}

		private void ValidateExchangeRemoteProjectUuid()
		{		
			string error = null;

			this.SetValidationError("ExchangeRemoteProjectUuid", error);
		}
	}
}
