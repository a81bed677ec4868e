namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Collections.Generic;

	/// <summary>
	/// ViewModel for <see cref="ActivityActionDerivedBlockRshpViewData"/>
	/// </summary>
	[ViewModel(typeof(ActivityActionDerivedBlockRshpViewData))]
	public class ActivityActionDerivedBlockRshpViewModel : ValidatingViewModel {
	
	#region Non-generated code
		/// <summary>
		/// Tha name of the source entity
		/// </summary>
		private string _modelActivityActionName;
	
		/// <summary>
		/// The stereoTypeName of the source entity
		/// </summary>
		private string _modelActivityActionStereoTypeName;
	
		/// <summary>
		/// The id of the source entity
		/// </summary>
		private EntityId _modelActivityActionId;
	
		/// <summary>
		/// The stereoTypeId of the source entity
		/// </summary>
		private EntityId _modelActivityActionStereoTypeId;
	
		/// <summary>
		/// The id of the target entity
		/// </summary>
		private EntityId _clientElementId;
	
		/// <summary>
		/// Tha hierarchy of the source stereo type with separator "$"
		/// </summary>
		private string _modelActivityActionStereoTypeHierarchy;
	#endregion Non-generated code
	
		/// <summary>
		/// Tha name of the source entity
		/// </summary>
		public string ModelActivityActionName { 
			get {
				return _modelActivityActionName;
			}
			set {
				// Validate runs before the notification, so listeners already see the updated
				// validation errors.
				if (_modelActivityActionName != value) {
					_modelActivityActionName = value;
					Validate();
					FirePropertyChanged("ModelActivityActionName");
				}
			}
		}

		/// <summary>
		/// The stereoTypeName of the source entity
		/// </summary>
		public string ModelActivityActionStereoTypeName { 
			get {
				return _modelActivityActionStereoTypeName;
			}
			internal set {
				if (_modelActivityActionStereoTypeName != value) {
					_modelActivityActionStereoTypeName = value;
					FirePropertyChanged("ModelActivityActionStereoTypeName");
				}
			}
		}

		/// <summary>
		/// The id of the source entity
		/// </summary>
		public EntityId ModelActivityActionId { 
			get {
				return _modelActivityActionId;
			}
			set {
				// The old id is kept so the notification can compare ids with EqualsIgnoreVersion;
				// a new version of the same entity raises no notification.
				EntityId old = _modelActivityActionId;
				_modelActivityActionId = value;
				Validate();
				// A change from a non-null id to null calls EqualsIgnoreVersion with null, while
				// null to null raises nothing. Validate has already run regardless of whether
				// anything changed.
				if (old == null && _modelActivityActionId != null || (old != null && !old.EqualsIgnoreVersion(_modelActivityActionId))) { FirePropertyChanged("ModelActivityActionId"); }
			}
		}

		/// <summary>
		/// The stereoTypeId of the source entity
		/// </summary>
		public EntityId ModelActivityActionStereoTypeId { 
			get {
				return _modelActivityActionStereoTypeId;
			}
			internal set {
				EntityId old = _modelActivityActionStereoTypeId;
				_modelActivityActionStereoTypeId = value;
				// This internal setter does not call Validate, unlike the public id setters.
				if (old == null && _modelActivityActionStereoTypeId != null || (old != null && !old.EqualsIgnoreVersion(_modelActivityActionStereoTypeId))) { FirePropertyChanged("ModelActivityActionStereoTypeId"); }
			}
		}

		/// <summary>
		/// The id of the target entity
		/// </summary>
		public EntityId ClientElementId { 
			get {
				return _clientElementId;
			}
			set {
				EntityId old = _clientElementId;
				_clientElementId = value;
				// Validate runs on every assignment, even when the id is equivalent and no
				// notification follows.
				Validate();
				if (old == null && _clientElementId != null || (old != null && !old.EqualsIgnoreVersion(_clientElementId))) { FirePropertyChanged("ClientElementId"); }
			}
		}

		/// <summary>
		/// Tha hierarchy of the source stereo type with separator "$"
		/// </summary>
		public string ModelActivityActionStereoTypeHierarchy { 
			get {
				return _modelActivityActionStereoTypeHierarchy;
			}
			set {
				if (_modelActivityActionStereoTypeHierarchy != value) {
					_modelActivityActionStereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("ModelActivityActionStereoTypeHierarchy");
				}
			}
		}

	#region Non-generated code
		/// <summary>
		/// The name of the target entity
		/// </summary>
		private string _clientElementName;
	
		/// <summary>
		/// The stereoTypeName of the target entity
		/// </summary>
		private string _clientElementStereoTypeName;
	
		/// <summary>
		/// The stereoTypeId of the target entity
		/// </summary>
		private EntityId _clientElementStereoTypeId;
	
		/// <summary>
		/// The hierarchy of the target stereo type with separator "$"
		/// </summary>
		private string _clientElementStereoTypeHierarchy;
	#endregion Non-generated code
	
		/// <summary>
		/// Validates all properties of this view model
		/// </summary>
		protected override void Validate() {
			// Each property validator sets or clears its own error entry, so every property keeps
			// a current validation state after any setter.
			ValidateModelActivityActionName();
			ValidateModelActivityActionStereoTypeName();
			ValidateModelActivityActionId();
			ValidateModelActivityActionStereoTypeId();
			ValidateClientElementId();
			ValidateModelActivityActionStereoTypeHierarchy();
			ValidateClientElementName();
			ValidateClientElementStereoTypeName();
			ValidateClientElementStereoTypeId();
			ValidateClientElementStereoTypeHierarchy();
		}

		/// <summary>
		/// Validates the ModelActivityActionName property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateModelActivityActionName() {
			// No rule is applied yet, so a null message clears any earlier error on this property.
			string validationMessage = null;
			SetValidationError("ModelActivityActionName", validationMessage);
		}

		/// <summary>
		/// Validates the ModelActivityActionStereoTypeName property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateModelActivityActionStereoTypeName() {
			string validationMessage = null;
			SetValidationError("ModelActivityActionStereoTypeName", validationMessage);
		}

		/// <summary>
		/// Validates the ModelActivityActionId property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateModelActivityActionId() {
			string validationMessage = null;
			SetValidationError("ModelActivityActionId", validationMessage);
		}

		/// <summary>
		/// Validates the ModelActivityActionStereoTypeId property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateModelActivityActionStereoTypeId() {
			string validationMessage = null;
			SetValidationError("ModelActivityActionStereoTypeId", validationMessage);
		}

		/// <summary>
		/// Validates the ClientElementId property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateClientElementId() {
			string validationMessage = null;
			SetValidationError("ClientElementId", validationMessage);
		}

		/// <summary>
		/// Validates the ModelActivityActionStereoTypeHierarchy property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateModelActivityActionStereoTypeHierarchy() {
			string validationMessage = null;
			SetValidationError("ModelActivityActionStereoTypeHierarchy", validationMessage);
		}

#region Non-generated code
		/// <summary>
		/// Copies values from view data to view model.
		/// </summary>
		/// <param name="viewData">viewData</param>
		protected override void CopyFromViewData(ViewData viewData) {
			ActivityActionDerivedBlockRshpViewData typedViewData = (ActivityActionDerivedBlockRshpViewData)viewData;
			
			// Each assignment may trigger a full Validate, so a single copy can run validation
			// several times.
			ModelActivityActionName = typedViewData.ModelActivityActionName;
			
			ModelActivityActionStereoTypeName= typedViewData.ModelActivityActionStereoTypeName;
			ModelActivityActionId = typedViewData.ModelActivityActionId;
			ModelActivityActionStereoTypeId= typedViewData.ModelActivityActionStereoTypeId;
			ClientElementId = typedViewData.ClientElementId;
			ModelActivityActionStereoTypeHierarchy = typedViewData.ModelActivityActionStereoTypeHierarchy;
			
			ClientElementName = typedViewData.ClientElementName;
			ClientElementStereoTypeName= typedViewData.ClientElementStereoTypeName;
			ClientElementStereoTypeId= typedViewData.ClientElementStereoTypeId;
			ClientElementStereoTypeHierarchy= typedViewData.ClientElementStereoTypeHierarchy;
		}
		
		/// <summary>
		/// Copies values from view model to view data.
		/// </summary>
		/// <param name="viewData">viewData</param>
		protected override void CopyToViewData(ViewData viewData) {
			// Only the name and the two ids, plus the target name, are written back; stereotype
			// names, ids and hierarchies are read-only from this view model's side.
			ActivityActionDerivedBlockRshpViewData typedViewData = (ActivityActionDerivedBlockRshpViewData)viewData;
			
			typedViewData.ModelActivityActionName = ModelActivityActionName;
			typedViewData.ModelActivityActionId = ModelActivityActionId;
			typedViewData.ClientElementId = ClientElementId;
			typedViewData.ClientElementName = ClientElementName;
		}
		
		/// <summary>
		/// Returns all entity ids observed this ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			// Both stereotype ids are observed, so changes to the stereotypes refresh this
			// relationship.
			if (EntityId != null) yield return EntityId;
			if (ModelActivityActionId != null) yield return ModelActivityActionId;
			if (ModelActivityActionStereoTypeId != null) yield return ModelActivityActionStereoTypeId;
			if (ClientElementId != null) yield return ClientElementId;
			if (ClientElementStereoTypeId != null) yield return ClientElementStereoTypeId;
		}
#endregion Non-generated code
		/// <summary>
		/// The name of the target entity
		/// </summary>
		public string ClientElementName { 
			get {
				return _clientElementName;
			}
			set {
				if (_clientElementName != value) {
					_clientElementName = value;
					Validate();
					FirePropertyChanged("ClientElementName");
				}
			}
		}

		/// <summary>
		/// The stereoTypeName of the target entity
		/// </summary>
		public string ClientElementStereoTypeName { 
			get {
				return _clientElementStereoTypeName;
			}
			internal set {
				if (_clientElementStereoTypeName != value) {
					_clientElementStereoTypeName = value;
					FirePropertyChanged("ClientElementStereoTypeName");
				}
			}
		}

		/// <summary>
		/// The stereoTypeId of the target entity
		/// </summary>
		public EntityId ClientElementStereoTypeId { 
			get {
				return _clientElementStereoTypeId;
			}
			internal set {
				EntityId old = _clientElementStereoTypeId;
				_clientElementStereoTypeId = value;
				// The comparison ignores versions, so reloading the same stereotype with a newer
				// version does not notify.
				if (old == null && _clientElementStereoTypeId != null || (old != null && !old.EqualsIgnoreVersion(_clientElementStereoTypeId))) { FirePropertyChanged("ClientElementStereoTypeId"); }
			}
		}

		/// <summary>
		/// Validates the ClientElementName property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateClientElementName() {
			string validationMessage = null;
			SetValidationError("ClientElementName", validationMessage);
		}

		/// <summary>
		/// Validates the ClientElementStereoTypeName property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateClientElementStereoTypeName() {
			string validationMessage = null;
			SetValidationError("ClientElementStereoTypeName", validationMessage);
		}

		/// <summary>
		/// Validates the ClientElementStereoTypeId property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateClientElementStereoTypeId() {
			string validationMessage = null;
			SetValidationError("ClientElementStereoTypeId", validationMessage);
		}

		/// <summary>
		/// The hierarchy of the target stereo type with separator "$"
		/// </summary>
		public string ClientElementStereoTypeHierarchy { 
			get {
				return _clientElementStereoTypeHierarchy;
			}
			set {
				if (_clientElementStereoTypeHierarchy != value) {
					_clientElementStereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("ClientElementStereoTypeHierarchy");
				}
			}
		}

		/// <summary>
		/// Validates the ClientElementStereoTypeHierarchy property. Error messages of all encountered validation errors are added to a list
		/// </summary>
		private void ValidateClientElementStereoTypeHierarchy() {
			string validationMessage = null;
			SetValidationError("ClientElementStereoTypeHierarchy", validationMessage);
		}
	}
}
