using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// This class is the SuccessorViewModel which holds the logic for the SuccessorViewData
	/// </summary>
	// SuccessorViewModel is a RIA view model for the SuccessorViewData
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.SuccessorViewData))]public class SuccessorViewModel : ValidatingViewModel
	{
		
		#region Local variables
		
		/// <summary>
		/// Local variable for the "RelationshipType" property
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType _relationshipType;
		
		/// <summary>
		/// Local variable for the "IsLoopBack" property
		/// </summary>
		private bool _isLoopBack;
		
		/// <summary>
		/// Local variable for the "DelayDuration" property
		/// </summary>
		private long _delayDuration;
		
		/// <summary>
		/// Local variable for the "DelayDurationUnit" property
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _delayDurationUnit;
		
		/// <summary>
		/// Local variable for the "TargetActivityId" property
		/// </summary>
		private EntityId _targetActivityId;
		
		/// <summary>
		/// Local variable for the "AdditionalValues" property
		/// </summary>
		private Dictionary<string, object> _additionalValues;
		
		/// <summary>
		/// Local variable for the "TimeStamp" property
		/// </summary>
		private System.DateTime _timeStamp;
		
		#endregion
		
		
		#region Constructors
		/// <summary>
		/// Constructor for the SuccessorViewModel
		/// </summary>
		public SuccessorViewModel() : 
				base()
		{
		}
		
		/// <summary>
		/// Gets or sets SuccessorViewModels RelationshipType, which is the ControlFlowRelationshipType relationship type
		/// between two actvities.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType RelationshipType
		{
			get
			{
				return this._relationshipType;
			}
			set
			{
				if (this._relationshipType != value)
				{
					var oldValue = this._relationshipType;
					this._relationshipType = value;
                    // The model is revalidated before listeners hear of the change, so a handler
                    // reading the errors sees the state for the new value.
                    this.Validate();
					base.FirePropertyChanged("RelationshipType");
                    // "Item[]" tells bindings through the string indexer to reread, because this
                    // value can also be read by key.
                    FirePropertyChanged("Item[]");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets SuccessorViewModels IsLoopBack, which determines if a ControlFlow has a reset to original
		/// start date after completion
		/// </summary>
		public System.Boolean IsLoopBack
		{
			get
			{
				return this._isLoopBack;
			}
			set
			{
				if (this._isLoopBack != value)
				{
					var oldValue = this._isLoopBack;
					this._isLoopBack = value;
                    this.Validate();
					base.FirePropertyChanged("IsLoopBack");
                    FirePropertyChanged("Item[]");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets SuccessorViewModels DelayDuration, which is representing the duration of the delay between
		/// the end of the source and the start of the target activity connected by the ControlFlow
		/// </summary>
		public System.Int64 DelayDuration
		{
			get
			{
				return this._delayDuration;
			}
			set
			{
				if (this._delayDuration != value)
				{
					var oldValue = this._delayDuration;
					this._delayDuration = value;
                    this.Validate();
					base.FirePropertyChanged("DelayDuration");
                    FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// Gets or sets SuccessorViewModels DelayDurationUnit, which is representing the unit of the duration of
		/// the delay between the end of the source and the start of the target activity connected by the ControlFlow
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit DelayDurationUnit
		{
			get
			{
				return this._delayDurationUnit;
			}
			set
			{
				if (this._delayDurationUnit != value)
				{
					var oldValue = this._delayDurationUnit;
					this._delayDurationUnit = value;
                    this.Validate();
					base.FirePropertyChanged("DelayDurationUnit");
                    FirePropertyChanged("Item[]");
				}
			}
		}
		#endregion
		#region Navigational Properties
		/// <summary>
		/// Gets or sets SuccessorViewModels TargetActivityId, which is the ActivityData of the activity on which
		/// this predecessor relationship starts.
		/// </summary>
		public EntityId TargetActivityId
		{
			get
			{
				return this._targetActivityId;
			}
			set
			{
				// Every assignment revalidates and raises "Item[]", even when the id stays the
				// same.
				var oldId = this._targetActivityId;
				this._targetActivityId = value;
				this.Validate();
                // Ids are compared ignoring version, so a newer version of the same activity
                // raises no "TargetActivityId" change. Going to null does raise it.
                if((oldId == null && this.TargetActivityId != null) || (oldId != null && !oldId.EqualsIgnoreVersion(this._targetActivityId)))
                {
                    FirePropertyChanged("TargetActivityId");
                }
                FirePropertyChanged("Item[]");
			}
		}
		
		/// <summary>
		/// Method for validating the view model. This method calls all the other validate methods.
		/// </summary>
		protected override void Validate()
		{
			// All validators run on each change, so errors across properties stay consistent.
			ValidateRelationshipType();
			ValidateIsLoopBack();
			ValidateDelayDuration();
			ValidateDelayDurationUnit();
			ValidateTargetActivityId();
            ValidateAdditionalValues();
			ValidateTimeStamp();
		}
		/// <summary>
		/// Method for validating that RelationshipType is valid
		/// </summary>
		private void ValidateRelationshipType()
		{
			String validationError = null;
			this.SetValidationError("RelationshipType", validationError);
		}
		/// <summary>
		/// Method for validating that IsLoopBack is valid
		/// </summary>
		private void ValidateIsLoopBack()
		{
			String validationError = null;
			this.SetValidationError("IsLoopBack", validationError);
		}
		/// <summary>
		/// Method for validating that DelayDuration is valid
		/// </summary>
		private void ValidateDelayDuration()
		{
			String validationError = null;
			this.SetValidationError("DelayDuration", validationError);
		}
		/// <summary>
		/// Method for validating that DelayDurationUnit is valid
		/// </summary>
		private void ValidateDelayDurationUnit()
		{
			String validationError = null;
			this.SetValidationError("DelayDurationUnit", validationError);
		}
		/// <summary>
		/// Method for validating that TargetActivityId is valid
		/// </summary>
		private void ValidateTargetActivityId()
		{
			String validationError = null;
			this.SetValidationError("TargetActivityId", validationError);
		}
		/// <summary>
		/// Method copies the values from a view data to the view model
		/// </summary>
		/// <param name="viewData">The view data to copy the values from</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException when the view data is not a SuccessorViewData.
			var sv = (SuccessorViewData) viewData;
			
			this.RelationshipType = sv.RelationshipType;
			this.IsLoopBack = sv.IsLoopBack;
			this.DelayDuration = sv.DelayDuration;
			this.DelayDurationUnit = sv.DelayDurationUnit;
			this.TargetActivityId = sv.TargetActivityId;
			this.TimeStamp = sv.TimeStamp;
			// The dictionary reference is shared with the view data, not copied.
			this.AdditionalValues = sv.AdditionalValues;
		}
		
		/// <summary>
		/// Method copies the values from the view model to a view data
		/// </summary>
		/// <param name="viewData">The view data to copy the values to</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (SuccessorViewData) viewData;
			
			vd.RelationshipType = this.RelationshipType;
			vd.IsLoopBack = this.IsLoopBack;
			vd.DelayDuration = this.DelayDuration;
			vd.DelayDurationUnit = this.DelayDurationUnit;
			vd.TargetActivityId = this.TargetActivityId;
			// TimeStamp flows only inward from the view data and is never written back.
			vd.AdditionalValues = this.AdditionalValues;
		}
		/// <summary>
		/// Gets the enumerable of related entities whose change should
		/// trigger a revalidation of this view model.
		/// Default implementation returns the EntityId of the SuccessorViewModel.
		/// If relations have attributes that are copied to the view model then the property of the related entity needs to be notified and here.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
			    yield return this.EntityId;
			}
			// The target activity is observed alongside the model's own entity, so changes to it
			// trigger revalidation.
			if (this.TargetActivityId != null)
			{
			    yield return this.TargetActivityId;
			}
		}
		#endregion
		#region Additional Values
		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return this._additionalValues;
			}
			private set
			{
				// Equality is by reference, so a changed dictionary put back as the same object
				// raises no notification.
				if (!ReferenceEquals(this._additionalValues, value))
				{
					var oldValue = this._additionalValues;
					this._additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}
		public object this[String index] {
			get {
				// Extra values take precedence on reads, so a key matching a property name hides
				// that property for reading only.
				if ((this._additionalValues != null)
							&& this._additionalValues.ContainsKey(index)) {
					return this._additionalValues[index];
				}
				else if (index == "RelationshipType") {
					return this.RelationshipType;
				}
				else if (index == "IsLoopBack") {
					return this.IsLoopBack;
				}
				else if (index == "DelayDuration") {
					return this.DelayDuration;
				}
				else if (index == "DelayDurationUnit") {
					return this.DelayDurationUnit;
				}
				else if (index == "TargetActivityId") {
					return this.TargetActivityId;
				}
				else if (index == "TimeStamp") {
					return this.TimeStamp;
				}
				//Property not found, return null
				return null;
			}
			set {
				if (index == "RelationshipType") {
					this.RelationshipType = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ControlFlowRelationshipType)value;
				}
				else if (index == "IsLoopBack") {
					this.IsLoopBack = (System.Boolean)value;
				}
				else if (index == "DelayDuration") {
					this.DelayDuration = (System.Int64)value;
				}
				else if (index == "DelayDurationUnit") {
					this.DelayDurationUnit = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)value;
				}
				else if (index == "TargetActivityId") {
					this.TargetActivityId = (EntityId)value;
				}
				else {
					// Unknown keys, "TimeStamp" included, go into the dictionary without
					// validation. This throws NullReferenceException if the dictionary is null.
					_additionalValues[index] = value;
					FirePropertyChanged("Item[]");
				}

			}
		}
		public System.DateTime TimeStamp {
			get { return this._timeStamp; }
			internal set
			{
				// No revalidation here, because the TimeStamp validator never reports an error.
				if (!this._timeStamp.Equals(value))
				{
					this._timeStamp = value;
					FirePropertyChanged("TimeStamp");
					FirePropertyChanged("Item[]");
				}
			}
		}
		/// <summary>
		/// Method for validating that AdditionalValues is valid
		/// </summary>
		private void ValidateAdditionalValues()
		{
			String validationError = null;
			this.SetValidationError("AdditionalValues", validationError);
		}
		/// <summary>
		/// Method for validating that TimeStamp is valid
		/// </summary>
		private void ValidateTimeStamp()
		{
			String validationError = null;
			this.SetValidationError("TimeStamp", validationError);
		}
		#endregion
	}
	 
}
