/*
 * Models one swimlane of a requirements diagram: its layout (orientation, start, width), its name,
 * the package and stereotype it belongs to, and the node references placed in it. Scalar setters
 * store the value, run the full Validate and raise a change, with EntityId properties compared
 * through EqualsIgnoreVersion. The node references live in a private ViewModelCollection exposed
 * read-only, registered with the base class's Elements in the constructor and round-tripped
 * through RequirementsDiagramLaneViewData. Write access for the lane's semantic element is decided
 * by PackageId, and a lane with no package counts as writable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// Represents a requirements diagram swimlane
	/// </summary>
	[NodeReferenceContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramLaneNodeReferenceViewModel", "LaneNodeReferences")]
	[ViewModel(typeof(RequirementsDiagramLaneViewData))]
	public class RequirementsDiagramLaneViewModel : LaneViewModel
	{
		#region Fields

		string _packageName;
		OrientationKind _orientation;
		double _start;
		double _width;
		string _name;
		/// <summary>
		/// Backing store for LaneNodeReferences; the read-only wrapper built in the constructor
		/// reflects every add and remove made here.
		/// </summary>
		readonly ViewModelCollection<RequirementsDiagramLaneNodeReferenceViewModel> _laneNodeReferences = new ViewModelCollection<RequirementsDiagramLaneNodeReferenceViewModel>();
		string _stereoTypeName;
		EntityId _packageId;
		EntityId _stereoTypeId;

		#endregion Fields

		#region Properties

		public string PackageName
		{
			get => _packageName;
			set
			{
				// Plain string comparison, so setting the same text again neither validates nor
				// notifies.
				if (_packageName != value)
				{
					var oldValue = _packageName;
					_packageName = value;
					Validate();
					this.FirePropertyChanged(nameof(PackageName));
				}
			}
		}

		public override OrientationKind Orientation
		{
			get => _orientation;
			set
			{
				if (_orientation != value)
				{
					var oldValue = _orientation;
					_orientation = value;
					Validate();
					this.FirePropertyChanged(nameof(Orientation));
				}
			}
		}

		public override double Start
		{
			get => _start;
			set
			{
				// Double inequality: NaN never equals itself, so assigning NaN again still
				// validates and raises a change.
				if (_start != value)
				{
					var oldValue = _start;
					_start = value;
					Validate();
					this.FirePropertyChanged(nameof(Start));
				}
			}
		}

		public override double Width
		{
			get => _width;
			set
			{
				if (_width != value)
				{
					var oldValue = _width;
					_width = value;
					Validate();
					this.FirePropertyChanged(nameof(Width));
				}
			}
		}

		public string Name
		{
			get => _name;
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					this.FirePropertyChanged(nameof(Name));
				}
			}
		}

		public ReadOnlyObservableCollection<RequirementsDiagramLaneNodeReferenceViewModel> LaneNodeReferences { get; private set; }

		public string StereoTypeName
		{
			get => _stereoTypeName;
			// Only code in the same assembly can set this, and unlike the other setters it skips
			// Validate.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					this.FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		public EntityId PackageId
		{
			get => _packageId;
			set
			{
				// EntityId setters store and validate on every call, then notify only on a real
				// change.
				var oldValue = _packageId;
				_packageId = value;
				Validate();
				// Null to an id notifies; an id that EqualsIgnoreVersion reports as equal to the
				// old one is stored without a change event.
				if ((oldValue == null && _packageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_packageId)))
				{
					this.FirePropertyChanged(nameof(PackageId));
				}
			}
		}

		public EntityId StereoTypeId
		{
			get => _stereoTypeId;
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					this.FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}
		#endregion Properties

		#region Collection Methods

		/// <summary>
		/// Creates a new node reference and adds it to the lane
		/// </summary>
		/// <param name="localInitialization">true to initialize the item locally, false to initialize it through the view model service</param>
		public RequirementsDiagramLaneNodeReferenceViewModel CreateItemInLaneNodeReferences(bool localInitialization)
		{
			RequirementsDiagramLaneNodeReferenceViewModel item;
			// Local initialisation builds the item with the lane's EntityId and the lane as owner;
			// otherwise the view model service creates it with the lane as parent. In both cases
			// it is appended and returned.
			if (localInitialization)
			{
				item = new RequirementsDiagramLaneNodeReferenceViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<RequirementsDiagramLaneNodeReferenceViewModel>(this, 0, null);
			}
			_laneNodeReferences.Add(this, item);
			return item;
		}

		/// <summary>
		/// Removes a node reference from the lane
		/// </summary>
		/// <param name="item">The node reference to remove</param>
		public void RemoveItemFromLaneNodeReferences(RequirementsDiagramLaneNodeReferenceViewModel item)
		{
			_laneNodeReferences.Remove(item);
		}

		#endregion Collection Methods

		#region Constructor
		public RequirementsDiagramLaneViewModel()
		:base()
		{
			// The wrapper has to exist before InitializeLaneElements, which hands it to Elements;
			// swapping these lines would pass null.
			LaneNodeReferences = new ReadOnlyObservableCollection<RequirementsDiagramLaneNodeReferenceViewModel>(_laneNodeReferences);
			InitializeLaneElements();
			ObserveChildren(_laneNodeReferences);
		}
		#endregion Constructor
		#region Override Methods

		/// <summary>
		/// Every setter that calls Validate runs this whole sequence, so one property change
		/// rechecks all nine entries.
		/// </summary>
		protected override void Validate()
		{
			ValidatePackageName();
			ValidateOrientation();
			ValidateStart();
			ValidateWidth();
			ValidateName();
			ValidateStereoTypeName();
			ValidatePackageId();
			ValidateStereoTypeId();
			ValidateLaneNodeReferences();
		}

		void ValidatePackageName()
		{
			string validationError = null;
			SetValidationError(nameof(PackageName), validationError);
		}

		void ValidateOrientation()
		{
			string validationError = null;
			SetValidationError(nameof(Orientation), validationError);
		}

		void ValidateStart()
		{
			string validationError = null;
			SetValidationError(nameof(Start), validationError);
		}

		void ValidateWidth()
		{
			string validationError = null;
			SetValidationError(nameof(Width), validationError);
		}

		void ValidateName()
		{
			string validationError = null;
			SetValidationError(nameof(Name), validationError);
		}

		void ValidateStereoTypeName()
		{
			string validationError = null;
			SetValidationError(nameof(StereoTypeName), validationError);
		}

		void ValidatePackageId()
		{
			string validationError = null;
			SetValidationError(nameof(PackageId), validationError);
		}

		void ValidateStereoTypeId()
		{
			string validationError = null;
			SetValidationError(nameof(StereoTypeId), validationError);
		}

		void ValidateLaneNodeReferences()
		{
			string validationError = null;
			SetValidationError(nameof(LaneNodeReferences), validationError);
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_laneNodeReferences.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(LaneNodeReferences))
			{
				// Goes straight into the private collection without the owner argument used by
				// CreateItemInLaneNodeReferences; the parent is set below for any child.
				_laneNodeReferences.Add((RequirementsDiagramLaneNodeReferenceViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (RequirementsDiagramLaneViewData)viewData;
			// Each assignment runs through its setter, so loading may validate up to eight times
			// and raise a change per changed value; the EntityId setters validate even when
			// nothing changed.
			PackageName = data.PackageName;
			Orientation = data.Orientation;
			Start = data.Start;
			Width = data.Width;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			PackageId = data.PackageId;
			StereoTypeId = data.StereoTypeId;
			// Node references are rebuilt last, with the lane as owner.
			_laneNodeReferences.CopyFromViewDataCollection(this, data.LaneNodeReferences);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (RequirementsDiagramLaneViewData)viewData;
			data.PackageName = PackageName;
			data.Orientation = Orientation;
			data.Start = Start;
			data.Width = Width;
			data.Name = Name;
			data.PackageId = PackageId;
			data.StereoTypeId = StereoTypeId;
			// Each node reference serialises itself into the returned collection.
			data.LaneNodeReferences = _laneNodeReferences.GetViewDataCollection<RequirementsDiagramLaneNodeReferenceViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Up to three ids, in order: the lane, its package, its stereotype; node references
			// report their own.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (PackageId != null)
			{
				yield return PackageId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		private void InitializeLaneElements()
		{
			// Registers the live node reference view with the base lane's element lists.
			Elements.AddList(LaneNodeReferences);
		}

		#region IElementService

		///<inheritdoc cref="IElementService.HasSemanticElementWriteAccessKind"/>
		public override bool HasSemanticElementWriteAccessKind
		{
			// Writable when there is no package or the package grants write access; for example, a
			// null PackageId gives true.
			get => (PackageId == null || PackageId.HasWriteAccessKind());
		}

		///<inheritdoc cref="IElementService.ValidateSemanticElementWriteAccess"/>
		public override void ValidateSemanticElementWriteAccess()
		{
			// Same condition as HasSemanticElementWriteAccessKind, negated, so the property and
			// this check always agree.
			if (PackageId != null && !PackageId.HasWriteAccessKind())
			{
				// The exception carries the required Write access and the package's actual access
				// kind.
				throw new InsufficientAccessRightsException(AccessKind.Write, PackageId.ElementAccessKind);
			}
		}

		///<inheritdoc cref="IElementService.SemanticElementEntityId"/>
		public override EntityId SemanticElementEntityId => PackageId;

		#endregion IElementService

		#endregion Override Methods
	}
}
