using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// This class is the ControlFlowViewModel which holds the logic for the ControlFlowViewData
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ControlFlowViewData))]public class ControlFlowViewModel : ValidatingViewModel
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
		/// Local variable for the "ProjectSchedulingPrecision" property
		/// </summary>
		private SchedulingPrecision _projectSchedulingPrecision;
		
		/// <summary>
		/// Local variable for the "ProjectId" property
		/// </summary>
		private EntityId _projectId;
		
		/// <summary>
		/// Local variable for the "SourceActivityId" property
		/// </summary>
		private EntityId _sourceActivityId;
		
		/// <summary>
		/// Local variable for the "IsReadOnly" property
		/// </summary>
		private bool _isReadOnly;
		
		#endregion
		
		/// <summary>
		/// For example, one day is 864,000,000,000 ticks of 100 ns each. This is exposed for
		/// bindings that need to convert durations.
		/// </summary>
		public long TicksPerDay { get { return TimeSpan.FromDays(1).Ticks; } }

		#region Constructors
		/// <summary>
		/// Constructor for the ControlFlowViewModel
		/// </summary>
		public ControlFlowViewModel() : 
				base()
		{
		}
		
		/// <summary>
		/// Gets or sets ControlFlowViewModels RelationshipType, which is the ControlFlowRelationshipType
		/// relationship type between two actvities.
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
                    // Unlike the predecessor and successor models, this model has no string
                    // indexer, so no "Item[]" notification is raised.
                    this.Validate();
					base.FirePropertyChanged("RelationshipType");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets ControlFlowViewModels IsLoopBack, which determines if a ControlFlow has a reset to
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
				}
			}
		}
		
		/// <summary>
		/// Gets or sets ControlFlowViewModels DelayDuration, which is representing the duration of the delay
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
				}
			}
		}
		/// <summary>
		/// Gets or sets ControlFlowViewModels DelayDurationUnit, which is representing the unit of the duration
		/// of the delay between the end of the source and the start of the target activity connected by the
		/// ControlFlow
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
				}
			}
		}
		/// <summary>
		/// Method for validating the view model. This method calls all the other validate methods.
		/// </summary>
		protected override void Validate()
		{
			// Every validator runs on each change, so errors that involve several properties stay
			// consistent.
			ValidateRelationshipType();
			ValidateIsLoopBack();
			ValidateDelayDuration();
			ValidateDelayDurationUnit();
			ValidateTargetActivityId();
			ValidateProjectSchedulingPrecision();
			ValidateProjectId();
			ValidateSourceActivityId();
			ValidateIsReadOnly();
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
		/// Method copies the values from a view data to the view model
		/// </summary>
		/// <param name="viewData">The view data to copy the values from</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException when the view data is not a
			// ControlFlowViewData.
			var cv = (ControlFlowViewData) viewData;
			
			this.RelationshipType = cv.RelationshipType;
			this.IsLoopBack = cv.IsLoopBack;
			this.DelayDuration = cv.DelayDuration;
			this.DelayDurationUnit = cv.DelayDurationUnit;
			// IsReadOnly is not copied in either direction; it is set only through its own setter.
			this.ProjectSchedulingPrecision = cv.ProjectSchedulingPrecision;
			this.ProjectId = cv.ProjectId;
			this.TargetActivityId = cv.TargetActivityId;
			this.SourceActivityId = cv.SourceActivityId;
		}
		
		/// <summary>
		/// Method copies the values from the view model to a view data
		/// </summary>
		/// <param name="viewData">The view data to copy the values to</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (ControlFlowViewData) viewData;
			
			vd.RelationshipType = this.RelationshipType;
			vd.IsLoopBack = this.IsLoopBack;
			vd.DelayDuration = this.DelayDuration;
			vd.DelayDurationUnit = this.DelayDurationUnit;
			vd.ProjectSchedulingPrecision = this.ProjectSchedulingPrecision;
			vd.ProjectId = this.ProjectId;
			vd.TargetActivityId = this.TargetActivityId;
			vd.SourceActivityId = this.SourceActivityId;
		}
		/// <summary>
		/// Gets the enumerable of related entities whose change should
		/// trigger a revalidation of this view model.
		/// Default implementation returns the EntityId of the ControlFlowViewModel.
		/// If relations have attributes that are copied to the view model then the property of the related entity needs to be notified and here.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The model watches its own entity, the project and both activities, so a change to
			// any of them triggers revalidation.
			if (this.EntityId != null)
			{
			    yield return this.EntityId;
			}
			if (this.TargetActivityId != null)
			{
			    yield return this.TargetActivityId;
			}
			if (this.ProjectId != null)
			{
			    yield return this.ProjectId;
			}
			if (this.SourceActivityId != null)
			{
			    yield return this.SourceActivityId;
			}
		}
		#endregion
		#region Navigational Properties
		/// <summary>
		/// Gets or sets ControlFlowViewModels TargetActivityId, which is the ActivityData of the activity on
		/// which this predecessor relationship starts.
		/// </summary>
		public EntityId TargetActivityId
		{
			get
			{
				return this._targetActivityId;
			}
			// The setter is private, so the target changes only through CopyFromViewData, and it
			// does not revalidate.
			private set
			{
				var oldId = this._targetActivityId;
				this._targetActivityId = value;
                // Ids are compared ignoring version, so a newer version of the same activity
                // raises nothing. Going from an id to null does raise a change.
                if((oldId == null && this.TargetActivityId != null) || (oldId != null && !oldId.EqualsIgnoreVersion(this._targetActivityId)))
                {
                    FirePropertyChanged("TargetActivityId");
                }
			}
		}
		/// <summary>
		/// Gets or sets ControlFlowViewModels ProjectSchedulingPrecision, which is the computation precision
		/// of the schedule.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingPrecision ProjectSchedulingPrecision
		{
			get
			{
				return this._projectSchedulingPrecision;
			}
			set
			{
				if (this._projectSchedulingPrecision != value)
				{
					var oldValue = this._projectSchedulingPrecision;
					this._projectSchedulingPrecision = value;
                    this.Validate();
					base.FirePropertyChanged("ProjectSchedulingPrecision");
				}
			}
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
		/// Gets or sets ControlFlowViewModels ProjectId, which is the id of the project containing the two
		/// connected activities.
		/// </summary>
		public EntityId ProjectId
		{
			get
			{
				return this._projectId;
			}
			set
			{
				var oldId = this._projectId;
				this._projectId = value;
				this.Validate();
                // The model revalidates before this check, so a change that differs only in
                // version still revalidates without notifying.
                if((oldId == null && this.ProjectId != null) || (oldId != null && !oldId.EqualsIgnoreVersion(this._projectId)))
                {
                    FirePropertyChanged("ProjectId");
                }
			}
		}
		/// <summary>
		/// Gets or sets ControlFlowViewModels SourceActivityId, which is the ActivityData of the activity on which
		/// this successor relationship starts.
		/// </summary>
		public EntityId SourceActivityId
		{
			get
			{
				return this._sourceActivityId;
			}
			// The setter is private and does not revalidate; the source changes only when copied
			// from view data.
			private set
			{
				var oldId = this._sourceActivityId;
				this._sourceActivityId = value;
                if((oldId == null && this.SourceActivityId != null) || (oldId != null && !oldId.EqualsIgnoreVersion(this._sourceActivityId)))
                {
                    FirePropertyChanged("SourceActivityId");
                }
			}
		}
		/// <summary>
		/// Method for validating that ProjectSchedulingPrecision is valid
		/// </summary>
		private void ValidateProjectSchedulingPrecision()
		{
			String validationError = null;
			this.SetValidationError("ProjectSchedulingPrecision", validationError);
		}
		/// <summary>
		/// Method for validating that ProjectId is valid
		/// </summary>
		private void ValidateProjectId()
		{
			String validationError = null;
			this.SetValidationError("ProjectId", validationError);
		}
		/// <summary>
		/// Method for validating that SourceActivityId is valid
		/// </summary>
		private void ValidateSourceActivityId()
		{
			String validationError = null;
			this.SetValidationError("SourceActivityId", validationError);
		}
		#endregion
		
		/// <summary>
		/// Gets or sets ControlFlowViewModels IsReadOnly, which determines if a flow is read only.
		/// </summary>
        /// <remarks>
		/// This property is not linked to a property of ControlFlowViewDatas.
        /// </remarks>
		public bool IsReadOnly
		{
			get
			{
				return this._isReadOnly;
			}
			set
			{
				// This setter skips Validate, because the IsReadOnly validator never reports an
				// error.
				if (this._isReadOnly != value)
				{
					this._isReadOnly = value;
					base.FirePropertyChanged("IsReadOnly");
				}
			}
		}
		/// <summary>
		/// Method for validating that IsReadOnly is valid
		/// </summary>
		private void ValidateIsReadOnly()
		{
			String validationError = null;
			this.SetValidationError("IsReadOnly", validationError);
		}
	}
}
