/*
 * Carries the semantic content of a rule node: name, description, ExternalUri, the
 * IsNotWithinContext and IsQueryOnly flags, and the stereotype. Changed values go through
 * notifying setters that rerun Validate over all seven checked properties before raising the
 * event. The copy methods exchange these values with SystemContextRuleNodeSemanticViewData. The
 * model's own id and its stereotype id are reported as the entities to observe.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	[ViewModel(typeof(SystemContextRuleNodeSemanticViewData))]
	public class SystemContextRuleNodeSemanticViewModel : ValidatingViewModel {
		public SystemContextRuleNodeSemanticViewModel() {
		}

		public string Description {
			get { return this._description; }
			set {
				// String != compares text, so assigning an equal string held in another instance
				// raises no event.
				if (this._description != value) {
					string oldValue = this._description;
					this._description = value;
					this.Validate();
					this.FirePropertyChanged("Description");
				}
			}
		}

		public string ExternalUri {
			get { return this._externalUri; }
			set {
				if (this._externalUri != value) {
					string oldValue = this._externalUri;
					this._externalUri = value;
					this.Validate();
					this.FirePropertyChanged("ExternalUri");
				}
			}
		}

		public bool IsNotWithinContext {
			get { return this._isNotWithinContext; }
			set {
				if (this._isNotWithinContext != value) {
					bool oldValue = this._isNotWithinContext;
					this._isNotWithinContext = value;
					this.Validate();
					this.FirePropertyChanged("IsNotWithinContext");
				}
			}
		}


		public string Name {
			get { return this._name; }
			set {
				if (this._name != value) {
					string oldValue = this._name;
					this._name = value;
					this.Validate();
					this.FirePropertyChanged("Name");
				}
			}
		}

		public string StereoTypeName {
			get { return this._stereoTypeName; }
			// Settable only within this assembly and without Validate; in this class,
			// CopyFromViewData is what fills it.
			internal set {
				if (this._stereoTypeName != value) {
					this._stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId {
			get { return this._stereoTypeId; }
			// Every assignment is stored and validated, but the notification fires only when the
			// entity differs ignoring version. Null to an id notifies, and the same entity with
			// another version is stored without an event.
			set {
				EntityId oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				this.Validate();
				if (oldValue == null && this._stereoTypeId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)) {
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Called by each notifying setter, so one change refreshes all seven entries.
		/// </summary>
		protected override void Validate() {
			this.ValidateDescription();
			this.ValidateExternalUri();
			this.ValidateIsNotWithinContext();
			this.ValidateName();
			this.ValidateStereoTypeName();
			this.ValidateStereoTypeId();
			this.ValidateIsQueryOnly();
		}

		private void ValidateDescription() {
			String message = null;
			this.SetValidationError("Description", message);
		}

		private void ValidateExternalUri() {
			String message = null;
			this.SetValidationError("ExternalUri", message);
		}

		private void ValidateIsWithinContext() {
			String message = null;
			this.SetValidationError("IsWithinContext", message);
		}

		private void ValidateName() {
			String message = null;
			this.SetValidationError("Name", message);
		}

		private void ValidateStereoTypeName() {
			String message = null;
			this.SetValidationError("StereoTypeName", message);
		}

		private void ValidateStereoTypeId() {
			String message = null;
			this.SetValidationError("StereoTypeId", message);
		}
		
		/// <summary>
		/// The cast throws for view data of another type. Each assignment runs through its setter,
		/// so changed values validate and notify one by one in this order.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			SystemContextRuleNodeSemanticViewData viewModelData = (SystemContextRuleNodeSemanticViewData)viewData;
			this.Description = viewModelData.Description;
			this.ExternalUri = viewModelData.ExternalUri;
			this.IsNotWithinContext = viewModelData.IsNotWithinContext;
			this.Name = viewModelData.Name;
			this.StereoTypeName = viewModelData.StereoTypeName;
			this.StereoTypeId = viewModelData.StereoTypeId;
			this.IsQueryOnly = viewModelData.IsQueryOnly;
		}

		/// <summary>
		/// Writes the editable values and the stereotype id back into the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData) {
			SystemContextRuleNodeSemanticViewData viewModelData = (SystemContextRuleNodeSemanticViewData)viewData;
			viewModelData.Description = this.Description;
			viewModelData.ExternalUri = this.ExternalUri;
			viewModelData.IsNotWithinContext = this.IsNotWithinContext;
			viewModelData.Name = this.Name;
			viewModelData.StereoTypeId = this.StereoTypeId;
			viewModelData.IsQueryOnly = this.IsQueryOnly;
		}

		/// <summary>
		/// Yields the model's own id and its stereotype id, each only when set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (this.EntityId != null) yield return this.EntityId;
			if (this.StereoTypeId != null) yield return this.StereoTypeId;
		}

		private string _description;
		private string _externalUri;
		private bool _isNotWithinContext;
		private string _name;
		private String _stereoTypeName;
		private EntityId _stereoTypeId;
		public bool IsQueryOnly
		{
			get { return this._isQueryOnly; }
			set
			{
				// Same store, validate and notify pattern as the other flags; false is the
				// starting value.
				if (this._isQueryOnly != value)
				{
					bool oldValue = this._isQueryOnly;
					this._isQueryOnly = value;
					this.Validate();
					this.FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		private void ValidateIsQueryOnly()
		{
			String message = null;
			this.SetValidationError("IsQueryOnly", message);
		}

		private bool _isQueryOnly;

		private void ValidateIsNotWithinContext() {
			String message = null;
			this.SetValidationError("IsNotWithinContext", message);
		}
	}
}
