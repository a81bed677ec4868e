using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// This class is the PredecessorViewModel which holds the logic for the PredecessorViewData
	/// </summary>
	// PredecessorViewModel is a RIA view model for the PredecessorViewData
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.PredecessorViewData))]public class PredecessorViewModel : ValidatingViewModel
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
		/// Local variable for the "SourceActivityId" property
		/// </summary>
		private EntityId _sourceActivityId;
		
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
		/// Constructor for the PredecessorViewModel
		/// </summary>
		public PredecessorViewModel() : 
				base()
		{
		}
		
		/// <summary>
		/// Gets or sets PredecessorViewModels RelationshipType, which is the ControlFlowRelationshipType relationship type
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
                    // The model is revalidated before listeners hear of the change, so a bound
                    // view reading the errors in its handler sees the state for the new value.
                    this.Validate();
					base.FirePropertyChanged("RelationshipType");
                    // "Item[]" tells bindings through the string indexer to reread, since the same
                    // value is also reachable by key.
                    FirePropertyChanged("Item[]");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets PredecessorViewModels IsLoopBack, which determines if a ControlFlow has a reset to
		/// original start date after completion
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
		/// Gets or sets PredecessorViewModels DelayDuration, which is representing the duration of the delay
		/// between the end of the source and the start of the target activity connected by the ControlFlow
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
		/// Gets or sets PredecessorViewModels DelayDurationUnit, which is representing the unit of the duration of the delay
		/// between the end of the source and the start of the target activity connected by the ControlFlow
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
		/// <summary>
		/// Method for validating the view model. This method calls all the other validate methods.
		/// </summary>
		protected override void Validate()
		{
			// Every validator runs on each change, not only the one for the changed property, so
			// errors that depend on several properties stay in step.
			ValidateRelationshipType();
			ValidateIsLoopBack();
			ValidateDelayDuration();
			ValidateDelayDurationUnit();
			ValidateSourceActivityId();
            ValidateAdditionalValues();
			ValidateTimeStamp();
		}
		/// <summary>
		/// Method for validating that RelationshipType is valid
		/// </summary>
		private void ValidateRelationshipType()
		{
			// No rule is applied yet; the null clears any error set earlier for this property.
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
		/// Method copies the values from a view data to the view model
		/// </summary>
		/// <param name="viewData">The view data to copy the values from</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if the view data is not a PredecessorViewData.
			var pv = (PredecessorViewData) viewData;
			
			// Each assignment goes through the setter, so every changed value revalidates and
			// raises its own notifications.
			this.RelationshipType = pv.RelationshipType;
			this.IsLoopBack = pv.IsLoopBack;
			this.DelayDuration = pv.DelayDuration;
			this.DelayDurationUnit = pv.DelayDurationUnit;
			this.SourceActivityId = pv.SourceActivityId;
			this.TimeStamp = pv.TimeStamp;
			// The dictionary reference is shared with the view data rather than copied, so edits
			// through the indexer also change the view data's dictionary.
			this.AdditionalValues = pv.AdditionalValues;
		}
		
		/// <summary>
		/// Method copies the values from the view model to a view data
		/// </summary>
		/// <param name="viewData">The view data to copy the values to</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (PredecessorViewData) viewData;
			
			vd.RelationshipType = this.RelationshipType;
			vd.IsLoopBack = this.IsLoopBack;
			vd.DelayDuration = this.DelayDuration;
			vd.DelayDurationUnit = this.DelayDurationUnit;
			vd.SourceActivityId = this.SourceActivityId;
			// TimeStamp is only read from the view data and never written back, so its setter is
			// internal and changes made here do not travel out.
			vd.AdditionalValues = this.AdditionalValues;
		}
		#endregion
		
		#region Navigational Properties
		/// <summary>
		/// Gets or sets PredecessorViewModels SourceActivityId, which is the ActivityData of the activity on which this
		/// successor relationship starts.
		/// </summary>
		public EntityId SourceActivityId
		{
			get
			{
				return this._sourceActivityId;
			}
			set
			{
				// There is no early return on an equal value: every assignment revalidates and
				// raises "Item[]", even when the id is unchanged.
				var oldId = this._sourceActivityId;
				this._sourceActivityId = value;
				this.Validate();
                // Ids are compared ignoring version, so a newer version of the same activity
                // raises no "SourceActivityId" change. Going from an id to null raises it; going
                // from null to null does not.
                if((oldId == null && this.SourceActivityId != null) || (oldId != null && !oldId.EqualsIgnoreVersion(this._sourceActivityId)))
                {
                    FirePropertyChanged("SourceActivityId");
                }
                FirePropertyChanged("Item[]");
			}
		}
		/// <summary>
		/// Method for validating that SourceActivityId is valid
		/// </summary>
		private void ValidateSourceActivityId()
		{
			String validationError = null;
			this.SetValidationError("SourceActivityId", validationError);
		}
		
		/// <summary>
		/// Gets the enumerable of related entities whose change should
		/// trigger a revalidation of this view model.
		/// Default implementation returns the EntityId of the PredecessorViewModel.
		/// If relations have attributes that are copied to the view model then the property of the related entity needs to be notified and here.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Both the model's own entity and the source activity are observed, so a change to
			// either one triggers revalidation; null ids are skipped.
			if (this.EntityId != null)
			{
			    yield return this.EntityId;
			}
			if (this.SourceActivityId != null)
			{
			    yield return this.SourceActivityId;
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
				// Equality is by reference, so putting the same dictionary back after changing its
				// contents raises nothing.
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
				// Extra values are looked up first, so a key with the same name as a property
				// hides that property for reads but not for writes.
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
				else if (index == "SourceActivityId") {
					return this.SourceActivityId;
				}
				else if (index == "TimeStamp") {
					return this.TimeStamp;
				}
				//Property not found, return null
				return null;
			}
			set {
				if (index == "RelationshipType") {
					// The cast throws InvalidCastException when the boxed value has the wrong
					// type; for example, a boxed int given for "DelayDuration" fails because it is
					// not an Int64.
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
				else if (index == "SourceActivityId") {
					this.SourceActivityId = (EntityId)value;
				}
				else {
					// Any key that is not a writable property, "TimeStamp" included, lands in the
					// dictionary and is not validated. This throws NullReferenceException if no
					// dictionary has been copied in yet.
					_additionalValues[index] = value;
					FirePropertyChanged("Item[]");
				}

			}
		}
		public System.DateTime TimeStamp {
			get { return this._timeStamp; }
			internal set
			{
				// TimeStamp does not revalidate, because its validator never reports an error.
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
