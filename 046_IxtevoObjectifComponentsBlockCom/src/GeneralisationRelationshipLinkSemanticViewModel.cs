/*
 * Holds the bindable state of a generalisation relationship link: the ids of its client and server
 * elements, a stereotype id and name, and query-only and invalid flags. CopyFromViewData assigns
 * all six through their setters, so each changed value notifies, and every setter except
 * StereoTypeName's reruns Validate. CopyToViewData returns all of them except StereoTypeName.
 * GetObservedEntityIds reports the link's own id plus whichever of the client, server and
 * stereotype ids are set.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Collections.Generic;

	/// <inheritdoc cref="GeneralisationRelationshipLinkSemanticViewData"/>
	[ViewModel(typeof(GeneralisationRelationshipLinkSemanticViewData))]
	public class GeneralisationRelationshipLinkSemanticViewModel : ValidatingViewModel {
		private string _stereoTypeName;
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _clientElementId;
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _serverElementId;
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
		private bool _isQueryOnly;
		/// <summary>
		/// Nothing in this class derives IsInvalid from the ids. The flag is only copied to and
		/// from the view data or assigned by callers.
		/// </summary>
		private bool _isInvalid;

		public GeneralisationRelationshipLinkSemanticViewModel() {
		}

		public string StereoTypeName {
			get { return _stereoTypeName; }
			// The setter is internal and runs no Validate, so code outside the assembly can read
			// the name but not change it. It is also not copied back in CopyToViewData.
			internal set {
				if (_stereoTypeName != value) {
					var oldValue = _stereoTypeName;
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId ClientElementId {
			get { return _clientElementId; }
			set {
				var oldValue = _clientElementId;
				_clientElementId = value;
				Validate();
				// Fires when the client end is first set or moves to another entity. A version
				// bump of the same element changes the field without a notification, while
				// Validate still runs.
				if (Equals(oldValue, null) && !Equals(_clientElementId, null) || !Equals(oldValue, null) && !oldValue.EqualsIgnoreVersion(_clientElementId)) {
					FirePropertyChanged("ClientElementId");
				}
			}
		}

		public EntityId ServerElementId {
			get { return _serverElementId; }
			set {
				var oldValue = _serverElementId;
				_serverElementId = value;
				Validate();
				if (Equals(oldValue, null) && !Equals(_serverElementId, null) || !Equals(oldValue, null) && !oldValue.EqualsIgnoreVersion(_serverElementId)) {
					FirePropertyChanged("ServerElementId");
				}
			}
		}

		public EntityId StereoTypeId {
			get { return _stereoTypeId; }
			set {
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if (Equals(oldValue, null) && !Equals(_stereoTypeId, null) || !Equals(oldValue, null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)) {
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public bool IsQueryOnly {
			get { return _isQueryOnly; }
			set {
				if (_isQueryOnly != value) {
					var oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		/// <summary>
		/// Runs six validators, each passing a null error string, so a pass records no error on any
		/// property.
		/// </summary>
		protected override void Validate() {
			this.ValidateStereoTypeName();
			this.ValidateClientElementId();
			this.ValidateServerElementId();
			this.ValidateStereoTypeId();
			this.ValidateIsQueryOnly();
			this.ValidateIsInvalid();
		}

		private void ValidateStereoTypeName() {
			string errorString = null;
			SetValidationError("StereoTypeName", errorString);
		}

		private void ValidateClientElementId() {
			string errorString = null;
			SetValidationError("ClientElementId", errorString);
		}

		private void ValidateServerElementId() {
			string errorString = null;
			SetValidationError("ServerElementId", errorString);
		}

		private void ValidateStereoTypeId() {
			string errorString = null;
			SetValidationError("StereoTypeId", errorString);
		}

		private void ValidateIsQueryOnly() {
			string errorString = null;
			SetValidationError("IsQueryOnly", errorString);
		}

		/// <summary>
		/// Each setter validates and notifies as soon as it runs. Listeners that react to
		/// ClientElementId may therefore see ServerElementId, StereoTypeId and the flags still
		/// holding their previous values.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			var myViewData = (GeneralisationRelationshipLinkSemanticViewData)viewData;
			StereoTypeName = myViewData.StereoTypeName;
			ClientElementId = myViewData.ClientElementId;
			ServerElementId = myViewData.ServerElementId;
			StereoTypeId = myViewData.StereoTypeId;
			IsQueryOnly = myViewData.IsQueryOnly;
			IsInvalid = myViewData.IsInvalid;
		}

		protected override void CopyToViewData(ViewData viewData) {
			var myViewData = (GeneralisationRelationshipLinkSemanticViewData)viewData;
			myViewData.ClientElementId = ClientElementId;
			myViewData.ServerElementId = ServerElementId;
			myViewData.StereoTypeId = StereoTypeId;
			myViewData.IsInvalid = IsInvalid;
			myViewData.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// Yields up to four ids in order: the link's own id, then the client, server and
		/// stereotype ids. Null ones are skipped, so a link with only its own id set yields one
		/// item.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (!Equals(EntityId, null)) {
				yield return EntityId;
			}
			if (!Equals(ClientElementId, null)) {
				yield return ClientElementId;
			}
			if (!Equals(ServerElementId, null)) {
				yield return ServerElementId;
			}
			if (!Equals(StereoTypeId, null)) {
				yield return StereoTypeId;
			}
		}

		public bool IsInvalid {
			get { return _isInvalid; }
			set {
				if (_isInvalid != value) {
					var oldValue = _isInvalid;
					_isInvalid = value;
					Validate();
					FirePropertyChanged("IsInvalid");
				}
			}
		}

		private void ValidateIsInvalid() {
			string errorString = null;
			SetValidationError("IsInvalid", errorString);
		}

	}

}
