using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// Automatically generated view model for <see cref="ReqDialogRequirementViewData"/>.
	/// </summary>
	[ViewModel(typeof(ReqDialogRequirementViewData))]
	public class ReqDialogRequirementViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Automatically generated. Do not edit!
		/// </summary>
		public ReqDialogRequirementViewModel()
		{
		}

        #region Automatically generated methods. Do not modify!

		private string _identifier; 
		/// <summary>
		/// Gets or sets the Identifier property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.Identifier property of the view data. 
        /// </summary>
		public string Identifier
        {
            get { return _identifier; }
            internal set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    FirePropertyChanged("Identifier");
                }
            }
        }

		private long _plannedWorkload; 
		/// <summary>
		/// Gets or sets the PlannedWorkload property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.PlannedWorkload property of the view data. 
		/// 
		/// The planned workload (effort) in hours on this requirement, 0 if not set
		/// </summary>
		public long PlannedWorkload
        {
            get { return _plannedWorkload; }
            internal set
            {
                if (_plannedWorkload != value)
                {
                    _plannedWorkload = value;
                    FirePropertyChanged("PlannedWorkload");
                    FirePropertyChanged("CurrentWorkload");
                }
            }
        }

		private string _name; 
		/// <summary>
		/// Gets or sets the Name property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.Name property of the view data. 
        /// </summary>
		public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

		private string _stereoTypeName; 
		/// <summary>
		/// Gets or sets the StereoTypeName property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.StereoTypeName property of the view data. 
        /// </summary>
		public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

		private byte[] _currentStateIcon; 
		/// <summary>
		/// Gets or sets the CurrentStateIcon property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.CurrentStateIcon property of the view data. 
        /// </summary>
		public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            internal set
            {
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

		private string _currentStateName; 
		/// <summary>
		/// Gets or sets the CurrentStateName property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.CurrentStateName property of the view data. 
        /// </summary>
		public string CurrentStateName
        {
            get { return _currentStateName; }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged("CurrentStateName");
                }
            }
        }

		private EntityId _stereoTypeId; 
		/// <summary>
		/// Gets or sets the StereoTypeId property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.StereoTypeId property of the view data. 
		/// 
		/// The Id of the requirement stereotype, always non-null
		/// </summary>
		public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
            	EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if( (oldValue == null && _stereoTypeId != null) 
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) 
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

		private EntityId _currentStateId; 
		/// <summary>
		/// Gets or sets the CurrentStateId property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.CurrentStateId property of the view data. 
		/// 
		/// The Id of the lifecycle state of the current requirement, always non-null
		/// </summary>
		public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            internal set
            {
            	EntityId oldValue = _currentStateId;
                _currentStateId = value;
                if( (oldValue == null && _currentStateId != null) 
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))) 
                {
                    FirePropertyChanged("CurrentStateId");
                }
            }
        }

		/// <summary>
		/// Automatically generated. Do not edit!
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();
			ValidatePlannedWorkload();
			ValidateName();
			ValidateStereoTypeName();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateStereoTypeId();
			ValidateCurrentStateId();
			ValidateStereoTypeHierarchy();
			ValidateAccumulatedPlannedWorkload();
			ValidateIsFixed();
			ValidateContainedReqsCount();
		}

		private void ValidateIdentifier()
		{
			string content = null;

			SetValidationError("Identifier", content);
		}
		private void ValidatePlannedWorkload()
		{
			string content = null;

			SetValidationError("PlannedWorkload", content);
		}
		private void ValidateName()
		{
			string content = null;

			SetValidationError("Name", content);
		}
		private void ValidateStereoTypeName()
		{
			string content = null;

			SetValidationError("StereoTypeName", content);
		}
		private void ValidateCurrentStateIcon()
		{
			string content = null;

			SetValidationError("CurrentStateIcon", content);
		}
		private void ValidateCurrentStateName()
		{
			string content = null;

			SetValidationError("CurrentStateName", content);
		}
		private void ValidateStereoTypeId()
		{
			string content = null;

			SetValidationError("StereoTypeId", content);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataTyped = (ReqDialogRequirementViewData) viewData;

			this.Identifier = viewDataTyped.Identifier;
			this.PlannedWorkload = viewDataTyped.PlannedWorkload;
			this.Name = viewDataTyped.Name;
			this.StereoTypeName = viewDataTyped.StereoTypeName;
			this.CurrentStateIcon = viewDataTyped.CurrentStateIcon;
			this.CurrentStateName = viewDataTyped.CurrentStateName;
			this.StereoTypeId = viewDataTyped.StereoTypeId;
			this.CurrentStateId = viewDataTyped.CurrentStateId;
			this.StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
			this.IsFixed = viewDataTyped.IsFixed;
			this.AccumulatedPlannedWorkload = viewDataTyped.AccumulatedPlannedWorkload;
			this.ContainedReqsCount = viewDataTyped.ContainedReqsCount;
        }

		private void ValidateCurrentStateId()
		{
			string content = null;

			SetValidationError("CurrentStateId", content);
		}
		protected override void CopyToViewData(ViewData viewData)
		{
		    // Objects/references are not copied
			var viewDataTyped = (ReqDialogRequirementViewData) viewData;
		}
		#endregion Automatically generated methods. Do not modify!

		protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(this.EntityId != null) {
                yield return this.EntityId;
            }
            
            if(this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }

            if(this.CurrentStateId != null) 
            {
                yield return this.CurrentStateId;
            }
        }
		
		private string _stereoTypeHierarchy;
		/// <summary>
		/// Gets or sets the StereoTypeHierarchy property of this ReqDialogRequirementViewModel associated
		/// with the ReqDialogRequirementViewData.StereoTypeHierarchy property of the view data. 
		/// </summary>
		/// <remarks>
        /// Property added to support displaying Requirement Stereotype Hierarchy in tooltip.
        /// </remarks>
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		
		private void ValidateStereoTypeHierarchy()
		{
			string content = null;

			SetValidationError("StereoTypeHierarchy", content);
		}

		private long _accumulatedPlannedWorkload;
		/// <summary>
		/// Accumulated planned workload (effort) in hours on this requirement and its subrequirements.
		/// </summary>
		public long AccumulatedPlannedWorkload
		{
			get { return _accumulatedPlannedWorkload; }
			set
			{
				if (_accumulatedPlannedWorkload != value)
				{
					long oldValue = _accumulatedPlannedWorkload;
					_accumulatedPlannedWorkload = value;
					Validate();
					FirePropertyChanged("AccumulatedPlannedWorkload");
					FirePropertyChanged("CurrentWorkload");
				}
			}
		}
		
		private void ValidateAccumulatedPlannedWorkload()
		{
			string content = null;

			SetValidationError("AccumulatedPlannedWorkload", content);
		}

		private bool _isFixed;
		/// <summary>
		/// Indicates if the workload is fixed on this object.
		/// </summary>
		public bool IsFixed
		{
			get { return _isFixed; }
			internal set
			{
				if (_isFixed != value)
				{
					_isFixed = value;
					FirePropertyChanged("IsFixed");
					FirePropertyChanged("CurrentWorkload");
				}
			}
		}
		
		private void ValidateIsFixed()
		{
			string content = null;

			SetValidationError("IsFixed", content);
		}

		private long _containedReqsCount;
		public long ContainedReqsCount
		{
			get { return _containedReqsCount; }
			set
			{
				if (_containedReqsCount != value)
				{
					long oldValue = _containedReqsCount;
					_containedReqsCount = value;
					Validate();
					FirePropertyChanged("ContainedReqsCount");
				}
			}
		}
		
		private void ValidateContainedReqsCount()
		{
			string content = null;

			SetValidationError("ContainedReqsCount", content);
		}


		#region Additional Properties
		/// <summary>
		/// Workload (effort) in hours on this requirement: the planned workload if it
		/// is fixed, otherwise the accumulated workload including subrequirements.
		/// </summary>
		public long CurrentWorkload
		{
			get { return IsFixed? PlannedWorkload: AccumulatedPlannedWorkload; }
		}
		#endregion
	}
}
