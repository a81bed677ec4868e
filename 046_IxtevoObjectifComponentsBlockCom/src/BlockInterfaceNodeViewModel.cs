/*
 * Wraps a block interface as a node on a diagram and holds its layout state: position, size,
 * z-order, expanded flag and compartment heights. It also owns a child view model for the
 * interface element itself. CopyFromViewData routes each view data value through the public
 * setters, so any value that differs re-runs Validate and raises a change notification; it then
 * fills non-positive sizes with defaults. CopyToViewData writes the same state back. The setter,
 * AddChild and InitSemanticElementAndAttachTmpNodeToPropertyChanged can each attach the child, and
 * all three set this node as its parent. A dialog's semantic element can be wired so that its Name
 * changes reach the child.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModel(typeof(BlockInterfaceNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
	public class BlockInterfaceNodeViewModel : GraphNodeViewModel
	{
		#region Properties

		private long _zIndex;

		/// <summary>
		/// The layout setters here all work the same way: an equal value returns early with no
		/// notification; any other value is stored, the whole Validate pass re-runs, then
		/// PropertyChanged is raised with the property's name.
		/// </summary>
		public override long ZIndex
		{
			get { return _zIndex; }
			set
			{
				if( _zIndex != value )
				{
					var oldValue = _zIndex;
					_zIndex = value;
					Validate();
					FirePropertyChanged( "ZIndex" );
				}
			}
		}

		private bool _isExpanded;

		public override bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if( _isExpanded != value )
				{
					var oldValue = _isExpanded;
					_isExpanded = value;
					Validate();
					FirePropertyChanged( "IsExpanded" );
				}
			}
		}
		/// <summary>
		/// Returns null while no block interface child is attached, otherwise the child's entity
		/// id; SemanticElementOwnerId below follows the same rule with the owner id.
		/// </summary>
		public override EntityId SemanticElementId
        {
            get
            {
                if (_blockInterface == null)
                    return null;
                return _blockInterface.EntityId;
            }
        }

		public EntityId SemanticElementOwnerId
		{
			get
			{
                return _blockInterface != null ? _blockInterface.OwnerEntityId : null;
			}
		}
		private string _relativeCompartmentHeightsAsString;

		public override string RelativeCompartmentHeightsAsString
		{
			get { return _relativeCompartmentHeightsAsString; }
			set
			{
				if( _relativeCompartmentHeightsAsString != value )
				{
					var oldValue = _relativeCompartmentHeightsAsString;
					_relativeCompartmentHeightsAsString = value;
					Validate();
					FirePropertyChanged( "RelativeCompartmentHeightsAsString" );
				}
			}
		}

		private double _width;

		public override double Width
		{
			get { return _width; }
			set
			{
				if( _width != value )
				{
					var oldValue = _width;
					_width = value;
					Validate();
					FirePropertyChanged( "Width" );
				}
			}
		}

		private double _x;

		public override double X
		{
			get { return _x; }
			set
			{
				if( _x != value )
				{
					var oldValue = _x;
					_x = value;
					Validate();
					FirePropertyChanged( "X" );
				}
			}
		}

		private double _y;

		public override double Y
		{
			get { return _y; }
			set
			{
				if( _y != value )
				{
					var oldValue = _y;
					_y = value;
					Validate();
					FirePropertyChanged( "Y" );
				}
			}
		}

		private double _height;

		public override double Height
		{
			get { return _height; }
			set
			{
				if( _height != value )
				{
					var oldValue = _height;
					_height = value;
					Validate();
					FirePropertyChanged( "Height" );
				}
			}
		}

		private string _intermediaryId;

		public override string IntermediaryId
		{
			get { return _intermediaryId; }
			set
			{
				if( _intermediaryId != value )
				{
					var oldValue = _intermediaryId;
					_intermediaryId = value;
					Validate();
					FirePropertyChanged( "IntermediaryId" );
				}
			}
		}

		/// <summary>
		/// Holds the child view model for the interface element; whichever path assigns it sets
		/// this node as its parent.
		/// </summary>
		private BlockInterfaceNodeBlockInterfaceViewModel _blockInterface;

		public BlockInterfaceNodeBlockInterfaceViewModel BlockInterface
		{
			get { return _blockInterface; }
			set
			{
				// Compares by reference; assigning null clears the child and still validates and
				// notifies, but sets no parent.
				if( !ReferenceEquals( _blockInterface, value ) )
				{
					_blockInterface = value;
					if( _blockInterface != null )
					{
						_blockInterface.SetParentViewModel( this );
					}
					Validate();
					FirePropertyChanged( "BlockInterface" );
				}
			}
		}
	
		/// <summary>
		/// Runs the nine per-property checks in a fixed order; every setter calls this, so a change
		/// to one property refreshes the error entries of all nine.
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
			ValidateBlockInterface();
		}

		private void ValidateZIndex()
		{
			string validationError = null;
			SetValidationError("ZIndex", validationError);
		}


		private void ValidateIsExpanded()
		{
			string validationError = null;
			SetValidationError("IsExpanded", validationError);
		}


		private void ValidateRelativeCompartmentHeightsAsString()
		{
			string validationError = null;
			SetValidationError("RelativeCompartmentHeightsAsString", validationError);
		}


		private void ValidateWidth()
		{
			string validationError = null;
			SetValidationError("Width", validationError);
		}


		private void ValidateX()
		{
			string validationError = null;
			SetValidationError("X", validationError);
		}


		private void ValidateY()
		{
			string validationError = null;
			SetValidationError("Y", validationError);
		}


		private void ValidateHeight()
		{
			string validationError = null;
			SetValidationError("Height", validationError);
		}


		private void ValidateIntermediaryId()
		{
			string validationError = null;
			SetValidationError("IntermediaryId", validationError);
		}


		private void ValidateBlockInterface()
		{
			string validationError = null;
			SetValidationError("BlockInterface", validationError);
		}


		/// <summary>
		/// Appends the block interface child after whatever the base class contributes.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_blockInterface);
			return children;
		}

		/// <summary>
		/// Stores the child straight into the field rather than through the setter, so no Validate
		/// pass or notification happens; other property names go to the base class, and every child
		/// gets this node as parent.
		/// </summary>
		protected override void AddChild( ViewModel childViewModel, string propertyName )
		{
			if( propertyName == "BlockInterface" )
			{
				_blockInterface = (BlockInterfaceNodeBlockInterfaceViewModel)childViewModel;
			}
			else
			{
				base.AddChild( childViewModel, propertyName );
			}
			childViewModel.SetParentViewModel( this );
		}

        /// <summary>
        /// Assigns through the public setters so differing values validate and notify; the child
        /// comes from ViewModelFactory.GetOrCreate for nested view data and is cleared when the
        /// view data has none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var blockInterfaceNodeViewData = (BlockInterfaceNodeViewData) viewData;
            ZIndex = blockInterfaceNodeViewData.ZIndex;
            IsExpanded = blockInterfaceNodeViewData.IsExpanded;
            RelativeCompartmentHeightsAsString = blockInterfaceNodeViewData.RelativeCompartmentHeightsAsString;
            Width = blockInterfaceNodeViewData.Width;
            X = blockInterfaceNodeViewData.X;
            Y = blockInterfaceNodeViewData.Y;
            Height = blockInterfaceNodeViewData.Height;
            IntermediaryId = blockInterfaceNodeViewData.IntermediaryId;
            BlockInterface = blockInterfaceNodeViewData.BlockInterface != null
                                         ? ViewModelFactory.GetOrCreate<BlockInterfaceNodeBlockInterfaceViewModel>( this,
                                                                                                   blockInterfaceNodeViewData.BlockInterface )
                                         : null;
			// Runs after the copy because view data can carry zero or negative sizes that would
			// replace the defaults; e.g. Width 0 and Height 120 end as Width 200 and Height 120.
			SetDefaultSize();
        }

		/// <summary>
		/// Replaces each non-positive size with a fixed default (collapsed height 45, width 200,
		/// height 300) and leaves positive values untouched.
		/// </summary>
		private void SetDefaultSize()
		{
			if (CollapsedHeight <= 0.0)
				CollapsedHeight = 45.0;
			if (Width <= 0.0)
				Width = 200.0;
			if (Height <= 0.0)
				Height = 300.0;
		}


        #endregion

        /// <summary>
        /// The child is turned into view data with GetViewData, or written as null when no child is
        /// attached.
        /// </summary>
        protected override void CopyToViewData( ViewData viewData )
		{
			var blockInterfaceNodeViewData = ( BlockInterfaceNodeViewData )viewData;
			blockInterfaceNodeViewData.ZIndex = ZIndex;
			blockInterfaceNodeViewData.IsExpanded = IsExpanded;
			blockInterfaceNodeViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
			blockInterfaceNodeViewData.Width = Width;
			blockInterfaceNodeViewData.X = X;
			blockInterfaceNodeViewData.Y = Y;
			blockInterfaceNodeViewData.Height = Height;
			blockInterfaceNodeViewData.BlockInterface = BlockInterface != null
															? BlockInterface.GetViewData<BlockInterfaceNodeBlockInterfaceViewData>()
															: null;
			blockInterfaceNodeViewData.IntermediaryId = IntermediaryId;
		}
		
		/// <summary>
		/// Yields the node's own entity id, or nothing while it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

	    /// <summary>
	    /// Defaults are applied first so a fresh node has a usable size before any view data
	    /// arrives.
	    /// </summary>
	    public BlockInterfaceNodeViewModel()
	    {
			SetDefaultSize();
			InitializeNodeElements();
	    }

		private void InitializeNodeElements()
		{
		}

		/// <summary>
		/// Both overloads accept any diagram and entity type id.
		/// </summary>
		public static bool CanBeAddedToDiagram(BlockDiagramWindowModel diagramModel, string entityTypeId)
		{
		    return true;
		}

		public static bool CanBeAddedToDiagram(InternalBlockDiagramWindowModel diagramModel, string entityTypeId)
		{
		    return true;
		}
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// Yields nothing if no block interface is attached.
			if (BlockInterface != null)
				yield return BlockInterface.EntityId; 
		}

		/// <summary>
		/// Assigns a new child through the setter, so the parent is set and a notification fires,
		/// then initialises it with the owner id and this node before wiring the dialog.
		/// </summary>
		public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, BlockInterfaceNodeDialogModel dialogModel)
		{
			BlockInterface = new BlockInterfaceNodeBlockInterfaceViewModel();
			BlockInterface.InitNew(semanticElementOwnerId, this);

			AttachTmpNodeToPropertyChanged(dialogModel);
		}

		/// <summary>
		/// Each call adds another handler to the dialog's semantic element and none is removed
		/// here, so that element keeps this node reachable through the handler.
		/// </summary>
		public void AttachTmpNodeToPropertyChanged(BlockInterfaceNodeDialogModel dialogModel)
		{
			dialogModel.SemanticElement.PropertyChanged +=
			  (sender, e) =>
			  {
				  // Only Name changes are forwarded; BlockInterface is read when the event fires,
				  // so the name goes to whichever child is attached at that moment.
				  if (e.PropertyName == "Name")
				  {
					  BlockInterface.Name = dialogModel.SemanticElement.Name;
				  }
			  };
		}

	}
}
