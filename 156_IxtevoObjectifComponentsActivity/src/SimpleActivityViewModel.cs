/*
 * Holds one activity's dates, name, Guid, stereotype and current-state details, selection flag and
 * stereotype hierarchy as a validating view model paired with SimpleActivityViewData. Public
 * setters store a changed value, run the full Validate pass and raise PropertyChanged. The
 * internal setters for the stereotype name and id, state icon and state name raise the event
 * without validating. CopyFromViewData loads every property through these setters, and
 * GetObservedEntityIds lists the entity ids this activity depends on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels{
	[ViewModelAttribute(typeof(SimpleActivityViewData))]
	public class SimpleActivityViewModel : ValidatingViewModel {

		#region Public Properties

		private System.DateTime _startDate;
		public System.DateTime StartDate{
			get{
				return _startDate;
			}
			set{
				// DateTime inequality compares ticks only, so two values with the same ticks but a
				// different Kind count as equal and raise nothing.
				if(_startDate != value){
					object oldValue = _startDate;
					_startDate = value;
					this.Validate();
					this.FirePropertyChanged("StartDate");
				}
			}
		}

		private System.DateTime _endDate;
		public System.DateTime EndDate{
			get{
				return _endDate;
			}
			set{
				if(_endDate != value){
					object oldValue = _endDate;
					_endDate = value;
					this.Validate();
					this.FirePropertyChanged("EndDate");
				}
			}
		}

		private string _name;
		public string Name{
			get{
				return _name;
			}
			set{
				if(_name != value){
					object oldValue = _name;
					_name = value;
					this.Validate();
					this.FirePropertyChanged("Name");
				}
			}
		}

		private System.Guid _uuid;
		public System.Guid Uuid{
			get{
				return _uuid;
			}
			set{
				if(_uuid != value){
					object oldValue = _uuid;
					_uuid = value;
					this.Validate();
					this.FirePropertyChanged("Uuid");
				}
			}
		}

		private string _stereoTypeName;
		public string StereoTypeName{
			get{
				return _stereoTypeName;
			}
			// The setter is internal, so only code in this assembly can change the value. It
			// raises the event when the string differs but never calls Validate.
			internal set {
				if(_stereoTypeName != value){
						
					_stereoTypeName = value;
						this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		private byte[] _currentStateIcon;
		public byte[] CurrentStateIcon{
			get{
				return _currentStateIcon;
			}
			internal set {
				// Arrays are compared by reference, so assigning a new array with identical bytes
				// still counts as a change and raises the event.
				if(_currentStateIcon != value){
						
					_currentStateIcon = value;
						this.FirePropertyChanged("CurrentStateIcon");
				}
			}
		}

		private string _currentStateName;
		public string CurrentStateName{
			get{
				return _currentStateName;
			}
			internal set {
				if(_currentStateName != value){
						
					_currentStateName = value;
						this.FirePropertyChanged("CurrentStateName");
				}
			}
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId{
			get{
				return _stereoTypeId;
			}
			internal set {
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// A change is either a move from null to an id, or an id that is not equal to the
				// old one when versions are ignored. Only the event is conditional; the new
				// instance is always stored.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private EntityId _currentStateId;
		public EntityId CurrentStateId{
			get{
				return _currentStateId;
			}
			set {
				EntityId oldValue = _currentStateId;
				_currentStateId = value;
				// This public id setter validates on every assignment, even when the event below
				// is skipped.
				this.Validate();
				if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
				{
					this.FirePropertyChanged("CurrentStateId");
				}
			}
		}

		private bool _isSelected;
		public bool IsSelected{
			get{
				return _isSelected;
			}
			set{
				if(_isSelected != value){
					object oldValue = _isSelected;
					_isSelected = value;
					// Bool inequality means toggling true to false and back raises two events and
					// two full validations.
					this.Validate();
					this.FirePropertyChanged("IsSelected");
				}
			}
		}

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy{
			get{
				return _stereoTypeHierarchy;
			}
			set{
				if(_stereoTypeHierarchy != value){
					object oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					this.Validate();
					this.FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion

		public SimpleActivityViewModel() {
		}

		#region Validation
		/// <summary>
		/// Runs the eleven per-property checks in declaration order. Each records a null error
		/// under its property's name.
		/// </summary>
		protected override void Validate () {
			this.ValidateStartDate();
			this.ValidateEndDate();
			this.ValidateName();
			this.ValidateUuid();
			this.ValidateStereoTypeName();
			this.ValidateCurrentStateIcon();
			this.ValidateCurrentStateName();
			this.ValidateStereoTypeId();
			this.ValidateCurrentStateId();
			this.ValidateIsSelected();
			this.ValidateStereoTypeHierarchy();
		}

		private void ValidateStartDate()
		{		
			string error = null;

			this.SetValidationError("StartDate", error);
		}

		private void ValidateEndDate()
		{		
			string error = null;

			this.SetValidationError("EndDate", error);
		}

		private void ValidateName()
		{		
			string error = null;

			this.SetValidationError("Name", error);
		}

		private void ValidateUuid()
		{		
			string error = null;

			this.SetValidationError("Uuid", error);
		}

		private void ValidateStereoTypeName()
		{		
			string error = null;

			this.SetValidationError("StereoTypeName", error);
		}

		private void ValidateCurrentStateIcon()
		{		
			string error = null;

			this.SetValidationError("CurrentStateIcon", error);
		}

		private void ValidateCurrentStateName()
		{		
			string error = null;

			this.SetValidationError("CurrentStateName", error);
		}

		private void ValidateStereoTypeId()
		{		
			string error = null;

			this.SetValidationError("StereoTypeId", error);
		}

		private void ValidateCurrentStateId()
		{		
			string error = null;

			this.SetValidationError("CurrentStateId", error);
		}

		private void ValidateIsSelected()
		{		
			string error = null;

			this.SetValidationError("IsSelected", error);
		}

		private void ValidateStereoTypeHierarchy()
		{		
			string error = null;

			this.SetValidationError("StereoTypeHierarchy", error);
		}
		#endregion

		#region View data manipulation
		// Copies the data from a view data object to this view model
		protected override void CopyFromViewData(ViewData viewData) {		 
			// A view data object of another type makes this cast throw InvalidCastException before
			// any property changes.
			SimpleActivityViewData simpleActivityViewData = (SimpleActivityViewData) viewData;
			this.StartDate = simpleActivityViewData.StartDate;
			this.EndDate = simpleActivityViewData.EndDate;
			this.Name = simpleActivityViewData.Name;
			this.Uuid = simpleActivityViewData.Uuid;
			// Because this class itself calls the internal setters, these four values are
			// refreshed here without running Validate.
			this.StereoTypeName = simpleActivityViewData.StereoTypeName;
			this.CurrentStateIcon = simpleActivityViewData.CurrentStateIcon;
			this.CurrentStateName = simpleActivityViewData.CurrentStateName;
			this.StereoTypeId = simpleActivityViewData.StereoTypeId;
			// This assignment goes through the public setter, so it validates even when the id is
			// unchanged.
			this.CurrentStateId = simpleActivityViewData.CurrentStateId;
			this.IsSelected = simpleActivityViewData.IsSelected;
			this.StereoTypeHierarchy = simpleActivityViewData.StereoTypeHierarchy;
		}

		// Copies the data from this view model to a view data object
		protected override void CopyToViewData(ViewData viewData) {		 
			SimpleActivityViewData simpleActivityViewData = (SimpleActivityViewData) viewData;
			simpleActivityViewData.StartDate = this.StartDate;
			simpleActivityViewData.EndDate = this.EndDate;
			simpleActivityViewData.Name = this.Name;
			simpleActivityViewData.Uuid = this.Uuid;
			simpleActivityViewData.CurrentStateId = this.CurrentStateId;
			simpleActivityViewData.StereoTypeId = this.StereoTypeId;
			simpleActivityViewData.StereoTypeName = this.StereoTypeName;
			simpleActivityViewData.StereoTypeHierarchy = this.StereoTypeHierarchy;
			simpleActivityViewData.IsSelected = this.IsSelected;
		}

		// Get the observed EntityIds to load this ViewModel
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			// Lazily yields up to three ids: this model's id, the stereotype id, then the current
			// state id, skipping any that are null. With only the stereotype id null, it yields
			// two.
			if (this.EntityId != null) yield return this.EntityId;
			if (this.StereoTypeId != null) yield return this.StereoTypeId;
			if (this.CurrentStateId != null) yield return this.CurrentStateId;
		}
		#endregion
	}
}
