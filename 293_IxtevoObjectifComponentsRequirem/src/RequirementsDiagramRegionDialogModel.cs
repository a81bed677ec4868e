/*
 * Holds a requirements diagram region dialog: its position and size in X, Y, DX and DY, plus a
 * collection of lane dialog models. Lanes enter the collection through
 * CreateItemInRequirementsDiagramLanes, AddRequirementsDiagramLane, framework AddChild calls or
 * CopyFromViewDataCollection. Outside code sees them only through the read-only
 * RequirementsDiagramLanes wrapper. CopyFromViewData and CopyToViewData move the coordinates and
 * the lane list between this model and RequirementsDiagramRegionDialogData. No field has a
 * validation rule, so Validate only clears errors.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Collections.ObjectModel;

// Generated class, it may be changed, but changes will be reverted to the generated version.
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModelAttribute(typeof(RequirementsDiagramRegionDialogData))]
	public class RequirementsDiagramRegionDialogModel : ValidatingViewModel
	{
		private double _x;
		public double X
		{
			get
			{
				return this._x;
			}
			set
			{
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
		public double Y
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
		public double DX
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
		public double DY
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

		/// <summary>
		/// Backing list for the lanes and the only mutable path to them; GetChildren, the copy
		/// methods and the read-only wrapper all read from it.
		/// </summary>
		private readonly ViewModelCollection<RequirementsDiagramLaneDialogModel> _requirementsDiagramLanes = new ViewModelCollection<RequirementsDiagramLaneDialogModel>();
		/// <summary>
		/// The <see cref="CollectionViewModel{T}"/> holding child elements in the <code>RequirementsDiagramLanes</code> Containment.
		/// </summary>
		public ReadOnlyObservableCollection<RequirementsDiagramLaneDialogModel> RequirementsDiagramLanes { get; private set; }
		/// <summary>
		/// Creates a new <see cref="RequirementsDiagramLaneDialogModel"/> and adds it to the <code>RequirementsDiagramLanes</code> Containment.
		/// </summary>
		public RequirementsDiagramLaneDialogModel CreateItemInRequirementsDiagramLanes(bool localInitialization)
		{
			RequirementsDiagramLaneDialogModel result;

			// A local item is built here and initialised with this region's EntityId and this
			// region as parent; otherwise ViewModelService.InitViewModel creates it.
			if (localInitialization)
			{
				result = new RequirementsDiagramLaneDialogModel();
				result.InitNew(this.EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<RequirementsDiagramLaneDialogModel>(this, 0, null);
			}

			// Both paths end in the same two-argument Add, which passes this region along with the
			// new lane.
			_requirementsDiagramLanes.Add(this, result);
			return result;
		}
		/// <summary>
		/// Removes an item in the <code>RequirementsDiagramLanes</code> Containment.
		/// </summary>      
		public void RemoveItemFromRequirementsDiagramLanes(RequirementsDiagramLaneDialogModel item)
		{
			_requirementsDiagramLanes.Remove(item);
		}
		/// <summary>
		/// Creates an instance of the <see cref="RequirementsDiagramRegionDialogModel"/> class.
		/// </summary>
		public RequirementsDiagramRegionDialogModel()
			: base()
		{
			// The wrapper is a live view over the backing list, so lanes added later show up in it
			// without reassigning the property.
			this.RequirementsDiagramLanes = new ReadOnlyObservableCollection<RequirementsDiagramLaneDialogModel>(_requirementsDiagramLanes);
			this.ObserveChildren(_requirementsDiagramLanes);
		}
		/// <summary>
		/// Every check passes a null message, so changing any coordinate clears previous errors
		/// without ever adding one.
		/// </summary>
		protected override void Validate()
		{
			ValidateX();
			ValidateY();
			ValidateDX();
			ValidateDY();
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
		/// Lanes supplied by the framework join the collection through the one-argument Add; every
		/// child, lane or not, is parented to this region afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "RequirementsDiagramLanes")
			{
				_requirementsDiagramLanes.Add((RequirementsDiagramLaneDialogModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			RequirementsDiagramRegionDialogData viewDataToCopyFrom = (RequirementsDiagramRegionDialogData)viewData;
			this.X = viewDataToCopyFrom.X;
			this.Y = viewDataToCopyFrom.Y;
			this.DX = viewDataToCopyFrom.DX;
			this.DY = viewDataToCopyFrom.DY;
			// Lanes are rebuilt from the data's lane list through CopyFromViewDataCollection, with
			// this region passed along.
			_requirementsDiagramLanes.CopyFromViewDataCollection<RequirementsDiagramLaneDialogData>(this, viewDataToCopyFrom.RequirementsDiagramLanes);
		}
		protected override void CopyToViewData(ViewData viewData)
		{
			RequirementsDiagramRegionDialogData viewDataToCopyTo = (RequirementsDiagramRegionDialogData)viewData;
			viewDataToCopyTo.X = this.X;
			viewDataToCopyTo.Y = this.Y;
			viewDataToCopyTo.DX = this.DX;
			viewDataToCopyTo.DY = this.DY;
			viewDataToCopyTo.RequirementsDiagramLanes = _requirementsDiagramLanes.GetViewDataCollection<RequirementsDiagramLaneDialogData>();
		}
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		/// <summary>
		/// The lane's owner id and parent are set before it joins the collection, so it is already
		/// tied to this region when it appears there.
		/// </summary>
		internal void AddRequirementsDiagramLane(RequirementsDiagramLaneDialogModel laneDialogModel)
		{
			laneDialogModel.InitOwner(this);
			_requirementsDiagramLanes.Add(laneDialogModel);
		}
	}
}
