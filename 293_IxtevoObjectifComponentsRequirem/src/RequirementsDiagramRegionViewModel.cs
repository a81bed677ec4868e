/*
 * Represents a requirements diagram region on the diagram surface. It overrides the inherited X,
 * Y, DX and DY with its own change-tracked fields and adds a stereotype, an intermediary id and a
 * collection of lane view models. The constructor wraps the lane list in a read-only view,
 * registers that view with the inherited Elements through AddList, and then observes the lanes.
 * CopyFromViewData and CopyToViewData exchange these fields and the lanes with
 * RequirementsDiagramRegionViewData, and GetObservedEntityIds reports the region and stereotype
 * ids.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaDiagram;

// Generated class, it may be changed, but changes will be reverted to the generated version.
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModelAttribute(typeof(RequirementsDiagramRegionViewData))]
	public class RequirementsDiagramRegionViewModel : RegionViewModel
	{
		private double _x;
		public override double X
		{
			get
			{
				return this._x;
			}
			set
			{
				// Overridden coordinates are backed by this class's own fields; a changed value
				// reruns Validate and then raises its event, while an equal value does nothing.
				if (this._x != value)
				{
					var oldValue = this._x;
					this._x = value;
					Validate();
					FirePropertyChanged("X");
				}
			}
		}
		private double _y;
		public override double Y
		{
			get
			{
				return this._y;
			}
			set
			{
				if (this._y != value)
				{
					var oldValue = this._y;
					this._y = value;
					Validate();
					FirePropertyChanged("Y");
				}
			}
		}
		private double _dX;
		public override double DX
		{
			get
			{
				return this._dX;
			}
			set
			{
				if (this._dX != value)
				{
					var oldValue = this._dX;
					this._dX = value;
					Validate();
					FirePropertyChanged("DX");
				}
			}
		}
		private double _dY;
		public override double DY
		{
			get
			{
				return this._dY;
			}
			set
			{
				if (this._dY != value)
				{
					var oldValue = this._dY;
					this._dY = value;
					Validate();
					FirePropertyChanged("DY");
				}
			}
		}
		private string _stereoTypeName;
		public string StereoTypeName
		{
			get
			{
				return this._stereoTypeName;
			}
			// The setter is internal and skips Validate, so only code in this assembly can set the
			// name, and doing so only raises the change event.
			internal set
			{
				if (this._stereoTypeName != value)
				{
					this._stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get
			{
				return this._stereoTypeId;
			}
			set
			{
				// Runs on every assignment. The event fires when a stereotype id appears where
				// there was none, or when a non-null old id differs from the new one ignoring
				// version, so a version-only change or a change from null to null is silent.
				var oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				Validate();
				if (oldValue == null && this._stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		private string _intermediaryId;
		public string IntermediaryId
		{
			get
			{
				return this._intermediaryId;
			}
			set
			{
				if (this._intermediaryId != value)
				{
					var oldValue = this._intermediaryId;
					this._intermediaryId = value;
					Validate();
					FirePropertyChanged("IntermediaryId");
				}
			}
		}

		private readonly ViewModelCollection<RequirementsDiagramLaneViewModel> _requirementsDiagramLanes = new ViewModelCollection<RequirementsDiagramLaneViewModel>();
		/// <summary>
		/// The <see cref="CollectionViewModel{T}"/> holding child elements in the <code>RequirementsDiagramLanes</code> Containment.
		/// </summary>
		public ReadOnlyObservableCollection<RequirementsDiagramLaneViewModel> RequirementsDiagramLanes { get; private set; }
		/// <summary>
		/// Creates a new <see cref="RequirementsDiagramLaneViewModel"/> and adds it to the <code>RequirementsDiagramLanes</code> Containment.
		/// </summary>
		public RequirementsDiagramLaneViewModel CreateItemInRequirementsDiagramLanes(bool localInitialization)
		{
			RequirementsDiagramLaneViewModel result;

			// Local creation builds the lane and initialises it with this region's EntityId and
			// this region as parent; otherwise ViewModelService.InitViewModel supplies it, and
			// both paths add it with this region passed to Add.
			if (localInitialization)
			{
				result = new RequirementsDiagramLaneViewModel();
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<RequirementsDiagramLaneViewModel>(this, 0, null);
			}

			_requirementsDiagramLanes.Add(this, result);
			return result;
		}
		/// <summary>
		/// Removes an item in the <code>RequirementsDiagramLanes</code> Containment.
		/// </summary>      
		public void RemoveItemFromRequirementsDiagramLanes(RequirementsDiagramLaneViewModel item)
		{
			_requirementsDiagramLanes.Remove(item);
		}
		/// <summary>
		/// Creates an instance of the <see cref="RequirementsDiagramRegionViewModel"/> class.
		/// </summary>
		public RequirementsDiagramRegionViewModel()
			: base()
		{
			// The wrapper must exist before InitializeRegionElements runs, because that method
			// hands RequirementsDiagramLanes to Elements.AddList and would otherwise pass null.
			this.RequirementsDiagramLanes = new ReadOnlyObservableCollection<RequirementsDiagramLaneViewModel>(_requirementsDiagramLanes);
			InitializeRegionElements();
			this.ObserveChildren(_requirementsDiagramLanes);
		}
		/// <summary>
		/// No field has a rule here; each check clears its field's error by passing a null message.
		/// </summary>
		protected override void Validate()
		{
			ValidateX();
			ValidateY();
			ValidateDX();
			ValidateDY();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIntermediaryId();
			ValidateRequirementsDiagramLanes();
		}
		private void ValidateX()
		{
			string errorMessage = null;
			SetValidationError("X", errorMessage);
		}
		private void ValidateY()
		{
			string errorMessage = null;
			SetValidationError("Y", errorMessage);
		}
		private void ValidateDX()
		{
			string errorMessage = null;
			SetValidationError("DX", errorMessage);
		}
		private void ValidateDY()
		{
			string errorMessage = null;
			SetValidationError("DY", errorMessage);
		}
		private void ValidateStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
		}
		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
		}
		private void ValidateIntermediaryId()
		{
			string errorMessage = null;
			SetValidationError("IntermediaryId", errorMessage);
		}
		private void ValidateRequirementsDiagramLanes()
		{
			string errorMessage = null;
			SetValidationError("RequirementsDiagramLanes", errorMessage);
		}
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_requirementsDiagramLanes.Cast<ViewModel>());
			return result;
		}
		/// <summary>
		/// Framework-supplied lanes go into the backing list directly; any child, including those
		/// handled by the base class, is then parented to this region.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "RequirementsDiagramLanes")
			{
				_requirementsDiagramLanes.Add((RequirementsDiagramLaneViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		/// <summary>
		/// Coordinates and stereotype fields go through their setters, so changed values rerun
		/// Validate and raise events; the internal StereoTypeName setter raises its event without
		/// validating.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			RequirementsDiagramRegionViewData viewDataToCopyFrom = (RequirementsDiagramRegionViewData)viewData;
			this.X = viewDataToCopyFrom.X;
			this.Y = viewDataToCopyFrom.Y;
			this.DX = viewDataToCopyFrom.DX;
			this.DY = viewDataToCopyFrom.DY;
			this.StereoTypeName = viewDataToCopyFrom.StereoTypeName;
			this.StereoTypeId = viewDataToCopyFrom.StereoTypeId;
			this.IntermediaryId = viewDataToCopyFrom.IntermediaryId;
			_requirementsDiagramLanes.CopyFromViewDataCollection<RequirementsDiagramLaneViewData>(this, viewDataToCopyFrom.RequirementsDiagramLanes);
		}
		protected override void CopyToViewData(ViewData viewData)
		{
			RequirementsDiagramRegionViewData viewDataToCopyTo = (RequirementsDiagramRegionViewData)viewData;
			viewDataToCopyTo.X = this.X;
			viewDataToCopyTo.Y = this.Y;
			viewDataToCopyTo.DX = this.DX;
			viewDataToCopyTo.DY = this.DY;
			// StereoTypeName is loaded but not written back, so only StereoTypeId of the
			// stereotype reaches the outgoing data.
			viewDataToCopyTo.StereoTypeId = this.StereoTypeId;
			viewDataToCopyTo.IntermediaryId = this.IntermediaryId;
			viewDataToCopyTo.RequirementsDiagramLanes = _requirementsDiagramLanes.GetViewDataCollection<RequirementsDiagramLaneViewData>();
		}
		/// <summary>
		/// Yields the region id and then the stereotype id, skipping nulls, so the stereotype
		/// entity is observed along with the region whenever one is set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
		}
		/// <summary>
		/// Registers the read-only lane view, not the backing list, with the inherited Elements.
		/// </summary>
		private void InitializeRegionElements()
		{
			Elements.AddList(RequirementsDiagramLanes);
		}
	}
}
