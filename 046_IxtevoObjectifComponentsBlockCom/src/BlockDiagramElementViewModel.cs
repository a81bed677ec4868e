/*
 * Mirrors a block diagram element's view data as a bindable view model that holds a name, a
 * stereotype name and a stereotype id. CopyFromViewData pulls all three values in through the
 * property setters, so each change raises its own notification. CopyToViewData writes back only
 * Name and StereoTypeId, because StereoTypeName has an internal setter and is fed only from the
 * data side. GetObservedEntityIds reports the element's own id and, when it is set, its stereotype
 * id.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Collections.Generic;

	/// <inheritdoc cref="BlockDiagramElementViewData"/>
	[ViewModel(typeof(BlockDiagramElementViewData))]
	public class BlockDiagramElementViewModel : ValidatingViewModel {
		private string _name;
		private string _stereoTypeName;
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

		public BlockDiagramElementViewModel() {
		}

		public string Name {
			get { return _name; }
			set {
				if (_name != value) {
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public string StereoTypeName {
			get { return _stereoTypeName; }
			internal set {
				if (_stereoTypeName != value) {
					var oldValue = _stereoTypeName;
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		/// <summary>
		/// The setter always stores the value and runs Validate, even when the id is unchanged.
		/// </summary>
		public EntityId StereoTypeId {
			get { return _stereoTypeId; }
			set {
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// Notifies only on a real identity change: from null to an id, or from a non-null
				// old id that differs from the new one when versions are ignored. A newer version
				// of the same entity is stored without a notification, and null to null raises
				// nothing.
				if (Equals(oldValue, null) && !Equals(_stereoTypeId, null) || !Equals(oldValue, null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)) {
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Each per-property validator passes a null error string, so a pass records no error for
		/// any of the three properties.
		/// </summary>
		protected override void Validate() {
			this.ValidateName();
			this.ValidateStereoTypeName();
			this.ValidateStereoTypeId();
		}

		private void ValidateName() {
			string errorString = null;
			SetValidationError("Name", errorString);
		}

		private void ValidateStereoTypeName() {
			string errorString = null;
			SetValidationError("StereoTypeName", errorString);
		}

		private void ValidateStereoTypeId() {
			string errorString = null;
			SetValidationError("StereoTypeId", errorString);
		}

		protected override void CopyFromViewData(ViewData viewData) {
			var myViewData = (BlockDiagramElementViewData)viewData;
			Name = myViewData.Name;
			StereoTypeName = myViewData.StereoTypeName;
			StereoTypeId = myViewData.StereoTypeId;
		}

		protected override void CopyToViewData(ViewData viewData) {
			var myViewData = (BlockDiagramElementViewData)viewData;
			myViewData.Name = Name;
			myViewData.StereoTypeId = StereoTypeId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (!Equals(EntityId, null)) {
				yield return EntityId;
			}
			if (!Equals(StereoTypeId, null)) {
				yield return StereoTypeId;
			}
		}

	}

}
