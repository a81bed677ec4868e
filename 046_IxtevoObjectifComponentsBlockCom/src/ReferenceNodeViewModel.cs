using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// Implements the view-model ReferenceNodeViewModel
	/// </summary>
	[ViewModel(typeof(ReferenceNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class ReferenceNodeViewModel : Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel
	{
		/// <summary>
		/// Defines the Entities ViewModelCollection.
		/// </summary>
		private readonly ViewModelCollection<StandardPortPartNodeViewModel> _standardPortPartNodes = new ViewModelCollection<StandardPortPartNodeViewModel>();

		/// <summary>
		/// Defines the Entities ReadOnlyCollection.
		/// </summary>
		public ReadOnlyObservableCollection<StandardPortPartNodeViewModel> StandardPortPartNodes { get; private set; }

		/// <summary>
		/// This method creates a new element of type StandardPortPartNodeViewModel.
		/// </summary>
		public StandardPortPartNodeViewModel CreateItemInStandardPortPartNodes(bool localInitialization)
		{
			// With localInitialization the child is built here and keyed to this node's EntityId;
			// otherwise ViewModelService builds it with definition kind None.
			StandardPortPartNodeViewModel newChild;
			if (localInitialization)
			{
				newChild = new StandardPortPartNodeViewModel();
				newChild.InitNew(this.EntityId, this); // Initialization is based on the EntityId of the parent ViewModel
			}
			else
			{
				newChild = ViewModelService.InitViewModel<StandardPortPartNodeViewModel>(this, StandardPortPartNodeDefinitionKind.None, null);
			}

			// Adding with this node as owner puts the child into StandardPortPartNodes, and so
			// into Elements, which wraps the same collection.
			_standardPortPartNodes.Add(this, newChild);
			return newChild;
		}

		/// <summary>
		/// Removes a child from a collection.
		/// </summary>
		public void RemoveItemFromStandardPortPartNodes(StandardPortPartNodeViewModel item)
		{
			// Removing it here also takes it out of StandardPortPartNodes and out of the diagram's
			// Elements.
			_standardPortPartNodes.Remove(item);
		}

		/// <summary>
		/// Defines the Entities ViewModelCollection.
		/// </summary>
		private readonly ViewModelCollection<FlowPortPartNodeViewModel> _flowPortPartNodes = new ViewModelCollection<FlowPortPartNodeViewModel>();

		/// <summary>
		/// Defines the Entities ReadOnlyCollection.
		/// </summary>
		public ReadOnlyObservableCollection<FlowPortPartNodeViewModel> FlowPortPartNodes { get; private set; }

		/// <summary>
		/// This method creates a new element of type FlowPortPartNodeViewModel.
		/// </summary>
		public FlowPortPartNodeViewModel CreateItemInFlowPortPartNodes(bool localInitialization)
		{
			// Same two creation paths as for standard port parts; only the child type and
			// definition kind differ.
			FlowPortPartNodeViewModel newChild;
			if (localInitialization)
			{
				newChild = new FlowPortPartNodeViewModel();
				newChild.InitNew(this.EntityId, this); // Initialization is based on the EntityId of the parent ViewModel
			}
			else
			{
				newChild = ViewModelService.InitViewModel<FlowPortPartNodeViewModel>(this, FlowPortPartNodeDefinitionKind.None, null);
			}

			// Adding with this node as owner puts the child into FlowPortPartNodes and so into the
			// diagram's Elements.
			_flowPortPartNodes.Add(this, newChild);
			return newChild;
		}

		/// <summary>
		/// Removes a child from a collection.
		/// </summary>
		public void RemoveItemFromFlowPortPartNodes(FlowPortPartNodeViewModel item)
		{
			_flowPortPartNodes.Remove(item);
		}

		/// <summary>
		/// Defines the Entities ViewModelCollection.
		/// </summary>
		private readonly ViewModelCollection<PortPartNodeViewModel> _portPartNodes = new ViewModelCollection<PortPartNodeViewModel>();

		/// <summary>
		/// Defines the Entities ReadOnlyCollection.
		/// </summary>
		public ReadOnlyObservableCollection<PortPartNodeViewModel> PortPartNodes { get; private set; }

		/// <summary>
		/// This method creates a new element of type PortPartNodeViewModel.
		/// </summary>
		public PortPartNodeViewModel CreateItemInPortPartNodes(bool localInitialization)
		{
			// Same two creation paths as the other port part lists, for the generic port part
			// type.
			PortPartNodeViewModel newChild;
			if (localInitialization)
			{
				newChild = new PortPartNodeViewModel();
				newChild.InitNew(this.EntityId, this); // Initialization is based on the EntityId of the parent ViewModel
			}
			else
			{
				newChild = ViewModelService.InitViewModel<PortPartNodeViewModel>(this, PortPartNodeDefinitionKind.None, null);
			}

			_portPartNodes.Add(this, newChild);
			return newChild;
		}

		/// <summary>
		/// Removes a child from a collection.
		/// </summary>
		public void RemoveItemFromPortPartNodes(PortPartNodeViewModel item)
		{
			_portPartNodes.Remove(item);
		}

		public ReferenceNodeViewModel()
		{
			// The read-only wrappers must exist before InitializeNodeElements, which hands them to
			// Elements; if built later, Elements would get null lists.
			StandardPortPartNodes = new ReadOnlyObservableCollection<StandardPortPartNodeViewModel>(_standardPortPartNodes);
			FlowPortPartNodes = new ReadOnlyObservableCollection<FlowPortPartNodeViewModel>(_flowPortPartNodes);
			PortPartNodes = new ReadOnlyObservableCollection<PortPartNodeViewModel>(_portPartNodes);

			// Gives a new node a usable size before any view data arrives: width 200, height 300,
			// collapsed height 45.
			SetDefaultSize();
			InitializeNodeElements();
			// Observing the backing collections, not the read-only wrappers, lets children added
			// through AddChild or CopyFromViewData be picked up as well.
			ObserveChildren(_standardPortPartNodes);
			ObserveChildren(_flowPortPartNodes);
			ObserveChildren(_portPartNodes);
		}

		// ZIndex
		private long _zIndex;

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// ZIndex, or stack-order in the diagram, is used to add more detail to some diagram elements. A higher value
		/// means that the element is closer to the foreground.
		/// </summary>
		public override long ZIndex
		{
			get
			{
				return _zIndex;
			}
			set
			{

				// Validate and the change notice run only when the value really changes, so
				// setting the same stack order again is silent.
				if (_zIndex != value)
				{
					_zIndex = value;
					Validate();
					FirePropertyChanged("ZIndex");
				}
			}
		}

		/// <summary>
		/// ReferenceProperty
		/// </summary>
		public override EntityId SemanticElementId
		{
            get
            {
                // A node with no reference property has no semantic element, so callers must cope
                // with a null id.
                if (_referenceProperty == null)
                    return null;

                return _referenceProperty.EntityId;
            }
        }
		
		// IsExpanded
		private bool _isExpanded;

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// </summary>
		public override bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{

				if (_isExpanded != value)
				{
					_isExpanded = value;
					Validate();
					FirePropertyChanged("IsExpanded");
				}
			}
		}
		
		// RelativeCompartmentHeightsAsString
		private string _relativeCompartmentHeightsAsString;

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// </summary>
		public override string RelativeCompartmentHeightsAsString
		{
			get
			{
				return _relativeCompartmentHeightsAsString;
			}
			set
			{

				if (_relativeCompartmentHeightsAsString != value)
				{
					_relativeCompartmentHeightsAsString = value;
					Validate();
					FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}
		
		// Width
		private double _width;

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// </summary>
		public override double Width
		{
			get
			{
				return _width;
			}
			set
			{

				// Width is compared exactly as a double, so any tiny change counts and fires a
				// change notice.
				if (_width != value)
				{
					_width = value;
					Validate();
					FirePropertyChanged("Width");
				}
			}
		}
		
		// X
		private double _x;

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// Specifies the horizontal position an element in a diagram.
		/// </summary>
		public override double X
		{
			get
			{
				return _x;
			}
			set
			{

				if (_x != value)
				{
					_x = value;
					Validate();
					FirePropertyChanged("X");
				}
			}
		}
		
		// Y
		private double _y;

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// Specifies the vertical position of an element in a diagram.
		/// </summary>
		public override double Y
		{
			get
			{
				return _y;
			}
			set
			{

				if (_y != value)
				{
					_y = value;
					Validate();
					FirePropertyChanged("Y");
				}
			}
		}
		
		// Height
		private double _height;

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// </summary>
		public override double Height
		{
			get
			{
				return _height;
			}
			set
			{

				if (_height != value)
				{
					_height = value;
					Validate();
					FirePropertyChanged("Height");
				}
			}
		}
		
		// IntermediaryId
		private string _intermediaryId;

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// </summary>
		public override string IntermediaryId
		{
			get
			{
				return _intermediaryId;
			}
			set
			{

				if (_intermediaryId != value)
				{
					_intermediaryId = value;
					Validate();
					FirePropertyChanged("IntermediaryId");
				}
			}
		}



		/// <summary>
		/// Defines the ReferenceProperty.
		/// </summary>
		private ReferenceNodeReferencePropertyViewModel _referenceProperty;

		/// <summary>
		/// Gets or sets the ReferenceProperty.
		/// </summary>
		public ReferenceNodeReferencePropertyViewModel ReferenceProperty
		{
			get
			{
				return _referenceProperty;
			}
			set
			{
				// The new property is re-parented to this node before validation, so it is always
				// known as this node's child.
				if (_referenceProperty != value)
				{
					_referenceProperty = value;
					if (_referenceProperty != null)
					{
						_referenceProperty.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ReferenceProperty");
				}
			}
		}
		
		/// <summary>
		/// Each setter calls this, so every change re-runs all checks; each check currently clears
		/// its own error with a null message.
		/// </summary>
		protected override void Validate()
		{
            ValidateZIndex();
            ValidateIsExpanded();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateIntermediaryId();
			ValidateReferenceProperty();
			ValidateStandardPortPartNodes();
			ValidateFlowPortPartNodes();
			ValidatePortPartNodes();
		}

		/// <summary>
		/// Validate the ZIndex attribute.
		/// </summary>
		private void ValidateZIndex()
		{
			string message = null;
			SetValidationError("ZIndex", message);
		}

		/// <summary>
		/// Validate the IsExpanded attribute.
		/// </summary>
		private void ValidateIsExpanded()
		{
			string message = null;
			SetValidationError("IsExpanded", message);
		}

		/// <summary>
		/// Validate the RelativeCompartmentHeightsAsString attribute.
		/// </summary>
		private void ValidateRelativeCompartmentHeightsAsString()
		{
			string message = null;
			SetValidationError("RelativeCompartmentHeightsAsString", message);
		}

		/// <summary>
		/// Validate the Width attribute.
		/// </summary>
		private void ValidateWidth()
		{
			string message = null;
			SetValidationError("Width", message);
		}

		/// <summary>
		/// Validate the X attribute.
		/// </summary>
		private void ValidateX()
		{
			string message = null;
			SetValidationError("X", message);
		}

		/// <summary>
		/// Validate the Y attribute.
		/// </summary>
		private void ValidateY()
		{
			string message = null;
			SetValidationError("Y", message);
		}
		/// <summary>
		/// Validate the Height attribute.
		/// </summary>
		private void ValidateHeight()
		{
			string message = null;
			SetValidationError("Height", message);
		}

		/// <summary>
		/// Validate the IntermediaryId attribute.
		/// </summary>
		private void ValidateIntermediaryId()
		{
			string message = null;
			SetValidationError("IntermediaryId", message);
		}

		/// <summary>
		/// Validate the ReferenceProperty attribute.
		/// </summary>
		private void ValidateReferenceProperty()
		{
			string message = null;
			SetValidationError("ReferenceProperty", message);
		}




		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// _referenceProperty may be null here, so the list can hold a null entry that callers
			// must skip.
			children.Add(_referenceProperty);

			children.AddRange(_standardPortPartNodes.Cast<ViewModel>());
			children.AddRange(_flowPortPartNodes.Cast<ViewModel>());
			children.AddRange(_portPartNodes.Cast<ViewModel>());

			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Child names are matched by exact, case-sensitive text; a misspelt name falls through
			// to the base class.
			if (propertyName == "ReferenceProperty")
			{
				// Assigns the field directly, skipping the setter, so no validation or change
				// notice happens; the parent link is set at the end of the method.
				_referenceProperty = (ReferenceNodeReferencePropertyViewModel)childViewModel;
			}
			else


			if (propertyName == "StandardPortPartNodes")
			{
				_standardPortPartNodes.Add((StandardPortPartNodeViewModel)childViewModel);
			}
			else

			if (propertyName == "FlowPortPartNodes")
			{
				_flowPortPartNodes.Add((FlowPortPartNodeViewModel)childViewModel);
			}
			else

			if (propertyName == "PortPartNodes")
			{
				_portPartNodes.Add((PortPartNodeViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for every branch, base one included, so each child added this way points back
			// to this node.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ReferenceNodeViewData _viewData = (ReferenceNodeViewData)viewData;
			
			// IntermediaryId is copied first here, but last in CopyToViewData; the two methods do
			// not copy in the same order.
			this.IntermediaryId = _viewData.IntermediaryId;
			this.ZIndex = _viewData.ZIndex;
			this.IsExpanded = _viewData.IsExpanded;
			this.RelativeCompartmentHeightsAsString = _viewData.RelativeCompartmentHeightsAsString;
			this.Width = _viewData.Width;
			this.X = _viewData.X;
			this.Y = _viewData.Y;
			this.Height = _viewData.Height;
			// GetOrCreate reuses a matching view model when one exists, which keeps bindings to
			// the reference property alive across refreshes.
			this.ReferenceProperty = (_viewData.ReferenceProperty != null)
					? ViewModelFactory.GetOrCreate<ReferenceNodeReferencePropertyViewModel>(this, _viewData.ReferenceProperty)
					: null;

			_standardPortPartNodes.CopyFromViewDataCollection(this, _viewData.StandardPortPartNodes);
			_flowPortPartNodes.CopyFromViewDataCollection(this, _viewData.FlowPortPartNodes);
			_portPartNodes.CopyFromViewDataCollection(this, _viewData.PortPartNodes);
			// Stored sizes of zero or below, such as from data saved without a size, fall back to
			// the defaults; a positive size is kept.
			SetDefaultSize();
		}
		
		private void SetDefaultSize()
		{
			// The check is <= 0.0 rather than == 0, so negative sizes from stored data are also
			// replaced.
			if (CollapsedHeight <= 0.0)
			{
				CollapsedHeight = 45;
			}

			if (Width <= 0.0)
			{
				Width = 200;
			}

			if (Height <= 0.0)
			{
				Height = 300;
			}
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ReferenceNodeViewData _viewData = (ReferenceNodeViewData)viewData;
			
			_viewData.ZIndex = this.ZIndex;
			_viewData.IsExpanded = this.IsExpanded;
			_viewData.RelativeCompartmentHeightsAsString = this.RelativeCompartmentHeightsAsString;
			_viewData.Width = this.Width;
			_viewData.X = this.X;
			_viewData.Y = this.Y;
			_viewData.Height = this.Height;
			_viewData.ReferenceProperty = (this.ReferenceProperty != null)
				? this.ReferenceProperty.GetViewData<ReferenceNodeReferencePropertyViewData>()
				: null;

			_viewData.StandardPortPartNodes = _standardPortPartNodes.GetViewDataCollection<StandardPortPartNodeViewData>();
			_viewData.FlowPortPartNodes = _flowPortPartNodes.GetViewDataCollection<FlowPortPartNodeViewData>();
			_viewData.PortPartNodes = _portPartNodes.GetViewDataCollection<PortPartNodeViewData>();
			_viewData.IntermediaryId = this.IntermediaryId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// May yield null when there is no reference property; unlike GetObservedEntityIds, no
			// null check is made.
			yield return SemanticElementId;
		}

		/// <summary>
		/// Initialize the model with the node elements.
		/// </summary>
		private void InitializeNodeElements()
		{
			// Elements gets live read-only views, so later adds and removes in the port part lists
			// show on the diagram with no more calls.
			Elements.AddList(this.StandardPortPartNodes);
			Elements.AddList(this.FlowPortPartNodes);
			Elements.AddList(this.PortPartNodes);
		}
		#region CreateRemoveMethods
		#region StandardPortPartNodes Validation


		/// <summary>
		/// Validate the StandardPortPartNodes attribute.
		/// </summary>
		private void ValidateStandardPortPartNodes()
		{
			string message = null;
			SetValidationError("StandardPortPartNodes", message);
		}

		#endregion
		#region FlowPortPartNodes Validation


		/// <summary>
		/// Validate the FlowPortPartNodes attribute.
		/// </summary>
		private void ValidateFlowPortPartNodes()
		{
			string message = null;
			SetValidationError("FlowPortPartNodes", message);
		}

		#endregion
		#region PortPartNodes Validation


		/// <summary>
		/// Validate the PortPartNodes attribute.
		/// </summary>
		private void ValidatePortPartNodes()
		{
			string message = null;
			SetValidationError("PortPartNodes", message);
		}

		#endregion
		#endregion





	}
}
