/*
 * Holds one port state entry for an activity with ports: its state element's name, id and icon.
 * CopyFromViewData fills all three through their setters, so each one validates and raises change
 * notifications. CopyToViewData writes back only the state element id, so the name and icon travel
 * one way, from the view data to the view model. GetObservedEntityIds reports the view model's own
 * id and the state element id.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	[ViewModel(typeof(ActivityWithPortsAcceptedActivityPortStateViewData))]
	public class ActivityWithPortsAcceptedActivityPortStateViewModel : ValidatingViewModel {
		
		private string _stateElementName;
		private EntityId _stateElementId;
		private byte[] _icon;

		public string StateElementName {
			get => this._stateElementName;
			internal set {
				if (this._stateElementName != value) {
					this._stateElementName = value;
					this.FirePropertyChanged("StateElementName");
				}
			}
		}

		public EntityId StateElementId {
			get => this._stateElementId;
			set {
				// The old value is kept so that, after the new id is stored and validated, the
				// notification can be skipped when the id is unchanged. For example, the same
				// entity with a different version is stored but raises no event.
				EntityId oldValue = this._stateElementId;
				this._stateElementId = value;

				this.Validate();
				// A null-to-null assignment raises no event, and neither does an equal id whose
				// version differs.
				if ((oldValue == null && this._stateElementId != null) 
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stateElementId))) {
					this.FirePropertyChanged("StateElementId");
				}
			}
		}

		public byte[] Icon {
			get => this._icon;
			set {
				if (this._icon == value) {
					return;
				}

				this._icon = value;

				this.Validate();
				this.FirePropertyChanged("Icon");
			}
		}

		
		/// <summary>
		/// Each validator passes a null error, so every run clears any error recorded for its
		/// property.
		/// </summary>
		protected override void Validate() {
			
			this.ValidateStateElementName();
			this.ValidateStateElementId();
			this.ValidateIcon();
		}

		private void ValidateStateElementName() {
			string error = null;
			SetValidationError("StateElementName", error);
		}

		private void ValidateStateElementId() {
			string error = null;
			SetValidationError("StateElementId", error);
		}

		private void ValidateIcon() {
			string error = null;
			SetValidationError("Icon", error);
		}


		protected override void CopyFromViewData(ViewData viewData) {
			var data = (ActivityWithPortsAcceptedActivityPortStateViewData) viewData;
			
			this.StateElementName = data.StateElementName;
			this.StateElementId = data.StateElementId;
			this.Icon = data.Icon;
		}

		/// <summary>
		/// Name and icon have internal setters and are not written back; only the id reaches the
		/// view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData) {
			var data = (ActivityWithPortsAcceptedActivityPortStateViewData) viewData;

			data.StateElementId = this.StateElementId;
		}

		/// <summary>
		/// Yields nothing for a null id, so an unset state element is not observed.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (this.EntityId != null) {
				yield return this.EntityId;
			}

			if (this.StateElementId != null) {
				yield return this.StateElementId;
			}
		}
	}
}
